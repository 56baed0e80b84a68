/*
 * JSON null literal node, exposing its content as an untyped object Value.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonNullValue : IJsonValue
    {
        object Value { get; }
    }
}
