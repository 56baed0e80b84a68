/*
 * How a deferral is handled: ClientManaged or TransferSession; ClientManaged is 0.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DirectivesResourceRepresentation
{
    [DataContract]
    public enum DeferralType
    {
        ClientManaged,
        TransferSession
    }
}
