/*
 * Provides the task-queue core that client networks build on. MessageData pairs a received byte
 * array with its arrival time. MessageQueue wraps a TaskQueue whose deferred work runs when
 * Process is called. Incoming frames become tasks that hand them to a settable processor, and an
 * empty frame stops the queue.
 */
using System;
using Network.Core.Shared;
using Shared;

namespace Network.Core
{
    public struct MessageData
    {
        /// <summary>
        /// Arrival is stamped with the current UTC time from HighResDateTime.
        /// </summary>
        public MessageData(byte[] data)
            : this(data, HighResDateTime.UtcNow)
        {

        }

        public MessageData(byte[] data, DateTime receiveTime)
        {
            mData = data;
            mReceiveTime = receiveTime;
        }

        private readonly byte[] mData;

        public int Length
        {
            // A null array counts as length 0, which EnqueueMessageData treats as an empty frame.
            get { return mData != null ? mData.Length : 0; }
        }

        public System.TimeSpan Age
        {
            // Measured against the same clock that supplies the default receive time.
            get { return HighResDateTime.UtcNow - mReceiveTime; }
        }

        public DateTime ReceiveTime
        {
            get { return mReceiveTime; }
        }

        private readonly DateTime mReceiveTime;

        public byte[] GetData(int allowedMessageAge = 10)
        {
            return mData;
        }
    }

    public abstract class MessageQueue
    {
        public const int DEFAULT_TASK_PER_QUANT = 1000;
        public const int WAIT_CLIENT_DELAYED_DISCONNECT = 30 * 1000;

        public const string DEFAULT_HOST = "127.0.0.1";
        public const int DEFAULT_ADMIN_PORT = 4555;

        protected MessageQueue()
        {
        }

        protected void SetTaskPerQuant(int tasksPerQuant)
        {
            mTaskQueue.SetTasksPerQuant(tasksPerQuant);
        }

        protected void SetRCallProcessor(IRCallProcessor processor)
        {
            mRCallProcessor = processor;
        }

        protected virtual void Process()
        {
            // Runs queued work through TaskQueue.ProcessTasks. The queue is created with
            // DEFAULT_TASK_PER_QUANT (1000) unless SetTaskPerQuant changes it.
            mTaskQueue.ProcessTasks();
        }

        public virtual void Stop()
        {
            StopQueue();
        }

        private void StopQueue()
        {
            mTaskQueue.Stop();
            Log.d("NetworkBase stopped");
        }

        public virtual void Start()
        {
            mTaskQueue.Start();
            Log.d("NetworkBase started");
        }

        /// <summary>
        /// Enqueues the task.
        /// </summary>
        /// <param name='task'>
        /// Task.
        /// </param>
        protected void EnqueueTask(ThreadTask task)
        {
            mTaskQueue.EnqueueTask(task);
        }

        /// <summary>
        /// Enqueues the netwroking data.
        /// </summary>
        /// <param name='messageData'>
        /// Message data.
        /// </param>
        protected void EnqueueMessageData(IEndPoint endPoint, MessageData messageData)
        {
            EnqueueTask(new ThreadTask(
                () =>
                {
                    // The length is checked when the task runs, not when it is queued. An empty
                    // frame stops the whole queue, and in ClientNetwork that also closes the
                    // connection through its Stop override.
                    if (messageData.Length == 0)
                    {
                        Log.e("Received data is empty");
                        Stop();
                        return;
                    }

                    // With no processor set, the frame is dropped without any log.
                    if (mRCallProcessor != null)
                    {
                        mRCallProcessor.ProcessRCall(endPoint, messageData);
                        return;
                    }
                }
             )
            );
        }

        private IRCallProcessor mRCallProcessor = null;
        private readonly TaskQueue mTaskQueue = new TaskQueue(DEFAULT_TASK_PER_QUANT);
    }
}
