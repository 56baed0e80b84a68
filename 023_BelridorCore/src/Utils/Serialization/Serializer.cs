/*
 * Converts objects to bytes with DataContractSerializer and to XML text with a shared
 * XmlSerializer, and back again. GetSerializer picks a shared ISerializer for a MessageBodyFormat.
 * When an object has a public Body property implementing ISerializableTypeContainer, the XML
 * writer adds the types it lists, so subclasses held in a body can be written. XML is written as
 * UTF-8 without declaration or byte order mark and read back as UTF-8.
 */
using System.IO;
using System.Runtime.Serialization;
using Belridor.Services.Core.Infrastructure.Utils;

namespace Belridor.Core.Utils.Serialization
{
    public static class Serializer
    {
        public static byte[] Serialize(this object obj)
        {
            using (var stream = new MemoryStream())
            {
                // The runtime type is used so a derived object is written as itself; a null object
                // falls back to object.
                var formatter = new DataContractSerializer(obj?.GetType() ?? typeof(object));
                formatter.WriteObject(stream, obj);
                stream.Position = 0;
                return stream.ToArray();
            }
        }

        public static T Deserialize<T>(this byte[] bytes)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new DataContractSerializer(typeof(T));
                stream.Write(bytes, 0, bytes.Length);
                // Writing leaves the position at the end; rewinding lets ReadObject start at the
                // first byte.
                stream.Seek(0, SeekOrigin.Begin);
                var result = (T)formatter.ReadObject(stream);
                return result;
            }
        }

        public static ISerializer GetSerializer(MessageBodyFormat messageFormat)
        {
            switch (messageFormat)
            {
                case MessageBodyFormat.Xml:
                    return XmlSerializer.Instance;
                case MessageBodyFormat.Json:
                    return JsonSerializer.Instance;
                default:
                    // Unknown and any undefined value return null, so callers must check the
                    // result.
                    return null;
            }
        }
    }

    /// <summary>
    /// Serializer for serialize to/from xml
    /// </summary>
    public class XmlSerializer : Singleton<XmlSerializer>, Belridor.Core.Utils.Serialization.ISerializer
    {
        private System.Xml.Serialization.XmlSerializerNamespaces xmlSerializerNamespaces;

        private System.Xml.XmlWriterSettings xmlWriterSettings;

        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, System.Xml.Serialization.XmlSerializer> serializerCache =
            new System.Collections.Concurrent.ConcurrentDictionary<string, System.Xml.Serialization.XmlSerializer>();

        // hide ctor
        private XmlSerializer()
        {
        }

        private System.Xml.Serialization.XmlSerializerNamespaces XmlSerializerNamespaces
        {
            get
            {
                if (this.xmlSerializerNamespaces == null)
                {
                    this.xmlSerializerNamespaces = new System.Xml.Serialization.XmlSerializerNamespaces();
                    // Mapping the empty prefix to the empty namespace keeps XmlSerializer from
                    // adding its default xsi and xsd declarations.
                    this.xmlSerializerNamespaces.Add(string.Empty, string.Empty);
                }

                return this.xmlSerializerNamespaces;
            }
        }

        private System.Xml.XmlWriterSettings XmlWriterSettings
        {
            get
            {
                if (this.xmlWriterSettings == null)
                {
                    this.xmlWriterSettings = new System.Xml.XmlWriterSettings
                    {
                        OmitXmlDeclaration = true,
                        Encoding = new System.Text.UTF8Encoding(false)
                    };
                }

                return this.xmlWriterSettings;
            }
        }

        public string Serialize(object objectToSerialize)
        {
            // Takes the type from the object, so objectToSerialize must not be null here.
            return this.Serialize(objectToSerialize, objectToSerialize.GetType());
        }

        public string Serialize(object objectToSerialize, System.Type objectType)
        {
            System.Type[] knownTypes = null;

            // Searched on the runtime type when there is an object, else on objectType; no Body
            // property leaves knownTypes null.
            System.Reflection.PropertyInfo bodyProperty =
                (objectToSerialize?.GetType() ?? objectType).GetProperty("Body");

            if (bodyProperty != null && objectToSerialize != null)
            {
                if (bodyProperty.GetValue(objectToSerialize, null) is ISerializableTypeContainer knownTypeContainer)
                {
                    knownTypes = knownTypeContainer.GetTypesInUse();
                }
            }

            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(
                            memoryStream, this.XmlWriterSettings))
                {
                    System.Xml.Serialization.XmlSerializer serializer =
                        GetXmlSerializer(objectType, knownTypes);
                    serializer.Serialize(writer, objectToSerialize, this.XmlSerializerNamespaces);

                    // Rewound so the reader starts at the first byte; StreamReader reads UTF-8 by
                    // default, matching the writer settings.
                    memoryStream.Position = 0;
                    return new System.IO.StreamReader(memoryStream).ReadToEnd();
                }
            }
        }

        public object Deserialize(string textToDeserialize, System.Type typeToDeserializeTo, System.Type[] knownTypes = null)
        {
            // knownTypes must list the extra types that were present when the text was written.
            return this.Deserialize(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(textToDeserialize)), typeToDeserializeTo, knownTypes);
        }

        public T Deserialize<T>(string textToDeserialize)
        {
            return this.Deserialize<T>(System.Text.Encoding.UTF8.GetBytes(textToDeserialize));
        }

        public T Deserialize<T>(byte[] bytes)
        {
            return this.Deserialize<T>(new System.IO.MemoryStream(bytes));
        }

        public T Deserialize<T>(System.IO.Stream stream)
        {
            // The generic overloads all land here with no known types, so XML holding extra body
            // types needs the type-based overload.
            return (T)this.Deserialize(stream, typeof(T), null);
        }

        private object Deserialize(System.IO.Stream stream, System.Type typeToDeserializeTo, System.Type[] knownTypes)
        {
            // An XmlSerializer is taken from a shared cache keyed by the target type and the extra types.
            System.Xml.Serialization.XmlSerializer deserializer =
                GetXmlSerializer(typeToDeserializeTo, knownTypes);
            return deserializer.Deserialize(stream);
        }

        private static System.Xml.Serialization.XmlSerializer GetXmlSerializer(System.Type type, System.Type[] extraTypes)
        {
            string key = type.AssemblyQualifiedName;
            if (extraTypes != null)
            {
                foreach (System.Type extraType in extraTypes)
                {
                    key += "|" + extraType?.AssemblyQualifiedName;
                }
            }

            return serializerCache.GetOrAdd(key, _ => new System.Xml.Serialization.XmlSerializer(type, extraTypes));
        }
    }
}
