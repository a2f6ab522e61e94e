/*
 * Small vocabulary of the battle: the enums the static data and messages carry (each travels as
 * one byte), the command kinds, the chat groups, the AI resources a world offers, and the data
 * records nested in static data (dispatch effects, spawn restrictions, status checks), in the
 * visual-object set and in the statistics summary.
 */
using System;
using System.Collections.Generic;
using Shared.BinarySerializer;
using Shared.Protocol;

namespace Shared.Battle
{
	public abstract partial class Common : Shared.Common
	{
		/// <summary>
		/// What a damage or heal modifier applies to.
		/// </summary>
		public enum AbilityAffection : byte
		{
			All,
			Ability,
			Attack,
		}

		/// <summary>
		/// How an impact ends the ability it signals, after the ends of a fat algorithm.
		/// </summary>
		public enum AbilityCompleteState : byte
		{
			Done,
			Fail,
			Cancel,
			Finish,
		}

		/// <summary>
		/// Shape of the area an ability's target selector aims.
		/// </summary>
		public enum AreaOfEffectType : byte
		{
			None,
			Circle,
			Rectangle,
			Sector,
			Wall,
		}

		public enum CompareOperation : byte
		{
			Equal,
			NotEqual,
			Less,
			LessOrEqual,
			Greater,
			GreaterOrEqual,
		}

		public enum DamageModifyType : byte
		{
			All,
			Physical,
			Magical,
			Pure,
		}

		/// <summary>
		/// Order in which a multi-target dispatch takes its targets.
		/// </summary>
		public enum DistanceSortType : byte
		{
			None,
			Nearest,
			Farthest,
		}

		/// <summary>
		/// Which way an effect on a unit faces.
		/// </summary>
		public enum FxLookDirection : byte
		{
			Default,
			ToTarget,
			FromTarget,
			Camera,
		}

		/// <summary>
		/// The unit parameters an impact can modify.
		/// </summary>
		public enum RpgParameter : byte
		{
			MaxHealth,
			HealthRegeneration,
			Armor,
			MagicResistance,
			LifeSteal,
			SpellVamp,
			Tenacity,
			AbilityPower,
			AttackDamage,
			AttackSpeed,
			MagicPenetration,
			ArmorPenetration,
			CriticalStrikeChance,
			CriticalStrikeDamage,
			CooldownReduction,
			Speed,
		}

		/// <summary>
		/// The table of prepared chat messages a battle chat message id is taken from.
		/// </summary>
		public enum ChatMessageGroup : byte
		{
			Phrase,
			Emotion,
		}

		/// <summary>
		/// Holds the command type; the battle's command set (Commands) derives from it, so the type
		/// reads as Commands.CommandType too.
		/// </summary>
		public class Command
		{
			protected Command()
			{
			}

			/// <summary>
			/// The commands a player's side sends to the battle logic.
			/// </summary>
			public enum CommandType : byte
			{
				MOVE_TO,
				TRY_CAST_ABILITY,
				TRY_CANCEL_ABILITY,
				TRY_GET_TRUSTED_UNIT_INFO,
				CHEAT,
				TRY_ACTIVATE_ARTEFACT,
				SEND_AFK_STATE,
				SET_ACTIVE_HERO,
				PLAYER_MESSAGE,
			}
		}

		public static class Ai
		{
			/// <summary>
			/// What a world lends to the AI of its bots. A world without AI data gives
			/// EmptyResources.
			/// </summary>
			public interface IResources
			{
			}

			private sealed class NoResources : IResources
			{
			}

			public static readonly IResources EmptyResources = new NoResources();
		}

		/// <summary>
		/// An effect a dispatch shows while it lives.
		/// </summary>
		public class DispatchFxActionData : IDataStruct
		{
			public ResourceID EffectId;

			public DispatchFxActionData()
			{
			}

			public DispatchFxActionData( ResourceID effectId )
			{
				EffectId = effectId;
			}

			public bool Serialize( IBinarySerializer dst )
			{
				dst.Add( ref EffectId );
				return true;
			}
		}

		/// <summary>
		/// Restrictions a summoned or polymorphed unit starts with; one byte of flags on the wire.
		/// </summary>
		protected class InitRestrictions : IDataStruct, IInitRestrictions
		{
			[Flags]
			private enum Flags : byte
			{
				NoSelfMove = 1 << 0,
				NoForceMove = 1 << 1,
				Uncontrollable = 1 << 2,
				Untargetable = 1 << 3,
				Unaffectable = 1 << 4,
			}

			public bool NoSelfMove;
			public bool NoForceMove;
			public bool Uncontrollable;
			public bool Untargetable;
			public bool Unaffectable;

			public InitRestrictions()
			{
			}

			bool IInitRestrictions.NoSelfMove { get { return NoSelfMove; } }
			bool IInitRestrictions.NoForceMove { get { return NoForceMove; } }
			bool IInitRestrictions.Uncontrollable { get { return Uncontrollable; } }
			bool IInitRestrictions.Untargetable { get { return Untargetable; } }
			bool IInitRestrictions.Unaffectable { get { return Unaffectable; } }

			public bool HasRestrictions
			{
				get { return NoSelfMove || NoForceMove || Uncontrollable || Untargetable || Unaffectable; }
			}

			public bool Serialize( IBinarySerializer dst )
			{
				var flags = (byte)( ( NoSelfMove ? Flags.NoSelfMove : 0 ) | ( NoForceMove ? Flags.NoForceMove : 0 )
					| ( Uncontrollable ? Flags.Uncontrollable : 0 ) | ( Untargetable ? Flags.Untargetable : 0 )
					| ( Unaffectable ? Flags.Unaffectable : 0 ) );
				dst.Add( ref flags );
				var f = (Flags)flags;
				NoSelfMove = ( f & Flags.NoSelfMove ) != 0;
				NoForceMove = ( f & Flags.NoForceMove ) != 0;
				Uncontrollable = ( f & Flags.Uncontrollable ) != 0;
				Untargetable = ( f & Flags.Untargetable ) != 0;
				Unaffectable = ( f & Flags.Unaffectable ) != 0;
				return true;
			}
		}

		/// <summary>
		/// Which statuses a check matches: by sign, by tag bits (none set: any) and by name (none
		/// given: any).
		/// </summary>
		protected class StatusCheckParamsData : IDataStruct, IStatusCheckParams
		{
			public StatusState State;
			public uint Tags;
			public string[] Names;

			public StatusCheckParamsData()
			{
			}

			StatusState IStatusCheckParams.State { get { return State; } }
			uint IStatusCheckParams.Tags { get { return Tags; } }
			public bool HasTags { get { return Tags != 0; } }
			public bool HasNames { get { return Names != null && Names.Length > 0; } }

			public bool HasName( string name )
			{
				return Names != null && Array.IndexOf( Names, name ) >= 0;
			}

			public bool Serialize( IBinarySerializer dst )
			{
				byte state = (byte)State;
				dst.Add( ref state );
				State = (StatusState)state;
				dst.Add( ref Tags );
				dst.Add( ref Names );
				return true;
			}
		}

		/// <summary>
		/// One visual object (effect or UI actor) of a unit's visual-object set. IsChanged stays set
		/// from MarkChanged until the view has been told and ClearChanged is called.
		/// </summary>
		public class VisualObjectData : IVisualObject, IVisualObjectUpdate
		{
			private readonly ID<IVisualObject> mId;
			private readonly VisualType mObjectType;
			private readonly ID<IEntity> mOwner;

			public VisualObjectData( ID<IVisualObject> id, VisualType objectType, ID<IEntity> owner )
			{
				mId = id;
				mObjectType = objectType;
				mOwner = owner;
			}

			public ID<IVisualObject> Id { get { return mId; } }
			public VisualType ObjectType { get { return mObjectType; } }
			public ID<IEntity> Owner { get { return mOwner; } }

			public bool IsChanged { get; private set; }

			public void MarkChanged()
			{
				IsChanged = true;
			}

			public void ClearChanged()
			{
				IsChanged = false;
			}
		}

		/// <summary>
		/// One hero's line of the battle statistics, as SummaryHeroStatisticsModel carries it.
		/// </summary>
		public class SummaryHeroStatisticsInfo
		{
			public BattleTopology.PlayerRole Role { get; set; }
			public ID<IEntity> UnitId { get; set; }

			public int FragsHero { get; set; }
			public int FragsAssistHero { get; set; }
			public int FragsCreep { get; set; }
			public int FragsBuilding { get; set; }
			public int FragsNeutral { get; set; }

			public int KilledByHero { get; set; }
			public int KilledByCreep { get; set; }
			public int KilledByBuilding { get; set; }
			public int KilledByNeutral { get; set; }

			public SummaryHeroStatisticsInfo()
			{
				Role = BattleTopology.PlayerRole.InvalidRole;
				UnitId = ID<IEntity>.Invalid;
			}

			public SummaryHeroStatisticsInfo( SummaryHeroStatisticsModel model ) : this()
			{
				Role = model.role;
				UnitId = model.UnitId;
				FragsHero = model.fragsHero;
				FragsAssistHero = model.fragsAssistHero;
				FragsCreep = model.fragsCreep;
				FragsBuilding = model.fragsBuilding;
				FragsNeutral = model.fragsNeutral;
				KilledByHero = model.killedByHero;
				KilledByCreep = model.killedByCreep;
				KilledByBuilding = model.killedByBuilding;
				KilledByNeutral = model.killedByNeutral;
			}

			/// <summary>
			/// The counters are cut to the model's field sizes (bytes, shorts for creeps and
			/// neutrals).
			/// </summary>
			public SummaryHeroStatisticsModel ToModel()
			{
				var model = new SummaryHeroStatisticsModel();
				model.role = Role;
				model.UnitId = UnitId;
				model.fragsHero = (byte)FragsHero;
				model.fragsAssistHero = (byte)FragsAssistHero;
				model.fragsCreep = (short)FragsCreep;
				model.fragsBuilding = (byte)FragsBuilding;
				model.fragsNeutral = (short)FragsNeutral;
				model.killedByHero = (byte)KilledByHero;
				model.killedByCreep = (byte)KilledByCreep;
				model.killedByBuilding = (byte)KilledByBuilding;
				model.killedByNeutral = (byte)KilledByNeutral;
				return model;
			}

			public void CopyTo( SummaryHeroStatisticsInfo dst )
			{
				dst.Role = Role;
				dst.UnitId = UnitId;
				dst.FragsHero = FragsHero;
				dst.FragsAssistHero = FragsAssistHero;
				dst.FragsCreep = FragsCreep;
				dst.FragsBuilding = FragsBuilding;
				dst.FragsNeutral = FragsNeutral;
				dst.KilledByHero = KilledByHero;
				dst.KilledByCreep = KilledByCreep;
				dst.KilledByBuilding = KilledByBuilding;
				dst.KilledByNeutral = KilledByNeutral;
			}

			public SummaryHeroStatisticsInfo Clone()
			{
				var result = new SummaryHeroStatisticsInfo();
				CopyTo( result );
				return result;
			}
		}

		/// <summary>
		/// One team's line of the battle statistics. Level is not carried: the summary works it
		/// out from the experience with the mission's team progress.
		/// </summary>
		public class SummaryTeamStatisticsInfo
		{
			public int TeamId { get; set; }
			public int Experience { get; set; }
			public int Level { get; set; }
			public int FragsHero { get; set; }
			public int FragsRoshan { get; set; }

			public SummaryTeamStatisticsInfo()
			{
				TeamId = -1;
			}

			public SummaryTeamStatisticsInfo( SummaryTeamStatisticsModel model, ITeamProgress progress ) : this()
			{
				TeamId = model.TeamId;
				Experience = model.Experience;
				FragsHero = model.FragsHero;
				FragsRoshan = model.FragsRoshan;
				if( progress != null )
				{
					int start, next, percents;
					float equipProgress;
					Level = progress.GetLevel( Experience, out start, out next, out percents, out equipProgress );
				}
			}

			public SummaryTeamStatisticsModel ToModel()
			{
				var model = new SummaryTeamStatisticsModel();
				model.TeamId = (sbyte)TeamId;
				model.Experience = Experience;
				model.FragsHero = (byte)FragsHero;
				model.FragsRoshan = (byte)FragsRoshan;
				return model;
			}
		}
	}
}
