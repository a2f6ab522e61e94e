/*
 * Receives fixed-step update and destroy callbacks.
 */
namespace Client.Network
{
    public interface INetworkLayerHelperOwner
    {
        void FixedUpdate();
        void OnDestroy();
    }
}
