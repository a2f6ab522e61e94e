/*
 * Receives geolocation node data once it has been retrieved.
 */
using Services.Network;

namespace Services.DeviceInfoSender
{
    public interface IFreeGeoNodesListener
    {
        void OnInfoRetrieved(FreeGeoIpGeoNode info);
    }
}
