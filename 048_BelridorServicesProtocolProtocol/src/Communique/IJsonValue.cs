/*
 * Common base for JSON nodes: each reports its kind through ValueType. The kind enum has one
 * member per JSON value kind, plus Unknown at 0.
 */
#nullable disable
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    public enum JsonValueType { Unknown, Array, False, Null, Number, Object, String, True };

    /// <summary>
    /// JSON architectural member for data communication validation.
    /// </summary>
    public interface IJsonValue
    {
        JsonValueType ValueType { get; }
    }
}
