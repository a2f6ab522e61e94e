/*
 * Maps AnchorType values to Transforms listed in a serialized list. The lookup dictionary is built
 * lazily, on Awake or on the first query. GetAnchor falls back to the object's own transform when
 * the type is missing or its transform is null or destroyed. AddAnchor and Clear edit only the
 * list. The dictionary is not rebuilt once initialized, so GetAnchor and HasAnchor do not see
 * those edits, while GetAnchorTransforms, which reads the list, does.
 */
using System;
using System.Collections.Generic;
using Client;
using JetBrains.Annotations;
using Shared.Constants;
using UnityEngine;

namespace Visual
{
    public class AnchorsManager : MonoBehaviour
    {
        [SerializeField]
        private List<AnchorPair> _anchorPairs;

        private Dictionary<AnchorType, Transform> anchors;

        private bool _isInited;

        #region Unity

        #region Awake

        private void Awake()
        {
            if (!_isInited)
            {
                initAnchorsDictionary();
            }
        }

        #endregion

        #endregion

        public Transform GetAnchor(AnchorType anchorType)
        {
            if (!_isInited)
            {
                initAnchorsDictionary();
            }

            Transform result;
            // Unity's null check also treats a destroyed transform as missing, which triggers the
            // fallback.
            if (!anchors.TryGetValue(anchorType, out result) || result == null)
            {
                return transform;
            }

            return result;
        }

        /// <summary>
        /// This checks for a missing dictionary rather than the init flag, so with a null list it
        /// builds once and then keeps the empty dictionary.
        /// </summary>
        public bool HasAnchor(AnchorType anchorType)
        {
            if (anchors == null)
            {
                initAnchorsDictionary();
            }

            Transform result;
            return anchors.TryGetValue(anchorType, out result) && result != null;
        }

        public void Clear()
        {
            if (_anchorPairs != null)
            {
                _anchorPairs.Clear();
            }
        }

        public void AddAnchor(AnchorType anchorType, Transform anchorTransform)
        {
            if (_anchorPairs == null)
            {
                _anchorPairs = new List<AnchorPair>();
            }
            _anchorPairs.Add(new AnchorPair(anchorType, anchorTransform));
        }

        private void initAnchorsDictionary()
        {
            // The comparer compares and hashes by enum value, for example a type whose underlying
            // value is 3 hashes to 3.
            anchors = new Dictionary<AnchorType, Transform>(new AnchorTypeCmp());
            if (_anchorPairs == null)
            {
                Log.e("AnchorsManager.InitAnchorsDictionary: _anchorPairs == null");
                // Returns before setting the flag, so with a null list every GetAnchor call
                // rebuilds the dictionary and logs again.
                return;
            }
            for (var i = 0; i < _anchorPairs.Count; i++)
            {
                var anchorPair = _anchorPairs[i];
                // For duplicate types, the first pair in the list wins and each later one is
                // logged and skipped.
                if (anchors.ContainsKey(anchorPair.Type))
                {
                    Log.e("AnchorsManager.InitAnchorsDictionary: object with name: " + name + " have two anchors with type " +
                          anchorPair.Type);
                    continue;
                }
                anchors.Add(anchorPair.Type, anchorPair.Anchor);
            }
            _isInited = true;
        }

        /// <summary>
        /// Fills the caller's list from the serialized pairs, skipping null anchors. A null pair
        /// list throws in the foreach.
        /// </summary>
        public void GetAnchorTransforms([NotNull] List<Transform> anchorTransforms)
        {
            anchorTransforms.Clear();
            foreach (var anchorPair in _anchorPairs)
            {
                if (anchorPair.Anchor != null)
                {
                    anchorTransforms.Add(anchorPair.Anchor);
                }
            }
        }

        #region Nested classes

        private class AnchorTypeCmp : IEqualityComparer<AnchorType>
        {
            #region IEqualityComparer<AnchorType> members

            public bool Equals(AnchorType x, AnchorType y)
            {
                return x == y;
            }

            public int GetHashCode(AnchorType val)
            {
                return (int)val;
            }

            #endregion
        }

        [Serializable]
        private struct AnchorPair
        {
            public AnchorType Type;

            public Transform Anchor;

            public AnchorPair(AnchorType type, Transform anchor)
            {
                Type = type;
                Anchor = anchor;
            }
        }

        #endregion
    }
}
