/*
 * Builds the flow document used to print and export the loop layout report. The base
 * GraphicalReportDocument gets its parts from the overrides here: a path generator, the export
 * data singleton, the ExportedLayout layer controller and a localized content label. It can also
 * put a default graphics notice page in front of the report. To do that it briefly switches the
 * export data to letter portrait and marks the notice as the selected page, so the export title
 * block composer picks the letter-size title block. It then renders that block, appends it and
 * restores the page type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;
using System.Windows.Documents;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Class for the report document for the Loop Layout
    /// </summary>
    public class LoopLayoutReportDocument : GraphicalReportDocument
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoopLayoutReportDocument"/> class.
        /// </summary>
        public LoopLayoutReportDocument(bool printCoverPage, bool isPartOfReportPackage,
                                              params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        { }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the exportable path generator.
        /// </summary>
        /// <value>
        /// The exportable path generator.
        /// </value>
        protected override IExportablePathGenerator ExportablePathGenerator => new LoopLayoutDocumentPathGenerator();

        /// <summary>
        /// Gets the graphical layout report data.
        /// </summary>
        /// <value>
        /// The graphical layout report data.
        /// </value>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData => Singleton<LoopLayoutReportDataForExport>.Instance;

        /// <summary>
        /// Gets the type of the layer controler.
        /// </summary>
        /// <value>
        /// The type of the layer controler.
        /// </value>
        protected override Belridor.Gulliver.FloorPlan.Drawing.Layers.LayerControlerType LayerControlerType => Belridor.Gulliver.FloorPlan.Drawing.Layers.LayerControlerType.ExportedLayout;

        /// <summary>
        /// Gets the content.
        /// </summary>
        /// <value>
        /// The content.
        /// </value>
        protected override string Content => BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ReportLabelLoopLayout, ReportUtilities.ReportCultureInfo);

        #endregion Properties

        #region Overridden methods

        /// <summary>
        /// Adds the default graphics notice.
        /// </summary>
        protected override void AddDefaultGraphicsNotice()
        {
            // The notice is added only when both checks pass; otherwise the document is left
            // unchanged.
            if (QuantumLicenseManager.Instance.IsQuantumVueLicenseSelected && GraphicalLayoutReportData.ShowDefaultGraphicsNotice)
            {
                // Saves the page type so it can be put back once the notice block has been built.
                FloorPlanReportPageType floorPlanReportPageType = GraphicalLayoutReportData.SelectedFloorPlanReportPageType;
                // Letter portrait is forced so the notice uses letter-size page data, whatever
                // page size the report itself uses.
                GraphicalLayoutReportData.SelectedFloorPlanReportPageType = FloorPlanReportPageType.Letter;
                // LoopLayoutTitleBlockViewComposerForExport reads this marker when it is
                // constructed and then picks the letter-size title block, so it must be set before
                // any such composer is created.
                Singleton<LoopLayoutReportCommonDataForExport>.Instance.SelectedPage = new DefaultGraphicsNotice();
                LetterSizeTitleBlockContentViewComposerForExport viewComposer = Singleton<ServiceLocator>.Instance.GetViewComposer<LetterSizeTitleBlockContentViewComposerForExport>();
                viewComposer.Load();

                // Width and height are fixed before rendering, so the element has set dimensions
                // while it is rendered off screen.
                FrameworkElement title = viewComposer.View as FrameworkElement;
                title.Width = 960;
                title.Height = 719;

                //Render title with hidden background for default graphics notice page.
                UtilityFunctions.RenderInMemory(title);

                // Adding Title Block to document.
                BlockUIContainer titleBlockIC = new BlockUIContainer(title);
                // The title block goes in as a UI container block, so the notice is the first
                // content in the flow document.
                ReportDocument.FlowDocument.Blocks.Add(titleBlockIC);

                //Restore the previously selected page type.
                GraphicalLayoutReportData.SelectedFloorPlanReportPageType = floorPlanReportPageType;
                // The page type is restored before the break, and the break makes the report
                // itself start on a new page after the notice.
                ReportDocument.InsertPageBreak();
            }

        }

        #endregion Overridden methods
    }
}
