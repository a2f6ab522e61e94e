/*
 * Provides pipes that take items through Push and hand results back through Pop in the order they
 * were pushed. TrivialPipe is a plain queue. PipeCombo chains two pipes, moving everything the
 * first one has ready into the second on each Push and Pop. AsyncDataConverter runs AsyncConvert
 * on one background thread; the two job queues are locked, and an AutoResetEvent wakes the worker.
 * CoroutineDataConverter runs AsyncConvert on a Unity coroutine at the end of each frame.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DBG;
using System.Diagnostics;
using UnityEngine;

namespace Client.Battle {
    class TrivialPipe<TData> : IDataPipe<TData, TData> {
        readonly Queue<TData> mQueue = new Queue<TData>();

        public void Push(TData data) {
            mQueue.Enqueue(data);
        }

        public bool Pop(out TData data) {
            if (mQueue.Count > 0) {
                data = mQueue.Dequeue();
                return true;
            }
            data = default(TData);
            return false;
        }
    }

    /// <summary>
    /// Nothing is buffered here. Items wait inside the two inner pipes, and Progress moves whatever
    /// the first pipe can yield at that moment, so a slow first pipe simply yields nothing yet.
    /// </summary>
    class PipeCombo<FromT, TInBetween, ToT> : IDataPipe<FromT, ToT> {
        readonly IDataPipe<FromT, TInBetween> mFirst;
        readonly IDataPipe<TInBetween, ToT> mSecond;

        public PipeCombo(IDataPipe<FromT, TInBetween> first, IDataPipe<TInBetween, ToT> second) {
            mFirst = first;
            mSecond = second;
        }

        public void Push(FromT data) {
            mFirst.Push(data);
            Progress();
        }

        public bool Pop(out ToT data) {
            Progress();
            return mSecond.Pop(out data);
        }

        void Progress() {
            TInBetween inBetween;
            while(mFirst.Pop(out inBetween))
                mSecond.Push(inBetween);
        }
    }

    /// <summary>
    /// Jobs are taken in FIFO order by a single worker, so results come out in push order.
    /// </summary>
    abstract class AsyncDataConverter<FromT, ToT> : IDisposable, IDataPipe<FromT, ToT> {
        AutoResetEvent mEventWaitHandler;
        Thread mWorker;
        volatile bool mStopRequested;
        long mWorkTimeTicks;

        class Job {
            readonly Func<FromT, ToT> mProcessor;
            readonly FromT mSrc;
            /// <summary>
            /// This stays default when the processor throws, so Pop then returns true with a
            /// default result.
            /// </summary>
            ToT mDst;

            public Job(FromT data, Func<FromT, ToT> processor) {
                mProcessor = processor;
                mSrc = data;
            }
            public void Process() {
                try {
                    mDst = mProcessor(mSrc);
                }
                catch (Exception e) {
                    Log.wtf(e);
                }
            }
            public ToT GetResult() {
                return mDst;
            }
        }

        readonly Queue<Job> mJobsToDo = new Queue<Job>();
        readonly Queue<Job> mFinishedJobs = new Queue<Job>();
        readonly Stopwatch mTimer = new Stopwatch();

        protected abstract ToT AsyncConvert(FromT from);

        protected AsyncDataConverter() {
            mEventWaitHandler = new AutoResetEvent(false);
            // The worker gets a 128 KB stack and is a background thread, so it does not keep the
            // process alive.
            mWorker = new Thread(DoJob, 128 * 1024);
            mWorker.IsBackground = true;
            mWorker.Start();
        }

        public TimeSpan WorkTime {
            get {
                // This is the sum of the time spent in Process across all jobs since the last
                // ResetWorkTime.
                return TimeSpan.FromTicks(mWorkTimeTicks);
            }
        }

        public void ResetWorkTime() {
            Interlocked.Exchange(ref mWorkTimeTicks, 0);
        }

        void DoJob() {
            // The worker keeps its own reference to the handle: Dispose lets go of the field, and
            // the worker closes the handle when it ends.
            var eventWaitHandler = mEventWaitHandler;
            try {
            for(;;) {
                Job doJob = null;
                // The stop flag is checked before every attempt to take a job. Once it is set,
                // jobs still queued are never processed.
                while (doJob == null) {
                    if (mStopRequested) {
                        return;
                    }
                    lock (mJobsToDo) {
                        if (mJobsToDo.Count > 0) {
                            doJob = mJobsToDo.Dequeue();
                        }
                    }
                    if (doJob == null) {
                        // The event is auto-reset, so a Set made while the worker was busy stays
                        // signalled. The next WaitOne then returns at once, and a job pushed
                        // during processing is not missed.
                        eventWaitHandler.WaitOne();
                    }
                }
                // Only this worker thread touches mTimer. The elapsed ticks are added with
                // Interlocked so that ResetWorkTime can run from another thread.
                mTimer.Reset();
                mTimer.Start();
                try {
                    doJob.Process();
                } catch (Exception e) {
                    Log.wtf(e);
                }
                mTimer.Stop();
                Interlocked.Add(ref mWorkTimeTicks, mTimer.Elapsed.Ticks);

                lock (mFinishedJobs) {
                    mFinishedJobs.Enqueue(doJob);
                }
            }
            } finally {
                eventWaitHandler.Close();
            }
        }

        public void Push(FromT srcData)
        {
            // After Dispose the handle is null, so later pushes are dropped without an error.
            if (mEventWaitHandler != null) {
                Job job = new Job(srcData, AsyncConvert);
                lock (mJobsToDo) {
                    mJobsToDo.Enqueue(job);
                }
                mEventWaitHandler.Set();
            }
        }

        public bool Pop(out ToT dstData)
        {
            Job job = null;
            lock (mFinishedJobs) {
                if (mFinishedJobs.Count > 0) {
                    job = mFinishedJobs.Dequeue();
                }
            }
            // A false return always comes with default(ToT).
            dstData = job != null ? job.GetResult() : default(ToT);
            return job != null;
        }

        ~AsyncDataConverter() {
            // Finalizer called => Dispose() method was not called or we leaked the object
            Dispose();
        }

        public void Dispose() {
            if (mWorker != null) {
                Log.i("{0} thread disposed", GetType());
                // A thread cannot be aborted on .NET (Core): the worker is asked to stop and woken,
                // and ends once the job it may be running is done.
                mStopRequested = true;
                if (mEventWaitHandler != null) {
                    mEventWaitHandler.Set();
                }
                mWorker = null;
            }
            mEventWaitHandler = null;
        }
    }

    abstract class CoroutineDataConverter<FromT, ToT> : IDisposable, IDataPipe<FromT, ToT>
    {
        protected abstract ToT AsyncConvert(FromT from);

        readonly Queue<FromT> mJobsToDo = new Queue<FromT>();
        readonly Queue<ToT> mFinishedJobs = new Queue<ToT>();

        /// <summary>
        /// The coroutine runs on croutineOwner. Unity stops it when that object is destroyed or
        /// deactivated, and after that nothing more is converted.
        /// </summary>
        protected CoroutineDataConverter(MonoBehaviour croutineOwner) {
            croutineOwner.StartCoroutine(Worker());
        }

        /// <summary>
        /// Conversion here is not timed, so this always reports zero.
        /// </summary>
        public TimeSpan WorkTime {
            get {
                return TimeSpan.FromTicks(0);
            }
        }

        public void Push(FromT data)
        {
            // The queues are not locked. Push and Pop therefore belong on the Unity main thread,
            // where the coroutine runs.
            mJobsToDo.Enqueue(data);
        }

        public bool Pop(out ToT data)
        {
            if (mFinishedJobs.Count > 0)
            {
                data = mFinishedJobs.Dequeue();
                return true;
            }
            data = default(ToT);
            return false;
        }


        System.Collections.IEnumerator Worker()
        {
            while (true)
            {
                yield return new WaitForEndOfFrame();

                // Every item queued by the end of the frame is converted within that same frame. A
                // large backlog therefore lengthens that frame instead of being spread over
                // several.
                while (mJobsToDo.Count > 0)
                {
                    FromT job = mJobsToDo.Dequeue();
                    ToT res = AsyncConvert(job);
                    mFinishedJobs.Enqueue(res);
                }
            }
        }

        ~CoroutineDataConverter() {
            // Finalizer called => Dispose() method was not called or we leaked the object
            Dispose();
        }

        public void Dispose() {
        }
    }
}
