/*
 * Provides the base class for conditions: a listener registers a match callback through Setup, and
 * Activate clears the matched flag before calling OnActivate. The default OnActivate matches at
 * once, so a subclass that waits for an event overrides it and calls OnMatch when the event
 * happens. The flag can be polled through IsMatched, and the context and subclass data are saved
 * in nested storage folders in the same way as for actions.
 */
namespace TASystem
{
    using System;
    using UnityEngine;

    [Serializable]
    public class TACondition : ITACondition, ISerializable
    {
        private Action<ITACondition> _matchHandler;
        /// <summary>
        /// Cleared on each Activate and set by OnMatch; Deactivate leaves it unchanged.
        /// </summary>
        private bool _isMatched;

        [SerializeField]
        protected TAContext _context = new TAContext();

        const string TASYSTEM_CONDITION_FOLDER = "TASYSTEM_CONDITION_FOLDER";
        const string TASYSTEM_CONDITION_INHERIT_FOLDER = "TASYSTEM_CONDITION_INHERIT_FOLDER";

        #region --- ITACondition

        /// <summary>
        /// The base version matches at once; overriding code must call OnMatch, or the condition
        /// never fires.
        /// </summary>
        protected virtual void OnActivate()
        {
            OnMatch();
        }

        /// <summary>
        /// Hook for subclasses to stop listening; the base does nothing.
        /// </summary>
        protected virtual void OnDeactivate()
        {
        }

        protected virtual void OnSerialize(StorageFolder to)
        {
        }

        protected virtual void OnDeserialize(StorageFolder from)
        {
        }

        /// <summary>
        /// The flag is set before the handler runs, so a handler that calls IsMatched already sees
        /// true.
        /// </summary>
        protected void OnMatch()
        {
            _isMatched = true;
            if (null != _matchHandler)
            {
                _matchHandler(this);
            }
        }

        void ITACondition.Setup(Action<ITACondition> matchHandler)
        {
            _matchHandler = matchHandler;
        }

        /// <summary>
        /// The reset comes before OnActivate so that a match raised during activation is not
        /// cleared afterwards.
        /// </summary>
        void ITACondition.Activate()
        {
            _isMatched = false;
            this.OnActivate();
        }

        void ITACondition.Deactivate()
        {
            this.OnDeactivate();
        }

        /// <summary>
        /// Stays true after a match until the next Activate.
        /// </summary>
        bool ITACondition.IsMatched()
        {
            return _isMatched;
        }

        void ITACondition.AddContextPair(string key, string value)
        {
            var context = this._context;
            context.SetPair(key, value);
        }

        void ITACondition.RemoveContextPair(string key)
        {
            var context = this._context;
            context.RemovePair(key);
        }


        #endregion

        #region --- ISerializable

        /// <summary>
        /// Writes a condition folder holding the context, then a nested inherit folder where
        /// subclass data goes; a null target writes nothing.
        /// </summary>
        void ISerializable.Serialize(StorageFolder to)
        {
            if (null != to)
            {
                var conditionFolder = new StorageFolder(TASYSTEM_CONDITION_FOLDER);
                to.AddItem(conditionFolder);
                ((ISerializable)_context).Serialize(conditionFolder);
                var conditionInheritFolder = new StorageFolder(TASYSTEM_CONDITION_INHERIT_FOLDER);
                conditionFolder.AddItem(conditionInheritFolder);
                OnSerialize(conditionInheritFolder);
            }
        }

        /// <summary>
        /// Mirrors Serialize; the folder names must match those written there.
        /// </summary>
        void ISerializable.Deserialize(StorageFolder from)
        {
            if (null != from)
            {
                var conditionFolder = from.GetFolder(TASYSTEM_CONDITION_FOLDER);
                ((ISerializable)_context).Deserialize(conditionFolder);
                var conditionInheritFolder = conditionFolder.GetFolder(TASYSTEM_CONDITION_INHERIT_FOLDER);
                OnDeserialize(conditionInheritFolder);
            }
        }

        #endregion
    }
}
