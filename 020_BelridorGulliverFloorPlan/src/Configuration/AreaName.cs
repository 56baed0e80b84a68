/*
 * Pairs the border and colour settings used to draw an area's name.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class AreaName
    {
        public BorderConfigration Border { get; set; }

        public ColorConfigration ColorName { get; set; }
    }
}
