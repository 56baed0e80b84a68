/*
 * Maps an export type to an area templates export provider. Only PDF is supported and yields a new
 * PDF provider built from the given parameters. Any other type throws NotImplementedException
 * naming that type, so callers must ask for PDF.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System;
    using Belridor.Gulliver.DomainObjects.FloorPlan;

    /// <summary>
    /// Factory to gwt graphical report export provider.
    /// </summary>
    public class AreaTemplatesReportExportProviderFactory
    {
        /// <summary>
        /// Gets Floor Plan export provider based on the print parameters given
        /// </summary>
        /// <param name="parameters">Print parameters u</param>
        /// <param name="type">Floor Plan export type</param>
        /// <returns><see cref="IFloorPlanExportProvider"/>Floor plan export provider</returns>
        public static IFloorPlanExportProvider GetProvider(GraphicalReportExportPrintParameters parameters, FloorPlanExportType type)
        {
            if (type == FloorPlanExportType.PDF)
            {
                return new AreaTemplatesReportPDFExportProvider(parameters);
            }

            throw new NotImplementedException("Export provider not available for " + type.ToString());
        }
    }
}
