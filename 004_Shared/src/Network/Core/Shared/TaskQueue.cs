/*
 * Queues tasks for batched execution. EnqueueTask adds under a lock from any thread. ProcessTasks
 * moves up to mTasksPerQuant tasks into the execute list under the lock, then runs them outside
 * it, so other threads can keep enqueuing meanwhile. Tasks queued during a run wait for the next
 * call. The stop flag is checked before and between tasks, and a throwing task is logged without
 * ending the batch.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Network.Core.Shared
{
	public class TaskQueue
	{
		private const int							EXEC_QUEUE_CAPACITY = 1000;

		/// <summary>
		/// volatile, so a Stop from another thread is seen at the next check between tasks.
		/// </summary>
		private volatile bool _shouldStop = false;
		private readonly object _lock = new object();

		/// <summary>
		/// Tasks for one invokation
		/// </summary>
		private List<ThreadTask>					mToExecuteTasks		= new List<ThreadTask>(EXEC_QUEUE_CAPACITY);
		/// <summary>
		/// Tasks in queue, enqueue tasks here
		/// </summary>
		private Queue<ThreadTask>					mThreadTasks		= new Queue<ThreadTask>(EXEC_QUEUE_CAPACITY);
		
		/// <summary>
		/// Replaced by the constructor argument.
		/// </summary>
		private int									mTasksPerQuant		= MessageQueue.DEFAULT_TASK_PER_QUANT;

		public TaskQueue(int tps)
		{
			mTasksPerQuant			= tps;
		}

		public int TasksInQueue
		{
			get
			{
				return mThreadTasks.Count + mToExecuteTasks.Count;
			}
		}

		public void SetTasksPerQuant(int tasksPerQuant)
		{
			mTasksPerQuant = tasksPerQuant;
		}

		public void EnqueueTask(ThreadTask task)
		{
			lock (_lock)
			{
				mThreadTasks.Enqueue(task);
			}
		}

		static void SwapQueues(ref List<ThreadTask> lhs, ref List<ThreadTask> rhs)
		{
			var temp = lhs;
			lhs = rhs;
			rhs = temp;
		}

		public void Stop()
		{
			_shouldStop = true;
		}

		public void Start()
		{
			_shouldStop = false;
		}

		public void Clear()
		{
			lock (_lock)
			{
				mThreadTasks.Clear();
				mToExecuteTasks.Clear();
			}
		}

		public void ProcessTasks()
		{
			if (_shouldStop)
				return;

			lock(_lock)
			{
				if(mToExecuteTasks.Count > 0)
				{
					Log.e("_toExecuteTasks must be cleared");
				}

				// Example: with 1000 per quant and 2500 queued, three calls run 1000, 1000 and
				// then 500.
				var numberToEnqueue = Math.Min(mTasksPerQuant, mThreadTasks.Count);
				for(int i = 0; i < numberToEnqueue; ++i)
				{
					mToExecuteTasks.Add(mThreadTasks.Dequeue());
				}
			}

			for(int i = 0; i < mToExecuteTasks.Count; ++i)
			{
				// After Stop, the remaining tasks of this batch are not run. The Clear below drops
				// them rather than returning them to the queue.
				if (!_shouldStop)
				{
					try
					{
						mToExecuteTasks[i]();
					}
					catch (Exception ex)
					{
						Log.wtf("Task execution exception", ex);
					}
				}
				else
				{
					break;
				}
			}

			mToExecuteTasks.Clear();
		}

		public void DumpState(ref StringBuilder builder)
		{
			builder.AppendLine("-------------TaskQueue state begin-----------");
			builder.AppendFormat("_toExecuteTasks.Count: {0}", mToExecuteTasks.Count).AppendLine();
			builder.AppendFormat("_threadTasks.Count: {0}", mThreadTasks.Count).AppendLine();
			builder.AppendLine("-------------TaskQueue state end-----------");
		}
	}
}
