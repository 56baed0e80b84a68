/*
 * Maps a print type to its provider. Only the Adobe Reader provider exists, and it receives the
 * sheet and parameters unchanged.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using System;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Factory class to get print provider for floor plan
    /// </summary>
    public class FloorPlanPrintProviderFactory
    {
        #region Public Methods

        /// <summary>
        /// Gets print provider for floor plan module
        /// </summary>
        /// <param name="graphicalFloorPlan">The <see cref="GraphicalSheet"/> instance whose data has to be exported.</param>
        /// <param name="parameters">The <see cref="FloorPlanExportPrintParameters"/> instance which contains export print parameters of the floor plan.</param>
        /// <param name="type">The <see cref="FloorPlanPrintType" /> instance.</param>
        /// <returns>The <see cref="IFloorPlanPrintProvider" /> instance.</returns>
        /// <exception cref="System.NotImplementedException">Exception if type of <see cref="FloorPlanPrintType"/> unable to resolve</exception>
        public static IFloorPlanPrintProvider GetProvider(GraphicalSheet graphicalFloorPlan, FloorPlanExportPrintParameters parameters, FloorPlanPrintType type)
        {
            // Each call builds a new provider, so no state is shared between print requests.
            switch (type)
            {
                case FloorPlanPrintType.AdobeReader:
                    // Building the provider prepares the PDF export, but nothing is exported until
                    // Print is called.
                    return new FloorPlanAdobeReaderPrintProvider(graphicalFloorPlan, parameters);
                // Any other type, including undefined enum values, throws NotImplementedException
                // naming the type rather than returning null.
                default:
                    throw new NotImplementedException("Print provider not available for " + type.ToString());
            }
        }
        #endregion
    }
}
