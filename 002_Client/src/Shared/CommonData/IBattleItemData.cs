/*
 * The design data of a battle item, as a score board row and the profile's battle history name it
 * (UserScoreData, IPlayerProfileHistorySectionDelegate); no file of the first commit holds it and
 * nothing reads one yet, so it has no members.
 */
namespace Shared.CommonData
{
	public interface IBattleItemData
	{
	}
}
