/*
 * Stand-in for the Unity engine (not the engine): Input, for the keys the screen device presses.
 * There is no keyboard: the device's "back" command presses KeyCode.Escape (what Unity reports for
 * a phone's back button). GetKeyDown is true during one frame: the frame whose start ran the
 * command, or the next one for a key pressed in the middle of a frame.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
	}

	public static partial class Input
	{
		private static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> sPressed = new HashSet<KeyCode>();

		/// <summary>True during the frame in which the key was pressed.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return sDown.Contains(key);
		}

		/// <summary>The device pressed the key: down from the next frame start on, for one frame.</summary>
		internal static void Press(KeyCode key)
		{
			lock (sPressed)
				sPressed.Add(key);
		}

		/// <summary>A new frame: the keys pressed since the last frame start are down, the others up.</summary>
		internal static void NewFrame()
		{
			sDown.Clear();
			lock (sPressed)
			{
				sDown.UnionWith(sPressed);
				sPressed.Clear();
			}
		}
	}
}
