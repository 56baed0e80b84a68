/*
 * Maps an export type to a loop layout export provider; only Pdf is supported, and any other type
 * throws NotImplementedException naming that type.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using System;

    public class LoopLayoutReportExportProviderFactory
    {
        public static IFloorPlanExportProvider GetProvider(GraphicalReportExportPrintParameters parameters, FloorPlanExportType type)
        {
            if (type == FloorPlanExportType.PDF)
            {
                return new LoopLayoutReportPDFExportProvider(parameters);
            }

            throw new NotImplementedException("Export provider not available for " + type.ToString());
        }
    }
}
