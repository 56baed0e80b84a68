/*
 * Writes one value as a PayloadType byte followed by its data, testing the declared type in a
 * fixed order: null, Type objects, bool, int, string, uint, then any serializable type. A
 * serializable value is stored as two strings, its assembly-qualified type name and then its JSON.
 * Any other type throws.
 */
using Newtonsoft.Json;
using System.IO;

namespace InterProcessCommunicationUtility
{
    public static class BinarySerializer
    {
        public static void SerializeData(BinaryWriter writer, Type valueType, object value)
        {
            // Null is tested before valueType is examined, so a null value writes only the Null
            // tag whatever valueType is.
            if (value == null)
            {
                writer.Write((byte)PayloadType.Null);
                return;
            }

            if (typeof(Type).IsAssignableFrom(valueType))
            {
                writer.Write((byte)PayloadType.Type);
                writer.Write(((Type)value).AssemblyQualifiedName ?? throw new ArgumentException("Unable to serialize type."));            
                return;
            }

            // Nullable and plain forms share one tag, and value is non-null at this point, so the
            // unboxing cast succeeds.
            if (valueType == typeof(bool) || valueType == typeof(bool?))
            {
                writer.Write((byte)PayloadType.Boolean);
                writer.Write((bool)value);
                return;
            }

            if (valueType == typeof(int) || valueType == typeof(int?))
            {
                writer.Write((byte)PayloadType.Int);
                writer.Write((int)value);
                return;
            }

            if (valueType == typeof(string))
            {
                writer.Write((byte)PayloadType.Str);
                writer.Write((string)value);
                return;
            }

            if (valueType == typeof(uint) || valueType == typeof(uint?))
            {
                writer.Write((byte)PayloadType.UInt);
                writer.Write((uint)value);
                return;
            }

            // Only types that fail every check above reach this branch. The name is written before
            // the JSON so the reader can resolve the target type before parsing.
            if (valueType.IsSerializable)
            {
                var typeName = valueType.AssemblyQualifiedName ?? throw new ArgumentException("Unable To Serialize");
                var serializedData = JsonConvert.SerializeObject(value,
                    new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.Objects
                    }
                );
                writer.Write((byte)PayloadType.Serializable);
                writer.Write(typeName);
                writer.Write(serializedData);
                return;
            }

            throw new ArgumentException($"Unable to serialize: {value.GetType()}");
        }
    }
}
