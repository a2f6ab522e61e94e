/*
 * Counts owners of a pooled object: AddRef raises the count, and Release lowers it and passes to
 * the base Release only when it reaches 0. Restore sets the count back to 1 for reuse.
 */
namespace Shared.Pool
{
    public abstract class MultyRefCollectable : Collectable
    {
        protected int mRefCount = 1;

        protected MultyRefCollectable()
        {
        }

        public void AddRef()
        {
            mRefCount++;
        }

        public override void Release()
        {
            // A release past 0 is logged and ignored.
            if (mRefCount <= 0)
            {
                Log.e("Too many releases. {0}", this);
                return;
            }

            mRefCount--;
            if (mRefCount == 0)
                base.Release();
        }

        protected override void Collect()
        {
            if (mRefCount > 0)
                Log.e("Force release detected, ref count {0}. {1}", mRefCount, this);
        }

        protected override void Restore()
        {
            base.Restore();
            mRefCount = 1;
        }
    }
}
