/*
 * Written for the build: LEDs read this type from the catalogue (LedInfo.BacklightComponentTypeId) and
 * backlight components write it to the project database as a byte, but the first commit declares it
 * nowhere. Only the members that the callers name are listed, Unknown first; the catalogue's numbers
 * are not in the first commit.
 */
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>The backlight part of a Palladiom or Sivoia thermostat that an LED drives.</summary>
    public enum BacklightComponentType : byte
    {
        Unknown = 0,
        Off = 1,
        KeypadBacklight = 2,
        IndicatorBacklight = 3,
        Display = 4,
        DisplayBacklight = 5,
        DisplayComponent = 6,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        ThermostatLCDBacklight = 7,
        ThermostatNightLight = 8
    }
}
