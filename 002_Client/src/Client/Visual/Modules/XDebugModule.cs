/*
 * The developer's extended debug panel: the values of the last GUI debug blueprint, as the panel
 * shows them, one a line. Nothing is drawn.
 */
using System.Collections.Generic;
using Shared.BinarySerializer;

namespace Client.Visual.Modules
{
    public class XDebugModule
    {
        private readonly List<string> mValues = new List<string>();

        public IList<string> Values { get { return mValues; } }

        public void Show(IDataStruct[] data)
        {
            mValues.Clear();
            if (data == null)
                return;
            foreach (IDataStruct value in data)
                mValues.Add(value == null ? "null" : value.ToString());
        }
    }
}
