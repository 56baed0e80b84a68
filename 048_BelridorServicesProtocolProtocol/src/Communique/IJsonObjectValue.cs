/*
 * JSON object node exposing its members twice: keyed by string nodes in Value, and by plain
 * strings in Lookup.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public interface IJsonObjectValue : IJsonValue
    {
        Dictionary<IJsonStringValue, IJsonValue> Value { get; }
        Dictionary<String, IJsonValue> Lookup { get; }
    }
}
