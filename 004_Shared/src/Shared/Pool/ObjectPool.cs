/*
 * Lends out ICollectable objects and takes them back for reuse. Allocate pops a freed object from
 * Instance's stack or makes a new T, then calls Initialize with the pool and then Restore. Both
 * Free paths call Collect and push the object back onto the stack. IPool clears the stack or
 * reports its size.
 */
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

namespace Shared.Pool {
	/// <summary>
	/// Per-thread pool of one type: Allocate hands out a freed object or a new one, Free collects
	/// an object and keeps it for the next Allocate.
	/// </summary>
	public class ObjectPool<T> : ThreadSingleton<ObjectPool<T>>, IObjectPool, IPool where T : class, ICollectable, new() {
		private readonly System.Collections.Generic.Stack<T> mFree = new System.Collections.Generic.Stack<T>();

		public static T Allocate() {
			var pool = Instance;
			T obj = pool.mFree.Count > 0 ? pool.mFree.Pop() : new T();
			obj.Initialize(pool);
			obj.Restore();
			return obj;
		}

		public static void Free(ref T obj) {
			if (obj != null) {
				Instance.FreeImpl(obj);
				// A null argument is ignored; otherwise the caller's reference is cleared once the
				// object is back in the pool.
				obj = null;
			}
		}

		bool IObjectPool.Free(ICollectable obj) {
			var typed = obj as T;
			// Objects of any other type are refused with false and not pushed.
			if (typed == null)
				return false;
			FreeImpl(typed);
			return true;
		}

		private void FreeImpl(T obj) {
			obj.Collect();
			mFree.Push(obj);
		}

		void IPool.Clear() {
			mFree.Clear();
		}

		int IPool.Usage(out bool isInBytes) {
			isInBytes = false;
			return mFree.Count;
		}

		protected override void Dispose() {
			mFree.Clear();
		}
	}
}
