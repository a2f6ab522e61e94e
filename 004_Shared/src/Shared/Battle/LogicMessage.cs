/*
 * Base for pooled battle logic messages that write themselves through a binary serializer.
 * Subclasses supply Serialize, which returns whether the message was written, and the pool hooks
 * Collect and Restore do nothing here.
 */
using Geom2d;

namespace Shared.Battle
{
    /// <summary>
    /// Base logic message
    /// </summary>
    public abstract class LogicMessage : Pool.Collectable, ILogicMessage
    {
        protected LogicMessage()
        {
        }

        /// <summary>
        /// Сериализация сообщения
        /// </summary>
        /// <param name="saver">Объект для сериализации</param>
        /// <returns>Возвращает true если сообщение сериализовано</returns>
        public abstract bool Serialize(BinarySerializer.IBinarySerializer saver);

        /// <summary>
        /// Runs the pool's collect hook on a message that was made with new (as a client wrapper
        /// makes the one it holds), so it lets go of what it holds without going to a pool.
        /// </summary>
        public void MakeFakeCollected()
        {
            Collect();
        }

        protected override void Collect()
        {
        }

        protected override void Restore()
        {
        }
    }
}
