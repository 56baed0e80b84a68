/*
 * Operating mode values for HVAC commands and status, with two sentinel values above the ordinary
 * modes.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation
{
    public enum HvacOperatingMode
    {
        /// <summary>
        /// These are declared first but are numerically highest, at 255 and 254, so
        /// default(HvacOperatingMode) is Off (0), not Unknown.
        /// </summary>
        Unaffected = 255,   // Do not affect operating mode
        Unknown = 254,      // Operating mode not known
        Off = 0,            // Operating mode is Off
        Heat = 1,           // Operating mode is Heat
        Cool = 2,           // Operating mode is Cool
        Auto = 3,           // Operating mode is Auto
        EmergencyHeat = 4,  // Operating mode is Emergency Heat (not compatible with Auto Heat/Cool)
        /// <summary>
        /// Invalid (5) is a separate value from Unknown (254), so a check for one does not catch
        /// the other.
        /// </summary>
        Invalid = 5,        // Operating mode is invalid
        Fan = 6,            // Operating mode is Fan
        Dry = 7             // Operating mode is Dry
    }
}
