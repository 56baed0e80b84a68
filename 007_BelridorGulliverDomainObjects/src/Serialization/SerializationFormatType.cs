/*
 * JSON is member zero, so a value left unset selects JSON.
 */
namespace Belridor.Gulliver.DomainObjects.Serialization
{
    /// <summary>
    /// the serializer will switch the format based on this.
    /// </summary>
    public enum SerializationFormatType
    {
        JSON,
        CSV
    }
}
