/*
 * Gives each thread its own lazily built instance of the derived type, and passes each new
 * instance to SingletonsManager.Add before storing it. IThreadedSingleton lets outside code bind,
 * clear or dispose the calling thread's slot.
 */
using System;

namespace Shared
{
	/// Each thread and each context makes its own singleton.
	public abstract class ThreadSingleton<TSelf> : IThreadedSingleton where TSelf : ThreadSingleton<TSelf>, new()
	{
		protected abstract void Dispose();

		[ThreadStatic]
		private static TSelf mInstance;

		protected static TSelf Instance
		{
			get
			{
				TSelf instance = mInstance;
				if (instance == null)
				{
					instance = new TSelf();
					SingletonsManager.Add(instance);
					mInstance = instance;
				}
				return instance;
			}
		}

		/// Gives the calling thread's instance, made by the producer when the thread has none.
		protected static TSelf GetInstance(IObjectProducer<TSelf> producer)
		{
			TSelf instance = mInstance;
			if (instance == null)
			{
				instance = producer.Produce();
				SingletonsManager.Add(instance);
				mInstance = instance;
			}
			return instance;
		}

		protected ThreadSingleton() { }

		/// Resets the instance for another round of use; nothing by default.
		protected virtual void PrepareForReuse() { }

		void IThreadedSingleton.PrepareForReuse()
		{
			PrepareForReuse();
		}

		void IThreadedSingleton.Registrate()
		{
			// Binding checks that the calling thread's slot is still empty, so binding over an
			// existing instance is caught when assertions run.
			DBG.Diagnostics.Assert(mInstance == null);
			mInstance = this as TSelf;
		}

		void IThreadedSingleton.Unregistrate()
		{
			mInstance = default(TSelf);
		}

		void IThreadedSingleton.Dispose()
		{
			Dispose();
		}
	}
}
