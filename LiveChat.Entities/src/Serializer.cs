using System;
using System.Data;
using System.IO;
using System.Xml.Serialization;

namespace LiveChat.Entities
{
    /// <summary>
    /// Turns the XML that the server and the web service exchange into objects and back: a DataSet
    /// as DataSet XML with its schema, any other type with XmlSerializer.
    /// </summary>
    public static class Serializer
    {
        public static object ConvertToObject(string xml, Type type)
        {
            return ConvertToObject(new StringReader(xml), type);
        }

        public static object ConvertFileToObject(string path, Type type)
        {
            using (StreamReader reader = new StreamReader(path))
            {
                return ConvertToObject(reader, type);
            }
        }

        public static string ConvertToString(object obj)
        {
            StringWriter writer = new StringWriter();
            if (obj is DataSet)
            {
                ((DataSet)obj).WriteXml(writer, XmlWriteMode.WriteSchema);
            }
            else
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            }
            return writer.ToString();
        }

        private static object ConvertToObject(TextReader reader, Type type)
        {
            if (typeof(DataSet).IsAssignableFrom(type))
            {
                DataSet ds = (DataSet)Activator.CreateInstance(type);
                ds.ReadXml(reader);
                return ds;
            }
            return new XmlSerializer(type).Deserialize(reader);
        }
    }
}
