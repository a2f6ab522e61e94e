/*
 * Scene-persistent singleton that owns the one MetaNetwork and drives it from FixedUpdate. It also
 * runs an optional daily-event check as a coroutine on this object. Until CreateMetaNetwork is
 * called, service and CloseMetaConnection do nothing and IsMetaConnected is false.
 */
using Client;
using System;
using UnityEngine;

namespace Network
{
    public class NetworkLayer : MonoSingleton<NetworkLayer>
    {
        public MetaNetwork MetaNetwork { get; private set; }

        public bool IsMetaConnected
        {
            get { return MetaNetwork != null && MetaNetwork.Connected; }
        }

        public DailyEvent DailyEvent
        {
            get { return dailyEvent; }
        }

        private DailyEvent dailyEvent;

        protected override void Init()
        {
            DontDestroyOnLoad(this);
            base.Init();
        }

        public MetaNetwork CreateMetaNetwork(long playerId)
        {
            // The previous network's callbacks are detached before it is replaced, so they do not
            // fire on the old object.
            if (MetaNetwork != null) MetaNetwork.Destroy();
            MetaNetwork = new MetaNetwork(playerId, Director.Instance.GameConfig.MetaDisconnectTimeout);
            return MetaNetwork;
        }

        public void service(int deltaTimeMs)
        {
            if (MetaNetwork != null) MetaNetwork.Service();
        }
        public void CloseAllConnections()
        {
            CloseMetaConnection();
        }
        public void CloseMetaConnection()
        {
            if (MetaNetwork != null) MetaNetwork.Stop();
        }
        
        void FixedUpdate()
        {
            float seconds = Time.fixedDeltaTime;
            // Converts the fixed step to milliseconds, so 0.02 s gives 20; service does not use
            // the value.
            service((int)(seconds * 1000d));
        }

        protected override void OnApplicationQuit()
        {
            if (Instance != null) Instance.CloseAllConnections();
            base.OnApplicationQuit();
        }

        public void InitDailyEvent(string url)
        {
            dailyEvent = new DailyEvent(url);
        }

        public void CheckDailyEvent(bool isFirstLaunch, Action<DailyEvent.DailyEventData, Texture> handler)
        {
            // Does nothing until InitDailyEvent has been called.
            if (dailyEvent != null)
            {
                dailyEvent.OnDailyEventShouldBeShown = handler;
                StartCoroutine(dailyEvent.CheckDailyEvent(isFirstLaunch));
            }
        }

        public void StopCheckingDailyEvent()
        {
            if (dailyEvent != null)
            {
                // Only the callback is removed, so a running check no longer reports to it.
                dailyEvent.OnDailyEventShouldBeShown = null;
            }
        }
    }
}
