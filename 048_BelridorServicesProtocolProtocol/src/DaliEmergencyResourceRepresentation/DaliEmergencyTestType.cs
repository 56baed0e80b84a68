/*
 * Kind of DALI emergency test, function or duration; zero is Unknown.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [DataContract]
    public enum DaliEmergencyTestType
    {
        Unknown,
        Function,
        Duration
    }
}
