/*
 * Holds a list of unit chains, each given by its front unit, and saves it to or loads it from
 * storage folders. Save wraps the config in a named root folder and writes it to a file; Load
 * reads a resource file as XML into a folder tree and deserializes it. Each chain is stored as one
 * folder of unit folders, and each unit folder carries an order index. On load, the units are
 * placed by that index and relinked through NextUnit and PreviousUnit.
 */
namespace TASystem
{
    using Client;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using UnityEngine;

    public class TAConfig : ISerializable
    {
		#region --- INSPECTOR PROPERTIES

        [SerializeField]
        private List<ITAUnit> _unitChains = new List<ITAUnit>();

        #endregion

        #region --- PUBLIC STATIC METHODS

        /// <summary>
        /// Returns null and logs an error when the resource cannot be loaded; otherwise it returns
        /// a new config filled from the file.
        /// </summary>
        public static TAConfig Load(string path)
        {
            TAConfig config = null;
            IResourceFile file = ResourceSystem.Instance.LoadResourceFile(path);
            if (null == file)
            {
                Log.e("InitData : tutorialDataFiles is null by path " + path);
            }
            else
            {
                XDocument xDoc = Shared.Utils.XMLExtensions.XDocumentFromBytes(file.ReadAllBytes());
                StorageFolder rootFolder = new StorageFolder();
                // The parsed XML is loaded into an empty root folder, which Deserialize then
                // searches for the config folder.
                CStorageSerializer.loadFromXDoc(xDoc, rootFolder, false);

                config = new TAConfig();
                ((ISerializable)config).Deserialize(rootFolder);
            }

            return config;
        }

        #endregion

        #region --- PUBLIC PROPERTIES

        public List<ITAUnit> UnitChains { get { return _unitChains; } }

        public void Save(string path)
        {
            StorageFolder rootFolder = new StorageFolder(TASYSTEM_CONFIG);
            ((ISerializable)this).Serialize(rootFolder);
            CStorageSerializer.saveStorageToFile(path, rootFolder);
        }

        #endregion

        #region --- ISerializable

        const string TASYSTEM_CONFIG = "TASYSTEM_CONFIG";
        const string TASYSTEM_CONFIG_FOLDER = "TASYSTEM_CONFIG_FOLDER";
        const string TASYSTEM_CONFIG_UNIT_CHAIN_FOLDER = "TASYSTEM_CONFIG_UNIT_CHAIN_FOLDER";
        const string TASYSTEM_CONFIG_UNIT_FOLDER = "TASYSTEM_CONFIG_UNIT_FOLDER";
        const string TASYSTEM_CONFIG_UNIT_ORDER = "TASYSTEM_CONFIG_UNIT_ORDER";

        /// <summary>
        /// Writes one chain folder per list entry, in list order, under a single config folder.
        /// </summary>
        void ISerializable.Serialize(StorageFolder to)
        {
            if (null != to)
            {
                StorageFolder configFolder = new StorageFolder(TASYSTEM_CONFIG_FOLDER);
                int inChainsCount = _unitChains.Count;
                for (int i = 0, c = inChainsCount; i < c; i++)
                {
                    StorageFolder unitChainFolder = new StorageFolder(TASYSTEM_CONFIG_UNIT_CHAIN_FOLDER);
                    this.SerializeUnitChain(_unitChains[i], unitChainFolder);
                    configFolder.AddItem(unitChainFolder);
                }
                to.AddItem(configFolder);
            }
        }

        void ISerializable.Deserialize(StorageFolder from)
        {
            if (null != from)
            {
                // The list is cleared first, so loading into an existing config replaces its
                // chains instead of adding to them.
                _unitChains.Clear();
                StorageFolder configFolder = from.GetFolder(TASYSTEM_CONFIG_FOLDER);
                // Every item of the config folder is treated as a chain folder and becomes one
                // chain in the list.
                foreach (var unitChainItem in configFolder.Items)
                {
                    var unitChainFolder = unitChainItem as StorageFolder;
                    var unitChain = this.DeserializeUnitChain(unitChainFolder);
                    _unitChains.Add(unitChain);
                }
            }
        }

        /// <summary>
        /// The do-while writes the first unit before any check, so the unit passed in must not be
        /// null. For example, a chain A to B to C produces three unit folders with orders 0, 1 and
        /// 2.
        /// </summary>
        private void SerializeUnitChain(ITAUnit unit, StorageFolder folder)
        {
            int order = 0;
            do
            {
                var unitFolder = new StorageFolder(TASYSTEM_CONFIG_UNIT_FOLDER);
                var orderItem = new StorageInt(TASYSTEM_CONFIG_UNIT_ORDER, order);
                unitFolder.AddItem(orderItem);
                unit.Serialize(unitFolder);
                folder.AddItem(unitFolder);
                ++order;
                // The walk ends when a unit has no next unit, which is the tail of the chain.
                var next = unit.NextUnit;
                unit = next;
            }
            while (null != unit);
        }

        /// <summary>
        /// Rebuilds the units of one chain and links each to its neighbours, then returns the front
        /// unit. The chain folder must hold at least one unit, because element 0 is read.
        /// </summary>
        private ITAUnit DeserializeUnitChain(StorageFolder folder)
        {
            var units = new List<ITAUnit>(folder.Items.Count);
            foreach (var unitItem in folder.Items)
            {
                var unitFolder = unitItem as StorageFolder;
                var order = unitFolder.GetItemAsInt(TASYSTEM_CONFIG_UNIT_ORDER);
                // Every unit is rebuilt as a TAUnit, whatever type it was when it was saved.
                ITAUnit unit = new TAUnit();
                unit.Deserialize(unitFolder);
                // Inserting at the saved order works when folders arrive in ascending order, as
                // SerializeUnitChain writes them: order 0 goes into an empty list, then order 1
                // follows it.
                units.Insert(order, unit);
            }
            ITAUnit frontUnit = units[0];
            // Links run in both directions, so for three units, unit 1 points back to unit 0 and
            // forward to unit 2.
            for (int i = 1, c = units.Count; i < c; i++)
            {
                units[i].PreviousUnit = units[i - 1];
                units[i - 1].NextUnit = units[i];
            }
            return frontUnit;
        }

        #endregion
    }
}
