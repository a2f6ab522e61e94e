namespace WELRITEC.Operations
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Обработчик очереди операций. 
	/// Заменяет работу с корутинами.
	/// Используйте Update() для обновления его состояния на main-loop.
	/// </summary>
	public class OperationQueue<O> where O : Operation
	{
		public OperationQueue()
		{
			MaxConcurrentOperations = 1;
			Name = "default";
		}

		public OperationQueue(string name, bool debug = false)
			: this()
		{
			Name = name;
			Debug = debug;
		}

		/// <summary>
		/// Кол-во операций в очереди.
		/// </summary>
		public int Count { get { return operations.Count; } }

		/// <summary>
		/// Кол-во операций в обработчике, обрабатываемых в 1 момент времени.
		/// </summary>
		public int MaxConcurrentOperations { get; set; }

		/// <summary>
		/// Имя обработчика (используется для логгирования)
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Вывод лога в консоль
		/// </summary>
		public bool Debug { get; set; }

		/// <summary>
		/// Добавляет операцию в очередь.
		/// </summary>
		public void AddOperation(O op)
		{
			HashSet<O> priorityOperations;

			// Priority is read once here; if it changes later, StopOperation has to search every
			// group.
			if (!operations.TryGetValue(op.Priority, out priorityOperations))
			{
				priorityOperations = new HashSet<O>();
				operations[op.Priority] = priorityOperations;
			}

			// Adding the same operation twice leaves one entry.
			priorityOperations.Add(op);

			if (Debug)
				Log.d("OperationQueue {0}: operation added {1} with Priority {2}", Name, op, op.Priority);
		}

		/// <summary>
		/// Добавляет операции в очередь.
		/// </summary>
		public void AddOperation(params O[] ops)
		{
			if (ops != null)
			{
				for (int i = 0, c = ops.Length; i < c; ++i)
				{
					AddOperation(ops[i]);
				}
			}
		}

		/// <summary>
		/// Запускает обработку очереди операций.
		/// </summary>
		public void Update()
		{
			MoveOperationsToInProgressState();
			UpdateInProgressOperations();
		}

		public IEnumerable<O> OperationsInProgress { get { return operationsInProgress; } }

		// Ищет готовые для выполнения операции и помещает их в набор operationsInProgress.
		private void MoveOperationsToInProgressState()
		{
			if (Count > 0)
			{
				// SortedDictionary walks priorities in ascending order, so smaller values start
				// first.
				foreach (var group in operations)
				{
					var priorityOperations = group.Value;
					foreach (var op in priorityOperations)
					{
						// With the limit reached the scan stops, so with the default of 1 one
						// operation runs at a time.
						if (operationsInProgress.Count < MaxConcurrentOperations)
						{
							if (op.IsReady && !IsOperationInProgress(op))
							{
								StartOperation(op);
							}
						}
						else
						{
							// A return instead of a break also skips every remaining priority
							// group.
							return;
						}
					}
				}
			}
		}

		// Обновляет состояние операций в operationsInProgress.
		private void UpdateInProgressOperations()
		{
			foreach (O op in operationsInProgress)
			{
				try
				{
					// An exception cancels the operation, which is then removed like a finished
					// one.
					op.Update();
				}
				catch (Exception e)
				{
					Log.e("Exception during update of operation {0}: {1}", op, e);
					op.Cancel();
				}

				if (op.IsComplete) // закончилась специально или по ошибке: тогда удаляем
					operationsToStop.Add(op);
			}

			// Removed after the loop, since operationsInProgress can't change while it is being
			// enumerated.
			foreach (O op in operationsToStop)
			{
				StopOperation(op);
			}

			operationsToStop.Clear();
		}

		private bool IsOperationInProgress(O o)
		{
			return operationsInProgress.Contains(o);
		}

		private void StopOperation(O op)
		{
			operationsInProgress.Remove(op);
			HashSet<O> priorityOperations;

			if (operations.TryGetValue(op.Priority, out priorityOperations) && priorityOperations.Contains(op))
			{
				priorityOperations.Remove(op);
				if (priorityOperations.Count == 0)
				{
					operations.Remove(op.Priority);
				}
			}
			else
			{
				// внезапно tryGet не сработал или не нашли по ключу, нужно найти его в любом случае
				int? priorityKey = null;
				foreach (KeyValuePair<int, HashSet<O>> pair in operations)
				{
					HashSet<O> priorityQueue = pair.Value;
					if (priorityQueue.Contains(op))
					{
						priorityQueue.Remove(op);
						if (priorityQueue.Count == 0)
						{
							priorityKey = pair.Key;
						}
						break;
					}
				}
				// после foreach нельзя изменить коллекцию
				if (priorityKey.HasValue)
				{
					operations.Remove(priorityKey.Value);
				}
			}

			if (Debug)
				Log.d("OperationQueue {0}: operation removed {1} in state {2}", Name, op, op.State);
		}

		private void StartOperation(O o)
		{
			try
			{
				o.Start();
				// Added only if Start did not throw; a failed start is cancelled and stays queued
				// until StopOperation runs for it.
				operationsInProgress.Add(o);
			}
			catch (Exception e)
			{
				Log.e("Exception during start of operation {0}: {1}", o, e);
				o.Cancel();
			}
		}

		#region Private members

		SortedDictionary<int, HashSet<O>> operations = new SortedDictionary<int, HashSet<O>>();

		HashSet<O> operationsInProgress = new HashSet<O>();

		HashSet<O> operationsToStop = new HashSet<O>();

		#endregion
	}
}
