/*
 * A player's impact rank after a battle, as the client's impact icons (Client.Constants) are keyed.
 */
namespace Shared.CommonData
{
	public enum MvpRangeType : byte
	{
		Locked,
		LevelUp,
		Unlocked,
	}
}
