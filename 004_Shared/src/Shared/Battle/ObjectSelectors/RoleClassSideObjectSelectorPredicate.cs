/*
 * Selects units for a player by class and side: a unit passes when it has any of the mask's
 * classes and stands on a wanted side of the player (Ally: the player's team, Enemy: any other).
 */
namespace Shared.Battle.ObjectSelectors
{
	public class RoleClassSideObjectSelectorPredicate
	{
		private readonly UnitClassValue mClassMask;
		private readonly Common.UnitSide mSide;

		public RoleClassSideObjectSelectorPredicate(UnitClassValue classMask, Common.UnitSide side)
		{
			mClassMask = classMask;
			mSide = side;
		}

		public UnitClassValue ClassMask { get { return mClassMask; } }

		public Common.UnitSide Side { get { return mSide; } }

		public bool Check(BattleTopology.PlayerRole player, IUnit unit)
		{
			if (unit == null || !unit.ClassType.Matches(mClassMask, false))
				return false;
			var sameTeam = unit.Role.TeamId == player.TeamId;
			return sameTeam ? (mSide & Common.UnitSide.Ally) != 0 : (mSide & Common.UnitSide.Enemy) != 0;
		}
	}
}
