/*
 * The chat's messages between the client and the meta server, on the meta command CHAT
 * (MetaGame.Protocol.Command): the language rooms (GetLanguageRooms, ChangeLanguageRoom: answered
 * with LanguageRoomsInfo), the messages of the player's room (GetHistory: answered with
 * GlobalMessagesInfo; SendMessage), and the server's push of new messages in the room
 * (NewMessages: GlobalMessagesInfo). Times are sent as UTC ticks.
 */
using System;
using Shared.BinarySerializer;
using Shared.CommonData;

namespace Shared.Chat
{
    public enum ChatSubCommand : byte
    {
        Undefined,
        GetLanguageRooms,
        ChangeLanguageRoom,
        GetHistory,
        SendMessage,
        NewMessages
    }

    public class LanguageRoomsInfo : IDataStruct
    {
        public RoomType[] Rooms;
        public long CurrentRoomId;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Rooms);
            dst.Add(ref CurrentRoomId);
            return true;
        }
    }

    public class ChangeRoomRequest : IDataStruct
    {
        public long RoomId;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref RoomId);
            return true;
        }
    }

    public class SendMessageRequest : IDataStruct
    {
        public string Content;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Content);
            return true;
        }
    }

    public class GlobalMessagesInfo : IDataStruct
    {
        public long RoomId;
        public GlobalMessage[] Messages;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref RoomId);
            dst.Add(ref Messages);
            return true;
        }
    }

    /// <summary>
    /// A message of a language room, with its sender as the server knows it.
    /// </summary>
    public class GlobalMessage : IDataStruct
    {
        public long UserId;
        public string UserName;
        public int AvatarId;
        public AccountType AccountType;
        public string Content;
        public DateTime SendDate;
        public bool IsRead;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref UserId);
            dst.Add(ref UserName);
            dst.Add(ref AvatarId);
            var accountType = (byte)AccountType;
            dst.Add(ref accountType);
            AccountType = (AccountType)accountType;
            dst.Add(ref Content);
            SendDate = Chat.SendDate.Add(dst, SendDate);
            dst.Add(ref IsRead);
            return true;
        }
    }

    /// <summary>
    /// A message with only its sender's id (of a party's chat).
    /// </summary>
    public class SlimMessage : IDataStruct
    {
        public long FromPlayerId;
        public string Content;
        public DateTime SendDate;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref FromPlayerId);
            dst.Add(ref Content);
            SendDate = Chat.SendDate.Add(dst, SendDate);
            return true;
        }
    }

    /// <summary>
    /// A message from one player to another.
    /// </summary>
    public class PrivateMessage : IDataStruct
    {
        public long FromPlayerId;
        public string Content;
        public DateTime SendDate;
        public bool IsRead;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref FromPlayerId);
            dst.Add(ref Content);
            SendDate = Chat.SendDate.Add(dst, SendDate);
            dst.Add(ref IsRead);
            return true;
        }
    }

    internal static class SendDate
    {
        public static DateTime Add(IBinarySerializer dst, DateTime date)
        {
            long ticks = date.ToUniversalTime().Ticks;
            dst.Add(ref ticks);
            return new DateTime(ticks, DateTimeKind.Utc);
        }
    }
}
