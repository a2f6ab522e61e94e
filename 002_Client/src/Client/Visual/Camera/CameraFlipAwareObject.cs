/*
 * A scene object that turns with the camera when the second team's camera is turned 180 degrees
 * (signs, texts, lights), so it faces that team's camera as it faces the first team's. The
 * objects of the loaded scene are kept in a list while they live.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Client.Battle.CameraFlipAwareObjects
{
    public class CameraFlipAwareObject : MonoBehaviour
    {
        private static readonly List<CameraFlipAwareObject> sObjects = new List<CameraFlipAwareObject>();
        private bool mFlipped;

        /// <summary>Turns every such object to the flip given (once each).</summary>
        public static void ApplyFlip(bool flip)
        {
            foreach (CameraFlipAwareObject obj in sObjects)
            {
                if (obj.mFlipped != flip)
                {
                    obj.transform.rotation = Quaternion.Euler(0f, 180f, 0f) * obj.transform.rotation;
                    obj.mFlipped = flip;
                }
            }
        }

        private void Awake()
        {
            sObjects.Add(this);
        }

        private void OnDestroy()
        {
            sObjects.Remove(this);
        }
    }
}
