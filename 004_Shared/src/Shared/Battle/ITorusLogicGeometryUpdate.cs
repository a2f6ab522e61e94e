/*
 * Ring-shaped area update: an outer circle and an inner radius, combining the info and geometry
 * update contracts.
 */
using Geom2d;
using Shared.Battle.LogicMessages;

namespace Shared.Battle
{
	public interface ITorusLogicGeometryUpdate : ILogicInfoUpdate, ILogicGeometryUpdate
	{
		Circle OuterCircle { get; }

		float InnerRadius { get; }
	}
}
