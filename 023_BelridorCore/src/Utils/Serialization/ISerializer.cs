/*
 * Contracts for text serializers and for objects that list extra types a serializer must know
 * about.
 */
using System;
using System.Xml.Serialization;

namespace Belridor.Core.Utils.Serialization
{
    public interface ISerializableTypeContainer
    {
        /// <summary>
        /// XmlSerializer reads this from a message Body property.
        /// </summary>
        Type[] GetTypesInUse();
    }

    public interface ISerializer
    {
        string Serialize(object objectToSerialize);
        T Deserialize<T>(string textToDeserialize);
        object Deserialize(string textToDeserialize, Type typeToDeserializeTo, Type[] knownTypes = null);
    }
}
