/*
 * Describes the area templates report as a printable and exportable document by supplying what the
 * graphical document base needs. These are a path generator for the saved file, the shared layout
 * data singleton, the layer set to show and a localized content title. The cover-page,
 * report-package and template arguments pass to the base unchanged.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.DomainObjects.Reports;
    using Belridor.Gulliver.FloorPlan.Drawing.Layers;

    /// <summary> AreaTemplates Report Document - [ Inner Most ]</summary>
    public class AreaTemplatesReportDocument : GraphicalReportDocument
    {
        #region Constructor(s)

        /// <summary>Initializes a new instance of the AreaTemplatesReportDocument class.</summary>
        /// <param name="printCoverPage">whether to print cover page</param>
        /// <param name="isPartOfReportPackage">whether the document is a part of report package</param>
        /// <param name="reportTemplates">list of report templates associated with this report document</param>
        public AreaTemplatesReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
        }
        #endregion

        #region GraphicalReportDocument's overriden methods/properties implementation(s)
        /// <summary>
        /// Gets a generator for appropriate path of the saved document
        /// </summary>
        protected override IExportablePathGenerator ExportablePathGenerator
        {
            get
            {
                // A new generator is created on every read, so no generator state carries over
                // from one save to the next.
                return new AreaTemplatesDocumentPathGenerator();
            }
        }

        /// <summary>Gets graphical layout data.</summary> 
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get { return Singleton<GraphicalAreaTemplatesReportData>.Instance; }
        }
        #endregion

        /// <summary>Gets layer controller type.</summary>
        /// <remarks>This is used to control the layers visible on graphical canvas.</remarks>
        protected override LayerControlerType LayerControlerType
        {
            // The document uses the AreaTemplates layer set, while the on-screen report and
            // ceiling plan view models use AreaTemplatesReport.
            get { return LayerControlerType.AreaTemplates; }
        }

        protected override string Content
        {
            get
            {
                // The title is read in the report culture, so the document content matches the
                // language of the rest of the report.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.C28666_AreaTemplates, ReportUtilities.ReportCultureInfo);
            }
        }
    }
}
