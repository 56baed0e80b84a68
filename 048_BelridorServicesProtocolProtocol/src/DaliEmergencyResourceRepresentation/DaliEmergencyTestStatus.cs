/*
 * Pass or fail of a test; Success is 0, so an unset field reads as Success.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [DataContract]
    public enum DaliEmergencyTestStatus
    {
        Success,
        Failed
    }
}
