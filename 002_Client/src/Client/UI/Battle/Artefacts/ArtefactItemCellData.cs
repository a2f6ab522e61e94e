/*
 * Builds an immutable snapshot of one artefact for a picker cell. It takes an artefact
 * description, the inventory descriptions and the player's equipment, and works out the icon,
 * level, rarity and display state. The constructor loads the icon sprite through ResourceSystem.
 * Compare gives the list order, so available, rarer and higher-level entries come first.
 */
using Client.CoreLoop;
using Shared.Battle.Artefacts;
using Shared.CommonData;
using UnityEngine;

namespace Client.UI.Battle.Artefacts
{
	public struct ArtefactItemCellData
	{
		private byte level;

		private Sprite icon;

		private ArtefactItemState state;

		private bool isSpark;

		private short descID;

		private bool isRecommended;

		/// <summary>
		/// Kept apart from state. Any artefact the player owns is available, including Active and
		/// WrongType ones. It is used only for sorting.
		/// </summary>
		private bool isAvailable;

		private Shared.CommonData.ArtefactRarity rarity;

		public short DescID
		{
			get
			{
				return descID;
			}
		}

		public int Level
		{
			get
			{
				return level;
			}
		}

		public Sprite Icon
		{
			get
			{
				return icon;
			}
		}

		public ArtefactItemState State
		{
			get
			{
				return state;
			}
		}

		public bool IsSpark
		{
			get
			{
				return isSpark;
			}
		}

		public bool IsRecommended
		{
			get
			{
				return isRecommended;
			}
		}

		public ArtefactItemCellData(IArtefactData artefactDescription, IArtefactsData artefactsData, Shared.Battle.IUnitEquipment playerEquipment, bool isRecommended = false)
		{
			if (artefactDescription != null)
			{
				descID = artefactDescription.Id;
				isSpark = (artefactDescription.Type == ArtefactType.Spark);
				this.isRecommended = isRecommended;
				// When the shard lookup fails, an error is logged and the entry becomes
				// Unavailable with no icon. The spark flag and recommendation are still kept.
				IArtefactShardItemData artefactShardItemData = artefactsData.InventoryDescriptions.GetItemData(artefactDescription.ShardItemId) as IArtefactShardItemData;
				if (artefactShardItemData == null)
				{
					Log.e("no item desc for shard item id {0}", artefactDescription.ShardItemId);
					icon = null;
					level = 0;
					state = ArtefactItemState.Unavailable;
					isAvailable = false;
					rarity = ArtefactRarity.None;
					return;
				}
				icon = ResourceSystem.Instance.LoadAsset<Sprite>(artefactShardItemData.Icon);
				rarity = artefactShardItemData.Rarity;
				IPlayerArtefact availableArtefact = playerEquipment.GetAvailableArtefact(artefactDescription.Id);
				if (availableArtefact != null)
				{
					level = availableArtefact.Level;
					isAvailable = true;
					if (playerEquipment.IsActiveArtefact(artefactDescription.Id))
					{
						state = ArtefactItemState.Active;
						return;
					}
					// The next slot to fill has index ActiveArtefactsCount. For example, with two
					// active artefacts, the type of slot 2 is checked. If an owned battle artefact
					// meets a Spark slot, or there are no free slots, the result is WrongType.
					ArtefactType artefactSlotType = playerEquipment.GetArtefactSlotType(playerEquipment.ActiveArtefactsCount);
					state = ((artefactDescription.Type != artefactSlotType || !playerEquipment.HasFreeArtefactSlots) ? ArtefactItemState.WrongType : ArtefactItemState.Available);
					return;
				}
				level = 0;
				isAvailable = false;
				state = ArtefactItemState.Unavailable;
			}
			else
			{
				// A null description gives a placeholder with DescID -1 and every flag false.
				descID = -1;
				level = 0;
				isAvailable = false;
				state = ArtefactItemState.Unavailable;
				isSpark = false;
				icon = null;
				this.isRecommended = false;
				rarity = ArtefactRarity.None;
			}
		}

		/// <summary>
		/// Every key is compared second against first, so each key sorts in descending order. The
		/// keys are availability (owned first), rarity (higher enum value first), sparks before
		/// battle artefacts, higher level, then higher DescID. For example, an owned level 1
		/// artefact sorts before an unowned one of any rarity.
		/// </summary>
		public static int Compare(ArtefactItemCellData a1, ArtefactItemCellData a2)
		{
			int num = a2.isAvailable.CompareTo(a1.isAvailable);
			if (num == 0)
			{
				num = a2.rarity.CompareTo(a1.rarity);
				if (num == 0)
				{
					num = a2.isSpark.CompareTo(a1.isSpark);
					if (num == 0)
					{
						num = a2.level.CompareTo(a1.level);
						if (num == 0)
						{
							num = a2.DescID.CompareTo(a1.DescID);
						}
					}
				}
			}
			return num;
		}
	}
}
