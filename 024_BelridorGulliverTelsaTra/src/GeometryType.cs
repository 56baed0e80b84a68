/*
 * Has a single member, so every value, including the default, is Polygon (0).
 */
namespace Belridor.Gulliver.TelsaTra
{
    public enum GeometryType
    {
        Polygon
    }
}
