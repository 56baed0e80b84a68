/*
 * Maps an export type to a new PDF or DXF provider built from the same sheet and print parameters;
 * any other type throws NotImplementedException naming the type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan.Export;
using System;

namespace Belridor.Gulliver.FloorPlan
{
    public class FloorPlanExportProviderFactory
    {
        /// <summary>
        /// Creates a fresh provider on each call; nothing is cached.
        /// </summary>
        public static IFloorPlanExportProvider GetProvider(GraphicalSheet graphicalFloorPlan, FloorPlanExportPrintParameters parameters, FloorPlanExportType type)
        {
            switch (type)
            {
                case FloorPlanExportType.PDF:
                    return new FloorPlanPDFExportProvider(graphicalFloorPlan, parameters);
                case FloorPlanExportType.DXF:
                    return new FloorPlanDXFExportProvider(graphicalFloorPlan, parameters);
                default:
                    throw new NotImplementedException("Export provider not available for " + type);
            }
        }
    }
}
