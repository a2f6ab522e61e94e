/*
 * Creates a PhotonClientEndPoint for each listener, and all of them share the one EndPointSettings
 * given to the factory.
 */
namespace Client.Network.Photon
{
    public class PhotonEndPointFactory : IClientEndPointFactory
    {
        public PhotonEndPointFactory(EndPointSettings settings)
        {
            mSettings = settings;
        }

        #region Implementation of IClientEndPointFactory

        IClientEndPoint IClientEndPointFactory.CreateEndPoint(IClientEndPointListener listener)
        {
            return new PhotonClientEndPoint(listener, mSettings);
        }
        #endregion
        private readonly EndPointSettings mSettings;
    }
}
