/*
 * Identifies palettes; explicit values keep each member's number fixed if members are reordered.
 */
namespace Belridor.Gulliver.FloorPlan.Palette
{
    public enum PaletteType
    {
        Navigation = 0,
        Device = 1,
        Fixture = 2,
        Layers = 3,
        Tools = 4,
        AreaTemplate = 5,
        Shade = 6,
        Riser = 7,
        SmartLights = 8,
    }
}
