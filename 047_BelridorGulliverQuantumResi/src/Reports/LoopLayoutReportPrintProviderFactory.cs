/*
 * Maps a print type to a loop layout print provider; only AdobeReader is supported, and
 * any other type throws NotImplementedException naming that type.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using System;

    public class LoopLayoutReportPrintProviderFactory
    {
        public static IFloorPlanPrintProvider GetProvider(GraphicalReportExportPrintParameters parameters, FloorPlanPrintType type)
        {
            if (type == FloorPlanPrintType.AdobeReader)
            {
                return new LoopLayoutReportAdobeReaderPrintProvider(parameters);
            }

            throw new NotImplementedException("Print provider not available for " + type.ToString());
        }
    }
}
