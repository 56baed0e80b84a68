/*
 * Each value is twice the minutes its name gives: TwoMinutes, written 0b1 << 2, is 4, and Hour is
 * 120.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [DataContract]
    public enum DaliEmergencyProlongTime
    {
        None = 0,
        TwoMinutes = 0b1 << 2,
        FiveMinutes = 10,
        FifteenMinutes = 30,
        Halfhour = 60,
        Hour = 120,
        TwoHours = 240,
    }
}
