/*
 * Stand-in for the Unity engine (not the engine): what the game's services and settings use
 * beyond the rest of the stand-in: the AddComponentMenu editor attribute, the
 * size an encoded image states (Texture2D.LoadImage keeps it; no pixels are decoded), and the
 * device's language (Application.systemLanguage, from the current culture).
 */
using System;

namespace UnityEngine
{
	/// <summary>Where the editor lists a component; nothing at run time.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>The size an encoded image states: a PNG's IHDR, a JPEG's start-of-frame.</summary>
	internal static class ImageSize
	{
		public static bool Read(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null)
				return false;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = BigEndian(data, 16);
				height = BigEndian(data, 20);
				return true;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				return false;
			int i = 2;
			while (i + 9 < data.Length && data[i] == 0xFF)
			{
				byte marker = data[i + 1];
				int length = (data[i + 2] << 8) | data[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = (data[i + 5] << 8) | data[i + 6];
					width = (data[i + 7] << 8) | data[i + 8];
					return true;
				}
				i += 2 + length;
			}
			return false;
		}

		private static int BigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}
	}
}

namespace UnityEngine
{
	/// <summary>The languages the device may be set to (those a culture's English name starts with).</summary>
	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, Unknown = 42,
	}
}
