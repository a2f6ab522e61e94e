/*
 * The unit descriptions of a battle, by description id.
 * A descriptions file (e.g. Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/
 * HeroDescriptions.bytes) holds a storage document (XML of CStorageSerializer): each folder in the
 * root folder is one unit, with the items
 *   DescriptionId         int, the id
 *   Name                  str, the design name
 *   ClassType             str, a UnitClassType name (Hero, Minion, Tower...)
 *   RecommendedArtefacts  str, optional: artefact ids separated by commas
 *   Abilities             folder, optional: one folder per ability slot, with SlotType (str, an
 *                         AbilitySlotType name), SlotTypeId (int), AbilityId (int), and the
 *                         optional OverviewHeader and Overview (str, localization keys), Icon
 *                         (str, the icon's asset path) and how the ability aims (TargetSelectorData):
 *                         Range (float; none: the ability does not aim), Targets (str, the
 *                         UnitClassType of the units it targets; none: it aims at a point) and
 *                         Side (str, a UnitSide name; Enemy when missing)
 * for example
 *   <folder name="Units">
 *     <folder name="Unit"><int name="DescriptionId">1</int><str name="Name">Knight</str><str name="ClassType">Hero</str></folder>
 *   </folder>
 * A unit without a DescriptionId is skipped; a later unit of the same id replaces an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Shared.Battle;
using Shared.Utils;

namespace Shared.CommonData
{
	public class Descriptions
	{
		private const string ITEM_DESCRIPTION_ID = "DescriptionId";
		private const string ITEM_NAME = "Name";
		private const string ITEM_CLASS_TYPE = "ClassType";
		private const string ITEM_RECOMMENDED_ARTEFACTS = "RecommendedArtefacts";
		private const string FOLDER_ABILITIES = "Abilities";

		private readonly Dictionary<short, UnitDescription> mUnitDescriptions = new Dictionary<short, UnitDescription>();

		public Descriptions()
		{
		}

		public Descriptions(IEnumerable<UnitDescription> units)
		{
			foreach (var unit in units)
				mUnitDescriptions[unit.DescriptionId] = unit;
		}

		public Dictionary<short, UnitDescription> UnitDescriptions { get { return mUnitDescriptions; } }

		/// <summary>
		/// Null when no unit has the id.
		/// </summary>
		public UnitDescription GetUnitDescription(short descriptionId)
		{
			UnitDescription result;
			return mUnitDescriptions.TryGetValue(descriptionId, out result) ? result : null;
		}

		/// <summary>
		/// Replaces the units with those of a descriptions file (path names it in the log). Data
		/// that is no storage document, or a unit that does not read, is logged and leaves no unit
		/// or skips that unit.
		/// </summary>
		public void SetDescriptionsData(string path, byte[] data)
		{
			mUnitDescriptions.Clear();

			var root = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(XMLExtensions.XDocumentFromBytes(data), root, false))
			{
				Log.e("Descriptions: {0} holds no unit descriptions", path);
				return;
			}

			foreach (StorageItem item in root.Items)
			{
				var unitFolder = item as StorageFolder;
				if (unitFolder == null)
					continue;
				try
				{
					UnitDescription unit = ReadUnit(unitFolder);
					if (unit != null)
						mUnitDescriptions[unit.DescriptionId] = unit;
					else
						Log.e("Descriptions: {0}: unit {1} has no {2}", path, unitFolder.Name, ITEM_DESCRIPTION_ID);
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Log.e("Descriptions: {0}: unit {1} does not read: {2}", path, unitFolder.Name, e.Message);
				}
			}
		}

		/// <summary>
		/// Adds the units of another set (loaded from path). A unit whose id is here already
		/// replaces it when overwrite is set; otherwise the one here stays and the clash is logged.
		/// </summary>
		public void AddDescriptions(string path, Dictionary<short, UnitDescription> descriptions, bool overwrite)
		{
			foreach (var pair in descriptions)
			{
				if (!overwrite && mUnitDescriptions.ContainsKey(pair.Key))
				{
					Log.e("Descriptions: unit {0} of {1} is described already", pair.Key, path);
					continue;
				}
				mUnitDescriptions[pair.Key] = pair.Value;
			}
		}

		private static UnitDescription ReadUnit(StorageFolder folder)
		{
			string id = folder.GetItemAsString(ITEM_DESCRIPTION_ID);
			if (string.IsNullOrEmpty(id))
				return null;

			var unit = new UnitDescription();
			unit.DescriptionId = short.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture);
			unit.Name = folder.GetItemAsString(ITEM_NAME);
			string classType = folder.GetItemAsString(ITEM_CLASS_TYPE);
			if (!string.IsNullOrEmpty(classType))
				unit.ClassType = (UnitClassType)Enum.Parse(typeof(UnitClassType), classType, false);

			string artefacts = folder.GetItemAsString(ITEM_RECOMMENDED_ARTEFACTS);
			if (!string.IsNullOrEmpty(artefacts))
			{
				string[] ids = artefacts.Split(',');
				var recommended = new short[ids.Length];
				for (int i = 0; i < ids.Length; i++)
					recommended[i] = short.Parse(ids[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
				unit.RecommendedArtefacts = recommended;
			}

			StorageFolder abilities = folder.GetFolder(FOLDER_ABILITIES);
			if (abilities != null)
			{
				var slots = new List<AbilitySlotData>();
				foreach (StorageItem item in abilities.Items)
				{
					var slot = item as StorageFolder;
					if (slot == null)
						continue;
					var data = new AbilitySlotData(
						(AbilitySlotType)Enum.Parse(typeof(AbilitySlotType), slot.GetItemAsString("SlotType"), false),
						int.Parse(slot.GetItemAsString("SlotTypeId"), NumberStyles.Integer, CultureInfo.InvariantCulture),
						int.Parse(slot.GetItemAsString("AbilityId"), NumberStyles.Integer, CultureInfo.InvariantCulture),
						slot.GetItemAsString("OverviewHeader"),
						slot.GetItemAsString("Overview"));
					slots.Add(data);
					string icon = slot.GetItemAsString("Icon");
					if (!string.IsNullOrEmpty(icon))
						unit.SetAbilityIcon(data.SlotTypeId, icon);
					string range = slot.GetItemAsString("Range");
					if (!string.IsNullOrEmpty(range))
						unit.SetTargetSelector(data.AbilityId, new TargetSelectorData(
							(UnitClassType)Enum.Parse(typeof(UnitClassType), slot.GetItemAsString("Targets", "Unknown"), false),
							(Shared.Battle.Common.UnitSide)Enum.Parse(typeof(Shared.Battle.Common.UnitSide), slot.GetItemAsString("Side", "Enemy"), false),
							float.Parse(range, NumberStyles.Float, CultureInfo.InvariantCulture)));
				}
				unit.Abilities = new AbilitySetData(slots.ToArray());
			}
			return unit;
		}
	}
}
