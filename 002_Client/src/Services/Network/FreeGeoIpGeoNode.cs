/*
 * Where the device is, as a FreeGeoIP lookup answers it (its JSON field names).
 */
using System;

namespace Services.Network
{
    [Serializable]
    public class FreeGeoIpGeoNode
    {
        public string country_code;
        public string country_name;
        public string region_code;
        public string time_zone;
    }
}
