/*
 * Parameters of the core loop's battle states. SyncLobby joins a battle of its Location through
 * matchmaking; BattleLoading, Battle and BattleResults hand one battle on to each other: the battle
 * server's address, the battle's kind, the client battle (Nest) and its view (Viewer), and at the
 * end its result.
 */
using Client.Battle;
using Client.Visual;
using Shared.Battle;
using Shared.Meta;

namespace Client.CoreLoop
{
	public struct SyncLobbyParameters
	{
		/// <summary>
		/// The location of the battle asked for: BattleScriptType.Pve for a PVE mission.
		/// </summary>
		public BattleScriptType Location;
	}

	public struct BattleParameters
	{
		public ServerInfo Server;
		public BattleType Type;
		public bool GameWithBots;
		public BattleNest Nest;
		public BattleViewer Viewer;

		/// <summary>
		/// The result the battle server sent; null when the player left the battle before its end.
		/// </summary>
		public BattleResult Result;

		public bool IsPve
		{
			get { return Type == BattleType.AsyncPVE; }
		}
	}
}
