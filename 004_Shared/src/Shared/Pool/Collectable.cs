/*
 * Base of pooled objects: the pool that hands one out sets itself as its owner, and Release gives
 * the object back to that owner. Collect runs when the object goes back to its pool, Restore when
 * it is handed out again. An object made with new and never pooled has no owner, so Release only
 * collects it.
 */
namespace Shared.Pool
{
	public abstract class Collectable : ICollectable, IReleasable
	{
		private IObjectPool mOwner;

		protected Collectable()
		{
		}

		public IObjectPool Owner { get { return mOwner; } }

		public virtual void Release()
		{
			if (mOwner == null || !mOwner.Free(this))
				Collect();
		}

		void ICollectable.Initialize(IObjectPool owner)
		{
			mOwner = owner;
		}

		void ICollectable.Collect()
		{
			Collect();
		}

		void ICollectable.Restore()
		{
			Restore();
		}

		protected virtual void Collect()
		{
		}

		protected virtual void Restore()
		{
		}
	}
}
