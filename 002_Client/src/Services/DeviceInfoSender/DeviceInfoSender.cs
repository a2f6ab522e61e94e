/*
 * Sends locale, country, GMT offset and platform to the meta server, and geo and time-zone tags to
 * the push service, once per connection acknowledgement outside the editor. Geo data can arrive at
 * any time through OnInfoRetrieved. Sending waits ten seconds after the connection is acknowledged
 * to give that data a chance to arrive. If it has not come, the device country code is used
 * instead.
 */
using System.Collections.Generic;
using Client.Core;
using Client.Network;
using Meta.Client.Network;
using Services.DeviceInfo;
using Services.Network;
using Services.PushNotifications;
using UnityEngine;
using Shared.Protocol;
using MetaGame;
using Shared.BinarySerializer;

namespace Services.DeviceInfoSender
{
	public sealed class DeviceInfoSender : INetworkResponseListener, IFreeGeoNodesListener
	{
		private const float SECONDS_TO_WAIT = 10.0f;

        private readonly IPushNotificationService mPushService = null;

        private FreeGeoIpGeoNode mInfo = null;

        public DeviceInfoSender(IPushNotificationService pushService)
        {
            DBG.Diagnostics.Assert(pushService != null, "Push service can not be null");
            mPushService = pushService;
        }

        void IFreeGeoNodesListener.OnInfoRetrieved(FreeGeoIpGeoNode info) 
        {
			DBG.Diagnostics.Assert(info!=null);
            mInfo = info;
        }

		private void CheckIfInfoWasSendAndSendIfNot()
		{
			// The method removes its own scheduled entry first, so the scheduler does not call it
			// again.
			Director.Instance.Scheduler.Unschedule(CheckIfInfoWasSendAndSendIfNot);
			DeviceInfo.DeviceInfo manager = new DeviceInfo.DeviceInfo();
			TimeZoneOffset offset = manager.GetTimeZoneSecondsFromGMT();
			if(mInfo == null)
			{
				mInfo = new FreeGeoIpGeoNode();
				mInfo.country_code = manager.GetCountryCode();
				// The fallback has no real time zone, so the push tag carries this marker instead.
				mInfo.time_zone = "invalid";
			}
			SendDataToMetaServer(mInfo, offset);
			SendDataToPushService(mInfo, offset);
		}

		private void SendDataToMetaServer(FreeGeoIpGeoNode info, TimeZoneOffset offset)
		{
			// Skips with a warning when the network layer or its meta connection is missing, since
			// SendQuery returns no message to chain a handler onto.
			if (!NetworkLayer.Exists || !NetworkLayer.Instance.IsMetaConnected)
			{
				Log.w("Can not send device info to meta server, server is disconnected");
				return;
			}
			PlayerExtraData extraData = new PlayerExtraData(Application.systemLanguage.ToString(), info.country_code,
			                                                   offset.GetSecondsFromGMT(), Application.platform.ToString());
			// This object is passed as owner, and a failure is only logged; nothing is retried.
			NetworkLayer.Instance.MetaNetwork.SendQuery(MetaCommand.Player, (byte) PlayerSubCommand.SetExtraData, extraData, this)
				.ResponseHandler((ClientMessage msg) => 
								{
								if(!msg.IsOk)
								{
									Log.w("Failed to send device info to meta server");
								}
			                                                     });

		}
		
		private void SendDataToPushService(FreeGeoIpGeoNode info, TimeZoneOffset offset)
		{
			if (mPushService == null)
			{
                Log.w("Can not send device info to push service, push service is null");
                return;
			}
			Dictionary<string, string> tags = new Dictionary<string, string>(4);
			tags.Add("gmt_offset_seconds", offset.GetSecondsFromGMT().ToString());
			tags.Add("freegeoip_region_code", info.region_code);
			tags.Add("freegeoip_country_code", info.country_code);
			tags.Add("freegeoip_time_zone", info.time_zone);
			tags.Add("freegeoip_country_name", info.country_name);
			mPushService.SendTags(tags);
		}

        public void OnConnectionAcknowledge()
        {
            // In the editor no info is sent at all.
            if (Application.isEditor) return;
			Director.Instance.Scheduler.ScheduleUpdate(CheckIfInfoWasSendAndSendIfNot, SECONDS_TO_WAIT);
        }
    }
}
