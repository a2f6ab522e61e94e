/*
 * Stores "strong" animation records for one object (key, state hash, layer name, length, loop flag
 * and events) and the listener components that receive show and hide events. Both save methods
 * replace the stored array only when its content differs, and they report whether they replaced
 * it. The comparison ignores order: the lengths must agree, and each stored entry must match some
 * entry in the new array. AnimationController reads these records to jump the Animator into a
 * state and to configure its state behaviours.
 */
using Client;
using UnityEngine;

public class AnimationDataStorage : MonoBehaviour
{
    #region Structs

    [System.Serializable]
    public struct StrongAnimationData
    {
        public string Key;

        public int FullPathHash;

        public string LayerName;

        public float Length;

        public bool IsLoopAnimation;

        public EventData[] Events;

        /// <summary>
        /// A zero FullPathHash is the only empty marker, so any record with hash 0 counts as empty
        /// whatever its other fields hold.
        /// </summary>
        public static StrongAnimationData Empty
        {
            get
            {
                var result = new StrongAnimationData {FullPathHash = 0};
                return result;
            }
        }

        /// <summary>
        /// Fields are compared exactly, including the float Length. For events, each event of data
        /// needs an equal somewhere in this array, and repeats are not counted. So if data holds
        /// [A,A] and this holds [A,B], the result is true, but the reverse is false.
        /// </summary>
        public bool IsEqual(StrongAnimationData data)
        {
            if (data.Key != Key)
            {
                return false;
            }
            if (data.FullPathHash != FullPathHash)
            {
                return false;
            }
            if (data.LayerName != LayerName)
            {
                return false;
            }
            if (data.Length != Length)
            {
                return false;
            }
            if (data.IsLoopAnimation != IsLoopAnimation)
            {
                return false;
            }
            // A null event array never equals an array, not even an empty one.
            if ((Events == null) != (data.Events == null))
            {
                return false;
            }
            if (Events != null && data.Events != null)
            {
                if (Events.Length != data.Events.Length)
                {
                    return false;
                }
                for (int i = 0; i < data.Events.Length; i++)
                {
                    bool isFind = false;
                    for (int j = 0; j < Events.Length; j++)
                    {
                        if (data.Events[i].IsEqual(Events[j]))
                        {
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool IsEmpty()
        {
            return FullPathHash == 0;
        }
    }

    #endregion

    #region Fields

    public StrongAnimationData[] StrongAnimationDatas;

    [HideInInspector]
    public AnimationEventListenerComponent[] EventListeners;

    #endregion

    #region Methods

    /// <summary>
    /// Returns true and replaces the array when none is stored, the lengths differ, or some stored
    /// entry has no equal in newData. If nothing is stored, newData is assigned without being read.
    /// </summary>
    public bool SaveStrongAnimationData(StrongAnimationData[] newData)
    {
        var result = false;
        if (StrongAnimationDatas == null || StrongAnimationDatas.Length != newData.Length)
        {
            result = true;
        }
        else
        {
            for (int i = 0; i < StrongAnimationDatas.Length; i++)
            {
                var isDataFound = false;
                for (int j = 0; j < newData.Length; j++)
                {
                    if (StrongAnimationDatas[i].IsEqual(newData[j]))
                    {
                        isDataFound = true;
                        break;
                    }
                }
                if (!isDataFound)
                {
                    result = true;
                }
            }
        }
        if (result)
        {
            // The caller's array reference is kept, so later edits to it show up here.
            StrongAnimationDatas = newData;
        }
        return result;
    }

    /// <summary>
    /// Same scheme as SaveStrongAnimationData, but entries are matched with the == operator on
    /// components instead of IsEqual.
    /// </summary>
    public bool SaveEventListeners(AnimationEventListenerComponent[] listeners)
    {
        bool result = false;
        if (EventListeners == null || EventListeners.Length != listeners.Length)
        {
            result = true;
        }
        else
        {

            for (int i = 0; i < EventListeners.Length; i++)
            {
                bool isDataFound = false;
                for (int j = 0; j < listeners.Length; j++)
                {
                    if (EventListeners[i] == listeners[j])
                    {
                        isDataFound = true;
                        break;
                    }
                }
                if (!isDataFound)
                {
                    result = true;
                }
            }
        }
        if (result)
        {
            EventListeners = listeners;
        }
        return result;
    }

    /// <summary>
    /// The first record with a matching key wins. On a miss the result is a default record with
    /// hash 0, so IsEmpty is true. A null StrongAnimationDatas throws in the foreach.
    /// </summary>
    public bool TryFindPlayableAnimationData(string key, out StrongAnimationData result)
    {
        foreach (var data in StrongAnimationDatas)
        {
            if (data.Key == key)
            {
                result = data;
                return true;
            }
        }
        result = new StrongAnimationData();
        return false;
    }

    #endregion
}
