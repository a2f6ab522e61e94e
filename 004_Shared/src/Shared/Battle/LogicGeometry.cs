/*
 * Base of the logic geometry shown to developers: takes a new id from the given source at
 * construction and keeps its kind and owner. Subclasses set the shape, its Center and Direction.
 */
using Geom2d;

namespace Shared.Battle
{
	public abstract class LogicGeometry : ILogicInfo, ILogicGeometryUpdate
	{
		private readonly ID<ILogicInfo> mId;
		private readonly LogicInfoType mInfoType;
		private readonly ID<ILogicInfo> mOwnerId;

		protected LogicGeometry(LogicInfoType infoType, IDSource<ILogicInfo> idSource, ID<ILogicInfo> ownerId)
		{
			mInfoType = infoType;
			mId = new ID<ILogicInfo>(idSource);
			mOwnerId = ownerId;
		}

		public ID<ILogicInfo> Id { get { return mId; } }

		public LogicInfoType InfoType { get { return mInfoType; } }

		public ID<ILogicInfo> OwnerId { get { return mOwnerId; } }

		public Vector Center { get; protected set; }

		public Vector Direction { get; protected set; }
	}
}
