/*
 * Written for the build: 007's DisplayComponent keeps what a display shows in this enum (stored as
 * a byte, or parsed from a preference's name), and 033 and 047 list it; 047 names it in this
 * namespace, but the first commit declares it nowhere. The members are those the callers name;
 * the numbers are not in the first commit.
 */
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums
{
    public enum DisplayComponentDisplayType : byte
    {
        DeviceDefault = 0,
        IndoorTemperature = 1,
        TemperatureAmbient = 2
    }
}
