/*
 * Command codes of the meta services (offers, reports, chat, profiles): the meta command, the requests the client
 * sends (cToD) and the messages the server sends on its own (dToC). A command the MetaCommand table
 * has keeps its number there; the sub-commands follow those the table's own sub-command enums use.
 */
namespace MetaGame
{
    public static class Protocol
    {
        public enum Command : byte
        {
            PLAYER_CONTEXT = MetaCommand.PlayerContext,
            SPECIAL_OFFER = MetaCommand.Offer,
            GACHA = MetaCommand.max,
            // The chat: its sub-commands are Shared.Chat.ChatSubCommand.
            CHAT = MetaCommand.max + 1,
            // A player's profile: its sub-commands are ProfileSubCommand (ProfileRequest).
            PROFILE = MetaCommand.max + 2
        }

        public enum cToD : byte
        {
            BUY_LIMITED_OFFER = 1,
            SEND_REPORT = PlayerContextSubCommand.max
        }

        public enum dToC : byte
        {
            TRIGGERED_OFFERS_INFO = 1
        }
    }
}
