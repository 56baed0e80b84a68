/*
 * JSON node that exposes a JsonText string alongside its value type.
 */
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonParsedValue : IJsonValue
    {
        String JsonText { get; }
    }
}
