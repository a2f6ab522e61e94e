/*
 * Provides the base class for actions: a runner registers a completion callback through Setup and
 * then calls Execute. The default OnExecute reports completion at once, so a subclass that needs
 * time overrides it and calls OnComplete when it finishes. The string key/value context and any
 * subclass data are saved into nested storage folders, and Deserialize reads the same folder names
 * back in the same nesting.
 */
namespace TASystem
{
    using System;
    using UnityEngine;

    [Serializable]
    public abstract class TAAction : ITAAction, ISerializable
    {
        /// <summary>
        /// Set only through ITAAction.Setup; if Setup is never called, OnComplete does nothing.
        /// </summary>
        private Action<ITAAction> _completeHanlder;

        [SerializeField]
        protected TAContext _context = new TAContext();

        #region --- constants

        const string TASYSTEM_ACTION_FOLDER = "TASYSTEM_ACTION_FOLDER";
        const string TASYSTEM_ACTION_INHERIT_FOLDER = "TASYSTEM_ACTION_INHERIT_FOLDER";

        #endregion

        #region --- ITAAction

        /// <summary>
        /// The base version finishes at once; overriding code must call OnComplete itself, or the
        /// runner is never notified.
        /// </summary>
        protected virtual void OnExecute()
        {
            OnComplete();
        }

        protected void OnComplete()
        {
            if (null != _completeHanlder)
            {
                _completeHanlder(this);
            }
        }

        /// <summary>
        /// Interface members are implemented explicitly, so callers can reach them only through an
        /// ITAAction reference.
        /// </summary>
        void ITAAction.Execute()
        {
            this.OnExecute();
        }

        void ITAAction.Setup(Action<ITAAction> completeHandler)
        {
            _completeHanlder = completeHandler;
        }

        void ITAAction.AddContextPair(string key, string value)
        {
            var context = this._context;
            context.SetPair(key, value);
        }

        void ITAAction.RemoveContextPair(string key)
        {
            var context = this._context;
            context.RemovePair(key);
        }


        #endregion

        #region --- ISerializable

        /// <summary>
        /// Builds the layout action folder, then the context, then a child folder where subclass
        /// data goes; a null target writes nothing.
        /// </summary>
        void ISerializable.Serialize(StorageFolder to)
        {
            if (null != to)
            {
                var actionFolder = new StorageFolder(TASYSTEM_ACTION_FOLDER);
                to.AddItem(actionFolder);
                ((ISerializable)_context).Serialize(actionFolder);
                // The inherit folder is nested inside the action folder, so subclass data stays
                // apart from the context data.
                var actionInheritFolder = new StorageFolder(TASYSTEM_ACTION_INHERIT_FOLDER);
                actionFolder.AddItem(actionInheritFolder);
                OnSerialize(actionInheritFolder);
            }
        }

        /// <summary>
        /// Reads the same nesting that Serialize writes, so any rename of a folder constant must be
        /// made on both sides.
        /// </summary>
        void ISerializable.Deserialize(StorageFolder from)
        {
            if (null != from)
            {
                var actionFolder = from.GetFolder(TASYSTEM_ACTION_FOLDER);
                ((ISerializable)_context).Deserialize(actionFolder);
                var actionInheritFolder = actionFolder.GetFolder(TASYSTEM_ACTION_INHERIT_FOLDER);
                OnDeserialize(actionInheritFolder);
            }
        }

        /// <summary>
        /// Subclasses write their own fields here; the base writes nothing.
        /// </summary>
        protected virtual void OnSerialize(StorageFolder to)
        {

        }

        protected virtual void OnDeserialize(StorageFolder from)
        {

        }

        #endregion
    }
}
