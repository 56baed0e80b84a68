/*
 * Fan mode values for HVAC commands and status, with the two sentinel values placed at the top of
 * the byte range.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
    public enum HvacFanMode
    {
        /// <summary>
        /// default(HvacFanMode) is Auto, not Unknown, because Auto is the zero value, so Unknown
        /// (254) or Unaffected (255) must be set explicitly.
        /// </summary>
        Unaffected = 255,       // Do not affect fan mode
        Unknown = 254,          // Fan mode not known
        Auto = 0,               // Automatic fan mode
        On = 1,                 // Fan on
        Cycler = 2,             // Fan cycler, as if time clock or motion occupancy sensor had run HVAC action
        NoFan = 3,              // No fan application
        High = 4,               // High speed
        Medium = 5,             // Medium speed
        Low = 6,                // Low speed
        Top = 7                 // Top speed
    }
}
