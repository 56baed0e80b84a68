/*
 * JSON array node whose elements are themselves JSON value nodes, kept in list order.
 */
#nullable disable
using System.Collections.Generic;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonArrayValue : IJsonValue
    {
        List<IJsonValue> Value { get; }
    }
}
