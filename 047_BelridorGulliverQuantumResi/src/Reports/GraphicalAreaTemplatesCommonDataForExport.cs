/*
 * Provides the shared export data for the area templates report. The private constructor leaves
 * creation to the generic base and Singleton. The single override points at the area templates
 * layout data singleton, so view data and export data read the same layout selection.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.DomainObjects.Reports;

    /// <summary>Common object for area templates report</summary>
    public class GraphicalAreaTemplatesCommonDataForExport : GraphicalReportCommonDataForExport<GraphicalAreaTemplatesCommonDataForExport>
    {
        /// <summary>
        /// Initializes a new instance of the GraphicalAreaTemplatesCommonDataForExport class
        /// </summary>
        private GraphicalAreaTemplatesCommonDataForExport()
            : base()
        {
        }

        /// <summary>Gets graphical layout report data.</summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }
    }
}
