/*
 * Backlight colour choice for a device; White is 0 and so the default.
 */
namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    public enum BacklightColor
    {
        White, Red, Green,
        // named by 018 (BacklightColorToBrushConverter), written here; number not in the first commit
        Off = 3
    }
}
