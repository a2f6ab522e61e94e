/*
 * The folder for the player's own files (caches, saved results): Application.persistentDataPath,
 * asked for once and kept.
 */
using UnityEngine;

public static class PersistentDataPath
{
	private static string sPath;

	public static string persistentDataPath
	{
		get
		{
			if (sPath == null)
			{
				sPath = Application.persistentDataPath;
			}
			return sPath;
		}
	}
}
