/*
 * Style for drawing an RF tracker: its border, colour and shape size.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class TrackerConfiguration
    {
        public BorderConfigration Border { get; set; }
        public ColorConfigration ColorName { get; set; }
        public ShapeDimensionConfigration ShapeDimension { get; set; }
    }

}
