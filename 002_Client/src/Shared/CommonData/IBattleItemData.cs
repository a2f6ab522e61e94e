/*
 * The design data of a battle item, as a score board row and the profile's battle history name it
 * (UserScoreData, IPlayerProfileHistorySectionDelegate); nothing reads one,
 * so it has no members.
 */
namespace Shared.CommonData
{
	public interface IBattleItemData
	{
	}
}
