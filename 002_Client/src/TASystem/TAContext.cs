/*
 * Keeps string pairs in two lists at matching indices, a form Unity can serialize, and writes them
 * to a storage folder as one string item per pair. Deserialize clears the pairs and then refills
 * them from that folder through SetPair.
 */
namespace TASystem
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// The string key/value pairs an action or a condition reads when it runs. Setting a key again
    /// replaces its value.
    /// </summary>
    [Serializable]
    public class TAContext : ISerializable
    {
        /// <summary>
        /// Index i of _keys pairs with index i of _values. Every add and every remove changes both
        /// lists, so their counts stay equal.
        /// </summary>
        [SerializeField]
        private List<string> _keys = new List<string>();
        [SerializeField]
        private List<string> _values = new List<string>();

        const string TASYSTEM_CONTEXT_FOLDER = "TASYSTEM_CONTEXT_FOLDER";

        public void SetPair(string key, string value)
        {
            int index = _keys.IndexOf(key);
            if (index < 0)
            {
                _keys.Add(key);
                _values.Add(value);
            }
            else
            {
                // A key that is already present keeps its position and only its value changes, so
                // the pairs stay in the order their keys were first set.
                _values[index] = value;
            }
        }

        public void RemovePair(string key)
        {
            int index = _keys.IndexOf(key);
            if (index >= 0)
            {
                // Both lists lose the same index, so the pairs stay aligned. An unknown key
                // changes nothing.
                _keys.RemoveAt(index);
                _values.RemoveAt(index);
            }
        }

        #region --- ISerializable

        void ISerializable.Serialize(StorageFolder to)
        {
            if (null != to)
            {
                // The pairs are nested in a folder of their own, so the context can sit beside
                // other items in the same folder.
                var contextFolder = new StorageFolder(TASYSTEM_CONTEXT_FOLDER);
                for (int i = 0, c = _keys.Count; i < c; i++)
                {
                    contextFolder.AddItem(new StorageString(_keys[i], _values[i]));
                }
                to.AddItem(contextFolder);
            }
        }

        void ISerializable.Deserialize(StorageFolder from)
        {
            if (null != from)
            {
                // The pairs are cleared only when a folder is given. A folder without the context
                // folder in it leaves the context empty.
                _keys.Clear();
                _values.Clear();
                var contextFolder = from.GetFolder(TASYSTEM_CONTEXT_FOLDER);
                if (null != contextFolder)
                {
                    foreach (var item in contextFolder.Items)
                    {
                        // Because this goes through SetPair, a name that appears twice keeps its
                        // first position and its last value.
                        SetPair(item.Name, item.asString());
                    }
                }
            }
        }

        #endregion
    }
}
