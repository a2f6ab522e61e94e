/*
 * Logic geometry with an outer circle and an inner radius. It registers under
 * LogicInfoType.CircleGeometry, and only subclasses can set its shape.
 */
using Geom2d;

namespace Shared.Battle
{
	public class TorusLogicGeometry : LogicGeometry, ITorusLogicGeometryUpdate, ITorusLogicGeometry
	{
		public Circle OuterCircle { get; protected set; }

		public float InnerRadius { get; protected set; }

		public TorusLogicGeometry(IDSource<ILogicInfo> idSource, ID<ILogicInfo> ownerId) : base(LogicInfoType.CircleGeometry, idSource, ownerId)
		{
		}
	}
}
