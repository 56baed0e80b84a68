/*
 * Reads one value back from a binary stream after the caller has read its payload tag, following
 * the layout BinarySerializer writes. A Serializable payload is an assembly-qualified type name
 * followed by a JSON string, and the JSON is read into that resolved type.
 */
using Newtonsoft.Json;
using System.IO;

namespace InterProcessCommunicationUtility
{
    public static class BinaryDeserializer
    {
        public static object DeserializeData(BinaryReader reader, PayloadType payLoadType)
            => payLoadType switch
            {
                PayloadType.Type => Type.GetType(reader.ReadString()),
                PayloadType.Null => null,
                PayloadType.Boolean => reader.ReadBoolean(),
                PayloadType.Int => reader.ReadInt32(),
                PayloadType.Str => reader.ReadString(),
                PayloadType.UInt => reader.ReadUInt32(),
                PayloadType.Serializable => ReadSerializable(reader),
                _ => throw new ArgumentException("Invalid PayLoadType")
            };

        private static object ReadSerializable(BinaryReader reader)
        {
            var typeName = reader.ReadString();
            var type = Type.GetType(typeName);
            // The check runs before the JSON string is read, so on failure that string is left
            // unread in the stream.
            if (type == null || !type.IsSerializable)
                throw new ArgumentException($"Unable to deserialize: {typeName}");
            return JsonConvert.DeserializeObject(reader.ReadString(), type, new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            });
        }
    }
}
