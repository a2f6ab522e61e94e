/*
 * Writes a typed entity as hierarchical XML, one element per entity. The root element is Data,
 * and its type attribute holds the root's type id. Inside a set there is one element per
 * serializable field, named by the field id (XmlConvert-encoded). A value element's text is the
 * value's Serialize() string; a value whose string is null gets no element. Inside a list there
 * is one Item element per entry, with the entry's type id in a type attribute. Inside an array
 * there is one Item element per value. No XML declaration is written.
 */
using System;
using System.Text;
using System.Xml;
using AbstractDataSerializerView;

namespace AbstractDataSerialization
{
    public class XmlHierarchicalSerializer
    {
        internal const string RootElement = "Data";
        internal const string ItemElement = "Item";
        internal const string TypeAttribute = "type";

        public string Serialize(ITypedDataEntity root)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }

            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "    ";
            settings.OmitXmlDeclaration = true;
            // Keeps carriage returns in string values through a reader's newline normalization.
            settings.NewLineHandling = NewLineHandling.Entitize;

            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartElement(RootElement);
                writer.WriteAttributeString(TypeAttribute, root.TypeId);
                WriteContent(writer, root);
                writer.WriteEndElement();
            }

            return text.ToString();
        }

        private static void WriteContent(XmlWriter writer, IDataEntity entity)
        {
            switch (entity.Type)
            {
                case AbstractData.DataType.Value:
                    writer.WriteString(entity.AsValue().Serialize());
                    break;

                case AbstractData.DataType.Set:
                    foreach (var field in entity.AsSet().Fields)
                    {
                        IDataEntity data = field.Value.Data;
                        if (!field.Value.IsSerializable || data == null)
                        {
                            continue;
                        }

                        if (data.Type == AbstractData.DataType.Value && data.AsValue().Serialize() == null)
                        {
                            continue;
                        }

                        writer.WriteStartElement(XmlConvert.EncodeLocalName(field.Key));
                        WriteContent(writer, data);
                        writer.WriteEndElement();
                    }
                    break;

                case AbstractData.DataType.List:
                    foreach (IListFieldContent field in entity.AsList().Fields)
                    {
                        writer.WriteStartElement(ItemElement);
                        writer.WriteAttributeString(TypeAttribute, field.Data.TypeId);
                        WriteContent(writer, field.Data);
                        writer.WriteEndElement();
                    }
                    break;

                case AbstractData.DataType.Array:
                    foreach (IDataValue value in entity.AsArray().Fields)
                    {
                        writer.WriteStartElement(ItemElement);
                        writer.WriteString(value.Serialize());
                        writer.WriteEndElement();
                    }
                    break;

                default:
                    throw new NotSupportedException("Unknown data type " + entity.Type);
            }
        }
    }
}
