/*
 * XML helpers for data files held as bytes (resource files, .bytes assets).
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace Shared.Utils
{
    public static class XMLExtensions
    {
        /// <summary>
        /// The document the bytes hold (UTF-8 unless they declare or mark another encoding); null,
        /// logged, when there are no bytes or they are not XML. Whitespace is kept as the storage
        /// loader keeps it, so a value made only of spaces reads back as written.
        /// </summary>
        public static XDocument XDocumentFromBytes(byte[] data)
        {
            if (data == null)
            {
                Log.e("XMLExtensions.XDocumentFromBytes: no data");
                return null;
            }

            try
            {
                using (var stream = new MemoryStream(data))
                {
                    return XDocument.Load(stream, LoadOptions.PreserveWhitespace);
                }
            }
            catch (XmlException e)
            {
                Log.e("XMLExtensions.XDocumentFromBytes: not XML: {0}", e.Message);
                return null;
            }
        }
    }
}
