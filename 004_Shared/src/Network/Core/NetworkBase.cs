/*
 * Base class for network endpoints. Work goes through a TaskQueue that starts at 1000 tasks per
 * batch. Service drains one batch on the caller's thread, and Start and Stop toggle the queue.
 * OnRCall queues incoming remote-call data as a task that either stops the queue or passes the
 * data on to the processor.
 */
using Network.Core.Shared;

namespace Network.Core
{
	public abstract class NetworkBase
	{
		public const int						DEFAULT_TASK_PER_QUANT = 1000;
		public const double						DEFAULT_WAIT_ACKNOWLEDGE_PERIOD = 60;

		public const int						DEFAULT_CLIENT_PORT = 4530;
		public const string						DEFAULT_HOST = "127.0.0.1";
		public const int						DEFAULT_ADMIN_PORT = 4555;

		private TaskQueue						mTaskQueue = new TaskQueue(DEFAULT_TASK_PER_QUANT);

		#region RCALL
		private IRCallProcessor					mRCallProcessor = null;

		protected void SetTaskPerQuant(int tasksPerQuant)
		{
			mTaskQueue.SetTasksPerQuant(tasksPerQuant);
		}

		public void SetRCallProcessor(IRCallProcessor processor)
		{
			mRCallProcessor = processor;
		}

		#endregion

		public virtual void Service()
		{
			mTaskQueue.ProcessTasks();
		}

		public virtual void Stop()
		{
			mTaskQueue.Stop();
			Log.d("NetworkBase stopped");
		}

		public virtual void Start()
		{
			mTaskQueue.Start();
			Log.d("NetworkBase started");
		}

		protected abstract void CloseConnection();

		public void EnqueueTask(ThreadTask task)
		{
			mTaskQueue.EnqueueTask(task);
		}

		protected void OnRCall(IEndPoint endPoint, byte[] data)
		{
			// The empty check and the dispatch run later, when Service processes the queue, not
			// when OnRCall is called.
			EnqueueTask(new ThreadTask( () =>
			{
				if (null == data || data.Length <= 0)
				{
					Log.e("Received data is empty");
					// Stopping the queue skips the rest of the current batch. Later Service calls
					// do nothing until Start is called.
					Stop();
				}
				else
				{
					// With no processor set, the data is discarded without a log.
					if (null != mRCallProcessor)
					{
						mRCallProcessor.ProcessRCall(endPoint, data);
					}
				}
			}));
		}
	}
}
