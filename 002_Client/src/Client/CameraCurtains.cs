/*
 * The curtains of the UI that cover the screen while the battle camera moves into place (the
 * window pool holds them, see WindowsPool.CameraCurtains). Opening them hides their object.
 */
using UnityEngine;

namespace Client
{
	public class CameraCurtains : MonoBehaviour
	{
		public void CurtainsOpen()
		{
			gameObject.SetActive(false);
		}
	}
}
