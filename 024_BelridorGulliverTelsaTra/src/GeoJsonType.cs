/*
 * Has a single member, so every value, including the default, is Feature (0).
 */
namespace Belridor.Gulliver.TelsaTra
{
    public enum GeoJsonType
    {
        Feature
    }
}
