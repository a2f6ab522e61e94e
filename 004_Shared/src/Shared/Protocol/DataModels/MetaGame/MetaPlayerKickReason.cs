/*
 * Reasons a player is kicked from the meta game, numbered from Unknown = 0 to Maintenance = 6.
 */
namespace Shared.Protocol.DataModels.MetaGame
{
	public enum MetaPlayerKickReason
	{
		Unknown,
		BindingsWithMergeSource,
		BindingsWithMergeDestination,
		AdminDeleted,
		AdminMoveBindings,
		AdminResetBindings,
		Maintenance
	}
}
