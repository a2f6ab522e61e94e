/*
 * Snapshot of a player's progress from accepting a team through to battle. It holds the team, two
 * confirm times, the list of players who accepted, and the hero, rune, power and skin choices.
 * Serialize writes state as one byte first and then every other field in declaration order. Equal
 * compares only part of a snapshot.
 */
using Shared.BinarySerializer;
using Shared.Protocol.PlayerContext;

namespace Shared.Protocol
{
	public class JoinBattleState : IDataStruct
	{
		/// <summary>
		/// Values travel as the underlying byte, so the numbers assigned here are the serialized
		/// values.
		/// </summary>
		public enum State : byte
		{
			Break = 0,
			WaitAcceptTeam = 1,
			WaitAcceptHeroes = 2,
            WaitStartBattle = 3,
            ProcessBattle = 4,
            WaitAddTime = 5,
		}
		public State state;
		public BattleTeam team;
		public long teamConfirmTime;
		public long heroConfirmTime;
		public long[] playerAcceptTeam;
		public SelectedHero[] playerSelectHero;
		public SelectedRunes runes;
		public SelectedHero[] playerViewHero;
		public long battleId;
		public SelectedSummonersPower[] summonersPowers;
		public SelectedSkin[] Skins;

		public JoinBattleState()
		{
		}

		public JoinBattleState( State state,
			BattleTeam team,
			long teamConfirmTime,
			long heroConfirmTime,
			long[] playerAcceptTeam,
			SelectedHero[] playerSelectHero,
			SelectedRunes runes,
			SelectedHero[] playerViewHero,
			long battleId, 
			SelectedSummonersPower[] summonersPowers, 
			SelectedSkin[] skins)

		{
			this.state = state;
			this.team = team;
			this.teamConfirmTime = teamConfirmTime;
			this.heroConfirmTime = heroConfirmTime;
			this.playerAcceptTeam = playerAcceptTeam;
			this.playerSelectHero = playerSelectHero;
			this.runes = runes;
			this.playerViewHero = playerViewHero;
			this.battleId = battleId;
			this.summonersPowers = summonersPowers;
			Skins = skins;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			byte tmpByte = (byte)state;
			dst.Add( ref tmpByte );
			state = (State)tmpByte;
			dst.Add( ref team );
			dst.Add( ref teamConfirmTime );
			dst.Add( ref heroConfirmTime );
			dst.Add( ref playerAcceptTeam );
			dst.Add( ref playerSelectHero );
			dst.Add( ref runes );
			dst.Add( ref playerViewHero );
			dst.Add( ref battleId );
			dst.Add( ref summonersPowers );
            dst.Add(ref Skins);
            return true;
		}


		/// <summary>
		/// Compares state, the lengths of the accept, select and view arrays, and each
		/// playerViewHero entry pair by pair. The team, the times, the runes, the contents of the
		/// other arrays and the remaining fields are not compared, and both objects need non-null
		/// arrays.
		/// </summary>
		public bool Equal( JoinBattleState otherState )
		{
			bool same = state == otherState.state
				&& playerAcceptTeam.Length == otherState.playerAcceptTeam.Length
				&& playerViewHero.Length == otherState.playerViewHero.Length
				&& playerSelectHero.Length == otherState.playerSelectHero.Length;

			if (same) 
			{
				for (int i = 0; i < playerViewHero.Length; ++i)
					same = same && playerViewHero[i].Equal( otherState.playerViewHero[i] );
			}
			return same;
		}
	}
}
