/*
 * A process-wide resource front end for the game client. Initialize creates the single instance,
 * binds it to an asset-bundle provider and a resource checker, and registers its Update on the
 * global scheduler. Paths that begin with "Assets" are served by the bundle provider and all other
 * paths by Unity's Resources folder. Most public calls first check IsReady and, when it is false,
 * log an error and return null, false or nothing. Bundle-ball loads and async level loads become
 * operations in a shared queue that advances only when Update runs. The typed Load...Data methods
 * read fixed .bytes or XML files through LoadResourceFile and pass the bytes to description
 * classes.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using WELRITEC.Operations;
using Operation = WELRITEC.Operations.Operation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using Client.Core;
using Client.Utils;
using Utils;
using Shared.Battle;
using Shared.Battle.Trusted;
using Shared.CommonData;
using static Shared.Meta.Quests.Common;
using Shared.ResourceChecker;
using Shared.Utils;
using Services.Statistic;
using I2.Loc;

namespace Client
{
	public class ResourceSystem : IBattleResourcesProvider
	{
		/// <summary>
		/// Assigned only inside Initialize, under syncRoot. It is volatile so that Instance and
		/// Exists, which read it outside the lock, see the latest assignment.
		/// </summary>
		private static volatile ResourceSystem instance			= null;
		private static          object         syncRoot			= new object();
		/// <summary>
		/// Produces ImportantResourceHash. It is built with a ResourceFileContentProvider, which
		/// reads files back through Instance.
		/// </summary>
		private 				ResourceChecker 				importantResourceHash;
		private IBundlesProvider resourceProvider;

		/// <summary>
		/// Holds bundle-ball load operations and wrapped async level loads. They move forward only
		/// when Update calls operationQueue.Update.
		/// </summary>
		private OperationQueue<Operation> operationQueue = new OperationQueue<Operation>();

		public static bool Exists
		{
			get {return instance != null;}
		}
		/// <summary>
		/// Never creates the instance. Before Initialize it logs an error and returns null, so
		/// Initialize must be called first.
		/// </summary>
		public static ResourceSystem Instance
		{
			get
			{
				if(instance == null)
				{
					Log.e("Call ResourceSystem.Initialize(...) before using it");
				}
				return instance;
			}
		}

		// -------------------------------------------------------------------
		public static void Initialize(string URL, IAssetStatistic statistics, bool reinit)
		{
			// A second call without reinit returns at once and ignores its URL and statistics, so
			// the first configuration wins. With reinit, the old provider is destroyed before the
			// new instance is built.
			lock(syncRoot)
			{
				if(instance != null)
				{
					if (reinit)
					{
						instance.Destroy();
						instance = null;
					}
					else
					{
						return;
					}
				}

				// The instance is published before the provider and checker are created.
				// ResourceFileContentProvider reaches files through Instance, so it resolves to
				// this new object.
				instance = new ResourceSystem();
				// From here on the global scheduler calls Update. Without this the operation queue
				// would never advance.
				Director.Instance.GlobalScheduler.ScheduleUpdate(instance.Update, 0.1f);

				Log.d("ResourceSystem.Initialize: url: {0}", URL);

				instance.resourceProvider = new AssetBundlesResourceProvider(URL, statistics);
				instance.importantResourceHash = new ResourceChecker(new ResourceFileContentProvider());
			}
		}

		/// <summary>
		/// Destroys and drops the provider. Initialize replaces the instance straight after this
		/// call.
		/// </summary>
		private void Destroy()
		{
			resourceProvider.Destroy();
			resourceProvider = null;
		}

		// -------------------------------------------------------------------
		public bool IsReady { get { return resourceProvider.IsReady; } }
		public string Version
		{
			get{return resourceProvider.Version;}
		}
		public BundlesLoadingProgress LoadingProgress
		{
			get{return resourceProvider.LoadingProgress;}
		}
		/// <summary>
		/// Reads the checker's current hash. RefreshImportantResourceHash asks the checker to
		/// recompute it.
		/// </summary>
		public string ImportantResourceHash
		{
			get{return importantResourceHash.ResourceHash;}
		}

		// -------------------------------------------------------------------
		public Operation LoadAllBundles(Action action = null)
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return null;
			}

			// AreAllBundlesAvailable checks this same bundle-ball name, so the two methods must
			// change together.
			string allBundles = "FULLGAME";
			return LoadBundleBall(allBundles, action);
		}

		public bool AreAllBundlesAvailable()
		{
			string allBundles = "FULLGAME";
			return IsBundleBallAvailable(allBundles);
		}

		public Operation LoadBundleBall(string bundleBallName, Action action = null)
		{
			// When the system is not ready, null is returned and action is never invoked.
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return null;
			}

			// The operation does nothing until the queue updates it. Its first Update either
			// finishes at once, if the ball is already available, or asks the provider to load it.
			BundleBallLoadOperation loadOperation = new BundleBallLoadOperation(bundleBallName);
			if(action != null)
			{
				// The callback ignores the operation argument and runs when the operation reports
				// completion.
				loadOperation.OnComplete += (op) => 
				{
					action();
				};
			}
			operationQueue.AddOperation(loadOperation);
			return loadOperation;
		}

        public Operation LoadBundleBalls(string[] bundleBallNames, Action action = null)
        {
            if (!IsReady)
            {
                Log.e("ResourceSystem is not ready yet");
                return null;
            }

            BundleBallsLoadOperation loadOperation = new BundleBallsLoadOperation(bundleBallNames);
            if (action != null)
            {
                loadOperation.OnComplete += (op) =>
                    {
                        action();
                    };
            }
            operationQueue.AddOperation(loadOperation);
            return loadOperation;
        }

        /// <summary>
        /// Convenience overload: LoadBundleBalls("a", "b", cb) behaves the same as passing new[]
        /// {"a", "b"}.
        /// </summary>
        public Operation LoadBundleBalls(string bundleBall1, string bundleBall2, Action action = null)
        {
            return LoadBundleBalls(new string[] { bundleBall1, bundleBall2 }, action);
        }

	    /// <summary>
	    /// Polls availability on each queue Update and sends the provider load request at most
	    /// once. m_init records that the request has been sent.
	    /// </summary>
	    public class BundleBallLoadOperation : Operation
		{
			protected string m_BundleBall;

			private bool m_init = false;

			public BundleBallLoadOperation(string bundleBall)
			{
				m_BundleBall = bundleBall;
			}

			/// <summary>
			/// Example: the ball is unavailable on the first Update, so LoadBundleBall is called
			/// and m_init becomes true. Later Updates only poll until IsBundleBallAvailable turns
			/// true, then State becomes Finished.
			/// </summary>
			public override void Update()
			{
				bool isAvailable = ResourceSystem.Instance.IsBundleBallAvailable(m_BundleBall);
				if(isAvailable)
				{
					State = OperationState.Finished;
				}
				else if(!m_init)
				{
					// Reaches the private provider field through the singleton. This is allowed
					// because the class is nested inside ResourceSystem.
					ResourceSystem.Instance.resourceProvider.LoadBundleBall(m_BundleBall);
					m_init = true;
				}
			}
	    }

        /// <summary>
        /// Multi-ball variant that finishes only when every listed ball is available. On the first
        /// unfinished Update it requests every ball in the array, including balls that are already
        /// available.
        /// </summary>
        public class BundleBallsLoadOperation : Operation
        {
            protected string[] m_BundleBalls;

            private bool m_init = false;

            public BundleBallsLoadOperation(string[] bundleBalls)
            {
                m_BundleBalls = bundleBalls;
            }

            public override void Update()
            {
                // With an empty array IsDone is true at once, so the operation finishes without
                // sending any request.
                bool isAvailable = IsDone;
                if (isAvailable)
                {
                    State = OperationState.Finished;
                }
                else if (!m_init)
                {
                    for (int i = 0; i < m_BundleBalls.Length; i++)
                    {
                        ResourceSystem.Instance.resourceProvider.LoadBundleBall(m_BundleBalls[i]);
                    }
                    m_init = true;
                }
            }

            /// <summary>
            /// Stops at the first unavailable ball. IsBundleBallAvailable also returns false while
            /// the system is not ready.
            /// </summary>
            private bool IsDone
            {
                get
                {
                    for (int i = 0; i < m_BundleBalls.Length; i++)
                    {
                        if (!ResourceSystem.Instance.IsBundleBallAvailable(m_BundleBalls[i]))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }

		/// <summary>
		/// Reads a blob file from the fixed logic blobs folder through LoadResourceFile. When the
		/// file is missing, Init is skipped and no bytes are given to the provider.
		/// </summary>
		private class UnityBlobDataProvider : BlobDataProvider
		{
			private const string BLOBS_PATH = "Assets/LogicResources/Runtime/Logic/Blobs/";

			public UnityBlobDataProvider(ResourceSystem rs, string fileName)
			{
				IResourceFile blobFile = rs.LoadResourceFile(BLOBS_PATH + fileName);
				if(blobFile != null)
				{
					Init(blobFile.ReadAllBytes());
				}
			}
		}

		/// <summary>
		/// IsReady is checked first, so the provider is not queried before it is ready.
		/// </summary>
		public bool IsBundleBallAvailable(string bundleName)
		{
			return IsReady && resourceProvider.IsBundleBallAvailable(bundleName);
		}

		// ----------------------------------------------------------------------------
		public void LoadLevel(string levelName, bool additive = false)
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return;
			}

			// Only the file name without its extension goes to the provider, e.g.
			// "Assets/Scenes/Battle.unity" becomes "Battle".
			resourceProvider.LoadLevel(Path.GetFileNameWithoutExtension(levelName), additive);
		}

		public AsyncOperation LoadLevelAsync(string levelName, bool additive = false)
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return null;
			}

			AsyncOperation ao = resourceProvider.LoadLevelAsync(Path.GetFileNameWithoutExtension(levelName), additive);
			if(ao != null)
			{
				// The wrapper is queued while the raw Unity AsyncOperation is returned to the
				// caller. A null result from the provider is returned as is and nothing is queued.
				AsyncOperationWrapper operation = new AsyncOperationWrapper(ao);
				operationQueue.AddOperation(operation);
			}
			return ao;
		}

		public void UnloadLevel(string levelName)
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return;
			}

			resourceProvider.UnloadLevel(Path.GetFileNameWithoutExtension(levelName));
		}

	    /// <summary>
	    /// Returns null when the file cannot be read. Otherwise the bytes are parsed as XML and
	    /// turned into map data.
	    /// </summary>
	    public IMapData LoadMapData(string path)
	    {
            IMapData mapData = null;
            IResourceFile dataFile = this.LoadResourceFile(path);
            // LoadResourceFile may return null, which leaves data null for the check below.
            byte[] data = dataFile != null ? dataFile.ReadAllBytes() : null;

            if (data == null)
            {
				Log.e("BattleCore.InitData: mapDataFiles is null by path " + path);
            }
            else
            {
                XDocument xDoc = XMLExtensions.XDocumentFromBytes(data);
                mapData = MapData.CreateFromXDoc(xDoc);
            }
	        
	        return mapData;
	    }

        /// <summary>
        /// Never returns null. An empty path or a missing file yields a new empty
        /// ResourceUsageStatistics, and an existing file is read as XML text.
        /// </summary>
        public ResourceUsageStatistics LoadResourceUsageStatistics(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                var resourceUsageFile = this.LoadResourceFile(path);
                if (resourceUsageFile != null)
                {
                    return ResourceUsageHelper.DeserialiseFromXml(resourceUsageFile.ReadAllText());
                }
            }
            return new ResourceUsageStatistics();
        }

		/// <summary>
		/// As in the other single-file loaders below, a missing file is logged and a newly
		/// constructed, uninitialised descriptions object is returned rather than null.
		/// </summary>
		public MissionsData LoadMissionData()
		{
			MissionsData descriptions = new MissionsData();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/MissionsData.bytes");
			if(dataFile == null)
			{
				Log.e("MissionsData is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public InventoryDescriptions LoadInventoryData()
		{
			InventoryDescriptions descriptions = new InventoryDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/Inventory.bytes");
			if(dataFile == null)
			{
				Log.e("Inventory Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public AchievementsDescriptions LoadAchievementsData()
		{
			AchievementsDescriptions descriptions = new AchievementsDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/Achievements.bytes");
			if(dataFile == null)
			{
				Log.e("Achievements Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public SummonersPowerDescriptions LoadSummonersPowersData()
		{
			SummonersPowerDescriptions descriptions = new SummonersPowerDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/SummonersPowers.bytes");
			if(dataFile == null)
			{
				Log.e("Summoners Powers Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public ISparksDescriptions LoadSparksData()
		{
			SparksDescriptions descriptions = new SparksDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/Sparks.bytes");
			if(dataFile == null)
			{
				Log.e("Sparks Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public IBattleItemsDescriptions LoadBattleItemsData()
		{
			BattleItemsDescriptions descriptions = new BattleItemsDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/BattleItems.bytes");
			if(dataFile == null)
			{
				Log.e("Battle Items Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public ArtefactsDescriptions LoadArtefactsData()
		{
			// The artefacts are read from the sparks table (the sparks are the artefacts' older name).
			ArtefactsDescriptions descriptions = new ArtefactsDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/Sparks.bytes");
			if(dataFile == null)
			{
				Log.e("Artefacts Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public IItemsDescriptions LoadItemsDescriptions()
		{
			return null;
		}

		public PlayerAvatarDescriptions LoadPlayerAvatarsData ()
		{
			PlayerAvatarDescriptions descriptions = new PlayerAvatarDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/PlayerAvatars.bytes");
			if(dataFile == null)
			{
				Log.e("Player avatars Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		public PlayerAvatarFrameDescriptions LoadPlayerAvatarFramesData ()
		{
			PlayerAvatarFrameDescriptions descriptions = new PlayerAvatarFrameDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/PlayerAvatarFrames.bytes");
			if(dataFile == null)
			{
				Log.e("Player avatars Data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		/// <summary>
		/// Merges the templates from every file the provider returns for the Ai folder, in array
		/// order. Unlike the single-file loaders, it returns null when no files are found.
		/// </summary>
		public IEnumerable<AiTemplateDescData> LoadAiTemplatesData()
		{
			List<AiTemplateDescData> descriptions = new List<AiTemplateDescData>();

			var dataFiles = this.LoadAllResourceFiles("Assets/LogicResources/Runtime/Data/Ai");

			if(dataFiles == null || dataFiles.Length == 0)
			{
				Log.e("Ai templates data is null!");
				return null;
			}

            foreach (var dataFile in dataFiles)
            {
                var xDoc = XMLExtensions.XDocumentFromBytes(dataFile.ReadAllBytes());
                var dataQuests = AiTemplateDescData.CreateFromXDoc(xDoc);

                descriptions.AddRange(dataQuests);
            }

            return descriptions;
		}

		public RewardQueueDescriptions LoadRewardsQueueData()
		{
			RewardQueueDescriptions descriptions = new RewardQueueDescriptions();
			IResourceFile dataFile = this.LoadResourceFile("Assets/LogicResources/Runtime/Data/RewardQueues.bytes");
			if(dataFile == null)
			{
				Log.e("Rewards queue data is null!");
			}
			else
			{
				descriptions.Init(dataFile.ReadAllBytes());
			}
			return descriptions;
		}

		/// <summary>
		/// Parses the full quest XML into plain quest descriptions, then converts them with the
		/// hero descriptions into the client form. Returns null if the file is missing.
		/// </summary>
		public Shared.Meta.Quests.Client.Descriptions LoadQuestDescriptions(Shared.CommonData.Descriptions heroDescription)
		{
			var questsAssetName = "Assets/LogicResources/Runtime/Data/Quests/QuestsFullData.xml";
      		var dataQuests = this.LoadResourceFile(questsAssetName);
      		if(dataQuests == null)
      		{
      			Log.e("Quests data is null!");
      			return null;
      		}
      		var xDoc = XMLExtensions.XDocumentFromBytes(dataQuests.ReadAllBytes());
      		var questsDescriptions =  new XmlQuestsReader(xDoc);
			var simpleQuestDescriptions = questsDescriptions.Read();

			var descriptions = Shared.Meta.Quests.Client.ConvertFrom(simpleQuestDescriptions, heroDescription);
			return descriptions;
		}

        public void RefreshImportantResourceHash()
        {
            this.importantResourceHash.RefreshHash();
        }

		/// <summary>
		/// Order: install the algorithms blob as the static data provider, pass on the resources
		/// blob data, then reload unit descriptions from the default path (null selects it).
		/// </summary>
		public void ReloadBlobs()
		{
			StaticDataFactoryBase<StaticDataFactory>.SetDataProvider(new UnityBlobDataProvider(this, "algorithms.bytes"));
			SetResorcesBlobDataHelper.SetResorcesBlobData(new UnityBlobDataProvider(this, "resources.bytes").GetData());
			LoadUnitsDescriptions(null);
		}
		/// <summary>
		/// A null or empty path selects the default hero descriptions file. For a missing file, the
		/// returned object gets no data and no localization.
		/// </summary>
		public Shared.CommonData.Descriptions LoadUnitsDescriptions(string descriptionPath)
		{
			if(String.IsNullOrEmpty(descriptionPath))
			{
				descriptionPath = "Assets/LogicResources/Runtime/Logic/Blobs/Descriptions/Units/HeroDescriptions.bytes";
			}
			Shared.CommonData.Descriptions descriptions = new Shared.CommonData.Descriptions();
			IResourceFile textAsset = LoadResourceFile(descriptionPath);
			if(textAsset != null)
			{
				descriptions.SetDescriptionsData(descriptionPath, textAsset.ReadAllBytes());
                // Localization is applied only when data was loaded, right after it has been set.
                InitializeUnitDescriptionsLocalization(descriptions);
			}
			else
			{
				Log.e("LoadDescriptions: text asset is null, {0}", descriptionPath);
			}
			return descriptions;
		}

        /// <summary>
        /// For each unit, builds name and description keys from its class type and name, looks them
        /// up in the localization tables and stores the localized text on the description.
        /// </summary>
        private static void InitializeUnitDescriptionsLocalization(Shared.CommonData.Descriptions descriptions)
        {
            foreach (UnitDescription unitDescription in (descriptions.UnitDescriptions.Values))
            {
                String nameKey = LocalicationKeyGenerationMethods.GenerateUnitDescNameKey(unitDescription.ClassType, unitDescription.Name);
                String descriptionKey = LocalicationKeyGenerationMethods.GenerateUnitDescDescriptionKey(unitDescription.ClassType, unitDescription.Name);
                unitDescription.SetLocalizedDisplayName(ScriptLocalization.Get(nameKey));
                unitDescription.SetLocalizedDescription(ScriptLocalization.Get(descriptionKey));
            }
        }

		/// <summary>
		/// This routing is shared with LoadAsset, LoadAssetAsync and LoadAllAssets: a
		/// case-sensitive "Assets" prefix goes to the bundle provider, anything else to Unity's
		/// Resources. Here the Resources branch loads the asset just to test that it exists.
		/// </summary>
		public bool AssetExists(string assetName)
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return false;
			}
			if(assetName.StartsWith("Assets"))
			{
				return resourceProvider.AssetExists(assetName);
			}
			return Resources.Load(assetName) != null;
		}

		public T LoadAsset<T>(string assetName) where T: UnityEngine.Object
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return null;
			}
			// A null or empty name returns null without logging, unlike the not-ready case.
			if(String.IsNullOrEmpty(assetName))
			{
				return null;
			}
			if(assetName.StartsWith("Assets"))
			{
				return resourceProvider.LoadAsset<T>(assetName);
			}
			return Resources.Load<T>(assetName);
		}

		/// <summary>
		/// Returns null when the GameObject cannot be loaded or has no component of type T.
		/// </summary>
		public T LoadComponent<T>(string assetName) where T: UnityEngine.Component
		{
			GameObject go = LoadAsset<GameObject>(assetName);
			if(go != null)
			{
				return go.GetComponent<T>();
			}
			return null;
		}


        /// <summary>
        /// The single entry point for the data loaders above. Returns null when not ready or for an
        /// empty name, and otherwise whatever the provider returns, which callers still check for
        /// null.
        /// </summary>
        public IResourceFile LoadResourceFile(string fileName)
        {
            if (!IsReady)
            {
                Log.e("ResourceSystem is not ready yet");
                return null;
            }
            if (String.IsNullOrEmpty(fileName))
            {
                return null;
            }

            return resourceProvider.LoadResourceFile(fileName);
        }

		public IResourceFile[] LoadAllResourceFiles(string folderPath)
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return null;
			}
			if(String.IsNullOrEmpty(folderPath))
			{
				return null;
			}

            return resourceProvider.LoadAllResourceFiles(folderPath);
		}

		/// <summary>
		/// Resources paths get a LoadAssetFromResourcesOperation. Neither branch adds the operation
		/// to operationQueue; it is handed straight to the caller.
		/// </summary>
		public ObjectLoadOperation<T> LoadAssetAsync<T>(string assetName) where T: UnityEngine.Object
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return null;
			}
			if(String.IsNullOrEmpty(assetName))
			{
				Log.e("ResourceSystem.LoadAssetAsync assetName is null", assetName);
				return null;
			}
			if(assetName.StartsWith("Assets"))
			{
				return resourceProvider.LoadAssetAsync<T>(assetName);
			}

			return new LoadAssetFromResourcesOperation<T>(assetName);
		}

		/// <summary>
		/// Wraps the GameObject load so the component is looked up only when Object is read.
		/// Returns null if the underlying load could not start.
		/// </summary>
		public ObjectLoadOperation<T> LoadComponentAsync<T>(string assetName) where T: UnityEngine.Component
		{
			var loadGoOp = LoadAssetAsync<GameObject>(assetName);
			if(loadGoOp != null)
			{
				return new GetComponentOperation<T>(loadGoOp);
			}
			return null;
		}

		public T[] LoadAllAssets<T>(string folderPath) where T: UnityEngine.Object
		{
			if(!IsReady)
			{
				Log.e("ResourceSystem is not ready yet");
				return null;
			}

			if(folderPath.StartsWith("Assets"))
			{
				return resourceProvider.LoadAllAssets<T>(folderPath);
			}

			// Resources.LoadAll returns every asset of type T found in that Resources folder.
			return Resources.LoadAll<T>(folderPath);
		}

		// ----------------------------------------------------------------------------
		public void Update()
		{
			// Called by the global scheduler registered in Initialize, and advances the queued
			// operations.
			this.operationQueue.Update();
		}
	}

	/// <summary>
	/// Turns a GameObject load operation into a component load. Waiting, done and progress all come
	/// from the inner operation.
	/// </summary>
	public class GetComponentOperation<T> : ObjectLoadOperation<T> where T : UnityEngine.Component
	{
		ObjectLoadOperation<GameObject> _goLoadOperation;

		public GetComponentOperation(ObjectLoadOperation<GameObject> goLoadOperation)
		{
			_goLoadOperation = goLoadOperation;
		}

		public override bool keepWaiting
		{
			get { return _goLoadOperation.keepWaiting; }
		}

		public override T Object
		{
			get 
			{ 
				// Resolved on every read, so the value stays null until the GameObject has loaded,
				// and is null if the object has no T.
				var go = _goLoadOperation.Object;
				if(go != null)
				{
					return go.GetComponent<T>();
				}
				return null;
			}
		}

		public override bool isDone
		{
			get { return _goLoadOperation.isDone; }
		}

		public override float progress
		{
			get { return _goLoadOperation.progress; }
		}
	}

	/// <summary>
	/// Supplies file bytes to the resource checker through the singleton. Returns null when the
	/// file is missing or the system is not ready.
	/// </summary>
	public class ResourceFileContentProvider : IResourceContentProvider
	{
		byte[] IResourceContentProvider.GetResourceBytes(string objPath)
		{
			IResourceFile resourceFile = ResourceSystem.Instance.LoadResourceFile(objPath);
			if (resourceFile == null)
			{
				return null;
			}
			return resourceFile.ReadAllBytes();
		}
	}

};

internal class ResourceUsageStatisticsGenerator : MonoBehaviour
{
}
