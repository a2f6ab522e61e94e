/*
 * A language room of the chat: its id and its language's name (the name the language terms are
 * made from, e.g. "English").
 */
using Shared.BinarySerializer;

namespace Shared.Chat
{
    public class RoomType : IDataStruct
    {
        public long Id;
        public string Name;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Id);
            dst.Add(ref Name);
            return true;
        }
    }
}
