/*
 * Fixed bundle handed to export providers: an ordered list of layers and the opacity used for
 * icons. The list is kept as the same reference the caller passed, so later changes to it show
 * here.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class FloorPlanExportPrintParameters
    {
        /// <summary>
        /// Ordered List of LayerInfo_s
        /// </summary>
        public List<LayerInfo> LayerInfosInOrder { get; private set; }

        /// <summary>
        /// Opacity of the floorplan icons 
        /// </summary>
        public double IconOpacity { get; private set; }

        public FloorPlanExportPrintParameters(List<LayerInfo> layerInfosInOrder, double iconOpacity)
        {
            LayerInfosInOrder = layerInfosInOrder;
            IconOpacity = iconOpacity;
        }
    }
}
