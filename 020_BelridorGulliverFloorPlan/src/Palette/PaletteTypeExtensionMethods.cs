/*
 * Gives each palette type a fixed priority number, from 1 for Navigation to 9 for Layers, with 0
 * for any unlisted type. GetPriorityForViveOnly renumbers Fixture, Device, Shade and AreaTemplate
 * to 2 through 5 and defers every other type to GetPriority. There, SmartLights keeps 4, the same
 * value as Shade, and Riser, Tools and Layers keep 7, 8 and 9.
 */
namespace Belridor.Gulliver.FloorPlan.Palette;

public static class PaletteTypeExtensionMethods
{
    public static uint GetPriority(this PaletteType type)
    {
        uint priority = 0;
        switch (type)
        {
            case PaletteType.Navigation:
                priority = 1;
                break;
            case PaletteType.Fixture:
                priority = 2;
                break;
            case PaletteType.Device:
                priority = 3;
                break;
            case PaletteType.SmartLights:
                priority = 4;
                break;
            case PaletteType.Shade:
                priority = 5;
                break;
            case PaletteType.AreaTemplate:
                priority = 6;
                break;
            case PaletteType.Riser:
                priority = 7;
                break;
            case PaletteType.Tools:
                priority = 8;
                break;
            case PaletteType.Layers:
                priority = 9;
                break;
            default:
                break;
        }
        return priority;
    }
    /// <summary>
    /// Because of the fall-through to GetPriority, any change to the base numbers also changes this
    /// ordering for unlisted types.
    /// </summary>
    public static uint GetPriorityForViveOnly(this PaletteType type)
    {
        uint priority = 0;
        switch (type)
        {
            case PaletteType.Fixture:
                priority = 2;
                break;
            case PaletteType.Device:
                priority = 3;
                break;
            case PaletteType.Shade:
                priority = 4;
                break;
            case PaletteType.AreaTemplate:
                priority = 5;
                break;
            default:
                priority = GetPriority(type);
                break;
        }
        return priority;
    }
}
