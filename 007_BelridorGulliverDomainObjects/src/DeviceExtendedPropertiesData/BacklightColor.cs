/*
 * Backlight colour choice for a device; White is 0 and so the default.
 */
namespace Belridor.Gulliver.DomainObjects.DeviceExtendedPropertiesData
{
    public enum BacklightColor
    {
        White, Red, Green
    }
}
