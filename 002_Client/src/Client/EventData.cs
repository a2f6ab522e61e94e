/*
 * Serializable copy of an animation clip event that converts to and from Unity's AnimationEvent.
 * IsPresetEvent marks copies made by CreateFromPresetEvent, and it takes part in equality.
 */
using UnityEngine;

namespace Client
{
    [System.Serializable]
    public struct EventData
    {
        #region Fields

        public string FunctionName;

        public float NormalizedTime;

        public string StringParameter;

        public bool IsPresetEvent;

        #endregion

        #region Constructors

        public EventData(AnimationEvent clipEvent)
        {
            FunctionName = clipEvent.functionName;
            // Takes the clip event's time value unchanged, and GetUnityEvent writes it back the
            // same way, so a round trip keeps it.
            NormalizedTime = clipEvent.time;
            StringParameter = clipEvent.stringParameter;
            IsPresetEvent = false;
        }

        public EventData(string functionName, float normalizedTime, string stringParameter)
        {
            FunctionName = functionName;
            NormalizedTime = normalizedTime;
            StringParameter = stringParameter;
            IsPresetEvent = false;
        }

        #endregion

        #region API

        /// <summary>
        /// Copies every field and sets the preset flag. Because IsEqual compares that flag, a
        /// preset copy never equals its source.
        /// </summary>
        public static EventData CreateFromPresetEvent(EventData eventData)
        {
            return new EventData()
            {
                FunctionName = eventData.FunctionName,
                NormalizedTime = eventData.NormalizedTime,
                StringParameter = eventData.StringParameter,
                IsPresetEvent = true
            };
        }

        /// <summary>
        /// Exact comparison, with == on the float time.
        /// </summary>
        public bool IsEqual(EventData eventData)
        {
            return FunctionName == eventData.FunctionName && NormalizedTime == eventData.NormalizedTime &&
                   StringParameter == eventData.StringParameter && IsPresetEvent == eventData.IsPresetEvent;
        }

        /// <summary>
        /// The preset flag is not carried over, and any other AnimationEvent fields keep their
        /// defaults.
        /// </summary>
        public AnimationEvent GetUnityEvent()
        {
            return new AnimationEvent {functionName = FunctionName, time = NormalizedTime, stringParameter = StringParameter};
        }

        #endregion
    }
}
