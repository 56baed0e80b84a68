/*
 * Lifecycle state of an alert, active or cleared, with zero meaning Unknown.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
    [DataContract]
    public enum AlertStatus
    {
        Unknown,
        Active,
        Cleared,
        Disabled        // special case for Export/Import
    }
}
