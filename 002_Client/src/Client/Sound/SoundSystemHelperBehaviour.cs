/*
 * The sound system's behaviour on its GameObject: it hands Unity's late update, pause, focus, quit
 * and destroy messages to its owner.
 */
using UnityEngine;

namespace Client.Sound
{
	public class SoundSystemHelperBehaviour : MonoBehaviour
	{
		public ISoundSystemHelperOwner Owner;

		void LateUpdate ()
		{
			if (Owner != null) {
				Owner.LateUpdate ();
			}
		}

		void OnApplicationPause (bool pauseStatus)
		{
			if (Owner != null) {
				Owner.OnApplicationPause (pauseStatus);
			}
		}

		void OnApplicationFocus (bool focus)
		{
			if (Owner != null) {
				Owner.OnApplicationFocus (focus);
			}
		}

		void OnApplicationQuit ()
		{
			if (Owner != null) {
				Owner.OnApplicationQuit ();
			}
		}

		void OnDestroy ()
		{
			if (Owner != null) {
				Owner.OnDestroy ();
			}
		}
	}
}
