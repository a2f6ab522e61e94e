/*
 * Stand-in game servers: what the game's push notifications, local pushes and statistics send, and
 * the player data they read.
 *  - meta Auth/SetPushNotificationPlayerId (ObjectValueString): the push service's id of the
 *    player's device, kept with the player; answered ObjectValueBoolean true, or false when the id
 *    is not a push service id (a UUID).
 *  - at the session acknowledge, after the common data: the player's tutorial missions
 *    (PlayerContext/UpdateTutorialMissions: a new player has the first, the combat tutorial, to
 *    do), its reward queues (RewardQueue/CurrentItem: the daily reward queue, its next reward
 *    available a day after the last one taken, now for a new player) and then the startup data
 *    (PlayerContext/StartupData), which tells the client its data is loaded.
 *  - auth HTTP POST /statistics, a KafkaEvent {"topic", "key", "dataBase64"}: the event is kept
 *    (its topic, key and JSON) → 200 {}; a body without topic or data → 400.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

using MetaGame;
using Shared.BinarySerializer;
using Shared.Protocol;
using Shared.Protocol.PlayerContext;

namespace Servers
{
    public static class ClientServices
    {
        /// <summary>The daily reward queue (the client's Constants.DEFAULT_REWARD_QUEUE_ID).</summary>
        public const short DailyRewardQueue = 1;

        public static void Register(MetaServer meta)
        {
            meta.Register(MetaCommand.Auth, (byte)AuthSubCommand.SetPushNotificationPlayerId, SetPushNotificationPlayerId);
        }

        private static Answer SetPushNotificationPlayerId(MetaCall call)
        {
            var request = call.Data as ObjectValueString;
            Guid id;
            if (request == null || !Guid.TryParse(request.value, out id))
            {
                return Answer.Ok(new ObjectValueBoolean(false), "not a push id: " + (request != null ? request.value : null));
            }

            call.Player.PushPlayerId = request.value;
            return Answer.Ok(new ObjectValueBoolean(true), "push id " + request.value);
        }

        /// <summary>The pushes that follow the common data at the session acknowledge. Call under Sync.</summary>
        public static IEnumerable<KeyValuePair<MetaCommand, KeyValuePair<byte, IDataStruct>>> StartupPushes(Account account)
        {
            if (account.TutorialMissions == null)
            {
                account.TutorialMissions = new List<TutorialMission> { new TutorialMission { MissionId = 1 } };
                account.DailyRewardTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }

            var daily = new RewardQueue
            {
                DescriptionId = DailyRewardQueue,
                LastItemIndex = account.DailyRewardsTaken - 1,
                ActiveItemIndex = account.DailyRewardsTaken,
                AvailableTime = (int)account.DailyRewardTime,
                costs = new Shared.Meta.Currencies[0],
            };
            yield return Push(MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.UpdateTutorialMissions, new TutorialMissions(account.TutorialMissions.ToArray()));
            yield return Push(MetaCommand.RewardQueue, (byte)RewardQueueSubCommand.CurrentItem, new RewardQueues(new[] { daily }, 0));
            yield return Push(MetaCommand.PlayerContext, (byte)PlayerContextSubCommand.StartupData, new StartupData { RequiredHeroLevelsPerRuneLevel = new short[0] });
        }

        /// <summary>The answer to POST /statistics. Call under Sync.</summary>
        public static object Statistics(GameState state, JsonElement body, out int status, out string note)
        {
            JsonElement topic, key, data;
            if (body.ValueKind != JsonValueKind.Object || !body.TryGetProperty("topic", out topic) || !body.TryGetProperty("dataBase64", out data)
                || topic.ValueKind != JsonValueKind.String || data.ValueKind != JsonValueKind.String)
            {
                status = 400;
                note = "no KafkaEvent";
                return new Dictionary<string, object> { { "error", "a KafkaEvent with topic and dataBase64" } };
            }

            string json;
            try
            {
                json = Encoding.UTF8.GetString(Convert.FromBase64String(data.GetString()));
            }
            catch (FormatException)
            {
                status = 400;
                note = "dataBase64 is not base64";
                return new Dictionary<string, object> { { "error", note } };
            }

            var statisticsEvent = new StatisticsEvent
            {
                Topic = topic.GetString(),
                Key = body.TryGetProperty("key", out key) && key.ValueKind == JsonValueKind.String ? key.GetString() : null,
                Json = json,
            };
            state.StatisticsEvents.Add(statisticsEvent);
            status = 200;
            note = statisticsEvent.Topic + " of " + statisticsEvent.Key + ": " + json;
            return new Dictionary<string, object>();
        }

        private static KeyValuePair<MetaCommand, KeyValuePair<byte, IDataStruct>> Push(MetaCommand command, byte subCommand, IDataStruct data)
        {
            return new KeyValuePair<MetaCommand, KeyValuePair<byte, IDataStruct>>(command, new KeyValuePair<byte, IDataStruct>(subCommand, data));
        }
    }

    /// <summary>A statistics event as the game sent it: its type, the player's id and the event's JSON.</summary>
    public sealed class StatisticsEvent
    {
        public string Topic;
        public string Key;
        public string Json;
    }
}
