/* 
 * GameServer api
 *
 * The base of the client's statistics events: each event class names itself in its DataContract
 * and carries its fields as DataMembers, the form its JSON takes.
 */

using System.Runtime.Serialization;

namespace IO.Swagger.Model
{
    [DataContract]
    public abstract class ClientEvent
    {
    }
}
