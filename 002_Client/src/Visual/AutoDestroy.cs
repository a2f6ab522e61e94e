/*
 * Returns its object to the pool after a delay, notifying OnDestroy listeners first; Destroy
 * cancels the pending timer instead.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Visual
{
    public class AutoDestroy : MonoBehaviour
    {
        public class DestroyEvent : UnityEvent<AutoDestroy> {}
        
        public DestroyEvent OnDestroy = new DestroyEvent();

        public void Init(float timeToLive)
        {
            Invoke("SelfDestroy", timeToLive);
        }

        public void Destroy()
        {
            // Cancels every pending Invoke on this component, so SelfDestroy never runs and
            // listeners are not notified.
            CancelInvoke();
        }

        private void SelfDestroy()
        {
            OnDestroy.Invoke(this);
            Client.GameObjectsPool.SafeDespawn(gameObject);
        }
    }
}
