/*
 * Combinable bit flags for a DALI emergency ballast's condition.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    [Flags]
    [DataContract]
    public enum BallastStatus
    {
        Unknown = 0,
        Connected = 0b1 << 0,
        HardwareFailure = 0b1 << 1,
        LampFailure = 0b1 << 2,
        NotAddressed = 0b1 << 3,
        MIA = 0b1 << 4, // Missing In Action
        FirmwareUpgrade = 0b1 << 5,
        Updating = 0b1 << 6,
        /// <summary>
        /// Connected | LampFailure is 1 | 4 = 5, so HasFlag(Connected) is also true for
        /// Disconnected.
        /// </summary>
        Disconnected = Connected | LampFailure,
    }
}
