/*
 * Names a DALI emergency test as function or duration. It shares numbers with
 * DaliEmergencyTestType (Unknown 0, function 1, duration 2), so a cast between them keeps the
 * kind.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [DataContract]   // This is a weird mix.  Some strings (json) and some ints (binary).  Just look at them as adjectives describing a test
    public enum TestType
    {
        Unknown,
        DaliEmergencyFunctionTest,
        DaliEmergencyDurationTest
    }
}
