/*
 * Supplies the export provider used when producing shade drive layout documents. It builds export
 * parameters from a copy of the QuantumResi layer list, a fixed 0.8 value, the page counts before
 * and after, and the QuantumResi layer type, then asks the export provider factory for a PDF
 * provider.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;

using System.Collections.Generic;
using FloorPlanDomain = Belridor.Gulliver.DomainObjects.FloorPlan;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutDocumentPathGenerator : GraphicalDocumentPathGenerator
    {
        protected override FloorPlanDomain::IFloorPlanExportProvider GetExportProvider(int pagesBefore, int pagesAfter)
        {
            return ShadeDriveLayoutReportExportProviderFactory.GetProvider(
           new GraphicalReportExportPrintParameters(new List<FloorPlanDomain::LayerInfo>(Singleton<LayerInfoManager>.Instance.GetLayerInfos(LayerControlerType.QuantumResi)),
               0.8,
               pagesBefore,
               pagesAfter,
               LayerControlerType.QuantumResi), FloorPlanDomain.FloorPlanExportType.PDF);
        }
    }
}
