/*
 * Maps a print type to the shade drive layout printer. Only one print type is supported, which
 * returns a new reader print provider for the parameters; any other type throws
 * NotImplementedException with the type in its message.
 */
using FloorPlanDomain = Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportPrintProviderFactory
    {
        /// <summary>
        /// Gets the print provider.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="type">The type.</param>
        /// <returns>Returns the FloorPlan specific print provider</returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public static FloorPlanDomain::IFloorPlanPrintProvider GetProvider(GraphicalReportExportPrintParameters parameters, FloorPlanDomain::FloorPlanPrintType type)
        {
            // Each call creates a new print provider, and through its constructor, a new PDF
            // export provider.
            if (type == FloorPlanDomain::FloorPlanPrintType.AdobeReader)
            {
                return new ShadeDriveLayoutReportAdobeReaderPrintProvider(parameters);
            }
            else
            {
                throw new System.NotImplementedException($"Print provider not available for {type.ToString()}");
            }
        }
    }
}
