/*
 * Produces the riser diagram as a fixed report. It resolves the page type, builds a single
 * IRiserViewData for the whole project through RiserViewDataGenerator, and passes it to a
 * RiserDocumentWriter for the viewer or to the base writers for PDF. DXF export builds the same
 * data, renders it again as a DXF drawing, then writes and opens the file. Every build first
 * clears the RiserDataDxfPageModelsCache singleton and forces a collection, then has each view
 * data fetch its DXF page model. During DXF export, progress flows through
 * ReportGenerationProgressChanged into the busy indicator text, and that subscription lasts only
 * for the export.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    #region RiserReportFixedDocument
    [BelridorLogging]
    public class RiserReportFixedDocument : FixedReportDocumentBase
    {
        #region Public Constructors

        public RiserReportFixedDocument(bool printCoverPage, bool isPartOfReportPackage,
            params ReportTemplateModelView[] reportTemplates)
            : base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // Set after the base constructor runs, so the flag ends false whatever the base set
            // from printCoverPage.
            InsertCoverPage = false;
        }

        #endregion
        #region Events
        /// <summary>
        /// Raised only through RaiseReportProgressChange; ExportDxf is the only place in this class
        /// that subscribes.
        /// </summary>
        public event ReportGenerationProgressEventHandler ReportGenerationProgressChanged;

        #endregion

        private static ILogger<RiserReportFixedDocument> Log
        {
            get
            {
                return BelridorLogging<RiserReportFixedDocument>.Log;
            }
        }

        public override ExportTo ExportFormats
        {
            get
            {
                // Adds DXF to whatever formats the base offers, which lets Export route the user
                // to a DXF file.
                return base.ExportFormats | ExportTo.Dxf;
            }
        }

        #region CapabilityReportDocument Methods

        private IList GetRiserPageList()
        {
            return GetRiserPageList(0, 0);
        }

        private void InitialisePageType()
        {
            // Reads the user preference, which may still be AutoDetect on the first run.
            FloorPlanReportPageType floorPlanReportPageType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                PreferenceInfoType.FloorPlanReportPageType, PreferenceTypes.User);
            if (floorPlanReportPageType == FloorPlanReportPageType.AutoDetect)
            {
                // Legal portrait is the fallback, and it stays in place if the country lookup
                // throws.
                floorPlanReportPageType = FloorPlanReportPageType.USLegalPort;
                try
                {
                    // RegionInfo throws for names it does not recognise, which the catch logs. A
                    // country such as "FR" reports metric and gets A4 portrait, while "US" keeps
                    // Legal.
                    if (new RegionInfo(Project.Fetch().CountryISOName).IsMetric)
                        floorPlanReportPageType = FloorPlanReportPageType.ISOA4Port;
                }
                catch (Exception e)
                {
                    Log.LogError(e);
                }

                // Writing the resolved type back means AutoDetect is replaced, so detection does
                // not run again for this user.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(
                PreferenceInfoType.FloorPlanReportPageType, PreferenceTypes.User, floorPlanReportPageType);

            }
        }

        private void ExportDxf(string outputPath)
        {
            try
            {
                // Subscribed for this export only, and removed in finally even if rendering or
                // writing throws.
                ReportGenerationProgressChanged += OnReportGenerationProgressChanged;
                using (BusyAnimationIndicator.Instance)
                {
                    // Page counts of zero are used because the DXF output is a standalone drawing
                    // and not part of a numbered package.
                    IRiserViewData risersData = CreateRisersMainData(0, 0);
                    CreateDxfPageModelsForRiserData(new List<IRiserViewData> { risersData });
                    // Builds the report drawing and publishes the connection-creation event before
                    // the DXF rendering below.
                    GetRiserContent(risersData, PageSize);

                    IDxfRiserView dxfRiser = (IDxfRiserView)Singleton<RiserRenderer>.Instance.CreateRisers(risersData, ReportDrawingType.DxfDrawing, PageSize);

                    // Cache cleanup and collection happen before Repair and export, after both
                    // renderings are done.
                    Singleton<RiserDataDxfPageModelsCache>.Cleanup();
                    GC.Collect();
                    DxfDrawFactory.GetInstance().Repair(dxfRiser.DxfPageModel);
                    RaiseReportProgressChange(ReportGenerationStage.Export, 0);
                    DxfDrawFactory.GetInstance().ExportDxf(dxfRiser.DxfPageModel, outputPath);
                    // Opens the written file with its shell-associated application.
                    Process.Start(new ProcessStartInfo { FileName = outputPath, UseShellExecute = true });
                }
            }
            finally
            {
                ReportGenerationProgressChanged -= OnReportGenerationProgressChanged;
            }
        }

        private void OnReportGenerationProgressChanged(ReportGenerationProgressEventArgs eventArgs)
        {
            // Shows the stage name and percent done in the busy indicator while the DXF export
            // runs.
            BusyAnimationIndicator.BusyText = string.Format(languageManagerUI.GetString(I18NStringKey.CsvExportWorkInProgress,
                BelridorEnum.GetValueString(eventArgs.ReportGenerationStage), eventArgs.PercentOfWorkDone));
        }

        private void RaiseReportProgressChange(ReportGenerationStage reportGenerationStage, double progress)
        {
            // With no subscribers this does nothing, so progress outside ExportDxf is dropped
            // silently.
            if (ReportGenerationProgressChanged != null)
            {
                ReportGenerationProgressEventArgs e = new ReportGenerationProgressEventArgs(reportGenerationStage, progress);
                ReportGenerationProgressChanged(e);
            }
        }

        public override void SetPageProperties()
        {
            // Must run first so the preference read on the next line is already a concrete page
            // type and never AutoDetect.
            InitialisePageType();
            FloorPlanReportPageType floorPlanReportPageType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(
                PreferenceInfoType.FloorPlanReportPageType, PreferenceTypes.User);
            SetPageProperties(floorPlanReportPageType);
            // Zero margins give the riser drawing the full page, and CreateWriter relies on that
            // to use the full width.
            LeftMargin = RightMargin = TopMargin = BottomMargin = 0;
            // Assigned after SetPageProperties(floorPlanReportPageType), so this value is the one
            // left in PageProperties.
            PageProperties.PageSize = PageSizeType.Legal;
            HeaderText = new FormattedText(languageManagerUI.GetString(I18NStringKey.RiserDiagram),
            CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1);
        }

        public override DrawingVisual GetHeaderVisual()
        {
            // Returning null from these four visual overrides leaves every page without header,
            // footer or margin decoration.
            return null;
        }

        public override DrawingVisual GetFooterVisual(int pagenumber, int totalPages)
        {
            return null;
        }

        public override DrawingVisual GetCoverPageBottomMarginVisual()
        {
            return null;
        }

        public override DrawingVisual GetPageBottomMarginVisual(int pageNumber)
        {
            return null;
        }

        public override IReportWriter GetDocumentWriter()
        {
            return GetDocumentWriter(0, 0);
        }

        protected override IList GetReportData()
        {
            return GetRiserPageList(0, 0);
        }

        private void CreateDxfPageModelsForRiserData(List<IRiserViewData> risersDataList)
        {
            risersDataList.ForEach(rd => rd.FetchDxfPageModel());
        }

        public override void PrintToPdf(IList<string> filePaths, string fileNamePDF, bool openPdf)
        {
            // If the list is null or the name is empty, nothing is written and no error is raised.
            if (filePaths != null && fileNamePDF != string.Empty)
            {
                CreateDocument(null, WriteTo.Pdf, fileNamePDF, filePaths, openPdf);
            }
        }

        protected override IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
        {
            if (writeTo == WriteTo.DocumentViewer)
            {
                // The viewer width is the page width minus left and right margins. Since
                // SetPageProperties zeroes them, that is the full page width.
                return new RiserDocumentWriter(this, dataRows, columnAccessors, PageSize.Width - LeftMargin - RightMargin, createAsyncWriter);
            }
            return base.CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, createAsyncWriter);
        }

        public override void Export(string defaultFileName)
        {
            // Suggests "<project name> - <defaultFileName>" with the DXF extension. An empty
            // result means the user cancelled.
            string dxfFile = UtilityFunctions.GetFileNameFromFileService(dxfFilterString,
                string.Format("{0} - {1}", Project.Fetch().Name, defaultFileName), doCustomFileNameValidation: true,
                defaultFileExtension: ReportDocumentBase.dxfFileExtension);
            if (!string.IsNullOrEmpty(dxfFile))
            {
                // The export is skipped silently when the chosen folder does not exist.
                if (Directory.GetParent(dxfFile).Exists)
                {
                    ExportDxf(dxfFile);
                }
            }
        }

        #endregion

        #region Public Methods

        protected override IList FetchReportData(int previousPageCount, int totalPageCount)
        {
            return GetRiserPageList(previousPageCount, totalPageCount);
        }

        protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo)
        {
            // Riser pages are drawn, not tabulated, so no column accessors are supplied.
            return new IReportColumnAccessor[] { };
        }

        #endregion

        #region Riser Report Specific Public Methods

        public IReportWriter GetDocumentWriter(int previousPageCount, int totalPageCount)
        {
            // Always targets the document viewer with no XPS paths, and the last argument requests
            // an asynchronous writer.
            return GetDocumentWriter(GetRiserPageList(previousPageCount, totalPageCount), WriteTo.DocumentViewer, null, Collections<string>.EMPTY_LIST, true);
        }

        public IList GetRiserPageList(int previousPageCount, int totalPageCount)
        {

            // The DXF page model cache is cleared and memory collected before every rebuild, so
            // models from an earlier run are not reused.
            Singleton<RiserDataDxfPageModelsCache>.Cleanup();
            GC.Collect();

            List<IRiserViewData> pagedList = new List<IRiserViewData>();
            // The list always holds exactly one entry that covers the whole project. Paging
            // happens inside the riser data and writer.
            pagedList.Add(CreateRisersMainData(previousPageCount, totalPageCount));
            CreateDxfPageModelsForRiserData(pagedList);
            return pagedList;
        }

        public Paginator GetReportPaginator(int previousPageCount, int totalPageCount)
        {
            // Builds a new writer, and therefore new riser data, on every call.
            return ((GetDocumentWriter(previousPageCount, totalPageCount) as FixedDocumentWriter).DocumentPaginator) as Paginator;
        }

        public UIElement GetRiserContent(IRiserViewData riserViewData, Size size)
        {
            // Measured against PageSize and not the size argument, then arranged at its desired
            // size.
            UIElement riserUI = (UIElement)Singleton<RiserRenderer>.Instance.CreateRisers(riserViewData, ReportDrawingType.ReportDrawing, size);
            riserUI.Measure(PageSize);
            riserUI.Arrange(new Rect(riserUI.DesiredSize));
            // Layout is forced before the event is published, so the element already has sizes and
            // positions when subscribers handle it.
            riserUI.UpdateLayout();
            UICommunicationEventArgs uiCommEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.CreateConnectionsInRiserReport);
            Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(uiCommEventArgs);
            return riserUI;
        }

        private IRiserViewData CreateRisersMainData(int previousPageCount, int totalPageCount)
        {
            // Refreshed before each generation so the generator works from current placeholder
            // links.
            RiserPlaceHolderLinkHelper.Refresh();
            RiserReportParameters parameters = new RiserReportParameters();
            // The page counts let pages inside a report package continue the package's numbering.
            parameters.PreviousPageCount = previousPageCount;
            parameters.TotalPageCount = totalPageCount;
            parameters.IsPartOfReportPackage = IsPartOfReportPackage;

            IRiserViewDataGenerator generator = new RiserViewDataGenerator();
            IRiserViewData data = generator.GetRiserViewData(parameters);
            return data;
        }

        #endregion
    }
    #endregion
}
