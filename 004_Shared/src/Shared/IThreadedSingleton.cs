/*
 * Singleton lifecycle: register, unregister, dispose, and prepare for reuse.
 */
namespace Shared {
	public interface IThreadedSingleton {
		void Registrate();
		void Unregistrate();

		void Dispose();
		void PrepareForReuse();
	}
}
