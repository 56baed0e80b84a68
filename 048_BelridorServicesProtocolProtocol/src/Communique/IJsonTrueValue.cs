/*
 * JSON true literal node, exposing its boolean through Value.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonTrueValue : IJsonValue
    {
        bool Value { get; }
    }
}
