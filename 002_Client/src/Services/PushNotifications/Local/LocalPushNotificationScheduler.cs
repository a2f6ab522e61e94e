/*
 * Replaces all local push notifications with a fresh set whenever ScheduleLocalPushes runs, but
 * only after the player data startup event has fired. The set always holds a return reminder whose
 * time and text depend on tutorial progress. After the first tutorial phase it also holds three
 * daily new-quest pushes. It always holds reminders 3, 7, 14 and 30 days ahead, plus three daily
 * reward pushes. Ids are numbered from 0 in scheduling order on every run.
 */
using System;
using Shared;
using I2.Loc;
using Tutorial;
using TimeSpan = System.TimeSpan;

namespace Services.PushNotifications.Local
{
	internal sealed class LocalPushNotificationScheduler
	{
		/// <summary>
		/// Daily reward pushes target 16:00 local time, and are moved to the next day if that time
		/// is less than the skip time (one hour) away.
		/// </summary>
		private static readonly TimeSpan DailyRewardPushTime = TimeSpan.FromHours(16);
		private static readonly TimeSpan DailyRewardPushSkipTime = TimeSpan.FromHours(1);

		private readonly ITutorialManager mTutorialManager;
		private readonly ILocalPushService mLocalPushService;
		private readonly IPlayerData mPlayerData;
		private bool playerDataLoaded;

		public LocalPushNotificationScheduler(ILocalPushService localPushService, ITutorialManager tutorialManager, IPlayerData playerData)
		{
			DBG.Diagnostics.Assert(tutorialManager != null);
			DBG.Diagnostics.Assert(localPushService != null);
			DBG.Diagnostics.Assert(playerData != null);

			mLocalPushService = localPushService;
			mTutorialManager = tutorialManager;
			mPlayerData = playerData;

			// Because past events are not replayed, scheduling starts only when a startup event
			// fires after construction. Calls made before then return early.
			playerData.StartupEvent.Bind(_value =>
			{
				playerDataLoaded = true;
				ScheduleLocalPushes();
			}, bindPastEvents:false);
		}

		public void ScheduleLocalPushes()
		{
			if (!playerDataLoaded)
			{
				return;
			}

			// Clearing first keeps repeated runs from piling up duplicates, since ids restart at
			// 0.
			mLocalPushService.RemoveAllLocalNotifications();

			var notificationId = 0;

			// Notification for users that are in tutorial
			if (mTutorialManager.IsFirstPhaseComplete())
			{
				// Compares now plus four hours with today at 19:00. At 16:00, 20:00 is later, so
				// the push moves to tomorrow at 19:00. At 14:00, 18:00 is earlier, so it stays at
				// today's 19:00.
				var utcTime = DateTime.Now.Add(TimeSpan.FromHours(4)); 

				var baseTime = DateTime.Now.Date.Add(TimeSpan.FromHours(19));
				if (utcTime.CompareTo(baseTime) > 0)
				{
					baseTime = baseTime.Add(TimeSpan.FromDays(1));
				}

				var notification =
					ShedulleLocalPush(ref notificationId, baseTime, "push_local/since_enterance_tutorial_completed");
				UnityEngine.Debug.Log("Schedule local 4-hours since the last entrance (Tutorial completed) push: " + notification.Date);
				
				// NEW QUEST EVENT
				var newQuestEventTime = DateTime.Now.Date.Add(TimeSpan.FromHours(9));
				// Picks the next 9:00 that is not already past, then schedules that time and the
				// two following days.
				if (newQuestEventTime < DateTime.Now)
				{
					newQuestEventTime = newQuestEventTime.Add(TimeSpan.FromDays(1));
				}
				for (var i = 0; i < 3; i++)
				{
					notification = ShedulleLocalPush(ref notificationId, newQuestEventTime.Add(TimeSpan.FromDays(i)),
						"push_local/new_quests_available");
				}
				// Only the last of the three quest pushes is logged.
				UnityEngine.Debug.Log("New quests available, push: " + notification.Date);
			}
			else
			{
				var notification =
					ShedulleLocalPush(ref notificationId, DateTime.Now.Add(TimeSpan.FromHours(4)),
						"push_local/since_enterance_tutorial_uncompleted");
				UnityEngine.Debug.Log("Schedule local 4-hours since the last entrance. Tutorial Stage 1 (Combat tutorial) is not completed. push: " + notification.Date);
			}

			var notification2 = ShedulleLocalPush(ref notificationId, DateTime.Now.Add(TimeSpan.FromDays(3)), "push_local/since_enterance_days_3");
			UnityEngine.Debug.Log("Schedule local 3-days since last entrance push: " + notification2.Date);

			var notification3 = ShedulleLocalPush(ref notificationId, DateTime.Now.Add(TimeSpan.FromDays(7)), "push_local/since_enterance_days_7");
			UnityEngine.Debug.Log("Schedule local 7-days since last entrance push: " + notification3.Date);

			var notification4 = ShedulleLocalPush(ref notificationId, DateTime.Now.Add(TimeSpan.FromDays(14)), "push_local/since_enterance_days_14");
			UnityEngine.Debug.Log("Schedule local 14-days since last entrance push: " + notification4.Date);

			var notification5 = ShedulleLocalPush(ref notificationId, DateTime.Now.Add(TimeSpan.FromDays(30)), "push_local/since_enterance_days_30");
			UnityEngine.Debug.Log("Schedule local 30-days since last entrance push: " + notification5.Date);

			// Notifications for daily reward
			var rewardsQueues = mPlayerData.RewardsQueues.Get();
			RewardsQueueData queueData = null;
			if (rewardsQueues != null)
			{
				queueData = rewardsQueues.GetDefaultQueue();
			}

			var dailyRewardTime = DateTime.Now.Date.Add(DailyRewardPushTime);
			// At 15:30, 16:00 today is earlier than 16:30, so the first reward push moves to
			// tomorrow. At 14:00 it stays today.
			if (dailyRewardTime.CompareTo(DateTime.Now.Add(DailyRewardPushSkipTime)) < 0)
			{
				dailyRewardTime = dailyRewardTime.Add(TimeSpan.FromDays(1));
			}

			if (queueData != null)
			{
				// If the reward unlocks after the chosen push time, every reward push shifts one
				// more day. Without a queue, the time from the skip check is used.
				var rewardAvailableTime = UnixTime.UnixTimeToDateTime((long)queueData.AvailableTime).ToLocalTime();
				if (rewardAvailableTime.CompareTo(dailyRewardTime) > 0)
				{
					dailyRewardTime = dailyRewardTime.Add(TimeSpan.FromDays(1));
				}
			}

			for (var i = 0; i < 3; i++)
			{
				var notification = ShedulleLocalPush(ref notificationId, dailyRewardTime.Add(TimeSpan.FromDays(i)), "push_local/daily_reward");
				UnityEngine.Debug.Log("Schedule local daily reward push: " + notification.Date);
			}
		}

		/// <summary>
		/// Uses the current id and then increments it through ref, so consecutive calls in one run
		/// get 0, 1, 2 and so on. The time passes through SkinNightTime before storing. The
		/// notification is returned so that callers can log its final Date.
		/// </summary>
		private LocalNotification ShedulleLocalPush(ref int notificationId, DateTime pushTime, string localizationKey)
		{
			var notification = new LocalNotification
			{
				Id = ID<ILocalNotification>.DeserializeFrom(notificationId++),
				Message = ScriptLocalization.Get(localizationKey),
				Date = MrgsImpl.LocalPushService.SkinNightTime(pushTime),
				Icon = "ic_stat_onesignal_default",
				LargeIcon = "ic_stat_onesignal_default",
			};
			mLocalPushService.AddNotification(notification);

			return notification;
		}
	}
}
