/*
 * What the server sends the client in a logic tick: a pooled message that reads and writes itself.
 * LogicMessage is its base class; the client wraps each one in its own handler type.
 */
using Shared.BinarySerializer;
using Shared.Pool;

namespace Shared.Battle
{
    public interface ILogicMessage : IDataStruct, IReleasable
    {
    }
}
