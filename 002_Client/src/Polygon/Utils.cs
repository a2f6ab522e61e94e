using UnityEngine;

namespace Polygon
{
    public static class Utils
    {
        /// <summary>
        /// Logs errorMessage and returns null when no object of type T is found.
        /// </summary>
        public static T FindMonoBehavior<T>(string errorMessage) where T : MonoBehaviour
        {
            var object_ = GameObject.FindObjectOfType<T>();
            if (object_ == null)
                Log.e(errorMessage);
            return object_;
        }
    }
}
