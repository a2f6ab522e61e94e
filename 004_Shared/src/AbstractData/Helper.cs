/*
 * Loads and saves DataSet objects as XML through the hierarchical serializer classes, logging any
 * exception and turning it into a null or false result. LoadDataSet reads the file and hands the
 * text to LoadDataSetFromXml. With createIfEmpty, a missing or empty source yields a fresh
 * instance on which OnInitialized has been called.
 */
using System;
using System.IO;

namespace AbstractData
{
    public static class Helper
    {
        public static T LoadDataSet<T>(string filePath, bool createIfEmpty = true) where T : DataSet, new()
        {
            T ret = default(T);
            if (File.Exists(filePath))
            {
                try
                {
                    string fileData = File.ReadAllText(filePath);
                    ret = LoadDataSetFromXml<T>(fileData, createIfEmpty);
                }
                catch (Exception ex)
                {
                    Log.wtf(ex);
                    // A read failure returns null even when createIfEmpty is set. A parse failure
                    // does not reach here: LoadDataSetFromXml returns null, and the check below
                    // then creates a fresh T.
                    return null;
                }
            }

            if (createIfEmpty && ret == null)
            {
                ret = new T();
                ret.OnInitialized();
            }

            return ret;
        }

        public static T LoadDataSetFromXml<T>(string xml, bool createIfEmpty = true) where T : DataSet, new()
        {
            T ret = default(T);
            if (!string.IsNullOrEmpty(xml))
            {
                try
                {
                    var deserializer = new AbstractDataSerialization.XmlHierarchicalDeserializer();
                    ret = (T)deserializer.Deserialize(xml);
                }
                catch (Exception ex)
                {
                    Log.wtf(ex);
                    return null;
                }
            }

            if (createIfEmpty && ret == null)
            {
                ret = new T();
                ret.OnInitialized();
            }

            return ret;
        }

        public static bool SaveDataSet(string filePath, DataSet dataset)
        {
            if (dataset == null) return false;

            var directory = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                // This runs outside the try, so an exception from creating the directory reaches
                // the caller instead of becoming false.
                Directory.CreateDirectory(directory);
            }

            try
            {
                var ser = new AbstractDataSerialization.XmlHierarchicalSerializer();
                var fileData = ser.Serialize(dataset);
                File.WriteAllText(filePath, fileData);
            }
            catch (Exception ex)
            {
                Log.wtf(ex);
                return false;
            }

            return true;
        }
    }
}
