namespace WELRITEC.Operations
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Базовый класс для описания асинхронной операции с выполнением в main-loop.
	/// </summary>
	public class Operation
	{
		/// <summary>
		/// Called once when the state first becomes Finished or Cancelled, then the handlers are
		/// cleared.
		/// </summary>
		public event OnOperationCompleteEventHandler OnComplete;

		#region Properties

		/// <summary>
		/// Имя операции (для логгирования)
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// 1 - min, int.MaxValue - max
		/// </summary>
		public virtual int Priority { get { return int.MaxValue; } }

		#endregion

		/// <summary>
		/// Отменяет выполнение операции
		/// </summary>
		public void Cancel()
		{
			// Goes through State, so OnComplete fires even when cancelled before starting.
			State = OperationState.Cancelled;
		}

		/// <summary>
		/// Добавляет зависимость. 
		/// Операция не будет выполнятся, пока не выполнены все её зависимости.
		/// </summary>
		public void AddDependency(Operation dependency)
		{
			// Dependencies can still be added once finished or cancelled; only Executing is
			// refused.
			if (State == OperationState.Executing)
				throw new InvalidOperationException(string.Format("Can't add dependency {0} to {1} in {2} state", dependency, this, State));

			if (dependencies == null)
				dependencies = new List<Operation>();
			dependencies.Add(dependency);
		}

		/// <summary>
		/// Удаляет зависимость.
		/// </summary>
		public void RemoveDependency(Operation dependency)
		{
			if (dependencies != null)
				dependencies.Remove(dependency);
		}

		#region State

		public Operation()
		{
			// The hash is the default object hash, so names tell instances apart but are not
			// guaranteed unique.
			Name = string.Format("{0}({1})", GetType(), GetHashCode());
		}

		private List<Operation> dependencies;

		private OperationState state;

		public OperationState State
		{
			get
			{
				return state;
			}
			protected set
			{
				// Setting the same state again logs nothing and fires no event.
				if (state != value)
				{
					Log.d("{2}: change state {0} -> {1}", state, value, this);
					state = value;
					if (this.IsComplete && OnComplete != null)
					{ 
						OnComplete(this);
						// Cleared so a later change to another complete state does not fire
						// handlers again.
						OnComplete = null; // очищаем обработчики, после того как все сработали.
					}
				}
			}
		}

		/// <summary>
		/// Выполнение операции завершено.
		/// </summary>
		public bool IsComplete
		{
			get
			{
				return State == OperationState.Finished || State == OperationState.Cancelled;
			}
		}

		/// <summary>
		/// Операция и её зависимости готовы к выполнению.
		/// </summary>
		public bool IsReady
		{
			get
			{
				return SelfReady && AreDependenciesComplete;
			}
		}

		/// <summary>
		/// Готовность операции к выполнению.
		/// </summary>
		protected virtual bool SelfReady
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Операция была отменена.
		/// </summary>
		public bool IsCancelled
		{
			get
			{
				return State == OperationState.Cancelled;
			}
		}

		/// <summary>
		/// Запускает асинхронную операцию.
		/// </summary>
		public virtual void Start()
		{
			// A cancelled operation never starts and OnStart is skipped.
			if (!IsCancelled)
			{
				State = OperationState.Executing;
				OnStart();
			}
		}

		/// <summary>
		/// Этот метод вызывается при запуске операции.
		/// </summary>
		protected virtual void OnStart() { }

		/// <summary>
		/// Метод вызывается в main-loop для обновления состояния операции.
		/// </summary>
		public virtual void Update()
		{
			// переводим операцию в состояние "закончено", если по каким то причинам, она ещё находится в стадии выполнения
			// это свойство можно отключить при необходимости.
			if (State == OperationState.Executing)
				State = OperationState.Finished;
		}

		/// <summary>
		/// Все зависимости выполнены.
		/// </summary>
		private bool AreDependenciesComplete
		{
			get
			{
				if (dependencies != null)
				{
					for (int i = 0, c = dependencies.Count; i < c; ++i)
					{
						if (!dependencies[i].IsComplete)
							return false;
					}
				}

				return true;
			}
		}

		#endregion
	}
}
