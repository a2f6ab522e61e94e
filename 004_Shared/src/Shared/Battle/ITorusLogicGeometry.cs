/*
 * A ring-shaped piece of logic geometry: the outer circle and the radius of the hole.
 */
using Geom2d;

namespace Shared.Battle
{
	public interface ITorusLogicGeometry : ILogicInfo
	{
		Circle OuterCircle { get; }

		float InnerRadius { get; }
	}
}
