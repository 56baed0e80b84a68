/*
 * Written here (not in the first commit): what the floor-plan palette view models (devices,
 * fixtures, shades, smart lights, riser, area templates, tools) have in common, written from its
 * implementers: the palette each one stands for.
 */
using Belridor.Gulliver.FloorPlan.Palette;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public interface IPaletteViewModel
    {
        PaletteType PaletteType { get; }
    }
}
