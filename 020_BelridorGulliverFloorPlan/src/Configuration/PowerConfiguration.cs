/*
 * Two shape styles for power items, one for power drawn on the plan and one for a power supply
 * placed on the canvas, each with colour, size, border and font.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class PowerConfiguration
    {
        public PowerShapeConfiguration PowerDrawnShapeConfiguration { get; set; }
        public PowerShapeConfiguration CanvasPowerSupplyShapeConfiguration { get; set; }
    }

    public class PowerShapeConfiguration
    {
        public ColorConfigration ColorName { get; set; }
        public ShapeDimensionConfigration ShapeDimension { get; set; }
        public BorderConfigration Border { get; set; }
        public FontConfiguration Font { get; set; }
    }
}
