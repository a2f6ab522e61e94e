/*
 * Typed command queues, the shape the client's logic uses: a reader indexes the queued commands
 * in execution order, a writer pushes them. And StatisticsSummary, the battle statistics both
 * sides keep: a line per hero and per team, the winner, and whether anything changed since the
 * last ClearChanged (it compares with a copy taken then). SerializeSummary(false) gives only the
 * changed lines, SerializeSummary(true) all of them; Deserialize puts a received model in place,
 * working team levels out with the mission's team progress.
 */
using System.Collections.Generic;
using Shared.Protocol;

namespace Shared.Battle
{
	public abstract partial class Common : Shared.Common
	{
		protected interface ICommandQueueReader<T> where T : ICommand
		{
			int Count { get; }

			/// <summary>
			/// The command at the given place in execution order.
			/// </summary>
			T this[int id] { get; }
		}

		protected interface ICommandQueueWriter<T> where T : ICommand
		{
			void Push(T cmd);
		}

		protected interface ICommandQueue<T> : ICommandQueueReader<T>, ICommandQueueWriter<T> where T : ICommand
		{
		}

		public class StatisticsSummary : IStatisticsSummary
		{
			private readonly List<SummaryHeroStatisticsInfo> mHeroes = new List<SummaryHeroStatisticsInfo>();
			private readonly List<SummaryTeamStatisticsInfo> mTeams = new List<SummaryTeamStatisticsInfo>();
			private int mWinnerTeamId = -1;

			private readonly Dictionary<ID<IEntity>, SummaryHeroStatisticsModel> mSentHeroes = new Dictionary<ID<IEntity>, SummaryHeroStatisticsModel>();
			private readonly Dictionary<int, SummaryTeamStatisticsModel> mSentTeams = new Dictionary<int, SummaryTeamStatisticsModel>();
			private int mSentWinnerTeamId = -1;
			private bool mStructureChanged;

			public StatisticsSummary()
			{
			}

			public int WinnerTeamId
			{
				get { return mWinnerTeamId; }
				set { mWinnerTeamId = value; }
			}

			public bool HasChanged()
			{
				if( mStructureChanged || mWinnerTeamId != mSentWinnerTeamId )
					return true;
				for( int i = 0; i < mHeroes.Count; ++i )
				{
					if( IsChanged( mHeroes[i] ) )
						return true;
				}
				for( int i = 0; i < mTeams.Count; ++i )
				{
					if( IsChanged( mTeams[i] ) )
						return true;
				}
				return false;
			}

			public void ClearChanged()
			{
				mSentHeroes.Clear();
				foreach( var hero in mHeroes )
					mSentHeroes[hero.UnitId] = hero.ToModel();
				mSentTeams.Clear();
				foreach( var team in mTeams )
					mSentTeams[team.TeamId] = team.ToModel();
				mSentWinnerTeamId = mWinnerTeamId;
				mStructureChanged = false;
			}

			/// <summary>
			/// A line for every team of the topology, the empty and environment ones included.
			/// </summary>
			public void ConstructTeamsStatictics( BattleTopology topology )
			{
				mTeams.Clear();
				for( int i = 0; i < topology.TeamsCount; ++i )
					mTeams.Add( new SummaryTeamStatisticsInfo { TeamId = i, Level = 1 } );
				mStructureChanged = true;
			}

			/// <summary>
			/// The hero's line, made empty when the unit has none yet.
			/// </summary>
			public SummaryHeroStatisticsInfo ConstructHeroStatictics( BattleTopology.PlayerRole role, ID<IEntity> id )
			{
				var hero = GetSummaryHero( id );
				if( hero == null )
				{
					hero = new SummaryHeroStatisticsInfo { Role = role, UnitId = id };
					mHeroes.Add( hero );
					mStructureChanged = true;
				}
				return hero;
			}

			public SummaryTeamStatisticsInfo GetSummaryTeam( BattleTopology.PlayerRole role )
			{
				return GetSummaryTeam( role.TeamId );
			}

			/// <summary>
			/// Null for a team without a line.
			/// </summary>
			public SummaryTeamStatisticsInfo GetSummaryTeam( int teamID )
			{
				for( int i = 0; i < mTeams.Count; ++i )
				{
					if( mTeams[i].TeamId == teamID )
						return mTeams[i];
				}
				return null;
			}

			/// <summary>
			/// Null for a unit without a line.
			/// </summary>
			public SummaryHeroStatisticsInfo GetSummaryHero( ID<IEntity> id )
			{
				for( int i = 0; i < mHeroes.Count; ++i )
				{
					if( mHeroes[i].UnitId == id )
						return mHeroes[i];
				}
				return null;
			}

			public IEnumerable<SummaryHeroStatisticsInfo> EnumHeroesSummary()
			{
				return mHeroes;
			}

			public IEnumerable<SummaryTeamStatisticsInfo> EnumTeamsSummary()
			{
				return mTeams;
			}

			public StatisticsModel SerializeSummary( bool full )
			{
				var heroes = new List<SummaryHeroStatisticsModel>();
				foreach( var hero in mHeroes )
				{
					if( full || IsChanged( hero ) )
						heroes.Add( hero.ToModel() );
				}
				var teams = new List<SummaryTeamStatisticsModel>();
				foreach( var team in mTeams )
				{
					if( full || IsChanged( team ) )
						teams.Add( team.ToModel() );
				}

				var model = new StatisticsModel();
				model.summaryPlayers = heroes.ToArray();
				model.summaryTeams = teams.ToArray();
				model.mWinnerId = mWinnerTeamId;
				return model;
			}

			/// <summary>
			/// Lines in the model replace the lines of the same unit or team; other lines stay, so a
			/// summary of changes only can be applied too.
			/// </summary>
			public void Deserialize( IMissionConstants constants, StatisticsModel model )
			{
				var progress = constants != null ? constants.TeamProgress : null;
				if( model.summaryPlayers != null )
				{
					foreach( var heroModel in model.summaryPlayers )
					{
						var hero = new SummaryHeroStatisticsInfo( heroModel );
						var existing = GetSummaryHero( hero.UnitId );
						if( existing != null )
							hero.CopyTo( existing );
						else
							mHeroes.Add( hero );
					}
				}
				if( model.summaryTeams != null )
				{
					foreach( var teamModel in model.summaryTeams )
					{
						var team = new SummaryTeamStatisticsInfo( teamModel, progress );
						var index = mTeams.FindIndex( t => t.TeamId == team.TeamId );
						if( index >= 0 )
							mTeams[index] = team;
						else
							mTeams.Add( team );
					}
				}
				mWinnerTeamId = model.mWinnerId;
				mStructureChanged = true;
			}

			private bool IsChanged( SummaryHeroStatisticsInfo hero )
			{
				SummaryHeroStatisticsModel sent;
				if( !mSentHeroes.TryGetValue( hero.UnitId, out sent ) )
					return true;
				var now = hero.ToModel();
				return now.role != sent.role || now.fragsHero != sent.fragsHero || now.fragsAssistHero != sent.fragsAssistHero
					|| now.fragsCreep != sent.fragsCreep || now.fragsBuilding != sent.fragsBuilding || now.fragsNeutral != sent.fragsNeutral
					|| now.killedByHero != sent.killedByHero || now.killedByCreep != sent.killedByCreep
					|| now.killedByBuilding != sent.killedByBuilding || now.killedByNeutral != sent.killedByNeutral;
			}

			private bool IsChanged( SummaryTeamStatisticsInfo team )
			{
				SummaryTeamStatisticsModel sent;
				if( !mSentTeams.TryGetValue( team.TeamId, out sent ) )
					return true;
				return team.Experience != sent.Experience || (byte)team.FragsHero != sent.FragsHero || (byte)team.FragsRoshan != sent.FragsRoshan;
			}
		}
	}
}
