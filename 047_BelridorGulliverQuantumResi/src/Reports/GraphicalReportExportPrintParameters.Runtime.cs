/*
 * Carries the export settings a graphical report needs on top of the base floor-plan parameters:
 * the layer order, icon opacity, the page counts around the report, and the layer controller type.
 * The controller type also decides whether the export is marked as part of a report package.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class GraphicalReportExportPrintParameters : FloorPlanExportPrintParameters
    {
        public int PagesBefore { get; private set; }
        public int PagesAfter { get; private set; }
        public LayerControlerType LayerControlerType { get; private set; }

        public bool IsPartOfReportPackage { get; private set; }

        public GraphicalReportExportPrintParameters(List<LayerInfo> layerInfosInOrder, double iconOpacity, int pagesBefore, int pagesAfter, LayerControlerType layerControlerType)
            : base(layerInfosInOrder, iconOpacity)
        {
            PagesBefore = pagesBefore;
            PagesAfter = pagesAfter;
            LayerControlerType = layerControlerType;

            // Only the ShadeDriveView and VideoDriveView controllers mark the export as part of a
            // report package. Every other controller leaves it false.
            switch (layerControlerType)
            {
                case LayerControlerType.ShadeDriveView:
                case LayerControlerType.VideoDriveView:
                    IsPartOfReportPackage = true;
                    break;

                default:
                    IsPartOfReportPackage = false;
                    break;

            }

        }
    }
}
