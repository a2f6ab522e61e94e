/*
 * Marks an object that owns meta requests and response handlers, so they can be found and
 * removed by owner.
 */
namespace Meta.Client.Network
{
    public interface INetworkResponseListener
    {
    }
}
