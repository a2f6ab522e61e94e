/*
 * Numbers main menu buttons explicitly, with None as 0, the enum's default value.
 */
namespace Client.UI
{
	public enum MainMenuButtonType
	{
		None = 0,
		Heroes = 1,
		Powers = 2,
		Quests = 3,
		Friends = 4,
		InviteFBFriends = 5,
		ItemMall = 6,
		Inventory = 7,
		RewardsQueue = 8,
		News = 9,
		Achievements = 10,
		Artefacts = 11,
		Missions = 12
	}
}
