/*
 * Applies stress settings, optionally selecting them, and reports parameter changes through an
 * event.
 */
using Client.Network;
using System;

namespace Client.SharedInterfaces
{
    public interface INetworkQualitySelector
    {
        event Action<StressSettings> OnQualityParametersChange;
        void SetParameters(StressSettings networkQualityParameter, bool select);
    }
}
