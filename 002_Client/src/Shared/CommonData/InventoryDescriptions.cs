/*
 * The design data of inventory items (IInventoryDescriptions), read from
 * Assets/LogicResources/Runtime/Data/Inventory.bytes: a storage document (XML of
 * CStorageSerializer), each folder of the root one item with
 *   Id (int), Icon (str: the icon's asset path), and either
 *   CurrencyType (str, a CurrencyItemType name): the item stands for that currency, or
 *   ArtefactId (int), Rarity (str: Common, Rare, Epic), MinAccountLevel (int): an artefact's shards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Shared.Utils;

namespace Shared.CommonData
{
	public class InventoryDescriptions : IInventoryDescriptions
	{
		private StorageFolder mData;
		private readonly Dictionary<short, IItemData> mItems = new Dictionary<short, IItemData>();

		/// <summary>
		/// Data that is no storage document is logged and leaves the descriptions empty; an item
		/// that does not read is logged and left out.
		/// </summary>
		public void Init(byte[] data)
		{
			mItems.Clear();
			mData = new StorageFolder();
			if (!CStorageSerializer.loadFromXDoc(XMLExtensions.XDocumentFromBytes(data), mData, false))
			{
				Log.e("InventoryDescriptions: the data is no storage document");
				return;
			}
			foreach (StorageItem item in mData.Items)
			{
				var folder = item as StorageFolder;
				if (folder == null)
					continue;
				try
				{
					ItemData itemData = string.IsNullOrEmpty(folder.GetItemAsString("CurrencyType")) ? new ShardItemData(folder) : new CurrencyItemData(folder);
					mItems[itemData.Id] = itemData;
				}
				catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
				{
					Log.e("InventoryDescriptions: item {0} does not read: {1}", folder.Name, e.Message);
				}
			}
		}

		public ICurrencyItemData GetCurrencyItemData(CurrencyItemType type)
		{
			foreach (IItemData item in mItems.Values)
			{
				var currency = item as ICurrencyItemData;
				if (currency != null && currency.CurrencyType == type)
					return currency;
			}
			return null;
		}

		public IItemData GetItemData(short id)
		{
			IItemData item;
			return mItems.TryGetValue(id, out item) ? item : null;
		}

		private class ItemData : IItemData
		{
			protected ItemData(StorageFolder folder)
			{
				Id = short.Parse(folder.GetItemAsString("Id"), NumberStyles.Integer, CultureInfo.InvariantCulture);
				Icon = folder.GetItemAsString("Icon", string.Empty);
			}

			public short Id { get; private set; }
			public string Icon { get; private set; }
		}

		private sealed class CurrencyItemData : ItemData, ICurrencyItemData
		{
			public CurrencyItemData(StorageFolder folder) : base(folder)
			{
				CurrencyType = (CurrencyItemType)Enum.Parse(typeof(CurrencyItemType), folder.GetItemAsString("CurrencyType"));
			}

			public CurrencyItemType CurrencyType { get; private set; }
		}

		private sealed class ShardItemData : ItemData, IArtefactShardItemData
		{
			public ShardItemData(StorageFolder folder) : base(folder)
			{
				ArtefactId = (short)folder.GetItemAsInt("ArtefactId");
				Rarity = (ArtefactRarity)Enum.Parse(typeof(ArtefactRarity), folder.GetItemAsString("Rarity", "Common"));
				MinAccountLevel = folder.GetItemAsInt("MinAccountLevel");
			}

			public short ArtefactId { get; private set; }
			public ArtefactRarity Rarity { get; private set; }
			public int MinAccountLevel { get; private set; }
		}
	}
}
