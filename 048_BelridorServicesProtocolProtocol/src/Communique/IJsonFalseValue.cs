/*
 * JSON false literal node, exposing its boolean through Value.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonFalseValue : IJsonValue
    {
        bool Value { get; }
    }
}
