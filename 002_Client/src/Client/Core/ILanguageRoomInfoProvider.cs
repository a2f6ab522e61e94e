/*
 * Exposes the current and available language rooms, switches rooms by id and reports when its info
 * is refreshed.
 */
using System;
using Shared.Chat;

namespace Client.Core
{
    public interface ILanguageRoomInfoProvider
    {
        RoomType CurrentLanguageRoom { get; }
        RoomType[] LanguageRooms { get; }
        event Action<ILanguageRoomInfoProvider> InfoWasRefreshed;
        void ChangeRoom(long id);
    }
}
