/*
 * Export document for the shade drive layout report, built on the shared report data singleton
 * with its own layer controller type and a localized header.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class ShadeDriveLayoutReportDocument : GraphicalReportDocument
    {
        public ShadeDriveLayoutReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates) : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        { }

        protected override void SetIsEmptyOfDocument()
        {
            // Empty when there are no pages or the project has no drawn shades; for example, three
            // pages with no shades still count as empty.
            this.IsEmpty = GraphicalLayoutReportData.GraphicalLayoutPages.Count == 0 || !Project.Fetch().GetAllDrawnShades().Any();
        }

        protected override IExportablePathGenerator ExportablePathGenerator
        {
            get
            {
                return new ShadeDriveLayoutDocumentPathGenerator();
            }
        }

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                return Singleton<ShadeDriveLayoutReportData>.Instance;
            }
        }

        protected override LayerControlerType LayerControlerType
        {
            get
            {
                // Differs from the on-screen ShadeDriveLayoutReport type, so layer lookups for the
                // document use their own controller key.
                return LayerControlerType.ShadeDriveLayoutReportDocument;
            }
        }

        protected override string Content
        {
            get
            {
                // The header is read in the report culture.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeDriveLayoutHeader, ReportUtilities.ReportCultureInfo);
            }
        }
    }
}
