/*
 * How often a DALI emergency test repeats; Manual is 0, so an unset field reads as Manual.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [DataContract]
    public enum DaliEmergencyTestRecurrence
    {
        Manual,
        Weekly,
        BiWeekly,
        Monthly,
        Quarterly,
        SemiAnnually,
        Annually
    }
}
