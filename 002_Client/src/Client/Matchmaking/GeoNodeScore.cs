/*
 * Node quality grades: Unknown is zero, and the grades rise from Error to Good.
 */
namespace Client.Matchmaking
{
    public enum GeoNodeScore
    {
        Unknown = 0,
        Error = 1,
        Bad = 2,
        Average = 3,
        Good = 4,
    }
}
