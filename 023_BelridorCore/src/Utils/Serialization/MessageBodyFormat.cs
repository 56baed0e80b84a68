/*
 * Names the message body formats that GetSerializer maps to serializers.
 */
namespace Belridor.Core.Utils.Serialization
{
    public enum MessageBodyFormat
    {
        Unknown,
        Xml,
        Json,
        // members named by 007, written here; numbers not in the first commit
    }
}
