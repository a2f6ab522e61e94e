/*
 * Stand-in for the Unity engine (not the engine): the handheld device's own features. There is no
 * device here to vibrate: a vibration is logged.
 */
namespace UnityEngine
{
	public static class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Handheld: vibrate");
		}
	}
}
