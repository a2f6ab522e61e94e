/*
 * Round-trips protocol messages through the meta and battle serializers and checks that their
 * fields come back equal. It also reads a quest tree from editor XML and converts it for the
 * server and the client, and checks price and currency arithmetic. The battle test also covers the
 * client's path, which inflates bytes separately and reads them through its own DataReader. The
 * last test runs the DataPacker unit tests through UTRunner.
 */
using System.Linq;
using System.Xml.Linq;
using MetaGame;
using Shared;
using Shared.Battle;
using Shared.BinarySerializer;
using Shared.Meta;
using Shared.Protocol;
using Xunit;

namespace Client.Tests
{
	public class ProtocolTests
	{
		[Fact]
		public void MetaRequestAndResponseComeBackEqual()
		{
			// Request id 42 is checked on both the request and the response.
			var request = new MetaMessageRequest(new PlayerNameRequest("TestBot7"), MetaCommand.Player, (byte)PlayerSubCommand.Rename, 42);
			var readRequest = ProtocolSerializer.fromArray<MetaMessageRequest>(ProtocolSerializer.toArray(ref request));
			Assert.Equal(MetaCommand.Player, readRequest.Command);
			Assert.Equal((byte)PlayerSubCommand.Rename, readRequest.SubCommand);
			Assert.Equal(42, readRequest.RequestId);
			Assert.Equal("TestBot7", Assert.IsType<PlayerNameRequest>(readRequest.Data).playerName);

			// A response with null data and an error state must read back with null data.
			var response = new MetaMessageResponse(null, MetaCommand.Player, (byte)PlayerSubCommand.Rename, Error.PlayerNameBusy, 42);
			var readResponse = ProtocolSerializer.fromArray<MetaMessageResponse>(ProtocolSerializer.toArray(ref response));
			Assert.Equal(Error.PlayerNameBusy, readResponse.State);
			Assert.Null(readResponse.Data);
			Assert.Equal(42, readResponse.RequestId);

			// A nested list payload checks that typed items survive the round trip.
			var missions = new MetaMessageResponse(new Shared.Protocol.PlayerContext.PveMissions(new[] { new Shared.Protocol.PlayerContext.PveMission { MissionId = "pve_mission_1", Attempts = 3, AttemptsRemain = 2, Completed = true, Stars = 3 } }),
				MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdatePveMissions, Error.Success, 0);
			var readMission = Assert.IsType<Shared.Protocol.PlayerContext.PveMissions>(ProtocolSerializer.fromArray<MetaMessageResponse>(ProtocolSerializer.toArray(ref missions)).Data).Items.Single();
			Assert.Equal(2, readMission.AttemptsRemain);
			Assert.Equal(3, readMission.Stars);

			// A false flag must not be lost in serialization.
			var open = new InventoryItemOpenRequest(7, isForced: false);
			Assert.False(ProtocolSerializer.fromArray<InventoryItemOpenRequest>(ProtocolSerializer.toArray(ref open)).IsForced);
		}

		[Fact]
		public void BattleMessagesComeBackEqualCompressedOrNot()
		{
			var role = new BattleTopology.PlayerRole(2, 1);
			// Both sides take the same flag, and the loop sends the progress values 10, 20 and 30.
			var serverSide = new BattleProtocol.Serializer(true);
			var clientSide = new BattleProtocol.Deserializer(true);
			for (int progress = 10; progress <= 30; progress += 10)
			{
				// The serialized buffer is disposable, so DataCopy takes the bytes out before the
				// using block disposes it.
				using (var bytes = serverSide.ToArray(new MessageWrapper(MessageType.InformClientAboutClientPreparingProgress, new BattleLoadingProgress(role, progress))))
				{
					var wrapper = clientSide.FromArray<MessageWrapper>(bytes.DataCopy());
					Assert.Equal(MessageType.InformClientAboutClientPreparingProgress, wrapper.Type);
					var read = Assert.IsType<BattleLoadingProgress>(wrapper.Data);
					Assert.Equal(role, read.Role);
					Assert.Equal(progress, read.Progress);
				}
			}

			// The battle client's path: inflate apart, then read from a reader of its own.
			var decompressor = new BattleProtocol.Decompressor(false);
			var reader = new DataReader(new ModelFactory(), false);
			using (var bytes = new BattleProtocol.Serializer(true).ToArray(new MessageWrapper(MessageType.StartBattle, null)))
			{
				var plain = decompressor.Decompress(bytes.DataCopy());
				// The reader is reset onto a ByteArray that wraps the inflated bytes, at offset 0.
				reader.Reset(new ByteArray(plain, plain.Length).AddRef(), 0);
				MessageWrapper wrapper;
				// This FromArray overload reports success through its bool and hands the message
				// out.
				Assert.True(new BattleProtocol.Deserializer(false).FromArray(reader, out wrapper));
				Assert.Equal(MessageType.StartBattle, wrapper.Type);
				Assert.Null(wrapper.Data);
			}

			using (var bytes = new BattleProtocol.Serializer(false).ToArray(new MessageWrapper(MessageType.ReadyForBattle, null)))
				Assert.Equal(MessageType.ReadyForBattle, new BattleProtocol.Deserializer(false).FromArray<MessageWrapper>(bytes.DataCopy()).Type);
			// A single zero byte reads back as null rather than throwing.
			Assert.Null(new BattleProtocol.Deserializer(false).FromArray<MessageWrapper>(new byte[] { 0 }));
		}

		/// <summary>
		/// One quest with id 7: three SyncPVP wins, rewarded with 5 gems, 100 coins and 50
		/// experience for hero 1. Basket 1 holds quest 7, and slot 4 is a daily slot on basket 1
		/// with a one-day cooldown.
		/// </summary>
		private const string QuestsXml = @"<folder>
  <folder name='Quests'>
    <folder name='Win battles'>
      <int name='Id'>7</int>
      <str name='Icon'>icon_win</str>
      <str name='Description'>Win {CounterMax} {BattleType} battles as {CharacterRole=3} with {CharacterName=1}</str>
      <folder name='Conditions'>
        <folder name='Wins'>
          <int name='CounterMax'>3</int>
          <folder name='CounterIncrementCondition'>
            <str name='BattleType'>SyncPVP</str>
            <str name='BattleResult'>Win</str>
          </folder>
        </folder>
      </folder>
      <folder name='Reward'>
        <folder name='Resources'><int name='Gems'>5</int><int name='Coins'>100</int></folder>
        <folder name='HeroExperience'><int name='HeroDescriptionId'>1</int><int name='Experience'>50</int></folder>
      </folder>
    </folder>
  </folder>
  <folder name='Baskets'>
    <folder name='basket'><int name='Id'>1</int><folder name='QuestIds'><int name='7'>2</int></folder></folder>
  </folder>
  <folder name='Slots'>
    <folder name='slot'>
      <int name='Id'>4</int><int name='IsEnabled'>1</int><int name='IsDaily'>1</int><int name='AttachedBasketId'>1</int><int name='Priority'>2</int>
      <folder name='Cooldown'><str name='Period'>1.00:00:00</str></folder>
    </folder>
  </folder>
</folder>";

		[Fact]
		public void QuestsAreReadFromXmlAndConverted()
		{
			var editor = new Quests.Common.XmlQuestsReader(XDocument.Parse(QuestsXml)).Read();

			var server = Quests.Server.ConvertFrom(editor);
			var quest = server.FindQuestById(7);
			// Gems are read as hard currency, so the reward's HardValue is 5.
			Assert.Equal(5, quest.Reward.resources.HardValue);
			Assert.Equal(3, quest.Conditions[0].Iterations);
			Assert.Equal(BattleType.SyncPVP, quest.Conditions[0].IncrementCondition.BattleType);
			Assert.Equal(7, server.FindBasketById(1).Quests.Single().Quest.Id);
			Assert.True(server.FindSlotById(4).IsDaily);

			// The client conversion uses hero descriptions to turn {CharacterName=1} into
			// 'Archer'; {CharacterRole=3} becomes 'Mage', SyncPVP shows as 'PvP', and the counter
			// and battle type are wrapped in color.
			var heroes = new Shared.CommonData.Descriptions(new[] { new Shared.CommonData.UnitDescription { DescriptionId = 1, DisplayName = "Archer" } });
			var client = Quests.Client.ConvertFrom(editor, heroes).FindQuestById(7);
			Assert.Equal("Win " + Quests.Client.wrapColor("3") + " " + Quests.Client.wrapColor("PvP") + " battles as Mage with Archer", client.Description);
			Assert.Equal(3, client.CounterMax);
			// Rewards come out in XML order: 5 gems and 100 coins as resources, then 50 hero
			// experience.
			Assert.Equal(new[] { (Shared.Protocol.Rewards.RewardType.Resource, 5), (Shared.Protocol.Rewards.RewardType.Resource, 100), (Shared.Protocol.Rewards.RewardType.HeroExperience, 50) },
				client.Rewards.Select(r => (r.Type, r.Value)).ToArray());

			// A tree with no Quests folder reads as null, while an empty Quests folder throws
			// KeyNotFoundException.
			Assert.Null(new Quests.Common.XmlQuestsReader(XDocument.Parse("<folder/>")).Read());
			Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() =>
				new Quests.Common.XmlQuestsReader(XDocument.Parse("<folder><folder name='Quests'/></folder>")).Read());
		}

		[Fact]
		public void PricesAndCurrencyRules()
		{
			// With the first flag true the price is zero; with it false the hard price is 25 at 1
			// and 50 at 3, with the other arguments the same.
			Assert.True(ArtefactResearchPriceCalculator.Calculate(true, 3, 5, 2f, 0.5f, 600).IsZero());
			Assert.Equal(25, ArtefactResearchPriceCalculator.Calculate(false, 1, 5, 2f, 0.5f, 600).HardValue);
			Assert.Equal(50, ArtefactResearchPriceCalculator.Calculate(false, 3, 5, 2f, 0.5f, 600).HardValue);

			ICurrencies balance = new Currencies(10, 500, 0, 1);
			var price = new ItemMall.Price(1, 10, 200, 0, 0);
			Assert.True(price.IsLessOrEqualThan(balance));
			// Taking 10 hard and 200 soft from 10 hard and 500 soft leaves 0 and 300; the uncommon
			// 0 and rare 1 are untouched.
			var left = balance.Sub(price);
			Assert.Equal(new[] { 0, 300, 0, 1 }, new[] { left.HardValue, left.SoftValue, left.UncomValue, left.RareValue });
			// Doubled, the 20 hard needed exceeds the 10 held.
			Assert.False(price.Multiply(2).IsLessOrEqualThan(balance));
			// A hard value of 0 beside positive soft and rare values still counts as positive.
			Assert.True(left.IsPositive());
			// Hard -1 makes the set negative even with soft at 5.
			Assert.True(new Currencies(-1, 5, 0, 0).IsNegative());
		}

		[Fact]
		public void ProjectDataPackerTestPasses()
		{
			// An empty result from Run means no DataPacker test reported a failure.
			Assert.Empty(UT.UTRunner.Run(typeof(DataPacker)));
		}
	}
}
