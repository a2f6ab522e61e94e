/*
 * Stand-in game servers: the meta server's chat (command CHAT, sub-commands Shared.Chat.ChatSubCommand).
 *  - GetLanguageRooms: the language rooms and the player's room; a player without a room is put in
 *    the room of the device's language (Player/SetExtraData), else the first.
 *  - ChangeLanguageRoom: moves the player to a room; an unknown room is refused BadRequest.
 *  - GetHistory: the last messages of the player's room.
 *  - SendMessage: adds the message, with its sender, to the player's room and pushes it
 *    (NewMessages) to every online player in that room (a guest sender is GUEST, one with a social
 *    account PLAYER); an empty message is refused BadRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MetaGame;
using Shared.Chat;
using Shared.CommonData;

namespace Servers
{
    public static class Chat
    {
        /// <summary>How many messages a room keeps (and GetHistory answers).</summary>
        public const int HistoryLength = 50;

        private static readonly KeyValuePair<string, RoomType>[] Rooms =
        {
            Room("en", 1, "English"),
            Room("ru", 2, "Russian"),
            Room("de", 3, "German"),
            Room("fr", 4, "French"),
            Room("es", 5, "Spanish"),
        };

        private const MetaCommand Command = (MetaCommand)Protocol.Command.CHAT;

        public static void Register(MetaServer meta)
        {
            meta.Register(Command, (byte)ChatSubCommand.GetLanguageRooms, GetLanguageRooms);
            meta.Register(Command, (byte)ChatSubCommand.ChangeLanguageRoom, ChangeLanguageRoom);
            meta.Register(Command, (byte)ChatSubCommand.GetHistory, GetHistory);
            meta.Register(Command, (byte)ChatSubCommand.SendMessage, SendMessage);
        }

        private static KeyValuePair<string, RoomType> Room(string language, long id, string name)
        {
            return new KeyValuePair<string, RoomType>(language, new RoomType { Id = id, Name = name });
        }

        private static LanguageRoomsInfo Info(Account player)
        {
            if (player.LanguageRoom == 0)
            {
                string language = player.ExtraData != null ? player.ExtraData.languageCode ?? string.Empty : string.Empty;
                var room = Rooms.FirstOrDefault(r => language.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase));
                player.LanguageRoom = room.Value != null ? room.Value.Id : Rooms[0].Value.Id;
            }
            return new LanguageRoomsInfo { Rooms = Rooms.Select(r => r.Value).ToArray(), CurrentRoomId = player.LanguageRoom };
        }

        private static List<GlobalMessage> Messages(MetaCall call, long room)
        {
            List<GlobalMessage> messages;
            if (!call.State.ChatMessages.TryGetValue(room, out messages))
            {
                messages = new List<GlobalMessage>();
                call.State.ChatMessages.Add(room, messages);
            }
            return messages;
        }

        private static Answer GetLanguageRooms(MetaCall call)
        {
            var info = Info(call.Player);
            return Answer.Ok(info, info.Rooms.Length + " rooms, in " + info.CurrentRoomId);
        }

        private static Answer ChangeLanguageRoom(MetaCall call)
        {
            var request = call.Data as ChangeRoomRequest;
            if (request == null || Rooms.All(r => r.Value.Id != request.RoomId))
            {
                return Answer.Fail(Error.BadRequest, "no room " + (request != null ? request.RoomId.ToString() : "asked"));
            }
            call.Player.LanguageRoom = request.RoomId;
            return Answer.Ok(Info(call.Player), "to room " + request.RoomId);
        }

        private static Answer GetHistory(MetaCall call)
        {
            long room = Info(call.Player).CurrentRoomId;
            var messages = Messages(call, room).ToArray();
            return Answer.Ok(new GlobalMessagesInfo { RoomId = room, Messages = messages }, messages.Length + " messages of room " + room);
        }

        private static Answer SendMessage(MetaCall call)
        {
            var request = call.Data as SendMessageRequest;
            if (request == null || string.IsNullOrEmpty(request.Content))
            {
                return Answer.Fail(Error.BadRequest, "no message");
            }

            var player = call.Player;
            long room = Info(player).CurrentRoomId;
            var message = new GlobalMessage
            {
                UserId = player.PlayerId,
                UserName = player.Name,
                AvatarId = 0,
                AccountType = player.SocialIds.Count > 0 ? AccountType.PLAYER : AccountType.GUEST,
                Content = request.Content,
                SendDate = DateTime.UtcNow,
            };
            var messages = Messages(call, room);
            messages.Add(message);
            if (messages.Count > HistoryLength)
            {
                messages.RemoveAt(0);
            }
            var push = new GlobalMessagesInfo { RoomId = room, Messages = new[] { message } };
            foreach (var other in call.State.Accounts.Where(a => a.Online && a.LanguageRoom == room))
            {
                call.Push(other, Command, (byte)ChatSubCommand.NewMessages, push);
            }
            return Answer.Ok(null, "message in room " + room);
        }
    }
}
