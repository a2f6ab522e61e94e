/*
 * The design data of the summoner's powers (ISummonersPowerDescriptions). Init reads a storage
 * document (XML of CStorageSerializer; the client's is
 * Assets/LogicResources/Runtime/Data/SummonersPowers.bytes): each folder of the root one power, with
 *   Id (int), Tag (str), Name and Description (str: localization keys), Enabled (int 0/1 or str
 *   true/false; missing: enabled), AccountLevel (int), Icon and Tutorial (str: sprite paths),
 *   Cooldown (float: seconds) and Side (str: a UnitSide name, the side its ability targets; with
 *   neither Cooldown nor Side the power names no ability data)
 * e.g. <folder name="Blink"><int name="Id">1</int><str name="Tag">blink</str>...</folder>
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Shared.Utils;

namespace Shared.CommonData
{
	public class SummonersPowerDescriptions : ISummonersPowerDescriptions
	{
		private readonly List<Power> mPowers = new List<Power>();

		/// <summary>
		/// Data that is no storage document, or a power that does not read, is logged and left out.
		/// </summary>
		public void Init(byte[] data)
		{
			mPowers.Clear();
			var root = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(XMLExtensions.XDocumentFromBytes(data), root, false))
			{
				Log.e("SummonersPowerDescriptions: the data is no storage document");
				return;
			}
			foreach (StorageItem item in root.Items)
			{
				var folder = item as StorageFolder;
				if (folder == null)
					continue;
				try
				{
					mPowers.Add(new Power(folder));
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Log.e("SummonersPowerDescriptions: power {0} does not read: {1}", folder.Name, e.Message);
				}
			}
		}

		public IEnumerable<ISummonersPower> Descriptions
		{
			get { return mPowers; }
		}

		public string GetIconPath(short id)
		{
			Power power = mPowers.Find(p => p.Id == id);
			return power != null ? power.Icon : null;
		}

		public string GetTutorialPath(short id)
		{
			Power power = mPowers.Find(p => p.Id == id);
			return power != null ? power.Tutorial : null;
		}

		public ISummonersPowerAbilityData GetAbilityData(ISummonersPower power)
		{
			Power found = power != null ? mPowers.Find(p => p.Id == power.Id) : null;
			return found != null ? found.Ability : null;
		}

		private sealed class Power : ISummonersPower
		{
			public Power(StorageFolder folder)
			{
				Id = short.Parse(folder.GetItemAsString("Id"), NumberStyles.Integer, CultureInfo.InvariantCulture);
				Tag = folder.GetItemAsString("Tag", folder.Name);
				Name = folder.GetItemAsString("Name", string.Empty);
				Description = folder.GetItemAsString("Description", string.Empty);
				Enabled = folder.GetItemAsString("Enabled") == null || folder.GetItemAsBool("Enabled");
				AccountLevel = folder.GetItemAsInt("AccountLevel");
				Icon = folder.GetItemAsString("Icon");
				Tutorial = folder.GetItemAsString("Tutorial");
				string side = folder.GetItemAsString("Side");
				if (side != null || folder.GetItemAsString("Cooldown") != null)
				{
					Ability = new AbilityData(DeltaTime.FromSeconds(folder.GetItemAsFloat("Cooldown")),
						side != null ? (Shared.Battle.Common.UnitSide)Enum.Parse(typeof(Shared.Battle.Common.UnitSide), side) : Shared.Battle.Common.UnitSide.Enemy);
				}
			}

			public short Id { get; private set; }
			public bool Enabled { get; private set; }
			public string Name { get; private set; }
			public string Description { get; private set; }
			public string Tag { get; private set; }
			public int AccountLevel { get; private set; }
			public string Icon { get; private set; }
			public string Tutorial { get; private set; }
			public AbilityData Ability { get; private set; }
		}

		private sealed class AbilityData : ISummonersPowerAbilityData, ISummonersPowerTargetSelectorData, ISummonersPowerTargetUnitData
		{
			public AbilityData(DeltaTime cooldown, Shared.Battle.Common.UnitSide side)
			{
				Cooldown = cooldown;
				Side = side;
			}

			public DeltaTime Cooldown { get; private set; }
			public Shared.Battle.Common.UnitSide Side { get; private set; }
			public ISummonersPowerTargetSelectorData TargetSelectorData { get { return this; } }
			public ISummonersPowerTargetUnitData UnitData { get { return this; } }
		}
	}
}
