/*
 * Serializes objects to JSON and deserializes them with DataContractJsonSerializer. Serialization
 * builds a fresh serializer on each call and adds known types when the object's Body property
 * holds an ISerializableTypeContainer. Deserialization gets its serializer from a flyweight
 * factory that caches one serializer per target type.
 */
namespace Belridor.Core.Utils.Serialization {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization.Json;
    using System.Text;

    using Belridor.Services.Core.Infrastructure.Utils;

    public class JsonSerializer : Singleton<JsonSerializer>, ISerializer {
        private JsonSerializer() { }

        public string Serialize<T>(T objectToSerialize) => Serialize(objectToSerialize, typeof(T));

        /// <summary>
        /// This overload calls GetType on the object, so a null object throws here.
        /// </summary>
        public string Serialize(object objectToSerialize) => Serialize(objectToSerialize, objectToSerialize.GetType());

        public string Serialize(object objectToSerialize, Type objectType) {
            Type[] knownTypes = null;
            // The runtime type is preferred, so a Body declared only on a subclass is still found.
            // The declared type is used only when the object is null.
            var bodyProperty = (objectToSerialize?.GetType() ?? objectType).GetProperty("Body");
            if (bodyProperty != null && objectToSerialize != null) {
                // Only a Body value implementing ISerializableTypeContainer adds known types, so
                // polymorphic body contents can be written. Otherwise no known types are passed.
                var container = bodyProperty.GetValue(objectToSerialize, null) as ISerializableTypeContainer;
                if (container != null) {
                    knownTypes = container.GetTypesInUse();
                }
            }
            using (MemoryStream memoryStream = new MemoryStream()) {
                var serializer = new DataContractJsonSerializer(objectType, knownTypes);
                serializer.WriteObject(memoryStream, objectToSerialize);
                // The stream's bytes are UTF-8 JSON, so decoding them as UTF-8 gives back the
                // exact text.
                return Encoding.UTF8.GetString(memoryStream.ToArray());
            }
        }

        public object Deserialize(string textToDeserialize, Type typeToDeserializeTo, Type[] knownTypes = null) => Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(textToDeserialize)), typeToDeserializeTo, knownTypes);

        public T Deserialize<T>(string textToDeserialize) => Deserialize<T>(Encoding.UTF8.GetBytes(textToDeserialize));

        public T Deserialize<T>(byte[] bytes) => Deserialize<T>(new MemoryStream(bytes));

        public T Deserialize<T>(Stream stream) => (T)Deserialize(stream, typeof(T), null);

        /// <summary>
        /// The known types take effect only when a type's serializer is first created. Later calls
        /// for the same type reuse the cached serializer, whatever known types they pass.
        /// </summary>
        private object Deserialize(Stream stream, Type typeToDeserializeTo, Type[] knownTypes) => JsonSerializerFlyWeightFactory.Instance.GetSerializer(typeToDeserializeTo, knownTypes).ReadObject(stream);
    }

    /// <summary>
    /// For performance increase, GatewaySystem recommends using separate instance of DataContractJsonSerializer for serialization and deserialization. In case of multithreaded environment, static instance of DataContractJsonSerializer will be created per object type to reduce construction time of DataContractJsonSerializer. 
    /// </summary>
    public class JsonSerializerFlyWeightFactory {
        /// <summary>
        /// Created on first use under syncLock, with the null check repeated inside the lock so
        /// only one instance is ever assigned.
        /// </summary>
        private static JsonSerializerFlyWeightFactory instance;
        /// <summary>
        /// Keyed by target type only, so one cached serializer serves every known-types list for
        /// that type.
        /// </summary>
        private Dictionary<Type, DataContractJsonSerializer> jsonSerializeMap = new Dictionary<Type, DataContractJsonSerializer>();
        private static object syncLock = new object();

        private JsonSerializerFlyWeightFactory() { }

        public static JsonSerializerFlyWeightFactory Instance {
            get {
                if (instance == null) {
                    lock (syncLock) {
                        if(instance == null) {
                            instance = new JsonSerializerFlyWeightFactory();
                        }
                    }
                }
                return instance;
            }
        }

        public DataContractJsonSerializer GetSerializer(Type typeToDeserializeTo, Type[] knownTypes) {
            DataContractJsonSerializer cached;
            lock (syncLock) {
                jsonSerializeMap.TryGetValue(typeToDeserializeTo, out cached);
            }
            if (cached != null) {
                return cached;
            } else {
                lock (syncLock) {
                    // This second check under the lock means two threads that both miss the cache
                    // create only one serializer, and both return it.
                    if (jsonSerializeMap.ContainsKey(typeToDeserializeTo)) {
                        return jsonSerializeMap[typeToDeserializeTo];
                    } else {
                        DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeToDeserializeTo, knownTypes);
                        jsonSerializeMap[typeToDeserializeTo] = jsonSerializer;
                        return jsonSerializer;
                    }
                }
            }
        }
    }
}
