/*
 * Stand-in for the Wwise sound engine's Unity integration (not the vendor's code): the event ids
 * the game computes from event names (a 32-bit FNV-1 hash of the lower-cased name, as Wwise's
 * short ids are made) and posting an event, which plays nothing: nothing is heard here. The
 * events posted are kept, so the program (and its tests) can see what would have sounded.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class AkSoundEngine
{
	public static readonly List<uint> PostedEvents = new List<uint>();

	public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
	{
		lock (PostedEvents)
			PostedEvents.Add(in_eventID);
		return in_eventID;
	}
}

public static class AkUtilities
{
	public static class ShortIDGenerator
	{
		public static uint Compute(string in_name)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(in_name.ToLowerInvariant()))
			{
				hash *= 16777619;
				hash ^= b;
			}
			return hash;
		}
	}
}
