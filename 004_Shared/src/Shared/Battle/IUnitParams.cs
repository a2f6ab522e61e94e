/*
 * A read-only view of a unit's control state: raw flag and visibility words, boolean restrictions,
 * cast state, movement abilities, role-based visibility, bush status, the times until which
 * restrictions hold, and checks made against a given time.
 */
using System;
using Shared.CommonData;

namespace Shared.Battle {
	public interface IUnitParams {
		UInt32 UnitFlags { get; }
		UInt32 VisibilityState { get; }

		bool NoSelfMove { get; }
		bool NoForceMove { get; }
		bool NoAttack { get; }
		bool NoCast { get; }
		bool Untargetable { get; }
		bool Unaffectable { get; }
		bool Invulnerable { get; }
		bool Freeze { get; }
		bool Hidden { get; }
		bool CatchLetalDamage { get; }
		bool InTheSky { get; }
		bool InTheSkyVisual { get; }
		bool Silence { get; }
		bool Blind { get; }
		bool Uncontrollable { get; }

		/// <summary>
		/// Typed as AbilityCastType, so it holds None, SimpleCasting or Channeling flags.
		/// </summary>
		AbilityCastType CastingType { get; }
		bool Casting { get; }

		bool CanSelfMove { get; }
		bool CanSelfRotate { get; }
		bool CanForceMove { get; }

		/// <summary>
		/// IsVisibleExceptFor takes the single role to leave out of the check.
		/// </summary>
		bool IsVisible(BattleTopology.PlayerRole role);
		bool IsVisibleExceptFor(BattleTopology.PlayerRole excludeRole);

		bool IsInBush { get; }
		bool VisibleInBush { get; }

		Time SelfMoveReadiness { get; }

		Time CastingTillTime { get; }
		Time NoCastTillTime { get; }

		Time NoAttackTillTime { get; }

		Time InTheSkyTillTime { get; }

		/** !!! For debug only !!! **/
		bool ReleaseCastModeByTime(Time time);
		/// <summary>
		/// These checks take an explicit time, unlike the flags above, which take no argument.
		/// </summary>
		bool CanAttackByTime(Time time);
		bool CanCastByTime(Time time);
		bool CanMoveByTime(Time time);
	}
}
