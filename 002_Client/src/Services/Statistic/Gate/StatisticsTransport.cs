/*
 * Takes the statistics events to the game server's statistics gate (GameConfig
 * StatisticsServerAddress, path "statistics"): each one is posted as a KafkaEvent, its topic the
 * event's type, its key the player's id and its data the event's JSON in base64, on a request of
 * its own (beside the game's HTTP queue, which the sign-in waits in). While paused (the
 * application in the background) the events wait and go together when it resumes; an event the
 * server does not take is logged and dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Client.Core;
using Facebook.MiniJSON;
using HttpClient;
using IO.Swagger.Model;
using UnityEngine;

namespace Services.Statistic.Gate
{
	public sealed class StatisticsTransport : IStatisticsTransport
	{
		private readonly Func<long> mPlayerId;
		private readonly List<KafkaEvent> mWaiting = new List<KafkaEvent>();
		private bool mPaused;

		public StatisticsTransport(Func<long> playerId)
		{
			mPlayerId = playerId;
		}

		void IStatisticsTransport.Event(string eventType, string eventJson)
		{
			var kafkaEvent = new KafkaEvent
			{
				Topic = eventType,
				Key = mPlayerId().ToString(),
				Data = Convert.ToBase64String(Encoding.UTF8.GetBytes(eventJson)),
			};
			if (mPaused)
				mWaiting.Add(kafkaEvent);
			else
				Post(kafkaEvent);
		}

		void IStatisticsTransport.Pause(bool pause)
		{
			mPaused = pause;
			if (pause)
				return;
			foreach (var kafkaEvent in mWaiting)
				Post(kafkaEvent);
			mWaiting.Clear();
		}

		private static void Post(KafkaEvent kafkaEvent)
		{
			Director.Instance.StartCoroutine(PostRoutine(kafkaEvent));
		}

		private static IEnumerator PostRoutine(KafkaEvent kafkaEvent)
		{
			var body = new Dictionary<string, object> { { "topic", kafkaEvent.Topic }, { "key", kafkaEvent.Key }, { "dataBase64", kafkaEvent.Data } };
			var url = RequestBase.concatUrl(GameConfig.GetInstance().StatisticsServerAddress.Get(), "statistics");
			var request = new WWW(url, Encoding.UTF8.GetBytes(Json.Serialize(body)), new Dictionary<string, string> { { "Content-Type", "application/json" } });
			yield return request;
			if (!string.IsNullOrEmpty(request.error))
				Log.w("Statistics: {0} not taken: {1}", kafkaEvent.Topic, request.error);
			request.Dispose();
		}
	}
}
