/*
 * IsPlaying reports a private static flag that starts false and is not set here. Init has an empty
 * body.
 */
using UnityEngine;

namespace DBG
{
	public class PlayModeNotifier
	{
		private static bool inPlayMode = false;
		
		public PlayModeNotifier()
		{
		}	

		public static void Init()
		{
		}

		public static bool IsPlaying { 
			get { 
				return inPlayMode; 
			} 
		}
	}
}
