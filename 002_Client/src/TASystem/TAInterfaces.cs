/*
 * Contracts for a trigger and action scripting system. A unit holds success, skip and fail
 * triggers and action lists, and units link into a sequence through NextUnit and PreviousUnit.
 * Each element's Setup takes callbacks typed on the element itself, so a handler is given the
 * element concerned.
 */
using System;
using UnityEngine;

namespace TASystem
{
    /// <summary>
    /// An action is run by Execute; context pairs are string key and value entries, added by pair
    /// and removed by key.
    /// </summary>
    public interface ITAAction : ISerializable
    {
        void Setup(Action<ITAAction> completeHandler);

        void Execute();

        void AddContextPair(string key, string value);

        void RemoveContextPair(string key);
    }

    /// <summary>
    /// A condition is switched on and off with Activate and Deactivate, and IsMatched can be polled
    /// as well as the match handler set up.
    /// </summary>
    public interface ITACondition : ISerializable
	{
        void Setup(Action<ITACondition> matchHandler);

        void Activate();

        void Deactivate();

        bool IsMatched();

        void AddContextPair(string key, string value);

        void RemoveContextPair(string key);
    }

    public interface ITATrigger : ISerializable
    {
        void Setup(Action<ITATrigger> matchHandler);

        void Activate();

        void Deactivate();

        /// <summary>
        /// Condition edits return an ITATrigger, so calls can be chained.
        /// </summary>
        ITATrigger AddConditions(params TACondition[] conditions);

        ITATrigger RemoveConditions(params TACondition[] conditions);

        ITATrigger ClearConditions();
	}

    public interface ITAUnit : ISerializable
	{
        void Setup(Action<ITAUnit> successHandler, Action<ITAUnit> skipHandler, Action<ITAUnit> failHandler);

		void Activate();

		void Deactivate();

		/// <summary>
		/// Add trigger methods take no arguments and return an ITATrigger for the caller to
		/// configure; remove and add action methods return ITAUnit for chaining.
		/// </summary>
		ITATrigger AddSuccessTrigger();

        ITAUnit RemoveSuccessTrigger(params ITATrigger[] trigger);

        void ClearSuccessTrigger();

        ITATrigger AddSkipTrigger();

        ITAUnit RemoveSkipTrigger(params ITATrigger[] trigger);

        void ClearSkipTrigger();

        ITATrigger AddFailTrigger();

        ITAUnit RemoveFailTrigger(params ITATrigger[] trigger);

        void ClearFailTrigger();

        ITAUnit AddSuccessAction(params TAAction[] action);

        ITAUnit RemoveSuccessAction(params TAAction[] action);

        void ClearSuccessAction();

        ITAUnit AddSkipAction(params TAAction[] action);

        ITAUnit RemoveSkipAction(params TAAction[] action);

        void ClearSkipAction();

        ITAUnit AddFailAction(params TAAction[] action);

        ITAUnit RemoveFailAction(params TAAction[] action);

        void ClearFailAction();

        /// <summary>
        /// ChainNextUnit returns an ITAUnit; NextUnit and PreviousUnit are settable links between
        /// units in both directions.
        /// </summary>
        ITAUnit ChainNextUnit();
        ITAUnit NextUnit { get; set; }
        ITAUnit PreviousUnit { get; set; }
	}
}
