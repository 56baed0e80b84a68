namespace Belridor.Gulliver.QuantumResi.Reports
{
    using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
    using System.Linq;
    using System.Windows;
    using CoreInfrastructure;
    using DomainObjects;
    using InfoObjects.ReferenceInfo;
    using Infrastructure.Utilities;
    using Infrastructure.Configuration;
    using Infrastructure.I18N;
    using UIFramework.WpfCore;
    using UIFramework.WpfCore.Utils;

    /// <summary>
    /// Specializes the shared graphical PDF export for the loop layout report. It names the report
    /// type, points the base at the singleton loop layout data objects, and overrides the hooks
    /// that add title blocks and the default-graphics notice page. It shares state with the base
    /// through pdfDocument, reportPageInfo and layerTitleBlockAndLegend. SavePDFFile installs a
    /// device-name visibility provider for the length of the save, and AddDefaultGraphicsNotice
    /// switches the media box and the page type for one page and then restores them.
    /// </summary>
    public class LoopLayoutReportPDFExportProvider : GraphicalReportPDFExportProvider
    {
        public LoopLayoutReportPDFExportProvider(GraphicalReportExportPrintParameters parameters) : base(parameters)
        {
        }

        protected override ReportType ReportType
        {
            get
            {
                return ReportType.LoopLayout;
            }
        }

        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                // These are process-wide singletons, so every export reads and changes the same
                // data objects.
                return CoreInfrastructure.Singleton<LoopLayoutReportDataForExport>.Instance;
            }
        }

        protected override IGraphicalReportCommonData GraphicalReportCommonData
        {
            get
            {
                return CoreInfrastructure.Singleton<LoopLayoutReportCommonDataForExport>.Instance;
            }
        }

        /// <summary>
        /// DeviceNameVisibilityProvider is static. It is only set and cleared here when none is
        /// installed, so a provider that a caller already set stays in place for the save.
        /// </summary>
        protected override void SavePDFFile(string outputPath)
        {
            if (DeviceDrawingStrategy.DeviceNameVisibilityProvider == null)
            {
                DeviceDrawingStrategy.DeviceNameVisibilityProvider = new DeviceNameParameterInLoopLayoutReportData(PreferenceInfoType.LoopLayoutReportShowDeviceName);
                try
                {
                    base.SavePDFFile(outputPath);
                }
                finally
                {
                    DeviceDrawingStrategy.DeviceNameVisibilityProvider = null;
                }
            }
            else
            {
                base.SavePDFFile(outputPath);
            }
        }

        protected override void AddTitleBlockAndLegend()
        {
            // The title block is sized to the current report page.
            this.AddLoopLayoutTitleBlockViewToPDFDocument(reportPageInfo.Width, reportPageInfo.Height);
        }

        //For Bug 8688 : Display loop layout for  default project and there 'no loop information to display' is  not appended in report.
        protected override void AddDefaultGraphicsNotice()
        {
            // The notice page is added only when both the license flag and the report data flag
            // are set.
            if (QuantumLicenseManager.Instance.IsQuantumVueLicenseSelected && GraphicalLayoutReportData.ShowDefaultGraphicsNotice)
            {
                // We need to account for the default graphics notice page, which would have already been generated.
                GraphicalReportCommonData.PagesBefore++;

                // The current media box is saved so it can be restored once the notice page is
                // written.
                Rect rcPageCurrentPage = pdfDocument.GetMediaBox();
                // First throws InvalidOperationException if no OpenNoLayout entry exists in the
                // page info list.
                FloorPlanReportPageInfo floorPlanReportPageinfoDefaultProject = GraphicalLayoutReportData.FloorPlanReportPageInfoItemList.First(x => x.FloorPlanReportPageType == FloorPlanReportPageType.OpenNoLayout).FloorPlanReportPageInfo;

                // Pixels divided by pixels per inch and multiplied by 72 gives PDF points: 1100 px
                // at 100 ppi is 11 in, or 792 points.
                pdfDocument.SetMediaBox(new Rect((0), (0), (floorPlanReportPageinfoDefaultProject.Width / floorPlanReportPageinfoDefaultProject.PixelsPerInch) * 72, (floorPlanReportPageinfoDefaultProject.Height / floorPlanReportPageinfoDefaultProject.PixelsPerInch) * 72));

                // The page type is switched only while the notice page and its title block are
                // made, then restored; SelectedPage is replaced and not restored.
                FloorPlanReportPageType oldReportPageType = GraphicalLayoutReportData.SelectedFloorPlanReportPageType;
                GraphicalLayoutReportData.SelectedFloorPlanReportPageType = FloorPlanReportPageType.OpenNoLayout;
                this.GraphicalReportCommonData.SelectedPage = new DefaultGraphicsNotice();

                //Add Default Graphics Notice page
                this.AddBlankPage();
                //Add Report Titleblock on top of the default graphics notice
                this.AddLoopLayoutTitleBlockViewToPDFDocument(floorPlanReportPageinfoDefaultProject.Width, floorPlanReportPageinfoDefaultProject.Height);

                // The media box is restored before the page type, so later pages use the normal
                // report size again.
                pdfDocument.SetMediaBox(rcPageCurrentPage);
                GraphicalLayoutReportData.SelectedFloorPlanReportPageType = oldReportPageType;
            }
        }

        /// <summary>
        /// Resolves the title block composer through the service locator and loads it. The view is
        /// sized, rendered in memory and added to the title block layer of the current page.
        /// Destroy runs even when the view is not a FrameworkElement, so each call releases its own
        /// composer.
        /// </summary>
        private void AddLoopLayoutTitleBlockViewToPDFDocument(double width, double height)
        {
            LoopLayoutTitleBlockViewComposerForExport TitleBlockForExport = Singleton<ServiceLocator>.Instance.GetViewComposer<LoopLayoutTitleBlockViewComposerForExport>();

            TitleBlockForExport.Load();

            FrameworkElement TitleBlockView = TitleBlockForExport.View as FrameworkElement;
            if (TitleBlockView != null)
            {
                TitleBlockView.Width = width;
                TitleBlockView.Height = height;
                UtilityFunctions.RenderInMemory(TitleBlockView);
                pdfDocument.AddContentToPDFLayer(pdfDocument.GetCurrentPage(), layerTitleBlockAndLegend, TitleBlockView);
            }

            TitleBlockForExport.Destroy();
        }
    }
}
