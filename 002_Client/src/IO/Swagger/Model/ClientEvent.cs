/*
 * The base of the client's statistic events (the generated event classes of this folder): what
 * every event carries, its name (the event's class name unless given), as the statistics service
 * receives it.
 */
using System.Runtime.Serialization;

namespace IO.Swagger.Model
{
    [DataContract(Name = "ClientEvent")]
    public class ClientEvent
    {
        private string _eventName;

        [DataMember(Name = "eventName", EmitDefaultValue = false)]
        public string EventName
        {
            get { return _eventName ?? GetType().Name; }
            set { _eventName = value; }
        }
    }
}
