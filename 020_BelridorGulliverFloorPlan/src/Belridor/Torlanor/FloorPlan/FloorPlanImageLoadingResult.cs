/*
 * Bundles a load outcome in a mutable struct, so copies share the same picture, canvas and record
 * objects.
 */
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
 
namespace Belridor.Gulliver.FloorPlan
{
    [BelridorLogging]
    public struct FloorPlanImageLoadingResult
    {
        public uint GraphicalFloorPlanID;
        /// <summary>
        /// A default instance reads as not missing, with null image, canvas and record.
        /// </summary>
        public bool IsFloorPlanImageMissing;
        public ImageSource ImageSource;
        public IShape FloorPlanCanvas;
        public FloorPlanImage FloorPlanImage;
    }
}
