/*
 * Written here from its one caller, PresetAssignment.Save.cs's GetHvacOperatingFanModeData (a missing
 * operating fan mode); inferred: "no fan mode" is the protocol's "do not affect fan mode" byte, 255 (048's
 * HvacFanMode.Unaffected).
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum HVACFanValue
    {
        None = 0xFF
    }
}
