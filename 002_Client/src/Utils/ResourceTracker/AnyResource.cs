/*
 * Tracks shared resources by reference count and reports the memory each resource costs its users.
 * A resource's share is its total memory divided by its active users, and whenever that share
 * changes, MemoryChanged fires with the difference. A parent that attaches another resource
 * subscribes to that event and adds each difference to its own total, so shares roll up through
 * any chain of attachments. When the last user releases, all attachments are detached and Destroy
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using UnityEngine;


namespace Utils.ResourceTracker
{
    public abstract class AnyResource : AbstractData.DataSet
    {
        /// <summary>
        /// Raised with the change in the per-user share, new minus old, not with the new value.
        /// </summary>
        public event System.Action<int> MemoryChanged;

        private readonly AbstractData.IntValue mTotalMemory = new AbstractData.IntValue();
        private readonly AbstractData.IntValue mActiveUsers = new AbstractData.IntValue(0);
        private readonly AbstractData.IntValue mMemory = new AbstractData.IntValue();
        private readonly AbstractData.DataList<AnyResource> mAttachedResources = new AbstractData.DataList<AnyResource>();

        public abstract string ResourceTypeName { get; }

		protected AnyResource()
		{
            RegistrateData("MemoryUsage", mMemory);
            RegistrateData("ActiveUsers", mActiveUsers);
            RegistrateData("ResourceSize", mTotalMemory);
            RegistrateData("Attached", mAttachedResources);

            mMemory.SetDataVerifier((from, to) => { return false; });
            // Any change in the user count recomputes the per-user share.
            mActiveUsers.TypedValueChanged += value => Refresh();
        }

        public AnyResource AddRef()
        {
            mActiveUsers.Data++;
            return this;
        }

        /// <summary>
        /// Asserts in debug and skips the decrement at zero. Whenever the count is zero after this
        /// step, attachments are detached from the last one back to the first and Destroy is
        /// called.
        /// </summary>
        public void Release()
        {
            DBG.Diagnostics.Assert(mActiveUsers.Data > 0);
            if (mActiveUsers.Data > 0)
            {
                mActiveUsers.Data--;
            }

            if (mActiveUsers.Data == 0)
            {
                //Detach all.
                while (mAttachedResources.Count > 0)
                {
                    DetachById(mAttachedResources.Count - 1);
                }
                Destroy();
            }
        }

        public void Attach(AnyResource resource)
        {
            if (resource != null)
            {
                mAttachedResources.Add(resource);
                resource.MemoryChanged += OnMemoryChanged;
                // Adds the child's current share at once; later changes arrive as deltas through
                // the subscription.
                OnMemoryChanged(resource.Memory);
            }
        }

        public void Detach(AnyResource resource)
        {
            if (resource != null)
            {
                int id = mAttachedResources.Find(resource);
                DBG.Diagnostics.Assert(id >= 0);
                if (id >= 0)
                {
                    DetachById(id);
                }
            }
        }

        private void DetachById(int id)
        {
            var res = mAttachedResources.GetField(id);
            // Subtracts the child's share before unsubscribing, so the total returns to what it
            // was before Attach.
            OnMemoryChanged(-res.Memory);
            res.MemoryChanged -= OnMemoryChanged;

            mAttachedResources.Remove(id);
        }

        private void OnMemoryChanged(int delta)
        {
            TotalMemory += delta;
        }

        protected virtual void Destroy()
        {
        }

        public virtual void RefreshResource()
        {
        }

        protected int TotalMemory
        {
            get { return mTotalMemory.Data; }
            set
            {
                mTotalMemory.Data = value;
                Refresh();
            }
        }

        public int Memory { get { return mMemory.Data; } }
        public int ActieUsersNumber { get { return mActiveUsers.Data; } }

        private void Refresh()
        {
            // Integer division: a total of 1000 over 3 users gives 333, and a fourth user then
            // gives 250, raising MemoryChanged with -83. No users means a share of 0.
            int newMemory = mActiveUsers.Data == 0 ? 0 : mTotalMemory.Data / mActiveUsers.Data;
            if (newMemory != mMemory.Data)
            {
                int delta = newMemory - mMemory.Data;
                mMemory.Data = newMemory;
                if (MemoryChanged != null)
                {
                    MemoryChanged(delta);
                }
            }
        }
    }
}
