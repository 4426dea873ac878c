using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace BrireVex
{
    /// <summary>
    /// DataContract (de)serialization: the engine's results come as JSON, the settings files are
    /// XML in the namespace http://schemas.datacontract.org/2004/07/BrireVex, written without an
    /// XML declaration (the text is saved as UTF-8).
    /// </summary>
    public static class JSONHelper
    {
        /// <summary>
        /// default(T) when the text is empty or not JSON of T.
        /// </summary>
        public static T DeserializeFromJson<T>(string strJson)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(strJson)))
                {
                    return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
                }
            }
            catch (Exception ex)
            {
                MyTracer.WriteLine("DeserializeFromJson: " + ex.Message);
                return default(T);
            }
        }

        public static string SerializeToXML<T>(T obj)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                new DataContractSerializer(typeof(T)).WriteObject(writer, obj);
            }
            return text.ToString();
        }

        /// <summary>
        /// A text that is not XML of T throws (SerializationException or XmlException).
        /// </summary>
        public static T DeserializeFromXML<T>(string strXml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(strXml)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
            }
        }
    }
}
