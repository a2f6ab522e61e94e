/*
 * Base for statistics events, holding the sending player's id, name and session order number, plus
 * an optional description of the sending device. Subclasses can only reach the three-argument
 * constructor, which passes null for the device info. The device info is filled in afterwards
 * through the public SenderDeviceInfo setter.
 */
using SharedCode.Shared.Statistics.Attributes;

namespace SharedCode.Shared.Statistics.Events
{
    public abstract class BasicStatisticEvent
    {
        /// <summary>
        /// SenderDeviceInfo starts as null here, so code that reads an event must allow for it
        /// being unset.
        /// </summary>
        protected BasicStatisticEvent(long playerId, string playerName, int sessionOrderId) 
            :this(playerId, playerName, null, sessionOrderId)
        {
        }

        private BasicStatisticEvent(long playerId, string playerName, DeviceInfo senderDeviceInfo, int sessionOrderId)
        {
            PlayerId = playerId;
            PlayerName = playerName;
            SenderDeviceInfo = senderDeviceInfo;
            SessionOrderId = sessionOrderId;
        }

        [StatisticsDataItem("playerId")]
        public long PlayerId { get; private set; }
        [StatisticsDataItem("playerName")]
        public string PlayerName { get; private set; }
        /// <summary>
        /// This is the only property with a public setter, and unlike the three properties around
        /// it, it has no explicit item name.
        /// </summary>
        [StatisticsDataItem()]
        public DeviceInfo SenderDeviceInfo { get; set; }
        [StatisticsDataItem("sessionOrderId")]
        public int SessionOrderId { get; private set; }

        public class DeviceInfo
        {
            public DeviceInfo(string deviceName, Platform platform, DeviceType deviceType)
            {
                DeviceName = deviceName;
                Platform = platform;
                DeviceType = deviceType;
            }

            [StatisticsDataItem()]
            public string DeviceName { get; private set; }
            [StatisticsDataItem()]
            public Platform Platform { get; private set; }
            [StatisticsDataItem()]
            public DeviceType DeviceType { get; private set; }
        }
    }
}
