/*
 * Maps an export type to the shade drive layout exporter. Pdf yields a
 * ShadeDriveLayoutReportPDFExportProvider built from the given parameters, and every other type
 * throws NotImplementedException with the type in its message.
 */
using FloorPlanDomain = Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportExportProviderFactory
    {
        /// <summary>
        /// Gets the export provider.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="type">The type.</param>
        /// <returns>Returns the FloorPlan specific export provider</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public static FloorPlanDomain.IFloorPlanExportProvider GetProvider(GraphicalReportExportPrintParameters parameters, FloorPlanDomain.FloorPlanExportType type)
        {
            // A new provider is created on each call; nothing is cached.
            if (type == FloorPlanDomain.FloorPlanExportType.PDF)
            {
                return new ShadeDriveLayoutReportPDFExportProvider(parameters);
            }
            else
            {
                throw new System.NotImplementedException($"Export provider not available for {type.ToString()}");
            }
        }
    }
}
