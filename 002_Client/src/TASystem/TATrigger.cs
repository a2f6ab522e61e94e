/*
 * When a trigger is activated, it points every condition at CheckMatched and activates it. Each
 * match from a condition checks the whole list. Once all conditions match, the trigger deactivates
 * itself and its conditions, then calls its handler. TASerialization saves each action and
 * condition with its assembly-qualified class name and rebuilds it by reflection.
 */
namespace TASystem
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A group of conditions that matches once every one of them has matched during one
    /// activation. A trigger without conditions matches as soon as it is activated.
    /// </summary>
    [Serializable]
    public class TATrigger : ITATrigger, ISerializable
    {
        private Action<ITATrigger> _matchHandler;
        /// <summary>
        /// CheckMatched does nothing while this is false, so a condition that reports a match after
        /// Deactivate is ignored.
        /// </summary>
        private bool _isActive;

        [SerializeField]
        private List<TACondition> _conditions = new List<TACondition>();

        const string TASYSTEM_TRIGGER_FOLDER = "TASYSTEM_TRIGGER_FOLDER";
        const string TASYSTEM_TRIGGER_CONDITION_FOLDER = "TASYSTEM_TRIGGER_CONDITION_FOLDER";
        const string TASYSTEM_TRIGGER_CONDITION_TYPE = "TASYSTEM_TRIGGER_CONDITION_TYPE";

        #region --- ITATrigger

        void ITATrigger.Setup(Action<ITATrigger> matchHandler)
        {
            _matchHandler = matchHandler;
        }

        void ITATrigger.Activate()
        {
            _isActive = true;
            // The loop runs over a copy, so a handler called from inside an activation that
            // changes the conditions does not break it.
            foreach (ITACondition condition in _conditions.ToArray())
            {
                condition.Setup(OnConditionMatched);
                condition.Activate();
            }
            // Checked once more after the loop, because a condition that matched during its own
            // Activate was checked before the later conditions were activated.
            CheckMatched();
        }

        void ITATrigger.Deactivate()
        {
            _isActive = false;
            foreach (ITACondition condition in _conditions)
            {
                condition.Deactivate();
            }
        }

        /// <summary>
        /// A condition added while the trigger is active is set up only on the next Activate.
        /// </summary>
        public ITATrigger AddConditions(params TACondition[] conditions)
        {
            _conditions.AddRange(conditions);
            return this;
        }

        public ITATrigger RemoveConditions(params TACondition[] conditions)
        {
            foreach (var condition in conditions)
            {
                // List.Remove drops only the first occurrence, so a condition added twice is still
                // present once after one removal.
                _conditions.Remove(condition);
            }
            return this;
        }

        public ITATrigger ClearConditions()
        {
            _conditions.Clear();
            return this;
        }

        #endregion

        private void OnConditionMatched(ITACondition condition)
        {
            // A match from any one condition leads to a check of every condition.
            CheckMatched();
        }

        /// <summary>
        /// Matches once: the trigger stops listening before it tells its handler.
        /// </summary>
        private void CheckMatched()
        {
            if (!_isActive)
            {
                return;
            }
            // Example with three conditions of which two have matched: the third one's IsMatched
            // is false, so nothing happens. When the third matches, the check passes.
            foreach (ITACondition condition in _conditions)
            {
                if (!condition.IsMatched())
                {
                    return;
                }
            }
            ((ITATrigger)this).Deactivate();
            // Deactivation comes first, so a handler that activates the trigger again starts a
            // fresh activation.
            if (null != _matchHandler)
            {
                _matchHandler(this);
            }
        }

        #region --- ISerializable

        void ISerializable.Serialize(StorageFolder to)
        {
            if (null != to)
            {
                var triggerFolder = new StorageFolder(TASYSTEM_TRIGGER_FOLDER);
                foreach (ISerializable condition in _conditions)
                {
                    // Each condition gets its own folder, which holds its class name and then its
                    // own items.
                    triggerFolder.AddItem(TASerialization.SerializeTyped(TASYSTEM_TRIGGER_CONDITION_FOLDER, TASYSTEM_TRIGGER_CONDITION_TYPE, condition));
                }
                to.AddItem(triggerFolder);
            }
        }

        void ISerializable.Deserialize(StorageFolder from)
        {
            if (null != from)
            {
                _conditions.Clear();
                var triggerFolder = from.GetFolder(TASYSTEM_TRIGGER_FOLDER);
                foreach (var item in triggerFolder.Items)
                {
                    // Each item must be a folder written by SerializeTyped.
                    _conditions.Add(TASerialization.DeserializeTyped<TACondition>(item as StorageFolder, TASYSTEM_TRIGGER_CONDITION_TYPE));
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Actions and conditions are saved with their class name, so each comes back as the class it
    /// was.
    /// </summary>
    internal static class TASerialization
    {
        public static StorageFolder SerializeTyped(string folderName, string typeName, ISerializable item)
        {
            var folder = new StorageFolder(folderName);
            // Storing the assembly-qualified name means that renaming the class or moving it to
            // another namespace or assembly stops saved data from loading.
            folder.AddItem(new StorageString(typeName, item.GetType().AssemblyQualifiedName));
            // The item writes its own items into the same folder as the type string, so none of
            // its item names may equal typeName.
            item.Serialize(folder);
            return folder;
        }

        public static T DeserializeTyped<T>(StorageFolder folder, string typeName) where T : class
        {
            // With throwOnError set to true, a type name that cannot be resolved throws an
            // exception instead of returning null.
            var type = Type.GetType(folder.GetItemAsString(typeName), true);
            // Activator.CreateInstance needs a public parameterless constructor. The cast throws
            // if the saved class is not a T.
            var item = (T)Activator.CreateInstance(type);
            ((ISerializable)item).Deserialize(folder);
            return item;
        }
    }
}
