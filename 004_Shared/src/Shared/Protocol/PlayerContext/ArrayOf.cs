/*
 * Abstract base for protocol lists: a subclass fixes the element type and inherits serialization
 * of Items as one array, plus a text dump.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public abstract class ArrayOf<T> : IDataStruct where T : IDataStruct
    {
        public T[] Items;

        public ArrayOf()
        {
        }

        public ArrayOf(T[] items)
        {
            Items = items;
        }

        public virtual bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref Items);
            return true;
        }

        /// <summary>
        /// Null and zero-length arrays both print "[Array] EMPTY". Two items a and b print
        /// "[Array]{  a; b; }", and subclasses put their own tag in front.
        /// </summary>
        public override string ToString()
        {
            string text = "[Array]";

            if (Items == null || Items.Length==0)
            {
                text += " EMPTY";
            }
            else
            {
                text += "{ ";

                foreach (T item in Items)
                {
                    text += string.Format(" {0};", item.ToString());
                }

                text += " }";
            }

            return text;
        }
    }
}
