/*
 * A unit keeps three trigger lists, three action lists and three handlers, all indexed by Ending.
 * Units link into a chain through NextUnit and PreviousUnit. Actions run through completion
 * callbacks: RunActions calls itself from each action's callback. Serialize and Deserialize use
 * the same per-ending folder names, with triggers always stored as TATrigger and actions stored
 * with their class name.
 */
namespace TASystem
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// One step of the tutorial. Activate arms its success, skip and fail triggers; the first of
    /// them to match disarms them all, and the actions of its ending run one after another, each
    /// starting when the one before completes; then the handler of that ending is told.
    /// </summary>
    [Serializable]
    public class TAUnit : ITAUnit, ISerializable
    {
        /// <summary>
        /// The values 0, 1 and 2 index _handlers, _triggers, _actions and both folder-name arrays,
        /// so all of these must stay in the same order.
        /// </summary>
        private enum Ending
        {
            Success,
            Skip,
            Fail
        }

        /// <summary>
        /// These start as three nulls. A unit that was never set up still runs its actions but
        /// tells nobody when they finish.
        /// </summary>
        private Action<ITAUnit>[] _handlers = new Action<ITAUnit>[3];
        private bool _isActive;

        private List<ITATrigger>[] _triggers = { new List<ITATrigger>(), new List<ITATrigger>(), new List<ITATrigger>() };
        private List<TAAction>[] _actions = { new List<TAAction>(), new List<TAAction>(), new List<TAAction>() };

        const string TASYSTEM_UNIT_FOLDER = "TASYSTEM_UNIT_FOLDER";
        /// <summary>
        /// These names are where saved data is looked for, so changing one changes which folder is
        /// read.
        /// </summary>
        static readonly string[] TASYSTEM_UNIT_TRIGGERS_FOLDERS = { "TASYSTEM_UNIT_SUCCESS_TRIGGERS", "TASYSTEM_UNIT_SKIP_TRIGGERS", "TASYSTEM_UNIT_FAIL_TRIGGERS" };
        static readonly string[] TASYSTEM_UNIT_ACTIONS_FOLDERS = { "TASYSTEM_UNIT_SUCCESS_ACTIONS", "TASYSTEM_UNIT_SKIP_ACTIONS", "TASYSTEM_UNIT_FAIL_ACTIONS" };
        const string TASYSTEM_UNIT_ITEM_FOLDER = "TASYSTEM_UNIT_ITEM_FOLDER";
        const string TASYSTEM_UNIT_ACTION_TYPE = "TASYSTEM_UNIT_ACTION_TYPE";

        public ITAUnit NextUnit { get; set; }
        public ITAUnit PreviousUnit { get; set; }

        #region --- ITAUnit

        void ITAUnit.Setup(Action<ITAUnit> successHandler, Action<ITAUnit> skipHandler, Action<ITAUnit> failHandler)
        {
            // The order of the arguments gives each handler's Ending index.
            _handlers = new[] { successHandler, skipHandler, failHandler };
        }

        void ITAUnit.Activate()
        {
            for (int i = 0; i < _triggers.Length; i++)
            {
                // The ending is copied into a local on each pass. A lambda that captured i would
                // read the loop's single variable, which is 3 by the time a trigger fires, and
                // that index is past the end of the arrays.
                var ending = (Ending)i;
                foreach (var trigger in _triggers[i].ToArray())
                {
                    // This replaces the handler of every trigger, so a handler set from elsewhere
                    // is lost.
                    trigger.Setup(matched => OnTriggerMatched(ending));
                }
            }
            // This is set after the wiring but before any trigger is armed. A trigger that matches
            // at once calls Deactivate, which clears this flag, and the loop below then stops.
            _isActive = true;
            // Success triggers are armed first, then skip triggers, then fail triggers. If several
            // would match at once, the first in that order ends the unit.
            foreach (var triggers in _triggers)
            {
                foreach (var trigger in triggers.ToArray())
                {
                    // A trigger that matched at once has ended the unit: the rest stay unarmed.
                    if (!_isActive)
                    {
                        return;
                    }
                    trigger.Activate();
                }
            }
        }

        void ITAUnit.Deactivate()
        {
            _isActive = false;
            foreach (var triggers in _triggers)
            {
                foreach (var trigger in triggers)
                {
                    trigger.Deactivate();
                }
            }
        }

        public ITATrigger AddSuccessTrigger() { return AddTrigger(Ending.Success); }
        /// <summary>
        /// Add methods return the new trigger so conditions can be chained onto it, as in
        /// AddSuccessTrigger().AddConditions(c). Remove methods return the unit.
        /// </summary>
        public ITAUnit RemoveSuccessTrigger(params ITATrigger[] trigger) { return RemoveAll(_triggers[(int)Ending.Success], trigger); }
        public void ClearSuccessTrigger() { _triggers[(int)Ending.Success].Clear(); }
        public ITATrigger AddSkipTrigger() { return AddTrigger(Ending.Skip); }
        public ITAUnit RemoveSkipTrigger(params ITATrigger[] trigger) { return RemoveAll(_triggers[(int)Ending.Skip], trigger); }
        public void ClearSkipTrigger() { _triggers[(int)Ending.Skip].Clear(); }
        public ITATrigger AddFailTrigger() { return AddTrigger(Ending.Fail); }
        public ITAUnit RemoveFailTrigger(params ITATrigger[] trigger) { return RemoveAll(_triggers[(int)Ending.Fail], trigger); }
        public void ClearFailTrigger() { _triggers[(int)Ending.Fail].Clear(); }

        /// <summary>
        /// Actions run in the order they were added.
        /// </summary>
        public ITAUnit AddSuccessAction(params TAAction[] action) { _actions[(int)Ending.Success].AddRange(action); return this; }
        public ITAUnit RemoveSuccessAction(params TAAction[] action) { return RemoveAll(_actions[(int)Ending.Success], action); }
        public void ClearSuccessAction() { _actions[(int)Ending.Success].Clear(); }
        public ITAUnit AddSkipAction(params TAAction[] action) { _actions[(int)Ending.Skip].AddRange(action); return this; }
        public ITAUnit RemoveSkipAction(params TAAction[] action) { return RemoveAll(_actions[(int)Ending.Skip], action); }
        public void ClearSkipAction() { _actions[(int)Ending.Skip].Clear(); }
        public ITAUnit AddFailAction(params TAAction[] action) { _actions[(int)Ending.Fail].AddRange(action); return this; }
        public ITAUnit RemoveFailAction(params TAAction[] action) { return RemoveAll(_actions[(int)Ending.Fail], action); }
        public void ClearFailAction() { _actions[(int)Ending.Fail].Clear(); }

        /// <summary>
        /// A new unit linked after this one (and this one before it), ready to be filled.
        /// </summary>
        public ITAUnit ChainNextUnit()
        {
            var next = new TAUnit();
            next.PreviousUnit = this;
            // NextUnit is replaced. The returned unit has no handlers until Setup is called on it.
            NextUnit = next;
            return next;
        }

        #endregion

        private ITATrigger AddTrigger(Ending ending)
        {
            // Every trigger is created here or in Deserialize as a TATrigger, which lets Serialize
            // cast each one to ISerializable.
            var trigger = new TATrigger();
            _triggers[(int)ending].Add(trigger);
            return trigger;
        }

        private ITAUnit RemoveAll<T>(List<T> list, T[] items)
        {
            foreach (var item in items)
            {
                // Only the first occurrence of each item is removed.
                list.Remove(item);
            }
            return this;
        }

        private void OnTriggerMatched(Ending ending)
        {
            ((ITAUnit)this).Deactivate();
            // The unit is deactivated before its actions start, so a trigger that matches again
            // while they run is not heard.
            RunActions(ending, 0);
        }

        /// <summary>
        /// Example with two actions: RunActions(e, 0) executes action 0. Its completion calls
        /// RunActions(e, 1), which executes action 1. That completion calls RunActions(e, 2), which
        /// is past the end and so calls the handler. With no actions the handler is called at once.
        /// If an action never completes, the handler is never called.
        /// </summary>
        private void RunActions(Ending ending, int index)
        {
            var actions = _actions[(int)ending];
            if (index < actions.Count)
            {
                ITAAction action = actions[index];
                // Each call captures its own index. Setting the action up here replaces any
                // handler it had, so an action that appears in two lists is rebound every time it
                // runs.
                action.Setup(completed => RunActions(ending, index + 1));
                // An action that completes inside Execute starts the next one within the same call
                // stack.
                action.Execute();
                return;
            }
            var handler = _handlers[(int)ending];
            if (null != handler)
            {
                handler(this);
            }
        }

        #region --- ISerializable

        void ISerializable.Serialize(StorageFolder to)
        {
            if (null != to)
            {
                // The layout is one unit folder holding, for each ending, a triggers folder and
                // then an actions folder.
                var unitFolder = new StorageFolder(TASYSTEM_UNIT_FOLDER);
                for (int i = 0; i < _triggers.Length; i++)
                {
                    var triggersFolder = new StorageFolder(TASYSTEM_UNIT_TRIGGERS_FOLDERS[i]);
                    foreach (ISerializable trigger in _triggers[i])
                    {
                        var triggerFolder = new StorageFolder(TASYSTEM_UNIT_ITEM_FOLDER);
                        // The trigger writes its own trigger folder inside this item folder, so
                        // each trigger's data sits two folders deep.
                        trigger.Serialize(triggerFolder);
                        triggersFolder.AddItem(triggerFolder);
                    }
                    unitFolder.AddItem(triggersFolder);

                    var actionsFolder = new StorageFolder(TASYSTEM_UNIT_ACTIONS_FOLDERS[i]);
                    foreach (ISerializable action in _actions[i])
                    {
                        // Actions go through SerializeTyped with their class name. Triggers need
                        // no class name because they are always TATrigger.
                        actionsFolder.AddItem(TASerialization.SerializeTyped(TASYSTEM_UNIT_ITEM_FOLDER, TASYSTEM_UNIT_ACTION_TYPE, action));
                    }
                    unitFolder.AddItem(actionsFolder);
                }
                to.AddItem(unitFolder);
            }
        }

        void ISerializable.Deserialize(StorageFolder from)
        {
            if (null != from)
            {
                var unitFolder = from.GetFolder(TASYSTEM_UNIT_FOLDER);
                for (int i = 0; i < _triggers.Length; i++)
                {
                    // The lists for each ending are cleared before they are refilled from that
                    // ending's folder.
                    _triggers[i].Clear();
                    foreach (var item in unitFolder.GetFolder(TASYSTEM_UNIT_TRIGGERS_FOLDERS[i]).Items)
                    {
                        // A rebuilt trigger has no handler until Activate sets one.
                        ISerializable trigger = new TATrigger();
                        trigger.Deserialize(item as StorageFolder);
                        _triggers[i].Add((ITATrigger)trigger);
                    }

                    _actions[i].Clear();
                    foreach (var item in unitFolder.GetFolder(TASYSTEM_UNIT_ACTIONS_FOLDERS[i]).Items)
                    {
                        // Each action comes back as the class it was saved as.
                        _actions[i].Add(TASerialization.DeserializeTyped<TAAction>(item as StorageFolder, TASYSTEM_UNIT_ACTION_TYPE));
                    }
                }
            }
        }

        #endregion
    }
}
