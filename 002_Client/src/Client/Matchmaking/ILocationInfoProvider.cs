/*
 * Exposes location info through a read-only property.
 */
using Client.CoreLoop;

namespace Client.Matchmaking
{
    public interface ILocationInfoProvider
    {
        LocationInfo LocationInfo
        {
            get;
        }
    }
}
