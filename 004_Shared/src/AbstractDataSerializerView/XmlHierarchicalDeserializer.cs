/*
 * Reads the XML that XmlHierarchicalSerializer writes back into entities. The root is created from
 * its type id. Set fields are filled in place: a field missing from the XML keeps the value the set
 * was built with, and an element that names no serializable field is skipped with a warning.
 * Lists and arrays are cleared first, then appended to item by item. A value whose Deserialze
 * rejects its text keeps its old value, with a warning. Each typed entity gets
 * FinishDeserialization once its content is read, inner entities first. Malformed XML, an
 * unexpected root element and a root type that cannot be created all throw.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using AbstractDataSerializerView;

namespace AbstractDataSerialization
{
    public class XmlHierarchicalDeserializer
    {
        public ITypedDataEntity Deserialize(string xml)
        {
            XDocument document = XDocument.Parse(xml, LoadOptions.PreserveWhitespace);
            XElement rootElement = document.Root;
            if (rootElement.Name.LocalName != XmlHierarchicalSerializer.RootElement)
            {
                throw new FormatException("Root element is '" + rootElement.Name + "', not '" + XmlHierarchicalSerializer.RootElement + "'");
            }

            string typeId = (string)rootElement.Attribute(XmlHierarchicalSerializer.TypeAttribute);
            AbstractData.TypedDataEntity root = AbstractData.TypedDataEntity.Create(typeId);
            if (root == null)
            {
                throw new FormatException("Root type id '" + typeId + "' names no data type that can be created");
            }

            ReadContent(rootElement, root, XmlHierarchicalSerializer.RootElement);
            return root;
        }

        private static void ReadContent(XElement element, IDataEntity entity, string path)
        {
            switch (entity.Type)
            {
                case AbstractData.DataType.Value:
                    ReadValue(element, entity.AsValue(), path);
                    break;

                case AbstractData.DataType.Set:
                    ReadSet(element, entity.AsSet(), path);
                    break;

                case AbstractData.DataType.List:
                    ReadList(element, entity.AsList(), path);
                    break;

                case AbstractData.DataType.Array:
                    ReadArray(element, entity.AsArray(), path);
                    break;

                default:
                    throw new NotSupportedException("Unknown data type " + entity.Type);
            }

            var typed = entity as ITypedDataEntity;
            if (typed != null)
            {
                typed.FinishDeserialization();
            }
        }

        private static void ReadValue(XElement element, IDataValue value, string path)
        {
            string text = element.Value;
            if (!value.Deserialze(text))
            {
                Log.w("{0}: value '{1}' not accepted; the old value stays", path, text);
            }
        }

        private static void ReadSet(XElement element, IDataSet set, string path)
        {
            foreach (XElement child in element.Elements())
            {
                string id = XmlConvert.DecodeName(child.Name.LocalName);
                ISetFieldContent field = set.GetField(id);
                if (field == null || field.Data == null || !field.IsSerializable)
                {
                    Log.w("{0}: no serializable field '{1}'; skipped", path, id);
                    continue;
                }

                ReadContent(child, field.Data, path + "/" + id);
            }
        }

        private static void ReadList(XElement element, IDataList list, string path)
        {
            list.Clear();
            int index = 0;
            foreach (XElement child in element.Elements())
            {
                string itemPath = path + "/" + child.Name.LocalName + "[" + index++ + "]";
                if (child.Name.LocalName != XmlHierarchicalSerializer.ItemElement)
                {
                    Log.w("{0}: not an {1} element; skipped", itemPath, XmlHierarchicalSerializer.ItemElement);
                    continue;
                }

                string typeId = (string)child.Attribute(XmlHierarchicalSerializer.TypeAttribute);
                IListFieldContent field = list.TryToAppend(typeId);
                if (field == null)
                {
                    Log.w("{0}: type id '{1}' cannot be appended; skipped", itemPath, typeId);
                    continue;
                }

                ReadContent(child, field.Data, itemPath);
            }
        }

        private static void ReadArray(XElement element, IDataArray array, string path)
        {
            array.Clear();
            int index = 0;
            foreach (XElement child in element.Elements())
            {
                string itemPath = path + "/" + child.Name.LocalName + "[" + index++ + "]";
                if (child.Name.LocalName != XmlHierarchicalSerializer.ItemElement)
                {
                    Log.w("{0}: not an {1} element; skipped", itemPath, XmlHierarchicalSerializer.ItemElement);
                    continue;
                }

                IDataValue value = array.TryToAppend();
                if (value == null)
                {
                    Log.w("{0}: the array takes no more values; skipped", itemPath);
                    continue;
                }

                ReadValue(child, value, itemPath);
            }
        }
    }
}
