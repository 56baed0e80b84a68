/*
 * Returns the area-templates print provider for the requested print type; only AdobeReader is
 * supported, and any other type throws NotImplementedException naming that type.
 */
using Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class AreaTemplatesReportPrintProviderFactory
    {
        public static IFloorPlanPrintProvider GetProvider(GraphicalReportExportPrintParameters parameters, FloorPlanPrintType type)
        {
            if (type == FloorPlanPrintType.AdobeReader)
            {
                return new AreaTemplatesReportAdobeReaderPrintProvider(parameters);
            }
            throw new System.NotImplementedException("Print provider not available for " + type.ToString());
        }
    }
}
