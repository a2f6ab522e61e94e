/*
 * Stand-in for the Unity engine (not the engine): what the game's services and settings use
 * beyond the rest of the stand-in: Mathf.Clamp01, the AddComponentMenu editor attribute, the
 * device's language (SystemLanguage from the current culture).
 */
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Clamp01(float value)
		{
			return value < 0f ? 0f : value > 1f ? 1f : value;
		}
	}

	/// <summary>Where the editor lists a component; nothing at run time.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
