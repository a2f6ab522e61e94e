using Client.Core;
using Shared.CommonData;

namespace Client.Core {
    /// <summary>
    /// Class-Model, description user, which can send chat message.
    /// </summary>
    public class ChatUser : IChatUser {
        /// <summary>
        /// Identifier that ChatMessage compares with the current player's PlayerID and passes to
        /// the users storage for lookups.
        /// </summary>
        public long Id { get; set; }
        public string Name { get; set; }
        public short AvatarId { get; set; }
        public AccountType AccountType { get; set; }
        public ChatUser() {}
    }
}
