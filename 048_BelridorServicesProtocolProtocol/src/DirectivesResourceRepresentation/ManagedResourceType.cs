/*
 * Kinds of managed resource a directive can name; Device, at 0, is the only one.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DirectivesResourceRepresentation
{
    [DataContract]
    public enum ManagedResourceType
    {
        Device
    }
}
