/*
 * Exports every floor plan sheet in the project into one folder. For each sheet it asks the
 * factory for a provider of the requested export type, passing no layer list and a scale of 1.0,
 * and calls Export with the target folder.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.OneLineDrawLibrary;

namespace Belridor.Gulliver.FloorPlan.Export
{
	public class ProjectFloorPlansExportProvider
	{
        public ProjectFloorPlansExportProvider()
        {
        }

        /// <summary>
        /// Sheets are exported one after another, and an exception from any export stops the
        /// remaining sheets.
        /// </summary>
        public bool ExportAllFloorPlans(FloorPlanExportType exportType, string targetFolderPath)
        {
            bool isSuccess = false;
            foreach (GraphicalSheet graphicalSheet in Project.Fetch().GetFloorPlanGraphicalItems())
            {
                FloorPlanExportProviderFactory.GetProvider(graphicalSheet, new FloorPlanExportPrintParameters((List<LayerInfo>)null, 1.0), exportType).Export(targetFolderPath);
            }

            isSuccess = true;
            return isSuccess;
        }
    }
}
