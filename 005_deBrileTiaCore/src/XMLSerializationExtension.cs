/*
 * Turns objects into XML bytes or strings with XmlSerializer and back. The string overloads of
 * XmlDeserialize encode the text to bytes and pass them to the byte overload, which reads them
 * through a StreamReader, while XmlSerializeString decodes the bytes that XmlSerialize returns.
 * Overloads without an Encoding use UTF-8, and every call builds a new XmlSerializer.
 */
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace de.BrileTia.Core
{
    public static class XMLSerializationExtension
    {

        public static T XmlDeserialize<T>(this byte[] data, params System.Type[] extraTypes)
        {
            return XmlDeserialize<T>(data, Encoding.UTF8, extraTypes);
        }

        public static T XmlDeserialize<T>(this byte[] data, Encoding encoding, params System.Type[] extraTypes)
        {
            using (var stream = new MemoryStream(data))
            {
                // This reader also honours a byte order mark at the start of the data, which then
                // takes precedence over the encoding passed in.
                var reader = new StreamReader(stream, encoding);

                var serializer = new XmlSerializer(typeof(T), extraTypes);

                return (T)serializer.Deserialize(reader);
            }
        }

        public static T XmlDeserialize<T>(this string xml, params System.Type[] extraTypes)
        {
            return XmlDeserialize<T>(xml, Encoding.UTF8, extraTypes);
        }

        public static T XmlDeserialize<T>(this string xml, Encoding encoding, params System.Type[] extraTypes)
        {
            return XmlDeserialize<T>(encoding.GetBytes(xml), encoding, extraTypes);
        }

        public static byte[] XmlSerialize(this object source, Encoding encoding, params System.Type[] extraTypes)
        {
            using (var memoryStream = new MemoryStream())
            {
                var writer = new StreamWriter(memoryStream, encoding);

                // The runtime type of source is serialized, not the static type, so a null source
                // throws NullReferenceException here.
                var serializer = new XmlSerializer(source.GetType(), extraTypes);

                serializer.Serialize(writer, source);
                writer.Flush();

                // The writer starts with the encoding's byte order mark; it is left out, so the bytes
                // and the decoded string start with the XML declaration.
                return memoryStream.ToArray().Skip(encoding.GetPreamble().Length).ToArray();
            }
        }

        public static byte[] XmlSerialize(this object source)
        {
            return XmlSerialize(source, Encoding.UTF8);
        }

        public static string XmlSerializeString(this object source, Encoding encoding, params System.Type[] extraTypes)
        {
            return encoding.GetString(XmlSerialize(source, encoding, extraTypes));
        }

        public static string XmlSerializeString(this object source, params System.Type[] extraTypes)
        {
            return XmlSerializeString(source, Encoding.UTF8, extraTypes);
        }
    }
}
