/*
 * Unity component holding a serialized list of hero prefab entries, each with game and lobby
 * prefabs and animator controllers. It looks entries up by name, and lobby lookups consider only
 * entries that have a lobby prefab.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Polygon
{
	public class AnimationPolygonObjectsStorage : MonoBehaviour
	{
		[Serializable]
		public class PrefabData
		{
			public string Name;
			public string GamePath;
			public string LobbyPath;
			public GameObject NormalPrefab;
			public GameObject LobbyPrefab;
			public RuntimeAnimatorController UntransitionController;
			public RuntimeAnimatorController LobbyUntransitionController;

			public PrefabData(string name, string gamePath, string lobbyPath, GameObject normalPrefab, GameObject lobbyPrefab,
				RuntimeAnimatorController untransitionController, RuntimeAnimatorController lobbyUntransitionController)
			{
				Name = name;
				GamePath = gamePath;
				LobbyPath = lobbyPath;
				NormalPrefab = normalPrefab;
				LobbyPrefab = lobbyPrefab;
				UntransitionController = untransitionController;
				LobbyUntransitionController = lobbyUntransitionController;
			}
		}

		public List<PrefabData> HeroesPrefabs;

		/// <summary>
		/// Returns the first entry with the name, or null.
		/// </summary>
		public PrefabData GetDefaultPrefabByName(string prefabName)
		{
			for (int i = 0; i < HeroesPrefabs.Count; ++i)
			{
				if (HeroesPrefabs[i].Name == prefabName)
				{
					return HeroesPrefabs[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Falls back to the last entry that has a lobby prefab, or to entry 0 when none has one.
		/// For example, A(lobby), B(no lobby), C(lobby) with the name "X" gives C. An empty list
		/// throws.
		/// </summary>
		public PrefabData GetLobbyPrefabDataByName(string prefabName)
		{
			PrefabData temp = null;
			for (int i = 0; i < HeroesPrefabs.Count; ++i)
			{
				if (HeroesPrefabs[i].LobbyPrefab == null)
				{
					continue;
				}
				temp = HeroesPrefabs[i];
				if (HeroesPrefabs[i].Name == prefabName)
				{
					return HeroesPrefabs[i];
				}
			}
			if (temp == null)
			{
				temp = HeroesPrefabs[0];
			}
			return temp;
		}

		/// <summary>
		/// Only lobby mode has a fallback; any other mode can return null.
		/// </summary>
		public PrefabData GetPrefabDataByName(string prefabName, PolygonMode polygonMode)
		{
			if (polygonMode == PolygonMode.Lobby)
			{
				return GetLobbyPrefabDataByName(prefabName);
			}
			return GetDefaultPrefabByName(prefabName);
		}

		public List<string> GetModelsPrefabsNames()
		{
			List<string> temp = new List<string>();
			for (int i = 0; i < HeroesPrefabs.Count; ++i)
			{
				temp.Add(HeroesPrefabs[i].Name);
			}
			return temp;
		}

		/// <summary>
		/// Returns the names of entries that have a lobby prefab, in list order.
		/// </summary>
		public List<string> GetLobbyPrefabsList()
		{
			List<string> temp = new List<string>();
			for (int i = 0; i < HeroesPrefabs.Count; ++i)
			{
				if (HeroesPrefabs[i].LobbyPrefab != null)
				{
					temp.Add(HeroesPrefabs[i].Name);
				}
			}
			return temp;
		}
	}
}
