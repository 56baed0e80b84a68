/*
 * JSON string node whose text is exposed as Value.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonStringValue : IJsonValue
    {
        string Value { get; }
    }
}
