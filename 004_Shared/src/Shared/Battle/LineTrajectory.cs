/*
 * Gives a point on the straight segment between two battle targets for a given progress fraction.
 * Each call resolves both ends again from the world view. A target with a fixed position uses that
 * position, and otherwise the current position of its entity's unit is used.
 */
using Geom2d;
using Shared;

namespace Shared.Battle
{
    public class LineTrajectory : ITrajectory
    {
        public LineTrajectory(UniversalTarget from, UniversalTarget to)
        {
            mFrom = from;
            mTo = to;
        }

        public virtual Vector Position(IWorldView world, float progress)
        {
            var from = Vector.Zero;
            var to = Vector.Zero;

            // An end with neither a position nor an entity is logged and left at Vector.Zero, so
            // the segment runs toward the origin.
            if (mFrom.HasPosition)
            {
                from = mFrom.Position(world);
            }
            else if (mFrom.HasEntity)
            {
                from = world.FindUnit(mFrom.TargetAsEntity).Position;
            }else
            {
                global::Log.i("LineTrajectory.Position: cant get mFrom position");
            }

            if (mTo.HasPosition)
            {
                to = mTo.Position(world);
            }else if (mTo.HasEntity)
            {
                to = world.FindUnit(mTo.TargetAsEntity).Position;
            }else
            {
                global::Log.i("LineTrajectory.Position: cant get mTo position");
            }

            // Progress 0 gives the start and 1 the end; from (0,0) to (10,0), progress 0.25 gives
            // (2.5,0).
            return Vector.Lerp(from, to, progress);
        }

        public float Length(IWorldView world)
        {
            return Vector.Distance(mFrom.Position(world), mTo.Position(world));
        }

        public UniversalTarget From { get { return mFrom; } }
        public UniversalTarget To { get { return mTo; } }

        public virtual LineTrajectory Clone()
        {
            return new LineTrajectory(From, To);
        }

        protected UniversalTarget mFrom;
        protected UniversalTarget mTo;
    }
}
