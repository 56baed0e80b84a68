/*
 * Produces the PoE connection report: it builds one page-data object per page of qualifying
 * floors, renders each into a laid-out WPF view for the document viewer, and can export all pages
 * as one merged DXF drawing. GetPageData generates the pages, computes connection levels across
 * the whole set, then resets the shared reference numbers in PoEReportCommonData. The DXF path
 * keeps IsExportingToDxf set for its whole run, builds a report view and a DXF view for each page,
 * repairs the page models and reports progress through the busy indicator text. Page size comes
 * from a saved preference, which gets a region-based default on first use.
 */
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.Infrastructure.ProgressNotifier;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection;
using Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    using CoreInfrastructure;
    using Infrastructure.I18N;

    [BelridorLogging]
    public class PoEConnectionReportDocument : FixedReportDocumentBase
    {        
        public PoEConnectionReportDocument(bool printCoverPage, bool isPartOfReportPackage, params ReportTemplateModelView[] reportTemplates)
            :base(printCoverPage, isPartOfReportPackage, reportTemplates)
        {
            // Turned off after the base constructor runs, whatever printCoverPage was.
            InsertCoverPage = false;
        }
        
        public override DrawingVisual GetHeaderVisual() => null;

        public override void SetPageProperties()
        {
            // Runs first so the page-setup preference holds a real value before it is read below.
            initializePageType();

            var pageSize = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ScrReportPageSetup, PreferenceTypes.Option4);

            SetPageProperties(pageSize);
            
            // Zero margins make the content width used by CreateWriter equal the full page width.
            LeftMargin = RightMargin = BottomMargin = TopMargin = 0;

            // Sets the drawing library's shared page size, independent of the preference-based
            // size set above.
            OneLineDrawLibrary.PageProperties.PageSize = OneLineDrawLibrary.Interfaces.PageSizeType.D;
            HeaderText = new FormattedText(languageManagerUI.GetString(I18NStringKey.Constant_Quantum_PoEConnectionReportHeaderText), CultureInfo.CurrentCulture, CurrentCultureFlowDirection, headerHeadingTypeface, headerFontSize, Brushes.Black, 1.0);
        }
        
        protected override IList GetReportData() => GetPageData(0);

        /// <summary>
        /// Continues numbering after the pages already counted; the count is narrowed to ushort.
        /// </summary>
        protected override IList FetchReportData(int previousPageCount, int totalPageCount) => GetPageData((ushort)previousPageCount);

        protected override IList<IReportColumnAccessor> GetColumnAccessors(WriteTo writeTo) => new IReportColumnAccessor[0];

        protected override IReportWriter CreateWriter(WriteTo writeTo, IList dataRows, ICollection<IReportColumnAccessor> columnAccessors, string filePath, IList<string> xpsFilePaths, bool openPdf, bool createAsyncWriter)
        {
            if(writeTo == WriteTo.DocumentViewer)
            {
                // Only the document viewer gets the PoE-specific writer; every other target uses
                // the base writer.
                return new PoEConnectionDocumentWriter(this, dataRows, columnAccessors, PageSize.Width - LeftMargin - RightMargin, createAsyncWriter);
            }

            return base.CreateWriter(writeTo, dataRows, columnAccessors, filePath, xpsFilePaths, openPdf, createAsyncWriter);
        }

        public override void Export(string defaultFileName)
        {            
            // Suggests "<project name> - <defaultFileName>" as the file name and filters for DXF
            // files.
            string outputPath = UtilityFunctions.GetFileNameFromFileService(dxfFilterString, $"{Project.Fetch().Name} - {defaultFileName}", true, dxfFileExtension);
            // Nothing is exported when the dialog returns no path or the path's folder does not
            // exist.
            if (!string.IsNullOrEmpty(outputPath) && Directory.GetParent(outputPath).Exists)
            {
                ExportDxf(outputPath);
            }
        }

        public Paginator GetReportPaginator(ushort previousPageCount, ushort totalPageCount)
        {
            // Page data is still generated from page zero; previousPageCount is only stored as the
            // package start number.
            Singleton<PoEReportCommonData>.Instance.ReportPackageStartPageNumber = previousPageCount;
            return (GetDocumentWriter(0) as FixedDocumentWriter).DocumentPaginator as Paginator;
        }

        public override IReportWriter GetDocumentWriter() => GetDocumentWriter(0);
     
        public IList GetPageData(ushort previousPageCount)
        {
            GC.Collect();
            PoEReportDataHelper.ProcessorSystemCount = Project.Fetch().AllProcessorSystems.Count;
            var poeReportDataList = new List<IPoEPageData>();

            // ReportPageCount is re-read on every pass. Pages are numbered from 1: with
            // previousPageCount 0 and three report pages, pages 1, 2 and 3 are created; with
            // previousPageCount 2, only page 3 is created.
            while (previousPageCount < Singleton<PoEReportCommonData>.Instance.ReportPageCount)
            {
                poeReportDataList.Add(createPoEReportData((ushort)(previousPageCount+1)));
                previousPageCount++;
            }
                
            // Connection levels are computed over the full list, so this runs only after every
            // page exists.
            finalizePoEReportData(poeReportDataList);

            TotalPageCountInReport = poeReportDataList.Count;
            IsEmpty = !poeReportDataList.Any();

            // Clearing here makes reference numbering restart at 1 for the next generation.
            Singleton<PoEReportCommonData>.Instance.ResetCrossPageConnections();
            return poeReportDataList;
        }

        public FrameworkElement GetPoEReportContent(IPoEViewData poeViewData, Size size)
        {
            // Copied before the view is created so the shared state matches this document.
            Singleton<PoEReportCommonData>.Instance.IsPartOfReportPackage = IsPartOfReportPackage;
            var poeView = Singleton<PoEReportRenderer>.Instance.CreatePoEView(poeViewData, ReportDrawingType.ReportDrawing, size) as FrameworkElement;
            // Measuring against the page size, arranging at the desired size and updating the
            // layout complete the view's layout before the connection-creation event is published.
            poeView.Measure(PageSize);
            poeView.Arrange(new Rect(poeView.DesiredSize));
            poeView.UpdateLayout();
            var uiCommunicationMessage = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.CreateConnectionsInPoEReport);
            Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(uiCommunicationMessage);
            return poeView;
        }

        static ILogger<PoEConnectionReportDocument> Log => BelridorLogging<PoEConnectionReportDocument>.Log;

        private IReportWriter GetDocumentWriter(ushort previousPageCount)
        {
            // Writes to the document viewer with no file path, no XPS paths and an asynchronous
            // writer.
            return GetDocumentWriter(GetPageData(previousPageCount), WriteTo.DocumentViewer, null, Collections<string>.EMPTY_LIST, true);
        }
        
        private void initializePageType()
        {
            var currentType = (FloorPlanReportPageType)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ScrReportPageSetup, PreferenceTypes.Option4);
            // On first use the page type defaults to landscape Letter, or to landscape A3 when the
            // project's country uses the metric system. The choice is saved, so this branch runs
            // only while the preference is unset.
            if (currentType == FloorPlanReportPageType.None)
            {
                currentType = FloorPlanReportPageType.Letter;
                try
                {
                    var regionInfo = new RegionInfo(Project.Fetch().CountryISOName);
                    if (regionInfo.IsMetric)
                    {
                        currentType = FloorPlanReportPageType.LandscapeA3;
                    }
                }
                catch (Exception ex)
                {
                    // An unrecognised country name makes RegionInfo throw; the error is logged and
                    // Letter is kept.
                    Log.LogError(ex);
                }
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ScrReportPageSetup, PreferenceTypes.Option4, currentType);
            }
        }
        
        private IPoEPageData createPoEReportData(ushort pageNumber)
        {
            return PoEPageDataGenerator.GeneratePageData(pageNumber);
        }

        private void finalizePoEReportData(IEnumerable<IPoEPageData> pages)
        {
            PoEPageDataGenerator.CalculateConnectionLevel(pages);
        }

        private void ExportDxf(string outputPath)
        {
            // Stays set for the whole export and is cleared in the finally block, even if the
            // export throws.
            Singleton<PoEReportCommonData>.Instance.IsExportingToDxf = true;
            
            try
            {
                // The busy indicator is disposed when the export finishes or throws.
                using (BusyAnimationIndicator.Instance)
                {
                    IList<IDxfPageModel> pageModelData = GetDxfPageModelData();

                    // Each page model is repaired before the pages are merged.
                    pageModelData.ForEach(page => DxfDrawFactory.GetInstance().Repair(page));

                    Func<int, string> pageSheetNameGetter = pageNumber => VisualIdManager.GetManager().GetString(I18NStringKey.Exported_Dxf_Sheet_Name_Format, ProjectModelView.GetInstance.Name, pageNumber);
                    // Layout orientation is parsed from the configuration's string. A
                    // NumberOfPagesToGroup left at its default of zero puts all pages into one
                    // group.
                    var exportParameters = new ExportParameters(
                        (ItemsLayoutOrientation)Enum.Parse(typeof(ItemsLayoutOrientation), Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.ItemsLayoutOrientation),
                        Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.MaxPagesPerRowOrColumn,
                        Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.NumberOfPagesToGroup == default ? pageModelData.Count : Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.NumberOfPagesToGroup,
                        Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.HorizontalMargin,
                        Singleton<Belridor.Gulliver.FloorPlan.Configuration.FloorPlanShapeConfigurationManager>.Instance.DxfExportConfiguration.VerticalMargin
                        );
                    // Progress starts at 0, and the export callback then reports its percent done.
                    UpdateReportProgress(ReportGenerationStage.DxfExport, 0);
                    DxfDrawFactory.GetInstance().ExportMergedDxf(
                        pageModelData,
                        outputPath,
                        pageSheetNameGetter,
                        exportParameters,
                        args => UpdateReportProgress(ReportGenerationStage.DxfExport, args.PercentOfWorkDone)
                        );
                    // Opens the finished file with the program the shell associates with it.
                    Process.Start(new ProcessStartInfo()
                    {
                        FileName = outputPath,
                        UseShellExecute = true
                    });
                }
            }
            finally
            {
                Singleton<PoEReportCommonData>.Instance.IsExportingToDxf = false;
            }
        }

        private IList<IDxfPageModel> GetDxfPageModelData()
        {
            List<IDxfPageModel> pageModelData = new List<IDxfPageModel>();
            UpdateReportProgress(ReportGenerationStage.ReportData, 0);
            // Regenerates page data from page zero, which also resets the cross-page reference
            // numbers.
            IList reportPages = GetPageData(0);
            UpdateReportProgress(ReportGenerationStage.DxfData, 0);
            foreach (IPoEPageData data in reportPages)
            {
                // The report view is built and laid out before the DXF view for the same page.
                // PoEPageDrawingDataManager is cleaned up before the next page's views are built.
                GetPoEReportContent(data, PageSize);
                var dxfData = Singleton<PoEReportRenderer>.Instance.CreatePoEView(data, ReportDrawingType.DxfDrawing, PageSize) as IPoEDxfView;
                pageModelData.Add(dxfData.DxfPageModel);
                Singleton<PoEPageDrawingDataManager>.Cleanup();
                // Gives the percent of pages done, rounded up: with 3 pages the steps are 34, 67
                // and 100.
                double progress = Math.Ceiling((reportPages.IndexOf(data) + 1) * 100.0 / reportPages.Count);
                UpdateReportProgress(ReportGenerationStage.DxfData, progress);
            }
            return pageModelData;
        }

        private void UpdateReportProgress(ReportGenerationStage reportGenerationStage, double progress)
        {
            // The stage name and percent go to the localized format lookup, and the result becomes
            // the busy text.
            BusyAnimationIndicator.BusyText = string.Format(languageManagerUI.GetString(I18NStringKey.DxfExportProgressFormat, reportGenerationStage.GetValueString(), progress));
        }
    }
}
