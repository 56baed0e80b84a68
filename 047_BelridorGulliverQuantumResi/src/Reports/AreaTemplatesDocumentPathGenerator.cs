/*
 * Supplies the PDF export provider for a page range of the area templates report. The
 * AreaTemplates layers from the layer manager are copied into a new list and packed into print
 * parameters, together with a fixed 0.8 value, the range bounds and the AreaTemplates layer type.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using System.Collections.Generic;
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects.FloorPlan;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;

    /// <summary>
    /// GraphicalAreaTemplates document path generator
    /// </summary>
    public class AreaTemplatesDocumentPathGenerator : GraphicalDocumentPathGenerator
    {
        /// <summary>
        /// Gets Floor Plan export provider based on the print parameters given
        /// </summary>
        /// <param name="pagesBefore">Page range start number</param>
        /// <param name="pagesAfter">Page range end number</param>
        /// <returns><see cref="IFloorPlanExportProvider"/>Floor plan export provider</returns>
        protected override IFloorPlanExportProvider GetExportProvider(int pagesBefore, int pagesAfter)
        {
            // PDF must be requested, because the factory throws for every other type.
            return AreaTemplatesReportExportProviderFactory.GetProvider(new GraphicalReportExportPrintParameters(new List<LayerInfo>(Singleton<Belridor.Gulliver.FloorPlan.Drawing.Layers.LayerInfoManager>.Instance.GetLayerInfos(LayerControlerType.AreaTemplates)), 0.8, pagesBefore, pagesAfter, LayerControlerType.AreaTemplates), FloorPlanExportType.PDF);
        }
    }
}
