/*
 * Drives report generation for one report on a dedicated background STA thread and feeds its pages
 * either to a viewer or to a PDF export. The UI side writes a request into a shared task slot and
 * wakes the worker through a reset event. The worker builds a paginator once, runs the request,
 * then parks until the next request, disposal or cancellation. Preview pages are rendered on the
 * worker and serialized to in-memory XPS packages. They are then rebuilt as fixed pages on the
 * captured dispatcher and cached per page index together with their XPS documents. A work counter,
 * per-field locks and change notifications expose progress, status and enablement to bindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using Belridor.Gulliver.Infrastructure.myBelridorService;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Owners end the worker and free the cached pages by calling Dispose; until then the worker
    /// thread stays parked between requests.
    /// </summary>
    [BelridorLogging]
    public class DocumentViewerDataContext : INotifyPropertyChanged, IDownloadStatusWatcher
    {
        private static ILogger<DocumentViewerDataContext> Log => BelridorLogging<DocumentViewerDataContext>.Log;
        /// <summary>
        /// Passed to ReportCoordinator.BuildPaginator when the paginator is built.
        /// </summary>
        internal bool printCoverPage;
        /// <summary>
        /// Target for paginator-created callbacks and page deserialization; captured in the
        /// constructor and captured again by every GetFixedPage call, so it follows the thread that
        /// last requested pages.
        /// </summary>
        protected Dispatcher UIDisaptcher;
        private bool isEnabled;
        private bool markedForRelease;
        private bool restartProcessing;
        private bool cancelExportToPDF;
        private string status;
        private Thread thread;
        internal ReportType reportType;
        internal ReportTemplateModelView[] reportTemplates;
        internal ReportDocumentBase reportDocument;
        /// <summary>
        /// Dispatcher operations queued by DeserializeXpsToFixedPage, keyed by page index; cleared
        /// by Dispose.
        /// </summary>
        internal ThreadSafeDictionary<int, DispatcherOperation> dispatcherOperations = new ThreadSafeDictionary<int, DispatcherOperation>();
        private Size displaySize;
        /// <summary>
        /// Page indices last requested through GetFixedPage; guarded by pagesLock because the UI
        /// side replaces the list while the worker reads it.
        /// </summary>
        private IList<int> pages = new List<int>();
        /// <summary>
        /// Number of outstanding requests behind WorkInProgress; the cancellation path in DoWork
        /// sets it straight to zero.
        /// </summary>
        private int workInProgressCount;
        /// <summary>
        /// Built once by GeneratePaginatorAndRaiseEvent on the worker thread and reused for every
        /// later page or PDF request until ReleaseObjects disposes it.
        /// </summary>
        protected Paginator backgroundPaginator;
        /// <summary>
        /// Single request slot shared by both threads: the UI side writes the task type and PDF
        /// settings before InitiateTask, and TaskDone resets the type to None after each run.
        /// </summary>
        private FlowDocumentThreadTaskInfo taskInformation = new FlowDocumentThreadTaskInfo();
        /// <summary>
        /// Worker gate: set while a request is pending or running, and reset by TaskDone before the
        /// worker blocks on it. InitiateTask reads its state without waiting, to choose between
        /// waking the worker and flagging a restart.
        /// </summary>
        private ManualResetEvent mre = new ManualResetEvent(false);
        public event FixedPageGeneratedDelegate FixedPageGeneratedEvent;
        public event PaginatorCreatedDelegate PaginatorCreatedEvent;
        /// <summary>
        /// One lock per field, so flags never contend with each other; each lock guards only its
        /// matching field.
        /// </summary>
        private readonly object workInProgressLock = new object();
        private readonly object isEnabledLock = new object();
        private readonly object restartProcessingLock = new object();
        private readonly object markedForReleaseLock = new object();
        private readonly object statusLock = new object();
        protected readonly object pagesLock = new object();
        private readonly object reportDocumentLock = new object();
        private readonly object displaySizeLock = new object();
        private readonly object cancelExportToPDFLock = new object();

        /// <summary>
        /// Orientation per zero-based page index; GeneratePaginator replaces the whole dictionary,
        /// and it has no lock.
        /// </summary>
        private Dictionary<int, DocumentPageOrientation> pageOrientation = new Dictionary<int, DocumentPageOrientation>();
        /// <summary>
        /// Fixed pages ready for display and the XPS documents they were read from, keyed by page
        /// index. Entries are added together on the dispatcher and removed together by
        /// RemovePageFromFixedPages and Dispose.
        /// </summary>
        protected ThreadSafeDictionary<int, FixedPage> fixedPages = new ThreadSafeDictionary<int, FixedPage>();
        protected ThreadSafeDictionary<int, XpsDocument> xpsDocs = new ThreadSafeDictionary<int, XpsDocument>();

        /// <summary>
        /// The constructing thread's dispatcher receives the paginator-created callback unless
        /// GetFixedPage replaces it later.
        /// </summary>
        public DocumentViewerDataContext(bool printCoverPage, ReportType reportType, ReportTemplateModelView[] reportTemplates)
        {
            UIDisaptcher = Dispatcher.CurrentDispatcher;
            this.printCoverPage = printCoverPage;
            this.reportType = reportType;
            this.reportTemplates = reportTemplates;
        }

        /// <summary>
        /// Leaves the dispatcher, report type and templates unset.
        /// </summary>
        public DocumentViewerDataContext()
        {
        }

        public ReportDocumentBase ReportDocument
        {
            get
            {
                lock (reportDocumentLock)
                {
                    return reportDocument;
                }
            }
            set
            {
                lock (reportDocumentLock)
                {
                    // A new document also copies its DisplaySize and notifies ExportSupported,
                    // which depends on the document's export formats; assigning the same instance
                    // again raises nothing.
                    if (this.reportDocument != value)
                    {
                        this.reportDocument = value;
                        this.DisplaySize = this.reportDocument.DisplaySize;

                        this.RaisePropertyChanged("ReportDocument");
                        this.RaisePropertyChanged("ExportSupported");
                    }
                }
            }
        }

        public Size DisplaySize
        {
            get
            {
                lock (displaySizeLock)
                {
                    return displaySize;
                }
            }

            // Written only through ReportDocument, so it mirrors the last document assigned.
            private set
            {
                lock (displaySizeLock)
                {
                    if (!this.displaySize.Equals(value))
                    {
                        this.displaySize = value;
                        this.RaisePropertyChanged("DisplaySize");
                    }
                }
            }
        }

        /// <summary>
        /// Set by InitiateTask when a request arrives while the worker is busy. It makes
        /// CancelProcessing true so preview and PDF work stop early, and TaskDone then clears it
        /// and re-enters DoWork.
        /// </summary>
        private bool RestartProcessing
        {
            get
            {
                lock (restartProcessingLock)
                {
                    return this.restartProcessing;
                }
            }

            set
            {
                lock (restartProcessingLock)
                {
                    if (this.restartProcessing != value)
                    {
                        this.restartProcessing = value;
                    }
                }
            }
        }

        private bool CancelExportToPDF
        {
            get
            {
                lock (cancelExportToPDFLock)
                {
                    return this.cancelExportToPDF;
                }
            }

            set
            {
                // The read outside the lock skips locking when nothing changes; the value is read
                // again under the lock before writing.
                if (cancelExportToPDF != value)
                {
                    lock (cancelExportToPDFLock)
                    {
                        if (this.cancelExportToPDF != value)
                        {
                            this.cancelExportToPDF = value;
                        }
                    }
                }
            }
        }

        public bool CancelProcessing
        {
            // True when the current run should stop, either because a newer request is waiting or
            // because the context has been disposed.
            get { return this.RestartProcessing || this.MarkedForRelease; }
        }

        /// <summary>
        /// Creates background thread and calls for pagination generation
        /// </summary>
        internal virtual void CreateReportPaginator()
        {
            // No thread is started once the shared report token is cancelled. The worker runs in
            // STA because it creates WPF paginators and fixed pages. WorkInProgress is raised
            // before Start, so progress shows before any page exists.
            if (!Singleton<ReportCancellationTokenProvider>.Instance.Token.IsCancellationRequested)
            {
                this.thread = new Thread(() => SafeExecute(DoWork));
                this.thread.IsBackground = true;
                this.thread.SetApartmentState(ApartmentState.STA);
                this.Status = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Generating_Report_String);
                this.WorkInProgress = true;
                this.thread.Start();
            }
        }

        /// <summary>
        /// Gets the type of the report
        /// </summary>
        public ReportType ReportType { get { return this.reportType; } }

        /// <summary>
        /// Gets or sets the number of pages into which this document needs to be split.
        /// </summary>
        internal int PageCount { get; set; }

        /// <summary>
        /// work in progress state
        /// </summary>
        public virtual bool WorkInProgress
        {
            get
            {
                lock (workInProgressLock)
                {
                    if (workInProgressCount > 0)
                        return true;
                    else
                        return false;
                }
            }
            set
            {
                lock (workInProgressLock)
                {
                    int oldCount = workInProgressCount;
                    if (value)
                    {
                        workInProgressCount++;
                    }
                    else if (workInProgressCount > 0)
                    {
                        workInProgressCount--;
                    }
                    // Notifies only when the old and new counts differ in the lowest bit alone.
                    // For example 0→1 and 1→0 raise, while 1→2 (XOR 3) and 2→1 stay silent. A
                    // false at zero changes nothing and raises nothing.
                    if ((oldCount ^ workInProgressCount) == 1)
                    {
                        this.RaisePropertyChanged("WorkInProgress");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is enabled].
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                lock (isEnabledLock)
                {
                    return isEnabled;
                }
            }
            set
            {
                lock (isEnabledLock)
                {
                    if (isEnabled != value)
                    {
                        isEnabled = value;
                        RaisePropertyChanged("IsEnabled");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the progress status.
        /// <remarks>setting an empty string is ignored if WorkInProgress=True</remarks>
        /// </summary>
        public string Status
        {
            get
            {
                lock (statusLock)
                {
                    return status;
                }
            }
            set
            {
                lock (statusLock)
                {
                    // While work is counted, empty text is dropped so the progress message is not
                    // blanked mid-run; TaskDone therefore lowers WorkInProgress before clearing
                    // Status.
                    if (string.IsNullOrEmpty(value) && WorkInProgress)
                    {
                        return;
                    }
                    if (status != value)
                    {
                        status = value;
                        RaisePropertyChanged("Status");
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value that specifies wether the document provided exports to external application.
        /// </summary>
        public bool ExportSupported
        {
            // Only the CSV and DXF flags count here; OQT has its own check in ExportOQTSupported.
            get { return ReportDocument != null && ((ReportDocument.ExportFormats & ExportTo.Csv) == ExportTo.Csv || (ReportDocument.ExportFormats & ExportTo.Dxf) == ExportTo.Dxf); }
        }

        /// <summary>
        /// Gets a value that specifies wether user has OQT Channel enabled.        
        /// </summary>        
        private bool UserHasOQTChannel => UserManager.Instance.GetCurrentUser().ChannelTypes.HasChannel(ChannelTypes.OQT);

        /// <summary>
        /// Either this channel or the OQT channel qualifies the user in
        /// ExportOQTSupported.
        /// </summary>
        public bool UserHasQTTChannel => UserManager.Instance.GetCurrentUser().ChannelTypes.HasChannel(ChannelTypes.QTT);

        /// <summary>
        /// Gets a value that specifies wether the document provided exports to OQT
        /// </summary>
        public bool ExportOQTSupported
        {
            get
            {
                // All conditions must hold: the feature flag is on, a document exists with the OQT
                // export flag, the user has either quote channel, and the selected country
                // supports OQT. Evaluation short-circuits left to right, so the user and country
                // lookups run only after the document checks pass.
                return FeatureFlagBusinessRules.IsLegacyQuoteExportEnabled && ReportDocument != null && ((ReportDocument.ExportFormats & ExportTo.Oqt) == ExportTo.Oqt) && (UserHasOQTChannel || UserHasQTTChannel) && ProjectModelView.GetInstance.SelectedCountry.CountryInfo.IsOQTSupported();
            }
        }
        /// <summary>
        /// Gets a value that specifies whether the document provided export to myProjects.
        /// </summary>
        public bool ExportmyProjectsSupported
        {
            get
            {
                // Only bill-of-material reports qualify, and then only when the utility check
                // passes.
                return ReportType == ReportType.BillOfMaterial && ReportUtility.IsExportToMyProjectsSupported();
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies when an operation ends to clear objects and teh such.
        /// </summary>
        public bool MarkedForRelease
        {
            get
            {
                lock (markedForReleaseLock)
                {
                    return markedForRelease;
                }
            }
            // Dispose sets this and nothing here clears it; DoWork's loop, TaskDone and
            // CancelProcessing read it to wind the worker down.
            set
            {
                lock (markedForReleaseLock)
                {
                    if (markedForRelease != value)
                    {
                        markedForRelease = value;
                    }
                }
            }
        }

        public bool IsOrderSupported =>
                reportType == ReportType.Engraving;

        /// <summary>
        /// Passed to BuildPaginator and reapplied to the paginator before each preview page is
        /// rendered.
        /// </summary>
        public int StartingPageNumber { get; set; }

        public bool PrintPageNumbers { get; set; }

        protected void RaisePaginatorCreated(bool isEmptyDocument)
        {
            // Enabled only when the paginator has pages and its document is not empty. The created
            // event is posted asynchronously to UIDisaptcher and is skipped for empty documents.
            if (PageCount > 0 && !isEmptyDocument)
                IsEnabled = true;
            else
                IsEnabled = false;

            if (PaginatorCreatedEvent != null && !isEmptyDocument)
            {
                UIDisaptcher.BeginInvoke(() => PaginatorCreatedEvent());
            }
        }

        protected void RaiseFixedPageCreated(int pageNumber, FixedPage fixedPage)
        {
            // Raised synchronously on the calling thread. CancelReport raises it with page 0 and a
            // null page after emptying the caches.
            if (FixedPageGeneratedEvent != null)
            {
                FixedPageGeneratedEvent(pageNumber, fixedPage, this);
            }
        }

        private void DisposeXPSDocs()
        {
            // Each document is closed and unregistered from the package store before the
            // dictionary is emptied.
            foreach (XpsDocument doc in xpsDocs.Values)
            {
                this.DisposeXpsDocument(doc);
            }
            xpsDocs.Clear();
        }
        public virtual void PrintPDFReport(string pdfFileName, Action<string> pdfGenerationErrorCallback, bool openPdf)
        {
            // A new save-to-PDF token is requested for every export; PrintPDFReportInternal hands
            // SaveToPdfToken on to the exporter.
            Singleton<ReportCancellationTokenProvider>.Instance.GenerateNewSaveToPdfCancellationToken();
            taskInformation.TaskType = FlowDocumentThreadTask.PrintToPDF;
            taskInformation.PdfFilePath = pdfFileName;
            taskInformation.OpenPdfFile = openPdf;
            taskInformation.PdfGenerationErrorCallback = pdfGenerationErrorCallback;
            // The worker reads these settings when it reaches PrintPDFReportInternal; a later
            // request overwrites them in the same slot.
            InitiateTask();
        }
        public virtual void PrintPDFReport(string[] pdfFileName, Action<string> pdfGenerationErrorCallback, bool openPdf)
        {
            //This method should be overriden in subClasses where multiple sets of data should be printed to provided file path
        }

        public void Dispose()
        {
            // MarkedForRelease is set before the gate opens. The woken worker therefore sees the
            // flag in TaskDone and leaves its loop instead of running another task, and
            // ReleaseObjects then disposes the paginator on the worker thread. The caches are
            // emptied here on the calling thread.
            OnDispose();
            MarkedForRelease = true;
            if (!mre.WaitOne(0))
            {
                mre.Set();
            }
            this.dispatcherOperations.Clear();
            DisposeXPSDocs();
            foreach (FixedPage page in this.fixedPages.Values)
            {
                UtilityFunctions.DisposeFixedPage(page);
            }
            this.fixedPages.Clear();
        }

        internal virtual void OnDispose()
        {
        }

        public void CancelReport()
        {
            this.Status = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Report_Cancelling_String);
            // A PDF export is not torn down. CancelExportToPDF is raised only while work is
            // counted and the context is still live, and PrintPDFReportInternal checks it before
            // exporting.
            if (taskInformation.TaskType == FlowDocumentThreadTask.PrintToPDF)
            {
                if ((!MarkedForRelease) && WorkInProgress)
                {
                    CancelExportToPDF = true;
                }
                return;
            }
            // A preview cancel disposes everything, then sets PageCount to 1 and raises the page
            // event for page 0 with no page.
            Dispose();
            PageCount = 1;
            RaiseFixedPageCreated(0, null);

        }

        public DocumentPageOrientation GetPageOrientation(int pageNumber)
        {
            // Pages with no recorded orientation, including any requested before the paginator
            // exists, default to landscape.
            if (pageOrientation.ContainsKey(pageNumber))
            {
                return pageOrientation[pageNumber];
            }
            return DocumentPageOrientation.Landscape;
        }

        private void InitiateTask()
        {
            // A set gate means the worker is busy, so the request becomes a restart instead of
            // adding to the count. Otherwise the count rises and the gate opens; TaskDone's
            // WorkInProgress = false balances each opening.
            if (mre.WaitOne(0))
            {
                this.RestartProcessing = true;
            }
            else
            {
                this.WorkInProgress = true;
                mre.Set();
            }
        }

        /// <summary>
        /// Get the document for a specific page (page - 1)
        /// </summary>
        /// <param name="pages">Index of pages</param>
        internal virtual void GetFixedPage(IList<int> pages)
        {
            // Recaptures the caller's dispatcher so deserialized pages are posted back to the
            // thread that asked for them.
            UIDisaptcher = Dispatcher.CurrentDispatcher;
            lock (pagesLock)
            {
                // The previous list is emptied before the reference is replaced, so a list passed
                // on an earlier call is cleared as well.
                this.pages.Clear();
                this.pages = pages;
            }
            taskInformation.TaskType = FlowDocumentThreadTask.GetXPSDocuments;
            InitiateTask();
        }

        private void SafeExecute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                // Worker exceptions are rethrown on the application dispatcher, wrapped with the
                // same message, so they surface on the UI thread; DoWork's ReleaseObjects is
                // skipped on this path.
                UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => { throw new Exception(ex.Message, ex); });
            }
        }

        private void DoWork()
        {
            try
            {
                // Each pass builds the paginator if it is missing, runs the current task, then
                // blocks inside TaskDone until the next request arrives.
                while (!MarkedForRelease)
                {
                    this.GeneratePaginatorAndRaiseEvent(taskInformation.TaskType);

                    // Checked after building, so a cancelled report skips the task and reaches the
                    // cancellation handler below.
                    Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();

                    switch (taskInformation.TaskType)
                    {
                        case FlowDocumentThreadTask.GetXPSDocuments:
                            this.GetXpsDocuments();
                            break;
                        case FlowDocumentThreadTask.PrintToPDF:
                            PrintPDFReportInternal();
                            break;
                        // None still goes through TaskDone, which parks the worker.
                        case FlowDocumentThreadTask.None:
                            break;
                    }
                    TaskDone();
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation can leave several requests counted, so the count is zeroed directly
                // rather than decremented, and the change is announced explicitly.
                this.UpdateReportRefreshInProgress(false);
                this.workInProgressCount = 0; //work has been cancelled,might be called while in civil design or report package mode
                this.RaisePropertyChanged("WorkInProgress");
                Log.LogInformation("Operation Canceled Exception Raised");
            }
            // Reached after a normal exit or a cancellation, but not after other exceptions, which
            // propagate to SafeExecute.
            this.ReleaseObjects();
        }

        internal virtual void GeneratePaginatorAndRaiseEvent(FlowDocumentThreadTask task)
        {
            // Builds the paginator once per worker, and later requests reuse it; the refresh flag
            // is raised only around the build.
            if (!this.MarkedForRelease && backgroundPaginator == null)
            {
                UpdateReportRefreshInProgress(true);
                backgroundPaginator = GeneratePaginator();
                UpdateReportRefreshInProgress(false);
                this.RaisePaginatorCreated(backgroundPaginator.Document.IsEmpty);
            }
        }

        /// <summary>
        /// Generates a paginator for the report and records the orientation of each of its pages.
        /// </summary>
        /// <returns>Paginator</returns>
        protected Paginator GeneratePaginator()
        {
            // A fresh dictionary replaces the old one, so orientations from an earlier build never
            // linger.
            pageOrientation = new Dictionary<int, DocumentPageOrientation>();
            var tempBackgroundPaginator = ReportCoordinator.BuildPaginator(reportType, printCoverPage, reportTemplates, StartingPageNumber, PrintPageNumbers);
            ReportDocument = tempBackgroundPaginator.Document;
            PageCount = tempBackgroundPaginator.PageCount;
            int pageIndex = 0;
            // Page indices run across the sub-reports in order. For example, sub-paginators of 2
            // and 3 pages fill indices 0–1 with the first orientation and 2–4 with the second.
            if (tempBackgroundPaginator is MultipleReportPaginator)
            {
                foreach (Paginator paginator in ((MultipleReportPaginator)tempBackgroundPaginator).ReportPaginators)
                {
                    for (int i = 0; i < paginator.PageCount; i++)
                    {
                        pageOrientation[pageIndex] = paginator.Document.DocumentPageOrientation;
                        ++pageIndex;
                    }
                }
                return tempBackgroundPaginator;
            }

            // A single report gives every page its document's orientation.
            while (pageIndex < tempBackgroundPaginator.PageCount)
            {
                pageOrientation[pageIndex] = tempBackgroundPaginator.Document.DocumentPageOrientation;
                ++pageIndex;
            }
            return tempBackgroundPaginator;
        }

        private void GetXpsDocuments()
        {
            this.Status = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Generating_Preview_String);
            IList<int> pagesToBeProcessed;
            lock (pagesLock)
            {
                // Indices at or beyond PageCount are dropped; requests {0, 5, 9} with PageCount 6
                // leave {0, 5}. The copy is taken under pagesLock because GetFixedPage may replace
                // the list during this loop.
                pagesToBeProcessed = pages.Where(p => p < PageCount).ToList();
            }
            foreach (int page in pagesToBeProcessed)
            {
                // A newer request or a disposal ends this pass; pages already posted to the
                // dispatcher still run.
                if (this.CancelProcessing)
                    return;
                var localPage = page;

                // Pages that are already cached are skipped, so requesting the same page again
                // does no rendering.
                if (!fixedPages.ContainsKey(localPage) && !xpsDocs.ContainsKey(localPage))
                {

                    // Each page gets its own in-memory package, registered in PackageStore under a
                    // unique pack URI that is also given to the XpsDocument. DisposeXpsDocument
                    // looks the package up by that URI to unregister and close it.
                    var package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
                    var packageUri = "pack://report_" + Guid.NewGuid() + ".xps";

                    PackageStore.AddPackage(new Uri(packageUri), package);
                    XpsDocument xpsDoc = null;
                    try
                    {
                        Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();
                        xpsDoc = new XpsDocument(package, CompressionOption.SuperFast, packageUri);

                        var serializer = new XpsSerializationManager(new XpsPackagingPolicy(xpsDoc), false);
                        Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();

                        // Reapplied before every page, so page-number settings changed after the build
                        // still take effect.
                        this.backgroundPaginator.StartPageNumber = StartingPageNumber;
                        this.backgroundPaginator.PrintPageNumbers = PrintPageNumbers;
                        FixedPage fixedPage = backgroundPaginator.GetFixedPage(localPage);
                        Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();

                        // The live page is saved to the package and then disposed on the worker. The
                        // viewer receives only a page rebuilt from the XPS data on UIDisaptcher,
                        // because WPF objects belong to the thread that created them.
                        serializer.SaveAsXaml(fixedPage);
                        UtilityFunctions.DisposeFixedPage(fixedPage);
                        fixedPage = null;
                    }
                    catch (OperationCanceledException)
                    {
                        if (xpsDoc != null)
                        {
                            DisposeXpsDocument(xpsDoc);
                        }
                        else
                        {
                            PackageStore.RemovePackage(new Uri(packageUri));
                            package.Close();
                        }
                        throw;
                    }
                    // With no listener, or once processing is cancelled, the package is closed at
                    // once instead of being cached.
                    if (FixedPageGeneratedEvent != null && !CancelProcessing)
                    {
                        UIDisaptcher.BeginInvoke(() =>
                        {
                            DeserializeXpsToFixedPage(xpsDoc, localPage);
                        });
                    }
                    else
                    {
                        DisposeXpsDocument(xpsDoc);
                    }
                }
            }
        }

        internal virtual void DisposePage(int pageNumber)
        {
            // Closes the page's XPS document and package and drops it from xpsDocs, but leaves the
            // page in fixedPages; RemovePageFromFixedPages both disposes and removes.
            DisposeXpsDocument(xpsDocs[pageNumber]);
            xpsDocs.Remove(pageNumber);
        }

        private void DeserializeXpsToFixedPage(XpsDocument xpsDoc, int pageNumber)
        {
            // Checked on the dispatcher before queuing; the caching itself happens later, in a
            // second operation queued at Normal priority.
            if (!fixedPages.ContainsKey(pageNumber) && !xpsDocs.ContainsKey(pageNumber))
            {
                DispatcherOperation operation = Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            FixedDocumentSequence seq = xpsDoc.GetFixedDocumentSequence();
                            if (Singleton<ReportCancellationTokenProvider>.Instance.Token.IsCancellationRequested || this.MarkedForRelease
                                || fixedPages.ContainsKey(pageNumber) || xpsDocs.ContainsKey(pageNumber))
                            {
                                DisposeXpsDocument(xpsDoc);
                                return;
                            }
                            // Only page 0 is read, because each package holds the single page
                            // serialized for it in GetXpsDocuments.
                            FixedPage fixedPage = (FixedPage)seq.DocumentPaginator.GetPage(0).Visual;
                            if (Singleton<ReportCancellationTokenProvider>.Instance.Token.IsCancellationRequested || this.MarkedForRelease)
                            {
                                UtilityFunctions.DisposeFixedPage(fixedPage);
                                DisposeXpsDocument(xpsDoc);
                                return;
                            }
                            // The XPS document is cached with its page so that Dispose and
                            // RemovePageFromFixedPages can close it later.
                            fixedPages.Add(pageNumber, fixedPage);
                            xpsDocs.Add(pageNumber, xpsDoc);
                            if (Singleton<ReportCancellationTokenProvider>.Instance.Token.IsCancellationRequested)
                            {
                                return;
                            }
                            RaiseFixedPageCreated(pageNumber, fixedPage);
                        }), DispatcherPriority.Normal, null);
                if (Singleton<ReportCancellationTokenProvider>.Instance.Token.IsCancellationRequested)
                {
                    return;
                }
                // Kept by page index; Dispose empties this map without aborting the operations.
                this.dispatcherOperations.Remove(pageNumber);
                this.dispatcherOperations.Add(pageNumber, operation);
            }
            else
            {
                DisposeXpsDocument(xpsDoc);
            }
        }

        private void DisposeXpsDocument(XpsDocument xpsDoc)
        {
            // The package is fetched by the document's URI before the store entry is removed;
            // after removal it could no longer be found to close.
            var packageUri = xpsDoc.Uri;
            var package = PackageStore.GetPackage(packageUri);
            PackageStore.RemovePackage(packageUri);
            xpsDoc.Close();
            xpsDoc = null;
            package.Close();
        }

        private void TaskDone()
        {
            // A cancelled report leaves here by exception, so the worker does not park and
            // DoWork's handler resets progress.
            Singleton<ReportCancellationTokenProvider>.Instance.Token.ThrowIfCancellationRequested();

            // Lowered before Status is cleared below, because Status ignores empty text while work
            // is counted.
            WorkInProgress = false;

            if (!MarkedForRelease)
            {
                // A request that arrived mid-run is served by re-entering DoWork on the same
                // thread. That nested loop returns only after release or cancellation, and the
                // bookkeeping below runs afterwards.
                if (this.RestartProcessing)
                {
                    RestartProcessing = false;

                    WorkInProgress = true;
                    DoWork();
                }
                // Restores enablement after any real task; the PDF path turns it off.
                if (taskInformation.TaskType != FlowDocumentThreadTask.None)
                    this.IsEnabled = true;
                Status = string.Empty;
                taskInformation.TaskType = FlowDocumentThreadTask.None;
                this.CancelExportToPDF = false;
                Log.LogInformation("DocumentViewerDataContext| TaskDone. Completed print to pdf task");
                // Reset-then-wait parks the worker until InitiateTask or Dispose sets the gate
                // again. MarkedForRelease is checked again just before waiting, so a Dispose whose
                // Set was undone by this Reset does not leave the worker blocked.
                this.mre.Reset();
                if (!MarkedForRelease)
                {
                    this.mre.WaitOne();
                }
            }
        }

        internal virtual bool IsBackgroundPaginatorNeedToBeGenerated(FlowDocumentThreadTask task)
        {
            // Always true here; it is virtual so derived contexts can decide otherwise.
            return true;
        }

        private void ReleaseObjects()
        {
            // Runs on the worker thread, so the paginator is disposed and the worker's dispatcher
            // is shut down there.
            if (backgroundPaginator != null)
            {
                backgroundPaginator.Dispose();
                this.DisposeFlowDocument();
                backgroundPaginator = null;
            }
        }

        private void DisposeFlowDocument()
        {
            // Queues a shutdown at Background priority and pumps the dispatcher until it runs, so
            // work queued at higher priority is processed first and Run then returns.
            Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
            Dispatcher.Run();
        }

        private void PrintPDFReportInternal()
        {
            // The viewer stays disabled for the whole export; TaskDone enables it again.
            this.IsEnabled = false;
            if (!this.CancelProcessing && !this.CancelExportToPDF)
            {
                string error = null;
                // Starts as success. A missing paginator, an out-of-memory error or any other
                // exception marks failure, and a missing paginator reports a null message.
                bool savePdfSuccessfull = true;
                try
                {
                    UpdateReportRefreshInProgress(true);
                    if (backgroundPaginator != null)
                    {
                        Status = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportingToPdf_String);
                        // Checked again after the status update; an export skipped here still
                        // counts as success and raises no callback.
                        if (!this.CancelProcessing && !this.CancelExportToPDF)
                        {
                            ReportCoordinator.ExportPaginatorToPdf(backgroundPaginator, taskInformation.PdfFilePath, taskInformation.OpenPdfFile, this, Singleton<ReportCancellationTokenProvider>.Instance.SaveToPdfToken);
                        }
                    }
                    else
                    {
                        savePdfSuccessfull = false;
                    }
                }
                catch (OutOfMemoryException)
                {
                    error = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Message_OutOfMemory);
                    savePdfSuccessfull = false;
                }
                catch (Exception ex)
                {
                    savePdfSuccessfull = false;
                    error = ex.Message;
                    Log.LogError(ex);
                }
                finally
                {
                    UpdateReportRefreshInProgress(false);
                }
                // The callback runs on the worker thread, and not while the context is restarting
                // or released.
                if (!savePdfSuccessfull && taskInformation.PdfGenerationErrorCallback != null && !this.CancelProcessing)
                {
                    taskInformation.PdfGenerationErrorCallback(error);
                }
            }
        }
        private void RaisePropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public void UpdateReportRefreshInProgress(bool value)
        {
            // These report types never touch the application-wide refresh status.
            if (reportType != ReportType.VacationModeTimeClockEvents && reportType != ReportType.EngravingBOM && reportType != ReportType.EngravingBomCombined
            && reportType != ReportType.EngravingBOMStandard && reportType != ReportType.EngravingBomCombinedStandard)
            {
                ApplicationViewModel.Instance.SetReportRefreshProgressStatus(reportType, value);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region IDownloadStatusWatcher Implementation

        /// <inheritdoc/>
        void IDownloadStatusWatcher.OnDownloadRequested()
        {
            // Requested and completed or cancelled downloads publish empty lists; only Downloading
            // and Failed carry model numbers.
            this.PublishSpecSheetDownloadState(SpecSheetDownloadState.Requested, Array.Empty<string>());
        }

        /// <inheritdoc/>
        void IDownloadStatusWatcher.OnDownloadStarted(IReadOnlyList<string> partialFailures)
        {
            // The read-only list is copied to an array before it goes into the event payload.
            this.PublishSpecSheetDownloadState(SpecSheetDownloadState.Downloading, partialFailures.ToArray());
        }

        /// <inheritdoc/>
        void IDownloadStatusWatcher.OnDownloadCompleted()
        {
            // When Download Completes we Clear out the Download Status from the UI
            this.PublishSpecSheetDownloadState(SpecSheetDownloadState.None, Array.Empty<string>());
        }

        /// <inheritdoc/>
        void IDownloadStatusWatcher.OnDownloadCancelled()
        {
            // When Download Cancels we Clear out the Download Status from the UI
            this.PublishSpecSheetDownloadState(SpecSheetDownloadState.None, Array.Empty<string>());
        }

        /// <inheritdoc/>
        void IDownloadStatusWatcher.OnDownloadFailed(IReadOnlyList<string> failures)
        {
            this.PublishSpecSheetDownloadState(SpecSheetDownloadState.Failed, failures.ToArray());
        }

        /// <summary>
        /// Publishes the spec sheet download status through the event messenger
        /// </summary>
        /// <param name="state">Download State</param>
        /// <param name="failedModelNumbers">In case of failures, the list of SKU's that we failed to download</param>
        private void PublishSpecSheetDownloadState(SpecSheetDownloadState state, string[] failedModelNumbers)
        {
            // Subscribers receive the state first and the model-number array second.
            var arg = new object[]
            {
                state,
                failedModelNumbers
            };

            // The event carries the report type's UIContext along with the payload.
            var eventArgs = new UICommunicationEventArgs(this.ReportType.UIContext, UICommunicationType.SpecSheetsDownloadState, arg);
            Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(eventArgs);
        }
        #endregion

        internal void RemovePageFromFixedPages(int pageNumber)
        {
            // Disposes and removes the cached page, and also its XPS document when one is cached.
            UtilityFunctions.DisposeFixedPage(fixedPages[pageNumber]);
            fixedPages.Remove(pageNumber);
            if (xpsDocs.ContainsKey(pageNumber))
            {
                DisposeXpsDocument(xpsDocs[pageNumber]);
                xpsDocs.Remove(pageNumber);
            }
        }
    }
}
