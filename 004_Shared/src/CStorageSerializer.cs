/*
 * Loads a storage tree from XML and saves it back. Every item is one element named by its
 * Datatag, with the item's name, when it has one, in a "name" attribute; folders hold their
 * items as child elements in order, and values hold their text:
 *
 *   <folder name="root">
 *     <folder name="vertex">
 *       <float name="x">1.5</float>
 *       <int name="count">3</int>
 *       <str name="title">Hello</str>
 *     </folder>
 *   </folder>
 *
 * The document's root element is the saved folder itself. Loading appends to the folder passed
 * in: with addRoot false the root element's items go straight into it (its name is not taken),
 * with addRoot true the root element becomes one new subfolder of it. Failures are logged and
 * reported as false.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

public static class CStorageSerializer
{
    private const string NAME_ATTRIBUTE = "name";

    public static bool loadFromXDoc(XDocument xDoc, StorageFolder folder, bool addRoot)
    {
        if (xDoc == null || xDoc.Root == null)
        {
            Log.e("CStorageSerializer: no XML document to load");
            return false;
        }
        XElement root = xDoc.Root;
        if (root.Name.LocalName != StorageFolder.StorageTag)
        {
            Log.e("CStorageSerializer: root element is <{0}>, not <{1}>", root.Name.LocalName, StorageFolder.StorageTag);
            return false;
        }

        // The items are read into a scratch folder first, so a document that fails halfway
        // leaves the target folder as it was.
        StorageFolder loaded = new StorageFolder(GetName(root));
        try
        {
            ReadItems(root, loaded);
        }
        catch (FormatException e)
        {
            Log.e("CStorageSerializer: {0}", e.Message);
            return false;
        }

        if (addRoot)
        {
            folder.AddItem(loaded);
        }
        else
        {
            foreach (StorageItem item in loaded.Items)
            {
                folder.AddItem(item);
            }
        }
        return true;
    }

    //! mustExist: отсутствие файла - ошибка; иначе папка остается как есть и результат true
    public static bool loadFromFile(string fileName, StorageFolder folder, bool addRoot, bool mustExist)
    {
        if (!File.Exists(fileName))
        {
            if (mustExist)
            {
                Log.e("CStorageSerializer: file not found: {0}", fileName);
                return false;
            }
            return true;
        }

        XDocument xDoc;
        try
        {
            // Whitespace is kept so that a string value made only of spaces reads back as saved;
            // the whitespace between elements is skipped by the reader anyway.
            xDoc = XDocument.Load(fileName, LoadOptions.PreserveWhitespace);
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is XmlException)
        {
            Log.e("CStorageSerializer: cannot read {0}: {1}", fileName, e.Message);
            return false;
        }
        return loadFromXDoc(xDoc, folder, addRoot);
    }

    public static bool saveStorageToFile(string fileName, StorageFolder folder)
    {
        XDocument xDoc = new XDocument(WriteItem(folder));
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.Encoding = new UTF8Encoding(false);
        settings.Indent = true;
        settings.IndentChars = "\t";
        // Line breaks inside values are written as character references, so "\r\n" and "\n"
        // both read back unchanged.
        settings.NewLineHandling = NewLineHandling.Entitize;
        try
        {
            // The whole document is built in memory first, so a value XML cannot hold leaves an
            // existing file untouched instead of half written.
            MemoryStream data = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(data, settings))
            {
                xDoc.Save(writer);
            }
            File.WriteAllBytes(fileName, data.ToArray());
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
        {
            // ArgumentException comes from text with characters XML cannot hold, such as '\0'.
            Log.e("CStorageSerializer: cannot write {0}: {1}", fileName, e.Message);
            return false;
        }
        return true;
    }

    private static string GetName(XElement element)
    {
        XAttribute name = element.Attribute(NAME_ATTRIBUTE);
        return name == null ? null : name.Value;
    }

    private static void ReadItems(XElement element, StorageFolder folder)
    {
        // Only child elements are items; comments and the whitespace between elements are
        // skipped.
        foreach (XElement child in element.Elements())
        {
            string tag = child.Name.LocalName;
            string name = GetName(child);
            StorageItem item;
            switch (tag)
            {
                case StorageFolder.StorageTag:
                    StorageFolder subFolder = new StorageFolder(name);
                    ReadItems(child, subFolder);
                    folder.AddItem(subFolder);
                    continue;
                case StorageString.StorageTag:
                    item = new StorageString(name, null);
                    break;
                case StorageInt.StorageTag:
                    item = new StorageInt(name, 0);
                    break;
                case StorageFloat.StorageTag:
                    item = new StorageFloat(name, 0f);
                    break;
                default:
                    throw new FormatException(string.Format("unknown storage element <{0}> in <{1}>", tag, element.Name.LocalName));
            }

            try
            {
                item.setText(child.Value);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                throw new FormatException(string.Format("<{0} name=\"{1}\"> holds \"{2}\", which is not a valid {0}", tag, name, child.Value), e);
            }
            folder.AddItem(item);
        }
    }

    private static XElement WriteItem(StorageItem item)
    {
        XElement element = new XElement(item.Datatag());
        if (item.Name != null)
        {
            element.SetAttributeValue(NAME_ATTRIBUTE, item.Name);
        }

        StorageFolder folder = item as StorageFolder;
        if (folder != null)
        {
            foreach (StorageItem child in folder.Items)
            {
                element.Add(WriteItem(child));
            }
        }
        else
        {
            element.Value = item.asString();
        }
        return element;
    }
}
