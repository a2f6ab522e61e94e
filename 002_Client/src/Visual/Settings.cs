/*
 * Holds a global debug flag. Assigning a different value logs it and raises OnDebugChanged, while
 * assigning the current value does nothing.
 */
using UnityEngine;

namespace Visual
{
    public static class Settings
    {
        public delegate void OnChanged();
        public static event OnChanged OnDebugChanged;

        private static bool debug = false;

        public static bool Debug
        {
            get
            {
                return debug;
            }
            set
            {
                if (debug != value)
                {
                    debug = value;
                    Log.d("NEW DEBUG: {0}", debug);
                    // The null check skips raising the event when nobody has subscribed.
                    if (OnDebugChanged != null) OnDebugChanged();                    
                }
            }
        }
    }
}
