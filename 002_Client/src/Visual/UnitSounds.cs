/*
 * A unit's animation sounds: an animation key starting or stopping posts the unit's sound event
 * "<prefix>_<key>_Play" or "<prefix>_<key>_Stop" on the unit's object (the prefix is the unit's
 * name when none is set).
 */
using UnityEngine;

namespace Visual
{
    public class UnitSounds : MonoBehaviour
    {
        public enum EventType
        {
            Play,
            Stop,
        }

        [SerializeField]
        private string soundPrefix;

        public void PlaySound(string animationKey, EventType eventType)
        {
            var prefix = string.IsNullOrEmpty(soundPrefix) ? gameObject.name : soundPrefix;
            AkSoundEngine.PostEvent(string.Format("{0}_{1}_{2}", prefix, animationKey, eventType), gameObject);
        }
    }
}
