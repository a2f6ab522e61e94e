/*
 * A plain value struct that holds a hero's display data: a role path, a name, stat entries pairing
 * an RpgParameter with a float, and ability entries with icon, text, colour and active flag.
 */
using Client.Core;
using static Log;
using Shared;
using Shared.CommonData;
using static Shared.Battle.Common;

namespace Client.UI
{
	public struct IngameHeroInfo
	{
		public string heroRolePath;
		public string heroName;

		/// <summary>
		/// In a default-constructed struct this array and the abilities array are null until
		/// assigned.
		/// </summary>
		public StatInfo[] heroStats;

		public AbilityInfo[] abilities;

		public struct StatInfo
		{
			public RpgParameter parameter;
			public float value;
		}

		public struct AbilityInfo
		{
			public string iconPath;
			public string abilityName;
			public string abilityDesc;
			public UnityEngine.Color iconColor;
			public bool isActive;
		}
	}
}
