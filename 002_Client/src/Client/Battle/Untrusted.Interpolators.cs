/*
 * Client-side battle helpers nested in Untrusted. Chunk chains keep persistent and temporary
 * chunks in queues along with the time span they cover, and the three interpolators advance a view
 * time each frame and clamp it into an allowed span. PredictionAccumulator passes persistent
 * positions through on persistent chunks, adds a predicted offset on temporary ones, and carries a
 * correction vector that shrinks as the unit moves. Predictor stores each tick's commands in
 * reusable data whose generation counter invalidates older prediction chunks, the two collectors
 * turn queued chat messages and cheats into commands on Tick, and ControllableUnitSet tracks the
 * active and controlled unit by index.
 */
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Client.Battle
{
    using TimeSpan = Shared.TimeSpan;

    /// <summary>
    /// Выполняется на клиенте, по запросу может отображать процесс сбора данных текущим сервером.
    /// </summary>
    public partial class Untrusted : Shared.Battle.Common
    {
        protected sealed partial class ChunkInterpolator
            : IChunkInterpolator
        {
            /// <summary>
            /// A chunk paired with its absolute start time, as yielded by ShowContent and printed
            /// by Print.
            /// </summary>
            struct Chunk
            {
                public readonly bool IsPersistent;
                public readonly IChunk Data;
                public readonly TimeSpan TimeSpan;

                /// <summary>
                /// Builds a zero-length persistent entry with null Data, which ToString prints as
                /// NULL.
                /// </summary>
                public Chunk(Time time)
                {
                    this.IsPersistent = true;
                    this.Data = null;
                    this.TimeSpan = new TimeSpan(time, DeltaTime.Zero);
                }

                public Chunk(Time startTime, IChunk data, bool isPersistent)
                {
                    this.IsPersistent = isPersistent;
                    this.Data = data;
                    // The span runs from startTime for data.Length, so data must not be null here.
                    this.TimeSpan = new TimeSpan(startTime, data.Length);
                }

                public override string ToString()
                {
                    return TimeSpan + " - " + (Data != null ? Data.ToString() : "NULL");
                }
            }

            private abstract partial class ChunkChain<TChunk>
                where TChunk : IChunk
            {
                /// <summary>
                /// Copied into every Chunk that ShowContent yields, and asserted false by
                /// TrimAndShiftAndAppend.
                /// </summary>
                private readonly bool mIsPersistent;
                /// <summary>
                /// Covers exactly the queued chunks: Start is the start time of the head chunk and
                /// End is Start plus the sum of all lengths. It begins as an empty span at the
                /// construction time.
                /// </summary>
                private TimeSpan mTimeSpan;
                /// <summary>
                /// Protected so that TemporaryChunkChain can enumerate the chunks when applying
                /// them.
                /// </summary>
                protected readonly CycleQueue<TChunk> mList = new CycleQueue<TChunk>();

                protected ChunkChain(bool isPersistent, Time time)
                {
                    mIsPersistent = isPersistent;
                    mTimeSpan = new TimeSpan(time, time);
                }

                public Time Start { get { return mTimeSpan.Start; } }
                public Time End { get { return mTimeSpan.End; } }
                public bool IsEmpty { get { return mList.Count == 0; } }

                /// <summary>
                /// When ShowHeadChunk reports a head chunk, it is dequeued and Start moves forward
                /// by its length while End stays put, so a 100–180 span with a 30 ms head becomes
                /// 130–180. Otherwise nothing changes and false is returned.
                /// </summary>
                public bool ExtractHeadChunk(out Chunk chunk)
                {
                    if (ShowHeadChunk(out chunk))
                    {
                        mList.Dequeue();
                        mTimeSpan = new TimeSpan(mTimeSpan.Start + chunk.Data.Length, mTimeSpan.End);
                        return true;
                    }

                    return false;
                }

                public void Append(TChunk chunk)
                {
                    mList.Enqueue(chunk);

                    // Only End grows: appending 20 ms to a 130–180 span gives 130–200.
                    mTimeSpan = new TimeSpan(mTimeSpan.Start, mTimeSpan.End + chunk.Length);
                }

                public void Clear()
                {
                    mList.Clear();
                    // The span collapses to zero length at the current Start, so later appends
                    // continue from that time.
                    mTimeSpan = new TimeSpan(mTimeSpan.Start, DeltaTime.Zero);
                }

                /// <summary>
                /// So, we have some obsolete temporary chunks inside, so trim them.
                /// </summary>
                public void TrimAndShiftAndAppend(Time time, CycleQueue<TChunk> reuse)
                {
                    // Only valid on temporary chains. It moves every chunk from reuse to the front
                    // of this chain in reuse's own order, empties reuse, drops leading chunks that
                    // have no data, and re-anchors the span at time with the remaining total
                    // length. Example: chain of 40 ms and reuse A(10), B(20) gives A, B, then the
                    // old chunks, for 70 ms in total; if A has no data it is dropped, giving time
                    // to time+60.
                    DBG.Diagnostics.Assert(!mIsPersistent);

                    /// Shift chunks inside.
                    DeltaTime totalLength = this.mTimeSpan.Length;
                    // Enumerating in reverse and pushing each chunk to the head keeps reuse's
                    // order: B is pushed first, then A lands in front of it.
                    foreach (var reusedChunk in reuse.Enumerate(CycleQueue.EnumerationOrder.REVERSE))
                    {
                        totalLength += reusedChunk.Length;
                        this.mList.EnqueueToHead(reusedChunk);
                    }

                    // The chunks now belong to this chain, so the caller's queue is emptied.
                    reuse.Clear();
                    // Stops at the first chunk that has data, so a dataless chunk behind a valid
                    // one stays in the chain.
                    while (this.mList.Count > 0 && !this.mList.Head.HasData)
                    {
                        TChunk chunk = this.mList.Dequeue();
                        totalLength -= chunk.Length;
                    }

                    // The new span starts at the given time, not the old Start, and covers the
                    // length that survived trimming.
                    mTimeSpan = new TimeSpan(time, totalLength);
                }

                /// <summary>
                /// Start times are produced lazily by summing lengths from Start: with Start 100
                /// and lengths 30 and 20, chunks come out at 100 and 130.
                /// </summary>
                public IEnumerable<Chunk> ShowContent()
                {
                    Time time = mTimeSpan.Start;
                    foreach (var pChunk in this.mList.Enumerate(CycleQueue.EnumerationOrder.STRAIGHT))
                    {
                        yield return new Chunk(time, pChunk, mIsPersistent);
                        time += pChunk.Length;
                    }
                }
            }

            /// <summary>
            /// A chain of plain chunks whose yielded entries are marked persistent.
            /// </summary>
            private class PersistentChunkChain : ChunkChain<IChunk>
            {
                public PersistentChunkChain(Time time) : base(true, time) { }
            }
            /// <summary>
            /// A chain of temporary chunks whose yielded entries are marked non-persistent. It may
            /// be re-anchored by TrimAndShiftAndAppend.
            /// </summary>
            private class TemporaryChunkChain : ChunkChain<ITemporaryChunk>
            {
                public TemporaryChunkChain(Time time) : base(false, time) { }

                /// <summary>
                /// Hands the target to each queued chunk in queue order, and each chunk decides
                /// what to do with it; a PredictionChunk does nothing once its data generation has
                /// moved on.
                /// </summary>
                public void ApplyTo(IPredictionTarget target)
                {
                    foreach (var chunk in this.mList.Enumerate(CycleQueue.EnumerationOrder.STRAIGHT))
                        chunk.ApplyTo(target);
                }
            }

            /// <summary>
            /// Builds a text dump: last applied and extracted chunks, the persistent chain and its
            /// End, the applied temporary chunks with their data flag, the temporary chain from its
            /// Start, then the view time and range. The builder is taken from a pool and released
            /// in finally, so it goes back even if some ToString throws.
            /// </summary>
            public string Print()
            {
                var container = Shared.Pool.ObjectPool<Shared.Pool.StringBuilderHolder>.Allocate();
                try
                {
                    StringBuilder str = container.Builder;

                    str.AppendLine("LastApplyed: " + mLastAppliedChunk);
                    str.AppendLine("LastExtracted: " + mLastExtractedChunk);

                    foreach (var chunk in mPersistentChunkChain.ShowContent())
                    {
                        str.AppendLine(chunk.TimeSpan + "-" + chunk);
                    }
                    str.AppendLine(mPersistentChunkChain.End + "-----------");

                    foreach (var chunk in mAppliedTemporaryChunks.Enumerate(CycleQueue.EnumerationOrder.STRAIGHT))
                    {
                        str.AppendLine(chunk.Length + "-" + chunk + "-" + (chunk.HasData ? "DATA" : "NO_DATA"));
                    }

                    str.AppendLine("-----------" + mTemporaryChunkChain.Start);
                    foreach (var chunk in mTemporaryChunkChain.ShowContent())
                    {
                        str.AppendLine(chunk.TimeSpan + "-" + chunk);
                    }

                    str.AppendLine("ViewTime: " + mInterpolator.ViewTime);
                    str.AppendLine("Range: " + InterpolationTimeSpan);

                    // The string is produced before Release runs, so the result does not depend on
                    // the builder after it returns to the pool.
                    return str.ToString();
                }
                finally
                {
                    container.Release();
                }
            }
        }

        /// <summary>
        /// Factory for the three view-time strategies; callers only ever see the IInterpolator
        /// interface.
        /// </summary>
        protected static class Interpolators
        {
            public interface IInterpolatorView
            {
                Time ViewTime { get; }
                /// <summary>
                /// Measured in milliseconds: the buffered strategy adapts it, the constant one
                /// reports its fixed value, and the trivial one returns 0.
                /// </summary>
                int TargetBuffer { get; }
            }

            public interface IInterpolator
                : IInterpolatorView
            {
                bool ShowLogs { get; set; }
                /// <summary>
                /// Advances the view time by dTime, may adjust it, and always ends with a clamp
                /// into allowedTime.
                /// </summary>
                void PrepareInterpolation(DeltaTime dTime, TimeSpan allowedTime);
            }

            public static IInterpolator ConstructBufferedInterpolator(Shared.Battle.IDashboard dashboard)
            {
                return new BufferedInterpolator(dashboard);
            }

            public static IInterpolator ConstructConstantBufferInterpolator(DeltaTime targetBuffer)
            {
                return new ConstantBufferInterpolator(targetBuffer);
            }

            public static IInterpolator ConstructTrivialInterpolator()
            {
                return new TrivialInterpolator();
            }

            /// <summary>
            /// Keeps the view time an adaptive buffer behind allowedTime.End. An underrun raises
            /// the target by 10 ms, up to 300, and a long lag lowers it by 1 ms per 100 ms of
            /// buffering. Within range, playback speed is nudged by up to ±30 %.
            /// </summary>
            private class BufferedInterpolator
                : IInterpolatorView
                , IInterpolator
            {
                /// <summary>
                /// Starts at zero, so early calls usually land outside the span and are snapped or
                /// clamped.
                /// </summary>
                private Time mViewTime = Time.Zero;
                private readonly Shared.Battle.IDashboard mDashboard;
                /// <summary>
                /// Milliseconds; starts at 50, which makes MaxBuffer start at 100.
                /// </summary>
                private int mTargetBuffer;
                /// <summary>
                /// Lag samples over a 10 s window; its Extremum is compared against 50 ms and shown
                /// as Interp.MinLag.
                /// </summary>
                private readonly IntMinHistory mLagHistory = new IntMinHistory(new System.TimeSpan(0, 0, 10));
                /// <summary>
                /// Buffering time gathered since the target last shrank; it is reset on any call
                /// that is not buffering.
                /// </summary>
                private DeltaTime mTryToRelaxPeriod = DeltaTime.Zero;

                public BufferedInterpolator(Shared.Battle.IDashboard dashboard)
                {
                    mTargetBuffer = 50;
                    mDashboard = dashboard;
                    ShowLogs = false;
                }

                public bool ShowLogs { get; set; }
                public Time ViewTime { get { return mViewTime; } }

                public int TargetBuffer { get { return mTargetBuffer; } }
                /// <summary>
                /// Twice the target: a 50 ms target allows up to 100 ms of buffer.
                /// </summary>
                private int MaxBuffer { get { return mTargetBuffer * 2; } }

                public void PrepareInterpolation(DeltaTime dTime, TimeSpan allowedTime)
                {
                    // Advance first, so the buffer is measured after this frame's normal progress.
                    mViewTime += dTime;

                    // normalize time.
                    int bufferSize = (allowedTime.End - mViewTime).MilliSeconds;
                    // The sample is the distance from the view time to the allowed End in
                    // milliseconds; a negative value means the view has already passed End.
                    mLagHistory.Push(bufferSize);

                    if (ShowLogs)
                    {
                        mDashboard.SetParam("Interp.MinLag", mLagHistory.Extremum);
                        mDashboard.SetParam("Interp.Target", TargetBuffer);
                    }

                    bool buffering = false;
                    // Out of range: the view time is snapped rather than sped up or slowed down.
                    if (bufferSize > MaxBuffer || bufferSize < 0)
                    {
                        if (bufferSize < 0)
                        {
                            // Each underrun grows the target by 10 ms while it is below 300, so
                            // from 50 it reaches exactly 300 after 25 underruns and then stops.
                            if (TargetBuffer < 300)
                                mTargetBuffer += 10;

                            // Snaps to End, leaving zero buffer.
                            mViewTime = allowedTime.End;
                        }

                        if (bufferSize > MaxBuffer)
                        {
                            // Pulls back to MaxBuffer behind End, but not before Start: End 1000
                            // and MaxBuffer 100 give 900, unless Start is 950, which gives 950.
                            mViewTime = Time.Max(allowedTime.Start, allowedTime.End - DeltaTime.FromMiliseconds(MaxBuffer));
                        }
                    }
                    else
                    {
                        // When the history Extremum is above 50 ms, this call counts as buffering.
                        // Every 100 ms of consecutive buffering shrinks the target by 1 ms,
                        // stopping at 0.
                        if (mLagHistory.Extremum > 50)
                        {
                            buffering = true;

                            mTryToRelaxPeriod += dTime;
                            if (mTryToRelaxPeriod.MilliSeconds >= 100)
                            {
                                if (TargetBuffer > 0)
                                    --mTargetBuffer;

                                mTryToRelaxPeriod = DeltaTime.Zero;
                            }
                        }

                        float speedUp;
                        if (bufferSize < TargetBuffer)
                        {
                            // Below the target, speedUp runs from -0.3 at an empty buffer to 0 at
                            // the target. With target 50 and buffer 20 it is 0.3·(-30)/50 = -0.18,
                            // so the view advances 18 % slower this frame.
                            speedUp = 0.3f * (bufferSize - TargetBuffer) / TargetBuffer;
                        }
                        else
                        {
                            // Above the target, speedUp runs from 0 at the target to +0.3 at
                            // MaxBuffer. With target 50 and buffer 75 it is 0.3·25/100 = 0.075.
                            speedUp = 0.3f * (bufferSize - TargetBuffer) / (MaxBuffer - TargetBuffer);
                        }

                        if (ShowLogs)
                            mDashboard.AvgParam("SpeedUp%", (int)(speedUp * 100));

                        // Applied on top of the normal dTime already added, so dTime 16 ms at
                        // -0.18 moves the view about 13 ms in total.
                        mViewTime += dTime * speedUp;
                    }
                    
                    // Only a warning; the clamp below enforces the range anyway.
                    if (ShowLogs && !allowedTime.Contains(mViewTime))
                        Log.w("{0} must be in {1}", mViewTime, allowedTime);

                    // Resetting here means the 100 ms relax period must build up over consecutive
                    // buffering calls.
                    if (!buffering)
                        mTryToRelaxPeriod = DeltaTime.Zero;

                    // Guarantees the view time lies within allowedTime no matter which branch ran.
                    mViewTime = allowedTime.Clamp(mViewTime);
                }
            }

            /// <summary>
            /// Steers the view time toward a fixed distance behind allowedTime.End with a
            /// proportional speed change capped at ±30 %.
            /// </summary>
            private class ConstantBufferInterpolator
                : IInterpolatorView
                , IInterpolator
            {
                private Time mViewTime = Time.Zero;
                private readonly DeltaTime mTargetBuffer;

                public ConstantBufferInterpolator(DeltaTime targetBuffer)
                {
                    mTargetBuffer = targetBuffer;
                }

                public bool ShowLogs { get; set; }
                public Time ViewTime { get { return mViewTime; } }

                public void PrepareInterpolation(DeltaTime dTime, TimeSpan allowedTime)
                {
                    mViewTime += dTime;

                    // The relative error to the goal point: with a 100 ms target, End 1000 and
                    // view 850, the goal is 900, so speedUp is 50/100 = 0.5, which the next line
                    // caps to 0.3.
                    float speedUp = ((allowedTime.End - mTargetBuffer) - mViewTime) / mTargetBuffer;
                    speedUp = Math.Max(Math.Min(speedUp, 0.3f), -0.3f);

                    mViewTime += dTime * speedUp;

                    if (ShowLogs && !allowedTime.Contains(mViewTime))
                        Log.w("{0} must be in {1}", mViewTime, allowedTime);

                    mViewTime = allowedTime.Clamp(mViewTime);
                }

                public int TargetBuffer { get { return mTargetBuffer.MilliSeconds; } }
            }

            /// <summary>
            /// Advances the view time only by dTime and clamps it; it never buffers, so
            /// TargetBuffer is 0.
            /// </summary>
            private class TrivialInterpolator
                : IInterpolatorView
                , IInterpolator
            {
                private Time mViewTime = Time.Zero;

                public TrivialInterpolator() { }

                public bool ShowLogs { get; set; }
                public Time ViewTime { get { return mViewTime; } }

                public void PrepareInterpolation(DeltaTime dTime, TimeSpan allowedTime)
                {
                    mViewTime += dTime;

                    if (ShowLogs && !allowedTime.Contains(mViewTime))
                        Log.w("{0} must be in {1}", mViewTime, allowedTime);

                    mViewTime = allowedTime.Clamp(mViewTime);
                }

                public int TargetBuffer { get { return 0; } }
            }
        }

        /// <summary>
        /// Supplies unit positions for display. On persistent chunks it passes the persistent
        /// provider's result through; on temporary chunks it adds the predicted path to the last
        /// persistent position. After ResetPrediction it measures how far the shown position would
        /// jump and keeps that as an error offset, which shrinks as predicted movement happens.
        /// Calls must follow BeginChunk, PredictMove any number of times, then EndChunk.
        /// </summary>
        protected sealed class PredictionAccumulator
            : Shared.Battle.Common.IPositionProvider
            , IPrecitionAccumulator
        {
            /// <summary>
            /// An accumulated correction vector whose length can be reduced without changing its
            /// direction.
            /// </summary>
            private sealed class PredictionError
            {
                private Geom2d.Vector mError;

                public PredictionError() { }

                public Geom2d.Vector Total { get { return mError; } }

                public void Reset()
                {
                    mError = Geom2d.Vector.Zero;
                }

                public void Append(Geom2d.Vector error)
                {
                    mError += error;
                }

                public void RelaxError(float budget)
                {
                    float lengthError = mError.Magnitude();
                    if (lengthError > 1e-5f)
                    {
                        // The spend is clamped between 0 and the error length, so the error is
                        // never overshot. With length 2 and budget 0.5, q is 0.25 and 1.5 remains.
                        // Errors of 1e-5 or less are left as they are.
                        float lengthSpend = Math.Min(lengthError, Math.Max(budget, 0));
                        float q = lengthSpend / lengthError;
                        mError -= mError * q;
                    }
                }
            }

            /// <summary>
            /// A throwaway prediction target that sums moves onto its own copy of position and
            /// direction, so a temporary chain can be run without touching real state.
            /// </summary>
            private sealed class PositionAccumulator
                : IPredictionTarget
            {
                private Geom2d.Vector mPositin;
                private Geom2d.Rotation mDirection;

                public PositionAccumulator(Geom2d.Vector positin, Geom2d.Rotation direction)
                {
                    mPositin = positin;
                    mDirection = direction;
                }

                void IPredictionTarget.BeginPredictionChunk(DeltaTime chunkLength) { }
                void IPredictionTarget.MoveByPredction(Geom2d.Vector delta, Geom2d.Rotation deltaDirection, bool predictionFix)
                {
                    /// And this temporary objects works with prediction fix too.
                    mPositin += delta;
                    // A real move replaces the direction with the movement heading before the
                    // rotation delta is added. predictionFix moves are summed the same way as any
                    // other.
                    if (!delta.NearZero())
                        mDirection = new Geom2d.Rotation(delta);
                    mDirection += deltaDirection;
                }
                void IPredictionTarget.EndPredictionChunk() { }

                public Geom2d.Vector Position { get { return mPositin; } }
                public Geom2d.Rotation Direction { get { return mDirection; } }
            }

            /// <summary>
            /// Sum of the paths of chunks finished since the last ResetPrediction.
            /// </summary>
            private Geom2d.Vector mPredictedOffset;
            /// <summary>
            /// Path of the chunk being collected; BeginChunk folds it into mPredictedOffset.
            /// </summary>
            private Geom2d.Vector mPredictedChunk;
            private Geom2d.Rotation mPredictedDirection;
            /// <summary>
            /// Set once a non-predictionFix move arrives in the current chunk; read by HasMovement.
            /// </summary>
            private bool mPredctedMoveFlag;
            private readonly PredictionError mError = new PredictionError();

            private readonly Shared.Battle.Common.IPositionProvider mPersistentPosition;
            private readonly Untrusted.IChunkInterpolator mInterpolator;
            private readonly Shared.Battle.IUnitParams mOwnerParams;
            /// <summary>
            /// Stored squared so EndChunk can compare with Magnitude2 and skip a square root.
            /// </summary>
            private readonly float mMaxPredictionError2;
            private readonly Shared.Battle.IDashboard mDashboard;

            /// <summary>
            /// Guards the BeginChunk, PredictMove, EndChunk order through asserts.
            /// </summary>
            private bool mInCollecting;
            /// <summary>
            /// Set by ResetPrediction. While set, persistent external moves are summed and EndChunk
            /// tries to measure the display jump.
            /// </summary>
            private bool mInvalidated;

            /// <summary>
            /// Recorded on every IPositionProvider.GetPosition call so that EndChunk can compare
            /// against it.
            /// </summary>
            private Shared.Time mLastShownTime; // last appled time LastAppliedTime
            private Geom2d.Vector mLastShownPosition;
            private Geom2d.Vector mAccumulatedPersistentExternalMovement;
            /// <summary>
            /// Sum of predictionFix deltas; it is left out of the shown position and added only to
            /// the future position.
            /// </summary>
            private Geom2d.Vector mAccumulatedHidenMove;

            public PredictionAccumulator(
                Shared.Battle.Common.IPositionProvider persistentPosition, 
                Untrusted.IChunkInterpolator interpolator, 
                Shared.Battle.IUnitParams ownerParams,
                float maxPredictionError,
                Shared.Battle.IDashboard dashboard)
            {
                mPersistentPosition = persistentPosition;
                mInterpolator = interpolator;
                mOwnerParams = ownerParams;
                mMaxPredictionError2 = maxPredictionError * maxPredictionError;
                mDashboard = dashboard;

                // ResetPrediction reads mPersistentPosition.Direction, so the fields above must be
                // set first. It also sets mInvalidated, which the next lines clear again.
                ResetPrediction();
                mInCollecting = false;
                mInvalidated = false;
            }

            #region IPrecitionAccumulator interface stuff
            /// <summary>
            /// Starts from the end of the current chunk (t = 1), then runs the temporary chain on a
            /// scratch accumulator. The hidden predictionFix movement is added only when
            /// ApplyTemporaryChain returns true.
            /// </summary>
            void IPrecitionAccumulator.GetFuturePosition(out Geom2d.Vector position, out Geom2d.Rotation direction)
            {
                GetPosition(1, out position, out direction);

                PositionAccumulator futurePosition = new PositionAccumulator(position, direction);
                if (mInterpolator.ApplyTemporaryChain(futurePosition))
                {
                    position = futurePosition.Position;
                    direction = futurePosition.Direction;
                    position = position + mAccumulatedHidenMove;        // Categorically need? Think so
                }
            }

            /// <summary>
            /// Same as the shown position but without the error offset.
            /// </summary>
            void IPrecitionAccumulator.GetUncorrectedPosition(float t, out Geom2d.Vector position, out Geom2d.Rotation direction)
            {
                GetPosition(t, out position, out direction);
            }

            /// <summary>
            /// The persistent provider's position at the end of its chunk, with no prediction
            /// applied.
            /// </summary>
            void IPrecitionAccumulator.GetLastDecodedApprovedPosition(out Geom2d.Vector position, out Geom2d.Rotation direction)
            {
                mPersistentPosition.GetPosition(1f, out position, out direction);
            }
            #endregion

            #region IPositionRecovery
            /// <summary>
            /// The shown position includes the error offset. Both the position and its time (the
            /// current chunk span interpolated at t) are kept for EndChunk.
            /// </summary>
            void IPositionProvider.GetPosition(float t, out Geom2d.Vector position, out Geom2d.Rotation direction)
            {
                GetPosition(t, out position, out direction);
                position = position + mError.Total;

                mLastShownTime = mInterpolator.CurrentChunkTimeSpan.Lerp(t);
                mLastShownPosition = position;
            }

            /// <summary>
            /// Follows the persistent provider on persistent chunks and the predicted heading
            /// otherwise.
            /// </summary>
            Geom2d.Rotation Shared.Battle.Common.IPositionProvider.Direction
            {
                get
                {
                    if (mInterpolator.IsCurrentChunkPersistent)
                        return mPersistentPosition.Direction;
                    else
                        return mPredictedDirection;
                }
            }

            Geom2d.Vector Shared.Battle.Common.IPositionProvider.ChunkPath
            {
                get
                {
                    if (mInterpolator.IsCurrentChunkPersistent)
                        return mPersistentPosition.ChunkPath;
                    else
                        return mPredictedChunk;
                }
            }
            #endregion


            // Elastic predictor interface :

            public void InformAboutPersistentMove(Geom2d.Vector move, float externalMovePercentage)
            {
                // Only counted while a reset is pending, scaled by the given fraction: a move of
                // (10, 0) at 0.5 adds (5, 0).
                if (mInvalidated)
                {
                    mAccumulatedPersistentExternalMovement += move * externalMovePercentage;
                }
            }

            /// <summary>
            /// Folds the previous chunk's path into the offset, so the offset always holds the
            /// whole predicted path before this chunk.
            /// </summary>
            public void BeginChunk()
            {
                DBG.Diagnostics.Assert(!mInCollecting);
                mInCollecting = true;

                mPredictedOffset += mPredictedChunk;

                mPredictedChunk = Geom2d.Vector.Zero;
                mPredctedMoveFlag = false;
            }

            public void PredictMove(Geom2d.Vector delta, Geom2d.Rotation deltaDirection, bool predictionFix)
            {
                DBG.Diagnostics.Assert(mInCollecting);

                // predictionFix deltas go only to the hidden sum and affect neither the shown
                // offset nor the heading.
                if (predictionFix)
                {
                    mAccumulatedHidenMove += delta;
                }
                else
                {
                    mPredictedChunk += delta;

                    float deltaLength = delta.Magnitude();
                    if (deltaLength > 1e-5f)
                    {
                        // Each unit of predicted movement spends 10 % of its length on the error:
                        // a 2-unit step removes up to 0.2.
                        RelaxPredictionError(deltaLength);
                        // The heading follows the movement, and then the rotation delta is added.
                        mPredictedDirection.Direction = delta;
                    }
                    mPredictedDirection += deltaDirection;

                    mPredctedMoveFlag = true;
                }
            }

            public void EndChunk()
            {
                DBG.Diagnostics.Assert(mInCollecting);
                mInCollecting = false;

                // After a reset, it tries to keep the display from jumping by turning the gap
                // between the last shown position and the new prediction into the error offset.
                if (mInvalidated)
                {
                    TimeSpan chunk = mInterpolator.CurrentChunkTimeSpan;

                    // The last shown time must lie inside a current chunk of non-zero length. For
                    // chunk 1000–1100 with a last shown time of 1040, t = 0.4, and the error is
                    // the last shown position minus the newly predicted position at 0.4, plus the
                    // external movement summed since the reset.
                    if (chunk.Contains(mLastShownTime) && chunk.Length > DeltaTime.Zero)
                    {
                        Geom2d.Vector oldPosition;
                        Geom2d.Rotation oldDirection;

                        float t = (float)(mLastShownTime - chunk.Start).MilliSeconds / (float)chunk.Length.MilliSeconds;
                        GetPosition(t, out oldPosition, out oldDirection);

                        /// Corrected old shown position — how it would look like now.
                        /// Actual prediction error.
                        mError.Reset();
                        mError.Append(mLastShownPosition - oldPosition);
                        mError.Append(mAccumulatedPersistentExternalMovement);

                        // If the jump is larger than the allowed maximum, it is shown at once
                        // instead of being smoothed away.
                        if (mError.Total.Magnitude2() > mMaxPredictionError2)
                        {
                            ResetPredictionError();
                        }

                        mInvalidated = false;
                    }
                    else
                    {
                        // If the last shown time is already before this chunk, the error is
                        // dropped and the reset ends. If it is after the chunk, the reset stays
                        // pending for later chunks.
                        if (mLastShownTime < chunk.Start)
                        {
                            ResetPredictionError();
                            mInvalidated = false;
                        }
                    }
                }
            }

            /// <summary>
            /// Discards all predicted movement and takes the heading from the persistent provider.
            /// The error offset is left alone, and the next EndChunk measures it again.
            /// </summary>
            public void ResetPrediction()
            {
                mInvalidated = true;
                mPredictedOffset = Geom2d.Vector.Zero;
                mPredictedChunk = Geom2d.Vector.Zero;
                mPredctedMoveFlag = false;
                mPredictedDirection = mPersistentPosition.Direction;
                mAccumulatedPersistentExternalMovement = Geom2d.Vector.Zero;
                mAccumulatedHidenMove = Geom2d.Vector.Zero;
            }

            public void ResetPredictionError()
            {
                mError.Reset();
            }
            public Geom2d.Vector CurrentPredictionError { get { return mError.Total; } }

            private void RelaxPredictionError(float movementLength)
            {
                // The relax budget is 10 % of the movement length, and the remaining error is
                // reported to the dashboard.
                mError.RelaxError(movementLength * 0.1f);
                mDashboard.MinMaxParam("PredictionError", mError.Total.Magnitude());
            }

            /// <summary>
            /// Total predicted displacement, including the current chunk and the error offset.
            /// </summary>
            public Geom2d.Vector PredictedOffset { get { return mPredictedOffset + mPredictedChunk + this.mError.Total; } }
            public bool HasMovement
            {
                get
                {
                    // On persistent chunks, movement means a squared chunk path above 1e-5; on
                    // temporary chunks it is the predicted move flag.
                    if (mInterpolator.IsCurrentChunkPersistent)
                        return mPersistentPosition.ChunkPath.Magnitude2() > 1e-5f;
                    else
                        return mPredctedMoveFlag;
                }
            }

            /// <summary>
            /// On persistent chunks it interpolates the persistent provider at t. On temporary
            /// chunks it starts from the persistent end position and adds the offset plus t times
            /// the current chunk path: offset (4, 0), chunk (2, 0) and t = 0.5 give +(5, 0).
            /// </summary>
            private void GetPosition(float t, out Geom2d.Vector position, out Geom2d.Rotation direction)
            {
                // Pre high loaded code
                if (mInterpolator.IsCurrentChunkPersistent)
                {
                    mPersistentPosition.GetPosition(t, out position, out direction);
                }
                else
                {
                    mPersistentPosition.GetPosition(1f, out position, out direction);
                    position += mPredictedOffset + t * mPredictedChunk;

                    // The predicted heading is used only if the unit can move at the interpolator
                    // cursor and can rotate itself; otherwise the persistent direction stays.
                    if (mOwnerParams.CanMoveByTime(mInterpolator.Cursor) && mOwnerParams.CanSelfRotate)
                        direction = mPredictedDirection;
                }
            }
        }

        /// <summary>
        /// Stores commands for each tick in reusable data and wraps that data into
        /// PredictionChunks. Reused data bumps its generation, so chunks that point at it turn
        /// invalid.
        /// </summary>
        private sealed class Predictor : Shared.Battle.Common.ICommandQueueWriter<IUntrustedCommand>
        {
            private sealed class PredictionData
            {
                private TimeSpan mTimeSpan;
                /// <summary>
                /// Raised by every Clear; chunks compare it with the value they captured.
                /// </summary>
                private int mGeneration;
                /// <summary>
                /// The commands of one tick, anchored at the chunk start by Setup.
                /// </summary>
                private readonly CommandQueue mCommands = new CommandQueue(true);

                public PredictionData() { }

                public void Clear()
                {
                    mCommands.Clear();
                    // Raising the generation makes every PredictionChunk created earlier from this
                    // data report no data and skip applying.
                    mGeneration += 1;
                }

                public void Setup(TimeSpan timeSpan)
                {
                    mTimeSpan = timeSpan;
                    // Anchors the command queue offset at the chunk start.
                    mCommands.Anchor.Offset = timeSpan.Start;
                }

                public int Generation { get { return mGeneration; } }
                public Shared.Battle.Common.ICommandQueue<IUntrustedCommand> CommandSet { get { return mCommands; } }
                public DeltaTime Length { get { return mTimeSpan.Length; } }
            }

            private sealed class PredictionChunk
                : IChunk
                , ITemporaryChunk
            {
                private readonly PredictionData mData;
                private readonly int mGeneration;
                private readonly DeltaTime mLength;
                private readonly IPredictionTarget mTarget;
                private readonly ID<Shared.Battle.LogicTick> mTickId;

                public PredictionChunk(PredictionData data, IPredictionTarget target, ID<Shared.Battle.LogicTick> tickId)
                {
                    mData = data;
                    // Generation and length are captured when the chunk is created, so the length
                    // stays valid even after the data is cleared and reused.
                    mGeneration = data.Generation;
                    mLength = mData.Length;
                    mTarget = target;
                    mTickId = tickId;
                }

                DeltaTime IChunk.Length { get { return mLength; } }
                /// <summary>
                /// True only until the data is cleared and reused.
                /// </summary>
                bool IChunk.HasData { get { return mData.Generation == mGeneration; } }
                bool IChunk.NoInterpolation { get { return false; } }

                void IChunk.Apply()
                {
                    // NOTE, that smallest padight of predidted chunk can be used in final chunk.
                    ((ITemporaryChunk)this).ApplyTo(mTarget);
                }

                void ITemporaryChunk.ApplyTo(IPredictionTarget target)
                {
                    // Stale chunks do nothing; valid ones wrap the tick's commands, in queue
                    // order, between Begin and End calls on the target.
                    if (mData.Generation == mGeneration)
                    {
                        // NOTE, that smallest padight of predidted chunk can be used in final chunk.
                        target.BeginPredictionChunk(mLength);

                        Shared.Battle.Common.ICommandQueue<IUntrustedCommand> cmd = mData.CommandSet;
                        for (int i = 0; i < cmd.Count; ++i)
                            cmd[i].Apply(target);

                        target.EndPredictionChunk();
                    }
                }

                public override string ToString()
                {
                    IChunk self = this;
                    return "Prediction(" + (self.HasData ? "valid" : "invalid") + "=" + mTickId + ")" + self.Length;
                }
            }

            /// <summary>
            /// PrepareForStorage clears the data, which raises its generation, so any
            /// PredictionChunk still referring to it turns invalid.
            /// </summary>
            private sealed class CommandHistory : DataTickHistory<PredictionData>
            {
                public CommandHistory() { }

                protected override PredictionData New() { return new PredictionData(); }
                protected override void PrepareForStorage(PredictionData data) { data.Clear(); }
            }

            private readonly CommandHistory mHistory;
            private PredictionData mCurCommands;
            private readonly IPredictionTarget mPredictionTarget;
            private readonly IUntrustedWorld mWorld;

            public Predictor(IPredictionTarget predictionTarget, IUntrustedWorld world)
            {
                mHistory = new CommandHistory();
                mPredictionTarget = predictionTarget;
                mWorld = world;
            }

            public void Stop() { }

            /// <summary>
            /// Forgets history up to the last confirmed tick, then starts data for the current tick
            /// at the chunk span. Push and CopyTo need this call first.
            /// </summary>
            public void BeginChunk(TimeSpan chunkTimeSpan)
            {
                mHistory.ForgetTill(mWorld.LastConfirmedTickId);
                mCurCommands = mHistory.Append(mWorld.TickId);
                mCurCommands.Setup(chunkTimeSpan);
            }

            public IChunk FinishChunk()
            {
                // The chunk reads the live data when applied, so commands pushed after this call
                // still count while the generation is unchanged.
                return new PredictionChunk(mCurCommands, mPredictionTarget, mWorld.TickId);
            }

            public void Push(IUntrustedCommand cmd)
            {
                // Null commands are ignored.
                if (cmd != null)
                    mCurCommands.CommandSet.Push(cmd);
            }

            public void CopyTo(Shared.Battle.Common.ICommandQueueWriter<IUntrustedCommand> dst)
            {
                // Copies the current tick's commands in order; the source is not cleared.
                Shared.Battle.Common.ICommandQueue<IUntrustedCommand> src = mCurCommands.CommandSet;
                for (int i = 0; i < src.Count; ++i)
                    dst.Push(src[i]);
            }
        }

        /// <summary>
        /// Buffers chat requests and on each Tick turns them into player message commands stamped
        /// with the tick start.
        /// </summary>
        protected sealed class BattleChatCollector
        {
            private readonly IUntrustedWorld mWorld;
            private List<MessageData> mBattleMessages = new List<MessageData>();

            public BattleChatCollector(IUntrustedWorld world)
            {
                mWorld = world;
            }

            public void PushChatMessage(Shared.Battle.Common.ChatMessageGroup group, System.Int16 id)
            {
                mBattleMessages.Add(new MessageData(group, id));
            }

            public void Tick(Shared.Battle.Common.ICommandQueueWriter<IUntrustedCommand> commands)
            {
                for (int i = 0; i < mBattleMessages.Count; ++i)
                {
                    Shared.Battle.IUnit unit = mWorld.ActiveUnit;
                    // The active unit is read per message; with none, the Invalid id is sent.
                    Shared.ID<Shared.Battle.IEntity> unitId = (unit != null) ? unit.Id : Shared.ID<Shared.Battle.IEntity>.Invalid;
                    commands.Push(Commands.ConstructPlayerMessageCommand(unitId, mWorld.TickStart, mBattleMessages[i].group, mBattleMessages[i].id));
                }

                // Cleared after sending, so each message is pushed once.
                mBattleMessages.Clear();
            }

            private struct MessageData
            {
                public Shared.Battle.Common.ChatMessageGroup group;
                public short id;

                public MessageData(Shared.Battle.Common.ChatMessageGroup group, short id)
                {
                    this.group = group;
                    this.id = id;
                }
            }
        }

        protected sealed class CheatsCollector
        {
            private readonly IUntrustedWorld mWorld;
            private readonly List<string> mCheats = new List<string>();
            /// <summary>
            /// Starts at 1000 and rises by one per cheat across all ticks, so every cheat command
            /// gets a distinct sequence number.
            /// </summary>
            private int mCheatSequenceId = 1000;

            public CheatsCollector(IUntrustedWorld world)
            {
                mWorld = world;
            }

            public void PushCheat(string cheat)
            {
                mCheats.Add(cheat);
            }

            public void Tick(Shared.Battle.Common.ICommandQueueWriter<IUntrustedCommand> commands)
            {
                for (int i = 0; i < mCheats.Count; ++i)
                {
                    string cheat = mCheats[i];
                    Shared.Battle.IUnit unit = mWorld.ActiveUnit;
                    Shared.ID<Shared.Battle.IEntity> unitId = (unit != null) ? unit.Id : Shared.ID<Shared.Battle.IEntity>.Invalid;
                    // The first id argument is always Invalid; the active unit's id, or Invalid
                    // when there is none, goes in a later argument along with the world role.
                    commands.Push(Commands.ConstructCheatCommand(Shared.ID<Shared.Battle.IEntity>.Invalid, mWorld.TickStart, mWorld.Role, unitId, cheat, mCheatSequenceId));
                    ++mCheatSequenceId;
                }

                mCheats.Clear();
            }
        }

        protected sealed partial class ControllableUnitSet
        {
            /// <summary>
            /// Indices into mUnits; -1 means none.
            /// </summary>
            private IUnitImpl[] mUnits = new IUnitImpl[0];
            private int mActiveUnit = -1;
            private int mControlledUnit = -1;

            private readonly IUntrustedWorld mWorld;
            private readonly IBattleEventListener mBattleEventListener;
            public ControllableUnitSet(IUntrustedWorld world, IBattleEventListener listener)
            {
                mWorld = world;
                mBattleEventListener = listener;
            }

            public void UpdateUnitStates(Shared.ID<Shared.Battle.IEntity>[] unitsSet)
            {
                // Taken before the array is rebuilt, so the change can be reported against the
                // previously active unit.
                IUnitImpl prevActiveUnit = this.ActiveUnit;

                int unitsSetLength = (unitsSet != null) ? unitsSet.Length : 0;
                // A null id set yields an empty array.
                mUnits = new IUnitImpl[unitsSetLength];
                System.Collections.Generic.List<Shared.ID<Shared.Battle.IEntity>> actualId = new System.Collections.Generic.List<Shared.ID<Shared.Battle.IEntity>>();
                if (unitsSet != null)
                {
                    for (int i = 0; i < unitsSetLength; ++i)
                    {
                        mUnits[i] = mWorld.FindUnit(unitsSet[i]);
                        DBG.Diagnostics.Assert(mUnits[i] != null);
                    }
                    actualId.AddRange(unitsSet);
                }
                
                // Indices past the new array end are reset to -1. Indices still in range are kept
                // even if a different unit now sits there.
                if (mActiveUnit >= mUnits.Length)
                    mActiveUnit = -1;

                if (mControlledUnit >= mUnits.Length)
                    mControlledUnit = -1;

                mBattleEventListener.UpdateControlledUnitSet(actualId);
                // The listener gets the new id list first, then the overload taking a unit is
                // called with the previously active unit.
                UpdateControlledUnit(prevActiveUnit);
            }

            public void UpdateActiveUnit(int id)
            {
                IUnitImpl prevActive = this.ActiveUnit;
                // The index is stored without a range check.
                mActiveUnit = id;
                UpdateControlledUnit(prevActive);
            }

            public void UpdateControlledUnit(int id)
            {
                // The id must be -1 or the active index. A real id also sets the active unit,
                // while -1 clears only the controlled unit and keeps the active one.
                DBG.Diagnostics.Assert(id == -1 || id == mActiveUnit);
                IUnitImpl prevActiveUnit = this.ActiveUnit;
                if (id != -1)
                    mActiveUnit = id;
                mControlledUnit = id;
                UpdateControlledUnit(prevActiveUnit);
            }

            public IUnitImpl ActiveUnit { get { return (mActiveUnit != -1) ? mUnits[mActiveUnit] : null; } }
            public IUnitImpl ControlledUnit { get { return (mControlledUnit != -1) ? mUnits[mControlledUnit] : null; } }
            /// <summary>
            /// Returns the Invalid id when no unit is active.
            /// </summary>
            public ID<Shared.Battle.IEntity> ActiveUnitId { get { return (mActiveUnit != -1) ? mUnits[mActiveUnit].Id : ID<Shared.Battle.IEntity>.Invalid; } }
        }
    }
}
