/*
 * JSON number node; every number, integers included, surfaces as a double.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonNumberValue : IJsonValue
    {
        double Value { get; }
    }
}
