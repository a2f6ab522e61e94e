/*
 * Applies simulated lag, jitter and loss to a client endpoint and reports the configured totals;
 * new settings are ignored unless the endpoint is connected.
 */
namespace Client.Network
{
    using global::Network.Core;

    public class NetworkQualitySimulationManager
    {
        private StressSettings mNetworkQuality;

        private IClientEndPoint mCEP;

        public NetworkQualitySimulationManager(IClientEndPoint cep)
        {
            mCEP = cep;
        }

        public int Ping
        {
            get
            {
                // Example: LagIn 50 and LagOut 70 give 120. The value is configured, not measured.
                return mNetworkQuality.LagIn + mNetworkQuality.LagOut;
            }
        }

        public int Jitter
        {
            get
            {
                return mNetworkQuality.JitterIn + mNetworkQuality.JitterOut;
            }
        }

        public void SetNetworkQualityParam(StressSettings param)
        {
            // When not connected, nothing changes and Ping and Jitter keep their earlier values.
            if (mCEP.State != EndPointState.Connected)
            {
                return;
            }

            mNetworkQuality = param;
            mCEP.StressTestSettings = param;
            // Simulation is switched on here, and this class never switches it off.
            mCEP.StressTestMode = true;
        }
    }
}
