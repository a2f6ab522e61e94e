/*
 * Unit tests for shared battle-model pieces, run in-process. Ability macroaction static data and
 * logic messages go through the binary protocol writer and are read back. A two-square navigation
 * mesh is loaded from XML storage and asked point queries. The formula language's own unit-test
 * classes are run, and artefact recommendations are checked against a small fake catalogue. Two
 * private helpers serialize through a writer from Writers.getWriter: one returns a reader over the
 * bytes, the other returns the bytes themselves.
 */
using System.Linq;
using System.Xml.Linq;
using Geom2d;
using Pathfinding;
using Shared;
using Shared.Battle;
using Shared.Battle.Artefacts;
using Shared.Battle.LogicMessages;
using Shared.BinarySerializer;
using Shared.CommonData;
using Shared.Protocol;
using Xunit;

namespace Client.Tests
{
	public class BattleModelTests : Shared.Battle.Common
	{
		/// <summary>
		/// Runs the write callback on a fresh writer, copies its bytes and wraps the copy in this
		/// thread's protocol reader, so a test can deserialize what it just serialized.
		/// </summary>
		private static DataReader WrittenAndReset(System.Action<IBinarySerializer> write)
		{
			var writer = Writers.getWriter();
			write(writer);
			return ProtocolReader.ThreadInstance(ByteArray.AssumeControl(writer.GetByteData().DataCopy()));
		}

		[Fact]
		public void StaticDataReadsItselfBack()
		{
			// Built with a null reader and then filled field by field, so only these assignments
			// give it content.
			var macro = new ActionSetsSData.AbilityMacroactionSData(null);
			macro.Actions = new[] { new AlgorithmID(AlgorithmsType.Actions, 1), new AlgorithmID(AlgorithmsType.Actions, 2) };
			macro.RunCount = new AlgorithmID(AlgorithmsType.Constants, 3);
			macro.Predicate = new AlgorithmID(AlgorithmsType.Predicates, 4);
			// An invalid id is written too, to check that it comes back still invalid.
			macro.Period = AlgorithmID.Invalid;
			var reader = WrittenAndReset(w => macro.Serialize(w));
			ActionSetsSData.IAbilityMacroactionSData back = new ActionSetsSData.AbilityMacroactionSData(reader);
			Assert.Equal(macro.RunCount, back.RunCount);
			Assert.Equal(macro.Predicate, back.Predicate);
			Assert.False(back.Period.IsValid);
			// The reader must be exactly at the end: the read-back consumed every byte written, no
			// more and no less.
			Assert.True(reader.isEndOfBuffer);
		}

		[Fact]
		public void LogicMessagesComeBackThroughTheWire()
		{
			var target = UniversalTarget.FromPosition(new Vector(1.5f, -2f));
			// Ids are made from raw numbers through DeserializeFrom; 1600 ms is the message time.
			var dispatch = DispatchCreateMessage.Construct(ID<IEntity>.DeserializeFrom(43), Time.FromMiliseconds(1600),
				new ResourceID(20, 300), UniversalTarget.FromEntity(ID<IEntity>.DeserializeFrom(42)), target);
			var messages = new LogicMessage[] { dispatch };
			// The array is typed as the LogicMessage base, so the writer encodes the message
			// through its base-typed entry.
			var written = Bytes(w => w.Add(ref messages));
			// The server reads the shared message, the client (once Untrusted.ExtendProtoModels ran) its own
			// wrapper of it: either way it is written back byte for byte.
			var reader = ProtocolReader.ThreadInstance(ByteArray.AssumeControl(written));
			// Read into the interface type, so the reader picks the concrete message type.
			ILogicMessage[] read = null;
			reader.Add(ref read);
			Assert.Single(read);
			// Writing the read array again must give the same bytes as the first encoding.
			Assert.Equal(written, Bytes(w => w.Add(ref read)));
		}

		/// <summary>
		/// Same writer path as WrittenAndReset, but it returns a copy of the raw bytes so two
		/// encodings can be compared directly.
		/// </summary>
		private static byte[] Bytes(System.Action<IBinarySerializer> write)
		{
			var writer = Writers.getWriter();
			write(writer);
			return writer.GetByteData().DataCopy();
		}

		/// <summary>
		/// Six vertices form two 4x4 squares that share the edge x = 4 (vertices 1 and 2). The
		/// tests treat node 0 (x 0..4, passableTeams -1) as the open square and node 1 (x 4..8,
		/// passableTeams 0) as the closed one.
		/// </summary>
		private const string NavMeshXml = @"<folder name='graph'>
  <folder name='verticesSource'><folder name='vertices'>
    <folder name='vertex'><float name='x'>0</float><float name='y'>0</float></folder>
    <folder name='vertex'><float name='x'>4</float><float name='y'>0</float></folder>
    <folder name='vertex'><float name='x'>4</float><float name='y'>4</float></folder>
    <folder name='vertex'><float name='x'>0</float><float name='y'>4</float></folder>
    <folder name='vertex'><float name='x'>8</float><float name='y'>0</float></folder>
    <folder name='vertex'><float name='x'>8</float><float name='y'>4</float></folder>
  </folder></folder>
  <folder name='nodes'>
    <folder name='0'><int name='type'>0</int><int name='passableTeams'>-1</int>
      <folder name='vertices'><int name='v'>0</int><int name='v'>1</int><int name='v'>2</int><int name='v'>3</int></folder></folder>
    <folder name='1'><int name='type'>0</int><int name='passableTeams'>0</int>
      <folder name='vertices'><int name='v'>1</int><int name='v'>4</int><int name='v'>5</int><int name='v'>2</int></folder></folder>
  </folder>
</folder>";

		[Fact]
		public void NavMeshAnswersPointQueries()
		{
			var folder = new StorageFolder();
			Assert.True(CStorageSerializer.loadFromXDoc(XDocument.Parse(NavMeshXml), folder, true));
			var graph = new NavMeshGraph(null);
			// The storage tree's root folder is named 'graph', which is why it is looked up by
			// that name.
			graph.Deserialize(folder.GetFolder("graph"));
			// Called after Deserialize and before any query; the test keeps that order.
			graph.ComputeTopology();

			// (1,1) lies in node 0 and (6,1) in node 1; (1,6) is above both squares, so no node
			// holds it.
			var open = graph.NodeForPoint(new Vector(1f, 1f));
			var closed = graph.NodeForPoint(new Vector(6f, 1f));
			Assert.NotNull(open);
			Assert.NotNull(closed);
			Assert.NotSame(open, closed);
			Assert.Null(graph.NodeForPoint(new Vector(1f, 6f)));
			// A point in the closed square is pulled back onto the open one.
			ConvexPolygonNode node;
			// (6,2) lies in the closed square, and the circle at (2,2) with radius 10 covers the
			// whole mesh. The nearest passable point is therefore on the shared edge, at (4,2),
			// inside the open node.
			var point = graph.ClosestPassablePointToPointInsideCircle(0, new Vector(6f, 2f), open, new Circle(2f, 2f, 10f), out node);
			Assert.Same(open, node);
			Assert.Equal(4f, point.x, 2);
			Assert.Equal(2f, point.y, 2);
			// A point already inside the open square comes back unchanged.
			point = graph.ClosestPassablePointToPointInsideCircle(0, new Vector(3f, 3f), open, new Circle(2f, 2f, 10f), out node);
			Assert.Equal(new Vector(3f, 3f), point);
		}

		[Fact]
		public void ProjectFormulaLanguageTestsPass()
		{
			// GetType is called with throwOnError true, so a missing test class throws instead of
			// passing as null. The test passes only when Run returns an empty collection.
			Assert.Empty(UT.UTRunner.Run(typeof(DataPacker).Assembly.GetType("FSL_Core_UT", true)));
			Assert.Empty(UT.UTRunner.Run(typeof(DataPacker).Assembly.GetType("FSL_Ext_UT", true)));
		}

		/// <summary>
		/// Minimal artefact with a settable identity and no levels: Levels is 0, GetLevelData
		/// returns null and GetBuffs adds nothing.
		/// </summary>
		private sealed class Artefact : IArtefactData
		{
			public ArtefactType Type { get; set; }
			public ArtefactRarity Rarity { get; set; }
			public string Tag { get; set; }
			public short Id { get; set; }
			public ArtefactCategories Category { get; set; }
			public short ShardItemId { get; set; }
			public int Levels { get { return 0; } }
			public IArtefactLevelData GetLevelData(int level) { return null; }
			public void GetBuffs(int level, ref System.Collections.Generic.List<IBuffData> buffs) { }
		}

		/// <summary>
		/// Dictionary-backed catalogue. An unknown id gives null, every category query returns all
		/// items, enabled means present, and shard lookups always return null.
		/// </summary>
		private sealed class Artefacts : IArtefactsDescriptions
		{
			public readonly System.Collections.Generic.Dictionary<short, Artefact> Items = new System.Collections.Generic.Dictionary<short, Artefact>();
			public System.Collections.Generic.IEnumerable<IArtefactData> AllArtefacts { get { return Items.Values; } }
			public IArtefactData GetDescription(short id) { Artefact a; return Items.TryGetValue(id, out a) ? a : null; }
			public IArtefactData GetDescriptionByShard(short shardItemId) { return null; }
			public System.Collections.Generic.IEnumerable<IArtefactData> GetArtefactsWithCategory(ArtefactCategories category) { return AllArtefacts; }
			public bool IsArtefactEnabled(short id) { return Items.ContainsKey(id); }
			/// <summary>
			/// Fixed scoring constants for the recommendation code; any constant not listed here is
			/// 0.
			/// </summary>
			public float GetConstantValue(ArtefactConstant constant)
			{
				switch (constant)
				{
					case ArtefactConstant.ScoreLevelCommon: return 1;
					case ArtefactConstant.ScoreLevelEpic: return 3;
					case ArtefactConstant.ScoreRarityEpic: return 10;
					case ArtefactConstant.ScoreRecommendedBonus: return 20;
					case ArtefactConstant.SkipIgnoredThreshold: return 10;
					default: return 0;
				}
			}
		}

		[Fact]
		public void ArtefactsAreRecommendedByScore()
		{
			var artefacts = new Artefacts();
			// Three battle artefacts with ids 1, 3 and 5; only 3 is epic.
			artefacts.Items[1] = new Artefact { Type = ArtefactType.Battle, Rarity = ArtefactRarity.Common };
			artefacts.Items[3] = new Artefact { Type = ArtefactType.Battle, Rarity = ArtefactRarity.Epic };
			artefacts.Items[5] = new Artefact { Type = ArtefactType.Battle, Rarity = ArtefactRarity.Common };
			// Hero description 10 recommends artefact 5.
			var hero = new UnitDescription { DescriptionId = 10, RecommendedArtefacts = new short[] { 5 } };
			var data = new PlayerArtefactsData(new[] { new PlayerArtefactsData.Item(1, 4), new PlayerArtefactsData.Item(3, 1), new PlayerArtefactsData.Item(5, 1) },
				new[] { hero }, artefacts);

			// The asserts expect the hero's recommended artefact 5 first and the epic 3 second.
			var recommended = data.GetRecommendedArtefacts(10, ArtefactType.Battle, artefacts);
			Assert.Equal(5, recommended.First.DescId);
			Assert.Equal(3, recommended.Second.DescId);
			// Description 99 has no UnitDescription here, and for it First is null.
			var other = data.GetRecommendedArtefacts(99, ArtefactType.Battle, artefacts);
			Assert.Null(other.First);
			// The base64 round trip keeps all three owned items.
			Assert.Equal(3, PlayerArtefactsData.fromBase64String(data.toBase64String()).Items.Length);
		}
	}
}
