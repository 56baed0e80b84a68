/*
 * Gives the base path generator a loop layout PDF export provider, built from the report layer
 * infos and the page counts before and after.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using System.Collections.Generic;

    public class LoopLayoutDocumentPathGenerator : GraphicalDocumentPathGenerator
    {
        protected override IFloorPlanExportProvider GetExportProvider(int pagesBefore, int pagesAfter)
        {
            // The layer infos are copied into a new list, so the provider gets its own list and
            // not the sequence that GetLayerInfos returns.
            return 
                LoopLayoutReportExportProviderFactory.GetProvider(
                new GraphicalReportExportPrintParameters(
                    new List<LayerInfo>(Belridor.Gulliver.CoreInfrastructure.Singleton<LayerInfoManager>.Instance.GetLayerInfos(LayerControlerType.Report)),
                    0.8,
                    pagesBefore,
                    pagesAfter,
                    LayerControlerType.Report),
                Belridor.Gulliver.DomainObjects.FloorPlan.FloorPlanExportType.PDF);
        }
    }
}
