/*
 * Groups the name styling and snapping settings for areas with the spacing kept between them.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public class AreaConfiguration
    {
        public AreaName areaName { get; set; }

        public AreaSnapping areaSnapping { get; set; }

        private double distanceBetweenAreas;

        /// <summary>
        /// Gets or Sets the distance between areas.
        /// </summary>
        public double DistanceBetweenAreas
        {
            get
            {
                return distanceBetweenAreas;
            }
            set
            {
                // Zero is replaced by 1, so reading back after setting 0 gives 1; negative and
                // other values are kept as given.
                distanceBetweenAreas = value;

                if (distanceBetweenAreas == 0)
                {
                    distanceBetweenAreas = 1;
                }
            }
        }
    }
}
