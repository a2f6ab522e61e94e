/*
 * A chat message with its sender, text, local and UTC send times, and flags for read, own and
 * mention. StartReading and FinishReading are separate calls. CanBeMarkedAsReaded carries a
 * message.
 */
using System;

namespace Client.Core
{
    public interface IChatMessage
    {
        IChatUser Sender { get; }
        string Message { get; }
        DateTime SendTime { get; }
        DateTime SendTimeUtc { get; }
        bool IsReaded { get; }
        bool WrittenByCurrentPlayer { get; }
        bool MentionCurrentPlayer { get; }

        event Action<IChatMessage> CanBeMarkedAsReaded;

        void StartReading();
        void FinishReading();
    }
}
