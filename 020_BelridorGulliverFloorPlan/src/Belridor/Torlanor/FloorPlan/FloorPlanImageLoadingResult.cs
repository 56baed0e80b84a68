/*
 * Bundles a load outcome in a mutable struct, so copies share the same picture, canvas and record
 * objects.
 */
using System.Windows.Media;
using Belridor.Torlanor.CoreInfrastructure.Logging;
using Belridor.Torlanor.DomainObjects;
using Belridor.Torlanor.FloorPlan.Drawing.Shapes;
 
namespace Belridor.Torlanor.FloorPlan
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
