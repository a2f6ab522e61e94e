namespace Shared.Pool {
	public interface ICollectable {
		void Initialize(IObjectPool owner);
		void Collect();
		void Restore();

		IObjectPool Owner { get; }
	}


	public interface IObjectPool {
		bool Free(ICollectable obj);
	}

    public interface IReleasable
    {
        void Release();
    }

    public interface IPool
    {
        void Clear();
        int Usage(out bool isInBytes);
    }

}
