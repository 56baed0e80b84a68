/*
 * Drives one report screen. Selecting a report rebuilds a document viewer context for the current
 * report type. Its commands save the report to PDF, export it through the report document, send
 * the bill of materials to the quoting tool or the project portal, download spec sheets, and start
 * or print engraving orders. Long work runs on background tasks, and their continuations push
 * state back through properties that raise change notifications. Completion and progress go to
 * other views through UI communication events filtered by UIContext. Engraving printing keeps its
 * progress in static flags and file paths, so the engraving PDF, the combined BOM PDF and the EGR
 * file must all exist before they are merged into the chosen PDF.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Serialization;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Services.myProjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using EngravingManager = Belridor.Gulliver.Infrastructure.Utilities.EngravingManager;
using Belridor.Gulliver.ModelViews.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Quotes;
using Belridor.Gulliver.QuantumResi.Quotes.QTT;
using Belridor.Gulliver.QuantumResi.Reports.Core.Generation;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

using Microsoft.Extensions.Logging;

using WebSupergoo.ABCpdf13;

using static Belridor.Gulliver.QuantumResi.Reports.ReportTypeExtensions;


namespace Belridor.Gulliver.QuantumResi.Reports
{

    /// <summary>
    /// One instance serves one report UIContext. ReportType is derived from that context on every
    /// read, so every handler that tests ReportType follows the screen the instance was created
    /// for. The static fields below are shared by every instance, so engraving state set from one
    /// report screen is visible to all others.
    /// </summary>
    [BelridorLogging]
    public class ReportViewModel : ViewModelBase
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Set when the engraving wizard is opened and cleared only when its view unloads. Because
        /// it is static, every report screen hides its print button and its engraving entry while
        /// any wizard is open.
        /// </summary>
        private static bool isEngravingManagerWizardOpen = false;
        /// <summary>
        /// These three creation flags gate the merge in
        /// AppendEngravingReportToBomAndAttachEgrAndCSVFile. They are reset at the start of
        /// PrintEngravingPdfReport and again at the end of every merge.
        /// </summary>
        private static bool isEngravingPdfCreated = false;
        private static bool isEngravingOrderXmlCreated = false;
        private static bool isEngravingBomPdfCreated = false;
        /// <summary>
        /// Snapshot of PrintCoverPage taken when an engraving print starts. The static merge method
        /// has no instance to ask, so it reads this copy; when true, the merge drops the first page
        /// of the engraving PDF.
        /// </summary>
        private static bool isPrintCoverPage = false;
        /// <summary>
        /// Milliseconds the project portal polling sleeps before it reports a queued or in-progress
        /// status and polls again, so status checks happen about every five seconds.
        /// </summary>
        private const int ExportTomyProjectsTimeSpan = 5000;
        /// <summary>
        /// Prefix of the per-run temporary folder name; CreateTemporaryDirectoryAndFiles appends a
        /// timestamp to it.
        /// </summary>
        private const string TEMP_DIRECTORY = "Order";

        /// <summary>
        /// Token source for the active spec sheet file download. It is recreated for each download
        /// and cancelled by CancelSpecSheetDownload or OnDispose.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Static, so reads of the cover page preference are serialized across all instances.
        /// </summary>
        private static object lockObject = new();
        /// <summary>
        /// Preference group and name under which the cover page choice is stored as a flags value
        /// per report.
        /// </summary>
        internal const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
        internal const string printCoverPagePreferenceName = "PrintCoverPageOptions";
        /// <summary>
        /// Print page numbers choice keyed by report type, filled by
        /// ReportParamsWithPrintPageNumbersChanged.
        /// </summary>
        private Dictionary<ReportType, bool> reportTypePrintPageNumbersDictionary = new();
        private static object ReportRefreshlock = new();

        /// <summary>
        /// Templates received with the last selection event. RefreshReport and the export commands
        /// treat null or empty as nothing to report, except on the report package screen.
        /// </summary>
        private Belridor.Gulliver.ModelViews.ReportTemplateModelView[] reportTemplates;

        /// <summary>
        /// Checks connectivity, builds spec sheet requests and runs file downloads. Its
        /// CanDownloadSpecSheets check also guards the project portal export.
        /// </summary>
        private readonly SpecSheetUtility specSheetUtility = new();
        /// <summary>
        /// Viewer context for the current report, replaced on every refresh. The export commands
        /// call UpdateReportRefreshInProgress on this field directly.
        /// </summary>
        private DocumentViewerDataContext dvDataContext;
        private string exportToOQTMessage = string.Empty;
        private string exportTomyProjectsMessage = string.Empty;
        private string exportTomyProjectsSubMessage = string.Empty;
        /// <summary>
        /// Created lazily for the report type on the first save and then reused. Its IsReady value
        /// drives CanSaveToPdf for report types that generate PDFs in a sub-process.
        /// </summary>
        private IReportPdfProvider reportPdfProvider;
        /// <summary>
        /// Built once, when the class is first used, from the localized label followed by the pdf
        /// pattern.
        /// </summary>
        private static readonly string pdfFilterString = VisualIdManager.GetManager().GetString(I18NStringKey.PdfFileString) + " (*.pdf)|*.pdf"; //I18N.PdfFileString
        protected static readonly string pdfFileExtension = ".pdf";

        /// <summary>
        /// Last saved report control category choice, reloaded whenever a bill of materials refresh
        /// is announced. CanBeProceed tests one bit of it.
        /// </summary>
        private ReportControlCategoryTypeOptions selectedReportControlCategoryTypeOption;
        /// <summary>
        /// Completion and failure callbacks for the current spec sheet download. The completion
        /// path clears them; CancelSpecSheetDownload runs the failure one.
        /// </summary>
        private SpecSheetDownloadCallback specSheetDownloadCallbacks;
        /// <summary>
        /// Completion and failure callbacks for the classic quoting tool export. They are set when
        /// an export starts and cleared on completion.
        /// </summary>
        private ExportToOQTCallback exportToOQTCallback;
        /// <summary>
        /// Relative name of the current engraving run's folder. The EGR and CSV files are written
        /// under the application temp directory with this name, and the merge deletes that whole
        /// folder afterwards.
        /// </summary>
        private static string TemporaryDirectory = string.Empty;
        /// <summary>
        /// Viewer context that renders the combined engraving BOM PDF. It is kept in a field so the
        /// completion handlers can read its WorkInProgress value and detach from it.
        /// </summary>
        private DocumentViewerDataContext engravingBOMDVDataContext;
        /// <summary>
        /// Temp file paths for the current engraving run. They are static because the static merge
        /// method reads them.
        /// </summary>
        private static string engravingBOMPdfFileName = string.Empty;
        private static string engravingPdfFileName = string.Empty;
        private static string engravingOrderXMLFileName = string.Empty;
        /// <summary>
        /// Destination chosen in the save dialog. The engraving merge saves the final PDF here and
        /// opens it.
        /// </summary>
        private static string filePathForPrintToPdf = string.Empty;
        private static string engravingOrderCSVFileName = string.Empty;
        /// <summary>
        /// Timestamp format for the temp folder name, applied with the invariant culture so the
        /// folder name does not vary with the user's regional settings.
        /// </summary>
        private string dateTimeFormat = @"MM_d_y_Hmmss";
        /// <summary>
        /// Starting sheet number, read from user preferences at construction and replaced by
        /// ReportParamsWithStartingPageNumberChanged.
        /// </summary>
        private int startingPageNumber;
        /// <summary>
        /// Backs CanOrderEngraving. ReportParamsChanged stores the negation of the bool sent with
        /// each RefreshReport event.
        /// </summary>
        private bool canOrderEngraving = true;
        /// <summary>
        /// Both flags are recomputed on every RefreshReport, and set only for the MyRoom product
        /// type. CanBeProceed uses them to warn about pre-assembled keypads that are not completely
        /// engraved before bill of materials output.
        /// </summary>
        private bool projectHasUnengravedPalladiom = false;
        private bool isBOMSelectedInReportPackage = false;

        /// <summary>
        /// State of the classic quoting tool export; its setter also publishes UI events when
        /// entering or leaving InProgress.
        /// </summary>
        private ExportToOQTState exportToOQTState;
        /// <summary>
        /// State of the project portal export, written from background polling tasks as well as
        /// from the UI thread.
        /// </summary>
        private ExportTomyProjectsState exportTomyProjectsState;
        /// <summary>
        /// Token source for the classic quoting tool request. Cancelling it runs CancelOQT through
        /// the registration made in GetExportDataFromOQT.
        /// </summary>
        private CancellationTokenSource cancelationSource;
        /// <summary>
        /// Supplies the content for the could-not-load-engraving-data popup. It is handed to
        /// DialogService when that popup is created.
        /// </summary>
        private Func<string, FrameworkElement> dynamicMessageContentResolver;
        /// <summary>
        /// Popup shown when engraving data cannot be loaded. ClosePopup closes it and clears this
        /// field, so a second close does nothing.
        /// </summary>
        private IDynamicPopupView engravingDataNotLoadedPopup;

        /// <summary>
        /// None means idle, Requested means the generation call is pending, and Downloading means
        /// bytes are arriving. Only None enables the download button.
        /// </summary>
        private SpecSheetDownloadState specSheetDownloadState;
        /// <summary>
        /// Path chosen in the save dialog. The download utility writes to it, and
        /// SpecSheetDownloadComplete opens it.
        /// </summary>
        private string specSheetIntendedDownloadFilePath;
        /// <summary>
        /// Updated in place by the download progress handler, not replaced.
        /// </summary>
        private SpecSheetDownloadProgress specSheetDownloadProgress = new();
        /// <summary>
        /// Request sent for the current spec sheet generation, stored each time a download starts.
        /// </summary>
        private SpecSheetServiceRequestDto originalPayload;


        /// <summary>
        /// Reads the starting sheet number once. Later changes arrive through
        /// ReportParamsWithStartingPageNumberChanged.
        /// </summary>
        public ReportViewModel()
        {
            startingPageNumber = (int)Singleton<PreferenceManager>.Instance.GetPreferenceValue("StartingSheetNumberUserOptions", "StartingSheetNumberOptions", PreferenceTypes.User);
        }

        public DocumentViewerDataContext DVDataContext
        {
            get
            {
                return this.dvDataContext;
            }
            set
            {
                // Notifies only when the reference changes, so assigning the same context again
                // does not refresh bindings.
                if (this.dvDataContext != value)
                {
                    this.dvDataContext = value;
                    this.RaisePropertyChangedEvent(nameof(this.DVDataContext));
                }
            }
        }

        public Func<string, FrameworkElement> DynamicMessageContentResolver
        {
            get => dynamicMessageContentResolver;
            set => dynamicMessageContentResolver = value;
        }

        public SpecSheetDownloadState SpecSheetDownloadState
        {
            get => specSheetDownloadState;

            // Raises both notifications even when the value is unchanged. The state notification
            // is posted asynchronously at render priority, while IsSpecSheetDownloadAllowed is
            // raised at once.
            private set
            {
                specSheetDownloadState = value;
                this.RaisePropertyChangedEventAsync(nameof(SpecSheetDownloadState), DispatcherPriority.Render);
                this.RaisePropertyChangedEvent(nameof(IsSpecSheetDownloadAllowed));
            }
        }

        public SpecSheetDownloadProgress SpecSheetDownloadProgress
        {
            get => specSheetDownloadProgress;

            // The progress handler changes members of the existing object, so this setter and its
            // notification do not run for each progress report.
            private set
            {
                specSheetDownloadProgress = value;
                this.RaisePropertyChangedEvent(nameof(SpecSheetDownloadProgress));
            }
        }

        /// <summary>
        /// True only while the classic export is in progress. GetExportDataFromOQT re-announces
        /// this ten seconds after the upload starts.
        /// </summary>
        public bool AllowCancelOQTExport =>
            this.ExportToOQTState == ExportToOQTState.InProgress;

        /// <summary>
        /// Evaluated fresh on each read: true when the project has at least one RFI that has a
        /// report description and is not void.
        /// </summary>
        public bool IsRFIReportGenerated =>
            Project.Fetch().ObservableRFIs.Any(rfi => !rfi.IsEmptyReportDescription && rfi.RFIStatus != RFIStatus.Void);

        public bool PrintCoverPage
        {
            // The user option is a flags value, and the report's own bit must be set. For example,
            // option bits 0110 and a report bit 0100 give 0110 & 0100 = 0100, so the cover page
            // prints. RFI reports and the combined engraving BOM never get a cover page.
            get
            {
                var printCoverPageUserOption = ReportType.GetPrintCoverPageUserOption();
                return ((SelectedPrintCoverPageUserOption & printCoverPageUserOption) == printCoverPageUserOption)
                    && (ReportType != ReportType.RFIReport && ReportType != ReportType.EngravingBomCombined);
            }
        }

        private PreferenceEnumerations.PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
        {
            // Reads the preference on every access, under the shared lock, so a change made
            // elsewhere applies to the next print.
            get
            {
                lock (lockObject)
                {
                    return (PreferenceEnumerations.PrintCoverPageUserOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(printCoverPagePreferenceGroup, printCoverPagePreferenceName, PreferenceTypes.User);
                }
            }
        }

        /// <summary>
        /// Computed from UIContext on each read, so it cannot go stale.
        /// </summary>
        public ReportType ReportType =>
            ReportType.FromUIContext(this.UIContext);

        /// <summary>
        /// Offered only for the product types accepted by IsQuantumResiOrRadioRa3, and hidden while
        /// any wizard instance is open.
        /// </summary>
        public bool IsEngravingManagerSupported =>
            GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && !isEngravingManagerWizardOpen;


        /// <summary>
        /// Download is offered only on the bill of materials screen, only when idle, and only for
        /// those product types. The SpecSheetDownloadState setter re-notifies this property.
        /// </summary>
        public bool IsSpecSheetDownloadAllowed =>
          this.ReportType == ReportType.BillOfMaterial && this.SpecSheetDownloadState == SpecSheetDownloadState.None && GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3();

        /// <summary>
        /// Engraving BOM screens never print from here, and no screen prints while the engraving
        /// wizard is open.
        /// </summary>
        public bool HasPrintButtonRequired => ReportType != ReportType.EngravingBOM && ReportType != ReportType.EngravingBomCombined && !isEngravingManagerWizardOpen;

        /// <summary>
        /// Report package screens also hide the print button for product types accepted by
        /// IsQuantumOrStandAloneOrMyRoomProduct.
        /// </summary>
        public bool IsPrintButtonRequired => HasPrintButtonRequired && (this.ReportType != ReportType.ReportPackage || !GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct());
        public bool IsEditRFIButtonRequired => this.ReportType == ReportType.RFIReport;

        public bool CanOrderEngraving
        {
            get => canOrderEngraving;

            private set
            {
                // Notifies only on an actual change.
                if (canOrderEngraving != value)
                {
                    this.canOrderEngraving = value;
                    this.RaisePropertyChangedEvent(nameof(this.CanOrderEngraving));
                }
            }
        }

        public ExportToOQTState ExportToOQTState
        {
            get => exportToOQTState;
            private set
            {
                // Publishes ExportToOQTInProcess with the new state when entering InProgress and
                // again when leaving it, so other views can lock and unlock around the upload.
                // AllowCancelOQTExport is re-notified on every set that is not InProgress; while
                // entering InProgress, the delayed notification from GetExportDataFromOQT covers
                // it.
                if (value == ExportToOQTState.InProgress || exportToOQTState == ExportToOQTState.InProgress)
                {
                    var args = new UICommunicationEventArgs(UICommunicationType.ExportToOQTInProcess, value);
                    this.EventMessenger.PublishUICommunicationEvent(args);
                }
                this.exportToOQTState = value;
                RaisePropertyChangedEventAsync(nameof(this.ExportToOQTState));
                RaisePropertyChangedEvent(nameof(this.IsMessageToBeShownForOQT));

                if (this.exportToOQTState != ExportToOQTState.InProgress)
                {
                    RaisePropertyChangedEvent(nameof(this.AllowCancelOQTExport));
                }               

            }
        }

        public string ExportToOQTMessage
        {
            get
            {
                return this.exportToOQTMessage;
            }
            set
            {
                this.exportToOQTMessage = value;
                this.RaisePropertyChangedEvent(nameof(this.ExportToOQTMessage));
            }
        }

        /// <summary>
        /// The result message area appears only for Completed or Failed; None and InProgress hide
        /// it.
        /// </summary>
        public bool IsMessageToBeShownForOQT => ExportToOQTState == ExportToOQTState.Completed || ExportToOQTState == ExportToOQTState.Failed;

        public ExportTomyProjectsState ExportTomyProjectsState
        {
            get => exportTomyProjectsState;

            // Unlike the quoting tool state, this setter publishes no UI event and notifies only
            // asynchronously. It runs on polling tasks as well as on the UI thread.
            private set
            {
                this.exportTomyProjectsState = value;
                RaisePropertyChangedEventAsync(nameof(this.ExportTomyProjectsState));
            }
        }

        public string ExportTomyProjectsMessage
        {
            get
            {
                return this.exportTomyProjectsMessage;
            }
            set
            {
                this.exportTomyProjectsMessage = value;
                this.RaisePropertyChangedEvent(nameof(this.ExportTomyProjectsMessage));
            }
        }

        public string ExportTomyProjectsSubMessage
        {
            get
            {
                return this.exportTomyProjectsSubMessage;
            }
            set
            {
                this.exportTomyProjectsSubMessage = value;
                this.RaisePropertyChangedEvent(nameof(this.ExportTomyProjectsSubMessage));
            }
        }
        public string ExportOptionContextualText => this.ReportType.GetExportString();

        #region Commands

        /// <summary>
        /// Each command wraps a handler that ignores its parameter or passes it along.
        /// OrderEngraving and PrintPDFReport can also be reached through UI communication events
        /// wired in ConfigureEventSubscriptions.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            this.DownloadSpecSheetsCommand = new DelegateCommand<object>(DownloadSpecSheets);
            this.CancelSpecSheetDownloadCommand = new DelegateCommand<object>(CancelSpecSheetDownload);
            this.PrintPDFReportCommand = new DelegateCommand<object>(PrintPDFReport);
            this.ExportReportCommand = new DelegateCommand<object>(ExportReport);
            this.ExportReportToOQTCommand = new DelegateCommand<object>(ExportReportToOQT);
            this.CancelExportToOQTCommand = new DelegateCommand<object>(CancelExportToOQT);
            this.OrderEngravingCommand = new DelegateCommand<object>(OrderEngraving);
            this.EditRFICommand = new DelegateCommand<object>(EditRFI);
            this.ExportRFICommand = new DelegateCommand<object>(ExportRFI);
            this.ExportReportToMyProjectsCommand = new DelegateCommand<object>(ExportReportToMyProjects);
            this.ClosePopupCommand = new DelegateCommand<object>(ClosePopup);
        }

        #endregion

        /// <summary>
        /// Most subscriptions are filtered to this instance's UIContext, so several report screens
        /// can coexist. The print page numbers handler accepts any context with a bool payload, and
        /// bill of materials refreshes are received unfiltered.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // NetworkChange is a static, process-wide event, so this instance stays referenced and
            // keeps reacting until OnDispose removes the handler.
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnSelect,
                arg => arg.UIContext == this.UIContext &&
                arg.Data is ReportTemplateModelView[]);
            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs args) => { CancelRefreshReport(args); }, QuantumResiUICommunicationType.CancelRefreshReport, args => args.UIContext == this.UIContext);
            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs args) => { ReportParamsChanged(args); }, QuantumResiUICommunicationType.RefreshReport, args => args.UIContext == this.UIContext && args.Data is bool);

            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs args) => { ReportParamsWithStartingPageNumberChanged(args); }, QuantumResiUICommunicationType.ReportParamsWithStartingPageNumberChanged, args => args.UIContext == this.UIContext && args.Data is int);
            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs args) => { ReportParamsWithPrintPageNumbersChanged(args); }, QuantumResiUICommunicationType.ReportParamsWithPrintPageNumbersChanged, args => args.Data is bool);
            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs e) => { PrintOrderToPdf(e); }, QuantumResiUICommunicationType.StartPrintToPdf, args => args.UIContext == this.UIContext && args.Data is object[]);
            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs e) => { EngravingManagerWizardViewUnloaded(e); }, QuantumResiUICommunicationType.EngravingManagerWizardViewUnloaded, args => args.UIContext == this.UIContext);
            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs e) => { OrderEngraving(e); }, QuantumResiUICommunicationType.EngravingOrderPlaced, args => args.UIContext == this.UIContext);
            this.SubscribeToUICommunicationEvent((UICommunicationEventArgs e) => { PrintPDFReport(e); }, QuantumResiUICommunicationType.PrintToPDFInteractiveEngravingReport, args => args.UIContext == this.UIContext && this.ReportType == ReportType.Engraving);
            this.SubscribeToUICommunicationEvent(OnReportRefreshStatusUpdate, UICommunicationType.UpdateReportRefreshStatus, args => args.UIContext == QuantumResiUIContext.ReportCenter);
            this.SubscribeToUICommunicationEvent(FetchBOMPreferenceData, UICommunicationType.BOMReportRefreshed);
            this.SubscribeToUICommunicationEvent(OnSpecSheetDownloadStateChanged, UICommunicationType.SpecSheetsDownloadState, arg => arg.UIContext == UIContext, true);
            this.SubscribeToUICommunicationEvent(DownloadEngravingReport, QuantumResiUICommunicationType.DownloadEngravingReport, args => args.UIContext == this.UIContext);
        }

        /// <summary>
        /// The payload is the object array published by HandleSpecSheetGenerationResponse, whose
        /// first element is the new state. Failed collapses to None so the download button returns.
        /// Downloading is ignored here because the progress handler sets it once bytes arrive.
        /// </summary>
        private void OnSpecSheetDownloadStateChanged(UICommunicationEventArgs args)
        {
            var value = ((UIEventArgs<object>)args).Data as object[];

            switch ((SpecSheetDownloadState)value[0])
            {
                case SpecSheetDownloadState.None:
                case SpecSheetDownloadState.Failed:
                    this.SpecSheetDownloadState = SpecSheetDownloadState.None;
                    break;

                case SpecSheetDownloadState.Downloading:
                    break;

                case SpecSheetDownloadState.Requested:
                    this.SpecSheetDownloadState = SpecSheetDownloadState.Requested;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Acts only while a download or PDF save is active and CanDownloadSpecSheets returns false.
        /// Screens other than the bill of materials cancel their PDF save. On the bill of materials
        /// screen, a pending request is resolved as a failure and an active download is cancelled.
        /// Error dialogs go through the application dispatcher.
        /// </summary>
        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            if (this.SpecSheetDownloadState != SpecSheetDownloadState.None && !this.specSheetUtility.CanDownloadSpecSheets())
            {
                if (this.ReportType != ReportType.BillOfMaterial)
                {
                    CancelSpecSheetDownload(null);
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => { this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SpecSheetDownloadNetFailure), false); });
                    return;
                }

                switch (this.SpecSheetDownloadState)
                {
                    case SpecSheetDownloadState.Requested:
                        // A null response takes the failure path in
                        // HandleSpecSheetGenerationResponse, which resets the state, runs the fail
                        // callback and shows the network failure message.
                        HandleSpecSheetGenerationResponse(null);
                        break;
                    case SpecSheetDownloadState.Downloading:
                        {
                            CancelSpecSheetDownload(null);
                            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => { this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SpecSheetDownloadNetFailure), false); });
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the button to idle; the callback holder stays set.
        /// </summary>
        private void OnSpecSheetDownloadFailed()
        {
            this.SpecSheetDownloadState = SpecSheetDownloadState.None;
        }

        /// <summary>
        /// Opens the saved file before resetting state, so this callback must only run after the
        /// file has been written to specSheetIntendedDownloadFilePath.
        /// </summary>
        private void SpecSheetDownloadComplete()
        {
            UtilityFunctions.OpenFile(specSheetIntendedDownloadFilePath);
            OnSpecSheetDownloadComplete();
        }

        private void OnSpecSheetDownloadComplete()
        {
            this.SpecSheetDownloadState = SpecSheetDownloadState.None;
            this.specSheetDownloadCallbacks = null;
        }

        /// <summary>
        /// Only the completion path clears the callback holder; after a failure it stays until the
        /// next classic export replaces it.
        /// </summary>
        private void ExportToOQTComplete()
        {
            this.ExportToOQTState = ExportToOQTState.Completed;
            this.exportToOQTCallback = null;
        }

        private void ExportToOQTFailed()
        {
            this.ExportToOQTState = ExportToOQTState.Failed;
        }
        private void ExportTomyProjectsComplete()
        {
            this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.Completed;
        }

        private void ExportTomyProjectsFailed()
        {
            this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.Failed;
        }

        /// <summary>
        /// The refresh status can change whether printing is possible, so the print command
        /// re-evaluates CanExecute.
        /// </summary>
        private void OnReportRefreshStatusUpdate(UICommunicationEventArgs args)
        {
            this.RaiseCanExecuteChanged(PrintPDFReportCommand);
        }

        /// <summary>
        /// Keeps the previous option when no preference is stored.
        /// </summary>
        private void FetchBOMPreferenceData(UICommunicationEventArgs args)
        {
            var selectedReportControlCategoryOption = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.SelectedReportControlCategoryOption, PreferenceTypes.User);

            if (selectedReportControlCategoryOption != null)
            {
                this.selectedReportControlCategoryTypeOption = (ReportControlCategoryTypeOptions)selectedReportControlCategoryOption.PreferenceValue;
            }
        }

        /// <summary>
        /// The payload array holds the destination path first, an optional second string that
        /// becomes empty when null, and a value read with Convert.ToBoolean. Combined engraving BOM
        /// screens build a fresh engraving context and print it. Engraving screens print their
        /// existing context and listen for completion. Any other screen shows the print failure
        /// message.
        /// </summary>
        private void PrintOrderToPdf(UICommunicationEventArgs e)
        {
            object[] printDetails = ((UIEventArgs<object>)e).Data as object[];

            if (ReportType == ReportType.EngravingBomCombined || ReportType == ReportType.EngravingBomCombinedStandard)
            {
                EngravingDocumentViewerDataContext docViewerDataContext = new EngravingDocumentViewerDataContext(this.PrintCoverPage, ReportType);
                // Kept in the field so EngravingBOMReportDVDataContext_PropertyChanged can clear
                // its OnWorkDone hook afterwards.
                engravingBOMDVDataContext = docViewerDataContext;
                docViewerDataContext.OnWorkDone = EngravingBOMReportDVDataContext_PropertyChanged;
                engravingBOMDVDataContext.CreateReportPaginator();
                engravingBOMDVDataContext.WorkInProgress = false;

                engravingBOMDVDataContext.PrintPDFReport(new string[] { printDetails[0].ToString(), printDetails[1] == null ? string.Empty : printDetails[1].ToString() }, this.PdfGenerationErrorCallback, Convert.ToBoolean(printDetails[2]));

            }
            else if (ReportType == ReportType.Engraving || ReportType == ReportType.EngravingStandard)
            {
                if (DVDataContext != null)
                {
                    // Removing before adding keeps exactly one subscription when this event
                    // repeats, so PrintToPDFCompleted is published once per print.
                    this.RemovePropertyChangeListener(this.DVDataContext, DVDataContext_PropertyChanged);
                    this.AddPropertyChangeListener(this.DVDataContext, DVDataContext_PropertyChanged);
                    this.DVDataContext.PrintPDFReport(new string[] { printDetails[0].ToString(), printDetails[1] == null ? string.Empty : printDetails[1].ToString() }, this.PdfGenerationErrorCallback, Convert.ToBoolean(printDetails[2]));
                }
            }
            else
            {
                string reportFunctionType = VisualIdManager.GetManager().GetString(I18NStringKey.DocViewerPrintFail, GetReportHeaderString());
                this.MessageDialogService.ShowError(reportFunctionType, false);
            }
        }

        /// <summary>
        /// Clears the shared wizard flag and re-notifies the two properties that read it, so the
        /// print button and engraving entry reappear on this screen.
        /// </summary>
        private void EngravingManagerWizardViewUnloaded(UICommunicationEventArgs e)
        {
            isEngravingManagerWizardOpen = false;
            RaisePropertyChangedEvent("HasPrintButtonRequired");
            RaisePropertyChangedEvent("IsEngravingManagerSupported");
        }

        /// <summary>
        /// Reacts to the first WorkInProgress change reported by the engraving context, clears its
        /// hook so later changes are ignored, and publishes PrintToPDFCompleted with the report
        /// type.
        /// </summary>
        private void EngravingBOMReportDVDataContext_PropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "WorkInProgress")
            {
                if (engravingBOMDVDataContext is EngravingDocumentViewerDataContext engravingDVDataContext)
                {
                    engravingDVDataContext.OnWorkDone = null;
                }
                var uiCommmeventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.PrintToPDFCompleted, ReportType);
                this.EventMessenger.PublishUICommunicationEvent(uiCommmeventArgs);
            }

        }

        /// <summary>
        /// Reacts only when WorkInProgress turns false, then unsubscribes, so each later print must
        /// register again, as PrintOrderToPdf does.
        /// </summary>
        private void DVDataContext_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "WorkInProgress" && !DVDataContext.WorkInProgress)
            {
                var uiCommmeventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.PrintToPDFCompleted, ReportType);
                this.EventMessenger.PublishUICommunicationEvent(uiCommmeventArgs);
                this.RemovePropertyChangeListener(this.DVDataContext, DVDataContext_PropertyChanged);
            }
        }

        /// <summary>
        /// Stores the templates and refreshes. On the bill of materials screen it also resets both
        /// export result states, so messages from an earlier export disappear.
        /// </summary>
        private void OnSelect(UIEventArgs e)
        {
            this.reportTemplates = (e as UIEventArgs<object>).Data as Belridor.Gulliver.ModelViews.ReportTemplateModelView[];
            RefreshReport();

            if ((e as UIEventArgs<object>).UIContext == QuantumResiUIContext.BillOfMaterial)
            {
                ClearAllReponse();
            }
        }

        /// <summary>
        /// Cancels an active spec sheet download, detaches the static network handler and releases
        /// the viewer context. The removal uses a new delegate instance, but delegates compare
        /// equal by target and method, so the original handler is still detached.
        /// </summary>
        protected override void OnDispose()
        {
            if (this.SpecSheetDownloadState != SpecSheetDownloadState.None)
            {
                this.SpecSheetDownloadState = SpecSheetDownloadState.None;
                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Cancel();
                    cancellationTokenSource.Dispose();
                }

            }

            NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(NetworkChange_NetworkAddressChanged);

            if (DVDataContext != null)
            {
                DVDataContext.PropertyChanged -= OnDVDataContextPropertyChanged;
                DVDataContext.Dispose();
            }
            base.OnDispose();
        }

        public ICommand DownloadSpecSheetsCommand { get; private set; }
        public ICommand CancelSpecSheetDownloadCommand { get; private set; }
        public ICommand CancelExportToOQTCommand { get; private set; }

        /// <summary>
        /// State is reset first so the UI returns to idle at once. Outside the bill of materials
        /// screen the same cancel button stops a PDF save through the shared cancellation provider.
        /// Otherwise it cancels the download token, only if not already cancelled, and runs the
        /// fail callback.
        /// </summary>
        private void CancelSpecSheetDownload(object obj)
        {
            SpecSheetDownloadState = SpecSheetDownloadState.None;
            if (this.ReportType != ReportType.BillOfMaterial)
            {
                Singleton<ReportCancellationTokenProvider>.Instance.RequestSaveToPdfCancel();
                return;
            }

            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }

            if (specSheetDownloadCallbacks != null)
            {
                specSheetDownloadCallbacks.SpecSheetDownloadFailCallback();
            }
        }

        /// <summary>
        /// Cancelling runs CancelOQT through the token registration, which sets the state back to
        /// None. The source is then dropped, so a second cancel does nothing.
        /// </summary>
        private void CancelExportToOQT(object obj)
        {
            if (this.cancelationSource != null)
            {
                this.cancelationSource.Cancel();
                this.cancelationSource = null;
            }
        }

        /// <summary>
        /// Returns both export areas to None so their messages hide. Setting the quoting tool state
        /// also publishes ExportToOQTInProcess when it was InProgress.
        /// </summary>
        private void ClearAllReponse()
        {
            this.ExportToOQTState = ExportToOQTState.None;
            this.ExportTomyProjectsState = ExportTomyProjectsState.None;
        }

        /// <summary>
        /// Runs in this order: connectivity check, save dialog, request build, empty-model check,
        /// callbacks, then the async chain. Cancelling the dialog or finding no model numbers
        /// returns before any state changes, so the download button stays enabled.
        /// </summary>
        private void DownloadSpecSheets(object obj)
        {
            ClearAllReponse();
            if (this.specSheetUtility.CanDownloadSpecSheets())
            {
                var saveFileCaption = languageManager.GetString(I18NStringKey.SpecSheetsFileNameCaption);
                var pdfExtension = SpecSheetServiceManager.FileExtensionFilterString;
                var downloadPath = UtilityFunctions.GetFileNameFromFileService(pdfExtension, saveFileCaption, true, pdfFileExtension);
                if (string.IsNullOrWhiteSpace(downloadPath))
                {
                    return;
                }
                // A new download: the model numbers are not taken from the cache but built afresh from the
                // current BOM sync data.
                SpecSheetServiceRequestDto specSheetServiceRequestDto = this.specSheetUtility.GetSpecSheetGenerationOptions<BOMReportDataSyncManager>(fetchModelNumberFromCache: false);

                if (specSheetServiceRequestDto.ModelNumbers.Length == 0)
                {
                    this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SpecSheetNoModelsFound), false);
                    return;
                }
                // These callbacks are passed on to the download utility; the fail callback also
                // runs when generation fails or the user cancels.
                specSheetDownloadCallbacks = new SpecSheetDownloadCallback()
                {
                    SpecSheetDownloadCompleteCallback = SpecSheetDownloadComplete,
                    SpecSheetDownloadFailCallback = OnSpecSheetDownloadFailed
                };
                GenerateAndQueueSpecSheetDownloadAsync(specSheetServiceRequestDto, downloadPath);
            }
            else
            {
                this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SpecSheetDownloadNoInternet), false);
            }
        }

        /// <summary>
        /// Chains three stages: the generation call on a background task, response handling that
        /// yields a URL task flattened by Unwrap, and the file download. Each continuation passes
        /// null when the previous stage did not run to completion, so a faulted stage is handled as
        /// a failure instead of rethrowing.
        /// </summary>
        private void GenerateAndQueueSpecSheetDownloadAsync(SpecSheetServiceRequestDto options, string downloadPath)
        {
            // Stored first because DownloadSpecSheetsFromUrl and SpecSheetDownloadComplete read
            // the target path from the field, not from an argument.
            specSheetIntendedDownloadFilePath = downloadPath;
            originalPayload = options;
            GetSpecSheetsUrlAsync(options).ContinueWith(p => HandleSpecSheetGenerationResponse(p.Status == TaskStatus.RanToCompletion ? p.Result : null)).Unwrap()
                .ContinueWith(p => DownloadSpecSheetsFromUrl(p.Status == TaskStatus.RanToCompletion ? p.Result : null, options));
        }

        /// <summary>
        /// If the user already cancelled, the state is None and no task is started. Otherwise a
        /// background task turns the response into a URL, or into a failure that resets state and
        /// runs the fail callback. Outside test mode it shows either the network failure text or
        /// the empty result text. In every case it publishes SpecSheetsDownloadState for
        /// OnSpecSheetDownloadStateChanged.
        /// </summary>
        private Task<string> HandleSpecSheetGenerationResponse(SpecSheetServiceResponseDto response)
        {
            if (this.SpecSheetDownloadState == SpecSheetDownloadState.None)
            {
                return null;
            }
            return Task<string>.Factory.StartNew(() =>
            {
                string specSheetUrl = null;
                // The checks run in this order so the URL is read only after null and error
                // responses have been excluded.
                if (response == null || response.HasError || response.Data.URL.Equals(string.Empty))
                {
                    this.SpecSheetDownloadState = SpecSheetDownloadState.None;

                    if (specSheetDownloadCallbacks != null)
                    {
                        specSheetDownloadCallbacks.SpecSheetDownloadFailCallback();
                    }
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        if (response == null || response.HasError)
                        {
                            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () => { this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SpecSheetDownloadNetFailure), false); });
                            if (response != null)
                            {
                                if (response.HasError)
                                {
                                    Log.LogInformation("Spec Sheet Generation Response Error");

                                    if (response?.ErrorDetail != null)
                                    {
                                        Log.LogInformation("{ErrorDetail}", response?.ErrorDetail?.ToString());
                                    }
                                }
                            }
                        }
                        else if (response.Data.URL.Equals(string.Empty))
                        {
                            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, new Action(() => { this.MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.SpecSheetsEmpty), false); }));
                        }
                    }
                }
                else
                {
                    specSheetUrl = response.Data.URL;
                }
                // For example, a response with a URL publishes Downloading, while an empty URL
                // publishes Failed, which subscribers map back to None. The failed model number is
                // sent alongside, or null when there is no data.
                SpecSheetDownloadState state = string.IsNullOrEmpty(specSheetUrl) ? SpecSheetDownloadState.Failed : SpecSheetDownloadState.Downloading;
                var uiCommmeventArgs = new UICommunicationEventArgs(UICommunicationType.SpecSheetsDownloadState, new object[] { state, response?.Data?.FailedModelNumber });
                this.EventMessenger.PublishUICommunicationEvent(uiCommmeventArgs);
                return specSheetUrl;
            });
        }

        private Task<SpecSheetServiceResponseDto> GetSpecSheetsUrlAsync(SpecSheetServiceRequestDto specSheetGenerationOptions)
        {
            // Marked Requested before the background call starts, so a network change during the
            // request is handled by the Requested branch of the network handler.
            this.SpecSheetDownloadState = SpecSheetDownloadState.Requested;
            return Task<SpecSheetServiceResponseDto>.Factory.StartNew(() => SpecSheetServiceManager.Instance.GetSpecSheets(specSheetGenerationOptions));
        }

        private void DownloadSpecSheetsFromUrl(string specSheetUrl, SpecSheetServiceRequestDto originalPayload)
        {
            // An empty URL means generation already failed and was reported, so nothing is
            // downloaded.
            if (!string.IsNullOrEmpty(specSheetUrl))
            {
                HttpClientProvider provider = new HttpClientProvider();
                // The provider's progress, completion and cancel events drive the state and
                // progress properties. They stay attached only for the duration of the utility
                // call below.
                provider.DownloadProgressEventHandler += new EventHandler<ProgressChangedEvent>(client_DownloadProgressChanged);
                provider.DownloadCompleteEventHandler += new EventHandler<ProgressChangedEvent>(client_DownloadFileCompleted);
                provider.DownloadCanceledEventHandler += new EventHandler<ProgressChangedEvent>(client_DownloadFileCancelled);
                // A fresh token source for each download lets CancelSpecSheetDownload stop only
                // this transfer.
                cancellationTokenSource = new CancellationTokenSource();
                try
                {
                    specSheetUtility.DownloadSpecSheetsFromUrl(specSheetUrl, originalPayload, provider, specSheetDownloadCallbacks, specSheetIntendedDownloadFilePath, cancellationTokenSource.Token);
                }
                catch (Exception e)
                {
                    // Logged and reset rather than rethrown, because this runs in a task
                    // continuation that nothing awaits.
                    Log.LogError(e);
                    SpecSheetDownloadState = SpecSheetDownloadState.None;
                }
                provider.DownloadProgressEventHandler -= new EventHandler<ProgressChangedEvent>(client_DownloadProgressChanged);
                provider.DownloadCompleteEventHandler -= new EventHandler<ProgressChangedEvent>(client_DownloadFileCompleted);
                provider.DownloadCanceledEventHandler -= new EventHandler<ProgressChangedEvent>(client_DownloadFileCancelled);
            }
        }

        private void client_DownloadFileCancelled(object sender, ProgressChangedEvent e)
        {
            // Both end events return the state to None, which re-enables the button through
            // IsSpecSheetDownloadAllowed.
            this.SpecSheetDownloadState = SpecSheetDownloadState.None;
        }

        private void client_DownloadFileCompleted(object sender, ProgressChangedEvent e)
        {
            this.SpecSheetDownloadState = SpecSheetDownloadState.None;
        }

        /// <summary>
        /// Converts byte counts to megabytes with two decimals: 5,242,880 received bytes gives
        /// 5242880 / 1024 / 1024 = 5.0. The state moves to Downloading only once the rounded value
        /// is above zero, which needs about 5,243 bytes, since 0.005 MB rounds to 0.01.
        /// </summary>
        private void client_DownloadProgressChanged(object sender, ProgressChangedEvent e)
        {
            this.SpecSheetDownloadProgress.PercentageDownloaded = e.Percentage;
            this.SpecSheetDownloadProgress.MbDownloaded = Math.Round(e.ReceivedBytes / 1024.0 / 1024.0, 2);
            this.SpecSheetDownloadProgress.MbTotalDataToDownload = Math.Round(e.TotalBytes / 1024.0 / 1024.0, 2);
            if (this.SpecSheetDownloadProgress.MbDownloaded > 0)
            {
                this.SpecSheetDownloadState = SpecSheetDownloadState.Downloading;
            }
        }

        public ICommand EditRFICommand { get; private set; }
        public ICommand ExportRFICommand { get; private set; }
        public ICommand ClosePopupCommand { get; private set; }
        /// <summary>
        /// Opens the RFI editor as a modeless window, so the report stays usable while RFIs are
        /// edited.
        /// </summary>
        private void EditRFI(object parameter)
        {
            DialogHandle dialog = PrepareDialog("RFIView");
            ShowViewAsModelessDialog(dialog, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.RFIs));
        }

        /// <summary>
        /// The suggested file name is the project name followed by RFIs. The folder is checked for
        /// write access first, so an unwritable folder shows the check's message and nothing is
        /// written.
        /// </summary>
        private void ExportRFI(object parameter)
        {
            string saveFileCaption = string.Format("{0} RFIs", Project.Fetch().Name);
            string filterString = "Belridor RFI Files|*.csv";
            string preferredExtension = ".csv";
            string filename = UtilityFunctions.GetFileNameFromFileService(filterString, saveFileCaption, true, preferredExtension);
            if (!string.IsNullOrEmpty(filename))
            {
                var hasAccess = UtilityFunctions.HasWriteAccessToFolder(filename, false);
                if (!hasAccess.Result)
                {
                    this.MessageDialogService.ShowError(hasAccess.Message, false);
                    return;
                }
                UtilityFunctions.SetWaitCursor();
                ProjectModelView.GetInstance.ExportRFIToCSV(filename);
                UtilityFunctions.SetDefaultCursor();
            }
        }

        /// <summary>
        /// Gatekeeper for printing and export, which may show up to three dialogs and returns false
        /// once the user declines. For bill of materials output, it first warns about unengraved
        /// keypads when bit 128 of the category option is set, then warns about hubs when
        /// ReportUtility returns a message. Submittal-phase projects of some product types must
        /// then confirm.
        /// </summary>
        private bool CanBeProceed()
        {
            bool canBeProceed = true;
            // check for the hub limit
            // BOM report Or (ReportPackage with BOM checkbox is selected)
            if (ReportType == ReportType.BillOfMaterial || (ReportType == ReportType.ReportPackage && isBOMSelectedInReportPackage))
            {
                if (projectHasUnengravedPalladiom && (((long)selectedReportControlCategoryTypeOption & 128) != 0))
                {
                    // The UI is disabled while the confirmation is open and re-enabled whatever
                    // the answer.
                    DisableUI();
                    string message = VisualIdManager.GetManager().GetString(I18NStringKey.BOMOQTOutOfDateForEngraving);
                    if (!MessageDialogService.ShowConfirmationDialogBoxOnActiveWindow(message))
                    {
                        canBeProceed = false;
                    }
                    EnableUI();
                }
                if (canBeProceed)
                {
                    string warningMessage = ReportUtility.GetSufficientHubPresentWarningMessage();
                    // An empty warning proceeds without a dialog; otherwise only Yes proceeds.
                    canBeProceed = string.IsNullOrEmpty(warningMessage)
                        || MessageDialogService.ShowDialogBoxOnActiveWindow(warningMessage, VisualIdManager.GetManager().GetString(I18NStringKey.MessageBoxWarningCaption), CustomDialogButtons.YesNo, CustomDialogIcons.Question) == CustomDialogResults.Yes;
                }
            }

            //check for submittal mode
            if (canBeProceed && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct() && ProjectModelView.GetInstance.ProjectPhase == ProjectPhaseType.Submittal)
            {
                string yesNoMessage = VisualIdManager.GetManager().GetString(I18NStringKey.SubmittalsReportPackageQuestion);
                string message = VisualIdManager.GetManager().GetString(I18NStringKey.BelridorMessageBoxCaptionName);
                // Only an explicit No stops here; any other dialog result proceeds.
                if (MessageDialogService.ShowDialogBoxOnActiveWindow(yesNoMessage, message, CustomDialogButtons.YesNo, CustomDialogIcons.Question) == CustomDialogResults.No)
                {
                    canBeProceed = false;
                }
            }
            return canBeProceed;
        }

        /// <summary>
        /// Maps the screen's UIContext to a localized header, used as the suggested file name in
        /// save dialogs and inside failure messages. Most branches pick a key and fall through to
        /// languageManager, while some return directly through VisualIdManager. Unknown contexts
        /// fall back to the bill of materials header.
        /// </summary>
        private string GetReportHeaderString()
        {
            I18NStringKey headerId = I18NStringKey.ReportHeaderBOM;
            if (this.UIContext == QuantumResiUIContext.BillOfMaterial)//VisualID is 7351
            {
                headerId = I18NStringKey.ReportHeaderBOM;
            }
            else if (this.UIContext == QuantumResiUIContext.LoadScheduleReport)//VisualID is 13091
            {
                headerId = I18NStringKey.NewLoadScheduleReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.DevicesReport)//VisualID is 20287
            {
                headerId = I18NStringKey.DevicesReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.ShadeScheduleReport)//VisualID is 15699
            {
                headerId = I18NStringKey.ShadeScheduleReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.EngravingReport)//VisualID is 13517
            {
                headerId = I18NStringKey.ReportHeaderOrderEngravings;
            }
            else if (this.UIContext == QuantumResiUIContext.ReportPackage)
            {
                headerId = I18NStringKey.ReportHeaderPackage;
            }
            else if (this.UIContext == QuantumResiUIContext.ProjectInformationReport)
            {
                headerId = I18NStringKey.ProjectInfoReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.IntegrationReport)
            {
                headerId = I18NStringKey.IntegrationReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.OneLineReport)
            {
                headerId = I18NStringKey.OneLineReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.WiringReport)
            {
                headerId = I18NStringKey.WiringReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.HomeOwnerEditReport)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.HomeOwnerEditReportHeader);
            }
            else if (this.UIContext == QuantumResiUIContext.VacationModeTimeClockEventsReport)
            {
                headerId = I18NStringKey.VacationModeTimeClockEventsReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.DMXChannelReport)
            {
                headerId = I18NStringKey.DMXChannelReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.DeviceInstallationReport)
            {
                headerId = I18NStringKey.DeviceInstallationReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.EngravingManagerWizard)
            {
                headerId = I18NStringKey.BackLitPallathmReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.SequenceOfOperations)
            {
                headerId = I18NStringKey.SequenceOfOperationsReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.BallastLinkScheduleReport)
            {
                headerId = I18NStringKey.BallastLinkScheduleHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.PanelSchedule)
            {
                headerId = I18NStringKey.PanelScheduleReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.LoadWiringReport)
            {
                headerId = I18NStringKey.LoadWiringReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.BACnetReport)
            {
                headerId = I18NStringKey.BACnetReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.DMXScheduleReport)
            {
                headerId = I18NStringKey.DMXScheduleReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.ControlIntent)
            {
                headerId = I18NStringKey.ControlIntentReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.KeypadProgramming)
            {
                headerId = I18NStringKey.KeypadProgrammingReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.PreStartupChecklistReport)
            {
                headerId = I18NStringKey.PreStartupChecklistReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.FixtureAssumptions)
            {
                headerId = I18NStringKey.FixtureAssumptionsReportHeader;
            }
            else if (this.UIContext == QuantumResiUIContext.SpecSheetsCover)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.SpecSheetsCoverReportHeader);
            }
            else if (this.UIContext == QuantumResiUIContext.RFIReport)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.RFIReportHeader);
            }
            else if (this.UIContext == QuantumResiUIContext.RiserReport)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.RiserReportHeader);
            }
            else if (this.UIContext == QuantumResiUIContext.OblaniaConfigurationReport)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.OblaniaConfigurationReportHeader);
            }
            else if (this.UIContext == QuantumResiUIContext.PoEConnectionReport)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.PoEConnectionReportHeader);
            }


            return languageManager.GetString(headerId);
        }

        /// <summary>
        /// Returns silently while a previous generation is still running, so the newer selection is
        /// dropped rather than queued. Otherwise it disposes the old context, issues a fresh token
        /// through the shared cancellation provider, builds the new context and recomputes the
        /// engraving warning flags.
        /// </summary>
        private void RefreshReport()
        {
            if (IsReportTemplateValid())
            {
                if (this.DVDataContext != null)
                {
                    if (this.DVDataContext.WorkInProgress)
                    {
                        return;
                    }
                    this.DVDataContext.Dispose();
                }
                Singleton<ReportCancellationTokenProvider>.Instance.GenerateNewCancellationToken();
                CreateNewDataContext();
                OnPropertyChanged(nameof(IsRFIReportGenerated));

                projectHasUnengravedPalladiom = false;
                isBOMSelectedInReportPackage = false;
                // Looked up on every refresh but used only for MyRoom projects, where BOM
                // visibility in the package and unengraved keypads decide the warning in
                // CanBeProceed.
                var bomReportModel = ReportOption.GetAllOptions().FirstOrDefault(r => r.ReportType == ReportType.BillOfMaterial);
                if (GulliverConfiguration.Instance.ProductType == ProductType.MyRoom)
                {
                    // Walks every control station device under every domain's root area. A device
                    // counts only if IsPalladiomKeypad is true, it is ordered pre-assembled and it
                    // is not completely engraved.
                    projectHasUnengravedPalladiom = Project.Fetch()
                                                    .GetDomains()
                                                    .SelectMany(d => d.RootArea.GetAllControlStationDevices())
                                                    .Any(csd => csd.IsPalladiomKeypad
                                                             && csd.GetEngravingOrderStyle() == EngravingOrderStyle.PreAssembled
                                                             && !csd.IsEngravedCompletely);
                    isBOMSelectedInReportPackage = bomReportModel.IsReportVisibleInReportPackage;
                }
            }
        }

        /// <summary>
        /// Asks the current context to stop generating; nothing happens when no report has been
        /// built yet.
        /// </summary>
        private void CancelRefreshReport(UICommunicationEventArgs e)
        {
            this.DVDataContext?.CancelReport();
        }

        /// <summary>
        /// Detaches from the old context before replacing it, so its events no longer reach this
        /// instance. It then raises CanExportReport and IsAnyEnabled, because both derive from the
        /// new context.
        /// </summary>
        private void CreateNewDataContext()
        {
            if (this.DVDataContext != null)
            {
                this.DVDataContext.PropertyChanged -= OnDVDataContextPropertyChanged;
            }

            this.DVDataContext = new DocumentViewerDataContextProvider().GetDocumentViewerDataContext(this.ReportType, this.reportTemplates);
            this.DVDataContext.PropertyChanged += OnDVDataContextPropertyChanged;
            RaisePropertyChangedEvent("CanExportReport");
            RaisePropertyChangedEvent("IsAnyEnabled");
        }

        public ICommand PrintPDFReportCommand { get; private set; }

        /// <summary>
        /// Report types without sub-process PDF generation follow CanExportReport. The others may
        /// save before the first provider exists, and afterwards only while the provider reports
        /// ready.
        /// </summary>
        public bool CanSaveToPdf
        {
            get
            {
                if (!this.ReportType.SupportsSubProcessPDfGeneration())
                {
                    return this.CanExportReport;
                }
                return reportPdfProvider is null || reportPdfProvider.IsReady;
            }
        }

        /// <summary>
        /// A null context counts as not busy, so export is allowed before the first refresh.
        /// </summary>
        public bool CanExportReport => !(DVDataContext?.WorkInProgress ?? false);

        /// <summary>
        /// True when the viewer context is enabled or when a PDF save is currently possible.
        /// </summary>
        public bool IsAnyEnabled => DVDataContext?.IsEnabled is true || CanSaveToPdf;

        /// <summary>
        /// Turns the context's own change events into asynchronous notifications for the properties
        /// derived from them.
        /// </summary>
        private void OnDVDataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(DocumentViewerDataContext.WorkInProgress))
            {
                this.RaisePropertyChangedEventAsync(nameof(this.CanExportReport));
            }
            if(e.PropertyName == nameof(DocumentViewerDataContext.IsEnabled))
            {
                this.RaisePropertyChangedEventAsync(nameof(this.IsAnyEnabled));
            }
        }

        /// <summary>
        /// async void because it is a command and event handler. Flow: clear earlier export
        /// results, run the CanBeProceed dialogs, ask for a path whose parent folder exists, and
        /// announce InteractiveViewStartedPrintingToPDF. Then either run the engraving order flow
        /// or hand the context to the report PDF provider.
        /// </summary>
        private async void PrintPDFReport(object parameter)
        {
            ClearAllReponse();

            if (!CanBeProceed())
            {
                return;
            }

            if (DVDataContext != null)
            {
                var printedFileName = UtilityFunctions.GetFileNameFromFileService(pdfFilterString, GetReportHeaderString(), true, pdfFileExtension, false);
                // Stored in the static field before it is validated, because the engraving merge
                // later saves to this path.
                filePathForPrintToPdf = printedFileName;
                if (string.IsNullOrEmpty(printedFileName) || !Directory.GetParent(printedFileName).Exists)
                {
                    return;
                }

                var uiCommmeventArgs = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.InteractiveViewStartedPrintingToPDF);
                this.EventMessenger.PublishUICommunicationEvent(uiCommmeventArgs);
                if (DVDataContext.ReportType == ReportType.Engraving)
                {
                    PrintEngravingPdfReport();
                }
                else
                {
                    // Created for each save. Its registration re-evaluates CanSaveToPdf on
                    // cancellation, and the finally block disposes it and re-notifies whatever the
                    // outcome.
                    CancellationTokenSource pdfCancellationTokenSource = new CancellationTokenSource();

                    // Loads engraving data, behind a busy indicator, before generation when the
                    // report or a package containing the engraving report needs it.
                    if (IsEngravingDataRequiredByReport())
                    {
                        LoadEngravingData();
                    }

                    try
                    {
                        // Created once per instance and reused, so its IsReady state carries over
                        // between saves.
                        reportPdfProvider ??= ReportPdfProviderFactory.GetReportPdfProvider(ReportType);

                        pdfCancellationTokenSource.Token.Register(() =>
                        {
                            RaisePropertyChangedEvent(nameof(CanSaveToPdf));
                        });
                        await reportPdfProvider.InitiateGenerationAsync(this.DVDataContext, printedFileName, true, pdfCancellationTokenSource.Token);
                    }
                    catch (Exception ex)
                    {
                        // Generation failures go through the same callback as context-driven
                        // prints, so the user sees one dialog.
                        PdfGenerationErrorCallback(ex.Message);
                    }
                    finally
                    {
                        pdfCancellationTokenSource.Dispose();
                        RaisePropertyChangedEvent(nameof(CanSaveToPdf));
                    }
                }

            }
            else
            {
                string reportFunctionType = VisualIdManager.GetManager().GetString(I18NStringKey.DocViewerPrintFail, GetReportHeaderString());
                this.MessageDialogService.ShowError(reportFunctionType, false);
            }

        }

        /// <summary>
        /// The screen counts as a package if either it or its context reports ReportPackage. A
        /// package then needs engraving data only when the engraving report is visible in it.
        /// </summary>
        private bool IsEngravingDataRequiredByReport()
            => ReportType == ReportType.Engraving ||
            ((ReportType == ReportType.ReportPackage || DVDataContext.ReportType == ReportType.ReportPackage)
            && ReportOption.GetAllOptions().Any(p => p.ReportType == ReportType.Engraving && p.IsReportVisibleInReportPackage));

        /// <summary>
        /// Event-driven counterpart of the engraving branch of PrintPDFReport, without the
        /// CanBeProceed dialogs. Any exception, including one from the merge, is logged and shown
        /// as the print failure message.
        /// </summary>
        private void DownloadEngravingReport(object parameter)
        {
            try
            {
                var selectedEngravingOrderFilePath = this.GetReportHeaderString();
                var printedFileName = UtilityFunctions.GetFileNameFromFileService(
                    pdfFilterString,
                    selectedEngravingOrderFilePath,
                    true,
                    pdfFileExtension);
                filePathForPrintToPdf = printedFileName;
                if (string.IsNullOrEmpty(printedFileName)
                    || !Directory.GetParent(printedFileName).Exists)
                {
                    return;
                }

                this.PrintEngravingPdfReport();
            }
            catch (Exception e)
            {
                Log.LogError(e, "Exception occurred while generating engraving report pdf");
                this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(
                    I18NStringKey.DocViewerPrintFail,
                    this.GetReportHeaderString()), false);
            }
        }

        /// <summary>
        /// Builds an engraving order step by step: reset the three flags, load engraving data,
        /// snapshot the cover page choice, and create the temp folder and PDF paths. It then writes
        /// the EGR and CSV files and renders the combined BOM PDF. The merge runs from whichever
        /// completion handler finds its required flags set.
        /// </summary>
        private void PrintEngravingPdfReport()
        {
            isEngravingBomPdfCreated = false;
            isEngravingPdfCreated = false;
            isEngravingOrderXmlCreated = false;

            LoadEngravingData();
            isPrintCoverPage = this.PrintCoverPage;
            CreateTemporaryDirectoryAndFiles();
            ExportToEngravingOrderXml(TemporaryDirectory);
            ExportToPstoreEngravingOrderCSV(TemporaryDirectory);
            if (isEngravingPdfCreated && isEngravingOrderXmlCreated && isEngravingBomPdfCreated)
            {
                AppendEngravingReportToBomAndAttachEgrAndCSVFile();
            }

            // Product types accepted by IsQuantumResiOrRadioRa3 render the combined engraving and
            // BOM template; others render the engraving template alone.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                this.engravingBOMDVDataContext = new DocumentViewerDataContext(this.PrintCoverPage, ReportType.EngravingBomCombined, new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.EngravingBOMReportCombined) });
            }
            else
            {
                this.engravingBOMDVDataContext = new DocumentViewerDataContext(this.PrintCoverPage, ReportType.Engraving, new ReportTemplateModelView[] { ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.Engraving) });
            }

            // The paginator is created and WorkInProgress cleared before PrintPDFReport, so the
            // listener added next sees the change that marks the end of rendering.
            engravingBOMDVDataContext.CreateReportPaginator();
            engravingBOMDVDataContext.WorkInProgress = false;
            this.RemovePropertyChangeListener(engravingBOMDVDataContext, EngravingBOMDVDataContext_PropertyChanged);
            AddPropertyChangeListener(engravingBOMDVDataContext, EngravingBOMDVDataContext_PropertyChanged);
            // Renders into the temp BOM path, not the user's path; the file the user chose is
            // written only by the merge.
            engravingBOMDVDataContext.PrintPDFReport(engravingBOMPdfFileName, PdfGenerationErrorCallback, false);
            // Also listens for the current engraving context finishing, which sets the engraving
            // PDF flag.
            if (DVDataContext != null)
            {
                this.RemovePropertyChangeListener(DVDataContext, EngravingDVDataContext_PropertyChanged);
                this.AddPropertyChangeListener(DVDataContext, EngravingDVDataContext_PropertyChanged);
            }
        }

        /// <summary>
        /// Names the folder Order plus the timestamp, then asks UtilityFunctions to create temp PDF
        /// files named after the two report types inside it. The EGR and CSV export calls and the
        /// final deletion combine the same folder name with the application temp directory.
        /// </summary>
        private void CreateTemporaryDirectoryAndFiles()
        {
            TemporaryDirectory = TEMP_DIRECTORY + DateTime.Now.ToString(dateTimeFormat, CultureInfo.InvariantCulture);
            string engravingOrderFileTitle = ReportType.EngravingBOM.Name;
            engravingBOMPdfFileName = UtilityFunctions.CreateTempFile(pdfFileExtension, engravingOrderFileTitle, TemporaryDirectory);
            engravingOrderFileTitle = ReportType.Engraving.Name;
            engravingPdfFileName = UtilityFunctions.CreateTempFile(pdfFileExtension, engravingOrderFileTitle, TemporaryDirectory);
            engravingOrderFileTitle = VisualIdManager.GetManager().GetString(I18NStringKey.EngravingOrderFileTitle);
        }

        /// <summary>
        /// When the BOM PDF finishes it sets its flag and merges once the EGR file also exists;
        /// this handler does not test the engraving PDF flag. It then detaches and publishes
        /// InteractiveViewPrintedToPDF.
        /// </summary>
        private void EngravingBOMDVDataContext_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "WorkInProgress" && !engravingBOMDVDataContext.WorkInProgress)
            {
                isEngravingBomPdfCreated = true;
                if (isEngravingOrderXmlCreated && isEngravingBomPdfCreated)
                {
                    AppendEngravingReportToBomAndAttachEgrAndCSVFile();
                }
                this.RemovePropertyChangeListener(engravingBOMDVDataContext, EngravingBOMDVDataContext_PropertyChanged);
                var uiCommmeventArgs = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.InteractiveViewPrintedToPDF);
                this.EventMessenger.PublishUICommunicationEvent(uiCommmeventArgs);
            }
        }

        /// <summary>
        /// Detaches only after a merge, so it stays subscribed while the other outputs are still
        /// pending.
        /// </summary>
        private void EngravingDVDataContext_PropertyChanged(PropertyChangeEventArgs e)
        {
            if (e.Value.PropertyName == "WorkInProgress" && !DVDataContext.WorkInProgress)
            {
                isEngravingPdfCreated = true;
                if (isEngravingPdfCreated && isEngravingOrderXmlCreated && isEngravingBomPdfCreated)
                {
                    AppendEngravingReportToBomAndAttachEgrAndCSVFile();
                    this.RemovePropertyChangeListener(DVDataContext, EngravingDVDataContext_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Reads the BOM PDF, embeds the EGR and CSV files that exist, appends the engraving report
        /// PDF, saves to the user's path and opens it. It is static because it is reached from
        /// completion handlers and works only through static fields. Temp folder deletion and flag
        /// reset run even when the BOM file is missing.
        /// </summary>
        private static void AppendEngravingReportToBomAndAttachEgrAndCSVFile()
        {
            using (var pdfOrderEngraving = new ABCPDFDoc())
            {
                // Without the BOM PDF nothing is saved or opened, but cleanup below still runs.
                if (File.Exists(engravingBOMPdfFileName))
                {
                    try
                    {
                        pdfOrderEngraving.Read(engravingBOMPdfFileName);
                        if (File.Exists(engravingOrderXMLFileName))
                        {
                            UtilityFunctions.EmbedFileIntoPdf(pdfOrderEngraving, engravingOrderXMLFileName, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EngravingAttachmentCaption));
                        }
                        // A blank CSV path, left by a failed serialization, fails File.Exists, so
                        // that attachment is skipped.
                        if (File.Exists(engravingOrderCSVFileName))
                        {
                            UtilityFunctions.EmbedFileIntoPdf(pdfOrderEngraving, engravingOrderCSVFileName, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EngravingAttachmentCaption));
                        }
                        using (var pdfEngravingReport = new ABCPDFDoc())
                        {
                            if (File.Exists(engravingPdfFileName))
                            {
                                pdfEngravingReport.Read(engravingPdfFileName);
                                // The count is taken before any deletion. With a cover page the
                                // first page is removed, and a one-page report is not appended at
                                // all. For example, 3 pages with a cover page append 2, and 1 page
                                // with a cover page appends none.
                                int count = pdfEngravingReport.PageCount;

                                if (isPrintCoverPage)
                                {
                                    pdfEngravingReport.PageNumber = 1;
                                    pdfEngravingReport.Delete(pdfEngravingReport.Page);
                                }
                                if (!(isPrintCoverPage && count == 1))
                                {
                                    pdfOrderEngraving.Append(pdfEngravingReport);
                                }
                            }                            
                            // The merged BOM document is saved even when the engraving PDF is
                            // missing, and is then opened with the shell.
                            pdfOrderEngraving.Save(filePathForPrintToPdf);
                            UtilityFunctions.OpenFile(filePathForPrintToPdf);
                            // Waits two seconds after opening the saved file before the documents
                            // are cleared and the temp folder deleted.
                            Thread.Sleep(2000);
                            pdfEngravingReport.Clear();
                        }
                    }
                    catch (global::WebSupergoo.ABCpdf13.Internal.PDFException)
                    {
                        // ABCpdf read or save errors show the localized failure dialog
                        // asynchronously on the UI dispatcher; other exception types are not
                        // caught here.
                        UtilityFunctions.RunOnUIThreadAsync(Application.Current.Dispatcher, new Action(() =>
                        {
                            IMessageDialogService messageDialogService = Singleton<ServiceLocator>.Instance.GetMessageDialogService();
                            string messageText = VisualIdManager.GetManager().GetString(I18NStringKey.EngravingOrderPDFCreationFail);
                            string messageCaption = VisualIdManager.GetManager().GetString(I18NStringKey.MessageBoxErrorCaption);
                            messageDialogService.ShowDialogBoxOnActiveWindow(messageText, messageCaption, CustomDialogButtons.OK, CustomDialogIcons.Error);
                        }));
                    }
                }
                pdfOrderEngraving.Clear();
            }
            // Deletes the run's folder under the application temp directory, the same root used
            // for the EGR and CSV files.
            UtilityFunctions.DeleteDirectoryIfExists(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, TemporaryDirectory));
            isEngravingBomPdfCreated = false;
            isEngravingOrderXmlCreated = false;
            isEngravingPdfCreated = false;
        }

        /// <summary>
        /// Clears the shared engraving project node, creates the EGR file in the run's temp folder
        /// and marks it created. On failure it logs the error, leaves the flag unchanged and
        /// returns whatever path the static field already holds.
        /// </summary>
        internal static string ExportToEngravingOrderXml(string tempDirectory)
        {
            EngravingManager.ProjectNode.Clear();
            try
            {
                Log.LogInformation("ReportViewModel | ExportToEngravingOrderXml. Creating EGR file");
                engravingOrderXMLFileName = EGRManager.CreateEGRFile(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, tempDirectory));
                isEngravingOrderXmlCreated = true;
                Log.LogInformation("ReportViewModel | ExportToEngravingOrderXml. Created EGR file");
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
            }
            return engravingOrderXMLFileName;
        }

        /// <summary>
        /// Runs only for product types accepted by IsQuantumResiOrRadioRa3, with the file name
        /// taken from GetEngravingCSVFileName. A failed serialization blanks the path, so the merge
        /// skips the CSV attachment.
        /// </summary>
        internal static string ExportToPstoreEngravingOrderCSV(string tempDirectory)
        {
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                try
                {
                    Log.LogInformation("ReportViewModel | ExportToPstoreEngravingOrderCSV. Export PStore engraved information in csv file start");
                    var engravingCSVFileName = GetEngravingCSVFileName();
                    engravingOrderCSVFileName = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, tempDirectory, engravingCSVFileName);
                    var serializationStatus = DomainObjectSerializationManager.Serialize<EngravedCSVSerializableDTO>(SerializationFormatType.CSV,
                                                                                                         ObjectType.Project,
                                                                                                         engravingOrderCSVFileName);
                    if (!serializationStatus.Result)
                    {
                        engravingOrderCSVFileName = string.Empty;
                    }
                    Log.LogInformation("ReportViewModel | ExportToPstoreEngravingOrderCSV | engravingOrderCSVFileName - {EngravingOrderCsvFileName}. Export PStore engraved information in csv file completed", engravingOrderCSVFileName);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
            }
            return engravingOrderCSVFileName;
        }

        /// <summary>
        /// Can be called from generation threads. It re-posts itself to the dispatcher at normal
        /// priority and returns, so the dialog always opens on the UI thread. An empty description
        /// is replaced with this screen's generic print failure text.
        /// </summary>
        public void PdfGenerationErrorCallback(string errorDesc)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<string>(this.PdfGenerationErrorCallback), errorDesc);
                return;
            }

            if (string.IsNullOrEmpty(errorDesc))
            {
                errorDesc = VisualIdManager.GetManager().GetString(I18NStringKey.DocViewerPrintFail, GetReportHeaderString());
            }
            
            this.MessageDialogService.ShowError(errorDesc, true);
        }

        /// <summary>
        /// Only the two listed product types get a localized file name; any other product type gets
        /// an empty string.
        /// </summary>
        internal static string GetEngravingCSVFileName()
        {
            string fileName = string.Empty;
            switch (GulliverConfiguration.Instance.ProductType)
            {
                case ProductType.LiteprintHI:
                    fileName = VisualIdManager.GetManager().GetString(I18NStringKey.EngravingOrderCSVFileName);
                    break;
                case ProductType.LiteprintMRF2:
                    fileName = VisualIdManager.GetManager().GetString(I18NStringKey.EngagrinOrderCSVFileNameLP);
                    break;
            }
            return fileName;
        }

        public ICommand ExportReportCommand { get; private set; }
        /// <summary>
        /// On the RFI screen this exports RFIs to CSV; otherwise the report's document exports
        /// itself under the header name. The context is marked refresh-in-progress during the
        /// export and cleared in finally. Any exception is shown through a newly created dialog
        /// service.
        /// </summary>
        private void ExportReport(object parameter)
        {
            ClearAllReponse();

            if (this.reportTemplates == null || this.reportTemplates.Length == 0 || !CanBeProceed())
            {
                return;
            }

            try
            {
                dvDataContext.UpdateReportRefreshInProgress(true);

                if (ReportType == ReportType.RFIReport)
                {
                    ExportRFI(parameter);
                }
                else
                {
                    this.ReportType.GetDocument(PrintCoverPage, this.reportTemplates).Export(this.GetReportHeaderString());
                }

                if(ReportType == ReportType.BillOfMaterial)
                {
                    // Bill of materials exports are also logged as a telemetry event with the
                    // export type and the quote system and user types.
                    DaldeVoUtilities.LogAppCenterEvent("BOM Legacy Export For OQT", new Dictionary<string, string>()
                    {
                        { "Export Type", "To CSV" },
                        { "System Type",  Singleton<QuoteAnalyticsManager>.Instance.GetQuoteSystemTypes() },
                        { "User Type",  Singleton<QuoteAnalyticsManager>.Instance.UserType }
                    });
                }
            }
            catch (Exception ex)
            {
                MessageDialogService messageDialogService = new();
                messageDialogService.ShowError(ex.Message, false);
            }
            finally
            {
                dvDataContext.UpdateReportRefreshInProgress(false);
            }
        }

        public ICommand ExportReportToMyProjectsCommand { get; private set; }
        /// <summary>
        /// Fails early with the no-internet text, also written into the quoting tool message.
        /// Otherwise it builds a BOMDto from the project name, any stored portal project id, the
        /// current user, location and line items, then starts the background request. A failure
        /// while building sets Failed with that state's message.
        /// </summary>
        private void ExportReportToMyProjects(object parameter)
        {
            if (!specSheetUtility.CanDownloadSpecSheets())
            {
                ExportTomyProjectsState = Reports.ExportTomyProjectsState.Failed;
                ExportTomyProjectsMessage = ExportToOQTMessage = languageManager.GetString(I18NStringKey.SpecSheetDownloadNoInternet);
                this.ExportTomyProjectsSubMessage = string.Empty;
                return;
            }

            if (this.reportTemplates == null || this.reportTemplates.Length == 0 || !CanBeProceed())
            {
                return;
            }

            try
            {
                this.dvDataContext.UpdateReportRefreshInProgress(true);

                BOMDto bOMDto = new BOMDto();
                ProjectDetailsDto projectDetailsDto = new ProjectDetailsDto();
                projectDetailsDto.Name = ProjectModelView.GetInstance.Name;
                if (string.IsNullOrWhiteSpace(projectDetailsDto.Name))
                {
                    // A blank project name is replaced by the product type's default project text.
                    projectDetailsDto.Name = GulliverConfiguration.Instance.ProductType.GetProjectMessage();
                }
                // A project that already has a portal id sends it as ProjectDisplayId.
                if (!string.IsNullOrWhiteSpace(ProjectModelView.GetInstance.myProjectsProjectId))
                {
                    projectDetailsDto.ProjectDisplayId = ProjectModelView.GetInstance.myProjectsProjectId;
                }
                var user = UserManager.Instance.GetCurrentUser();
                projectDetailsDto.Description = "Sent from LD+";
                if (user != null)
                {
                    bOMDto.CreatedByUserEmail = user.Username;
                    projectDetailsDto.AssignedToUserMyBelridorId = user.Username;
                }

                projectDetailsDto.Location = GetLocationInfo();
                projectDetailsDto.ProjectStatus = "Design";
                bOMDto.ProjectDetails = projectDetailsDto;

                bOMDto.LineItems = GetLineItems();

                // Reset to None with its message before the background request moves the state to
                // InQueue.
                this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.None;
                ExportTomyProjectsMessage = ExportTomyProjectsStateExtensionMethods.GetMessage(ExportTomyProjectsState, string.Empty);
                ExportTomyProjectsSubMessage = string.Empty;

                ExportToMyProjectsAsAsyncProcess(bOMDto);
            }
            catch (Exception)
            {
                this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.Failed;
                ExportTomyProjectsMessage = ExportTomyProjectsStateExtensionMethods.GetMessage(ExportTomyProjectsState, string.Empty);
                this.ExportTomyProjectsSubMessage = string.Empty;
                return;

            }
            finally
            {
                dvDataContext.UpdateReportRefreshInProgress(false);
            }
        }

        public ICommand ExportReportToOQTCommand { get; private set; }
        /// <summary>
        /// Users who may quote with the hybrid workflow get the summary popup flow, and others the
        /// classic upload. The telemetry event is logged in both cases, including when the classic
        /// flow returns early.
        /// </summary>
        private void ExportReportToOQT(object parameter)
        {
            bool isHybridWorkflowEnabled = UserManager.Instance.GetCurrentUser().CanQuoteUsingHybridWorkflow;
            if(isHybridWorkflowEnabled)
            {
                ExportToOQTViaDTDTFlow();
            }
            else
            {
                ExportToOQTViaClassicFlow();
            }

             DaldeVoUtilities.LogAppCenterEvent("BOM Legacy Export For OQT", new Dictionary<string, string>()
             {
                { "Export Type", "To OQT" },
                { "System Type",  Singleton<QuoteAnalyticsManager>.Instance.GetQuoteSystemTypes() },
                { "User Type",  Singleton<QuoteAnalyticsManager>.Instance.UserType }
            });
        }

        /// <summary>
        /// Saves the project first when it has unsaved changes, then prepares the summary view and
        /// opens its popup through an event.
        /// </summary>
        private void ExportToOQTViaDTDTFlow()
        {

            if (ProjectModelView.GetInstance.NeedsSave)
            {
                this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.SaveProject));
            }
            PrepareDialog("SendToQuotesToolSummaryView");
            this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(QuantumResiUICommunicationType.OpenSendToQuotesToolSummaryPopUp, string.Empty));
        }

        /// <summary>
        /// Requires internet and CanBeProceed. It gets the project and quote numbers, builds the
        /// project BOM with its product list and starts the upload. Errors while building set
        /// Failed with the exception text. The refresh-in-progress flag clears once the upload has
        /// started, not when it finishes.
        /// </summary>
        private void ExportToOQTViaClassicFlow()
        {
            if (RemoteServiceUtilities.GetInternetStatus())
            {
                if (this.reportTemplates == null || this.reportTemplates.Length == 0 || !CanBeProceed())
                {
                    return;
                }

                try
                {
                    var UniqueNumbers = QuoteDataUploadUtilities.GetProjectAndQuoteNumber();
                    int numProjectId = UniqueNumbers.Item1, numQuoteId = UniqueNumbers.Item2;
                    dvDataContext.UpdateReportRefreshInProgress(true);

                    ProjectBOMDto projectBOMDto = QuoteDataUploadUtilities.GetProjectDetails(numProjectId, numQuoteId);
                    projectBOMDto.ProductList = GetProductList();

                    this.exportToOQTCallback = new ExportToOQTCallback()
                    {
                        ExportToOQTCompleteCallback = ExportToOQTComplete,
                        ExportToOQTFailCallback = ExportToOQTFailed
                    };

                    ExportToOQTAsAsyncProcess(projectBOMDto);
                }
                catch (Exception ex)
                {
                    this.ExportToOQTState = ExportToOQTState.Failed;
                    ExportToOQTMessage = ex.Message;
                    return;
                }
                finally
                {
                    dvDataContext.UpdateReportRefreshInProgress(false);
                }
            }
            else
            {
                this.ExportToOQTState = ExportToOQTState.Failed;
                ExportToOQTMessage = languageManager.GetString(I18NStringKey.SpecSheetDownloadNoInternet);
            }
        }

        /// <summary>
        /// Starts the portal request and hands the result to HandleMyProjectsResponse as poll 1.
        /// The request task catches its own exceptions and returns null, so task.Result yields that
        /// null.
        /// </summary>
        private void ExportToMyProjectsAsAsyncProcess(BOMDto BOMDto)
        {
            GetExportDataFromMyProjects(BOMDto).ContinueWith(task =>
            {
                HandleMyProjectsResponse(task.Result, 1);
            });
        }

        /// <summary>
        /// Polling overload: checks the status of an existing request id and carries the poll count
        /// forward.
        /// </summary>
        private void ExportToMyProjectsAsAsyncProcess(string myProjectsRequestId, int messageCount)
        {
            PingQuoteStatusFromMyProjects(myProjectsRequestId).ContinueWith(task =>
            {
                HandleMyProjectsResponse(task.Result, messageCount);
            });
        }


        /// <summary>
        /// HandleOQTResponse turns the priced result into the export state and message once the
        /// upload task ends.
        /// </summary>
        private void ExportToOQTAsAsyncProcess(ProjectBOMDto projectBOMDto)
        {
            GetExportDataFromOQT(projectBOMDto).ContinueWith(task =>
            {
                HandleOQTResponse(task.Result);
            });
        }

        /// <summary>
        /// Drives a polling loop on background threads. A null response, produced when the request
        /// threw, resets to None without a message. For example, a first InQueue answer stores the
        /// request id, sleeps five seconds, shows the queue sub message for count 1 and polls again
        /// with count 2. InProgress does the same using the stored id. Completed needs a display
        /// id; any other status fails.
        /// </summary>
        private void HandleMyProjectsResponse(QuoteSubmissionResponseDto quoteSubmissionResponseDto, int messageCount)
        {
            if (quoteSubmissionResponseDto == null)
            {
                this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.None;
                return;
            }

            if (quoteSubmissionResponseDto.Data == null)
            {
                HandlemyProjectFailedResponse(quoteSubmissionResponseDto);
            }else if (quoteSubmissionResponseDto.Data.Status == "InQueue")
            {
                ProjectModelView.GetInstance.myProjectsRequestId = quoteSubmissionResponseDto.Data.RequestId.ToString();
                // The sleep blocks this background thread for five seconds before the state is
                // shown and the next poll starts.
                Thread.Sleep(ExportTomyProjectsTimeSpan);
                this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.InQueue;
                ExportTomyProjectsMessage = ExportTomyProjectsStateExtensionMethods.GetMessage(ExportTomyProjectsState, string.Empty);
                ExportTomyProjectsSubMessage = ExportTomyProjectsStateExtensionMethods.GetSubMessage(ExportTomyProjectsState, messageCount);
                Log.LogInformation("Request to myProjects is in queue");

                ExportToMyProjectsAsAsyncProcess(ProjectModelView.GetInstance.myProjectsRequestId, messageCount + 1);

            } else if (quoteSubmissionResponseDto.Data.Status == "InProgress")
            {
                Thread.Sleep(ExportTomyProjectsTimeSpan);
                this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.InProgress;
                ExportTomyProjectsMessage = ExportTomyProjectsStateExtensionMethods.GetMessage(ExportTomyProjectsState, string.Empty);
                ExportTomyProjectsSubMessage = ExportTomyProjectsStateExtensionMethods.GetSubMessage(ExportTomyProjectsState, messageCount);
                Log.LogInformation("Request to myProjects is in progress");
                ExportToMyProjectsAsAsyncProcess(ProjectModelView.GetInstance.myProjectsRequestId, messageCount + 1);

            } else if (quoteSubmissionResponseDto.Data.Status == "Completed")
            {
                // A completed answer without a display id is treated as a failure.
                if(quoteSubmissionResponseDto.Data.ProjectDisplayId != null)
                {
                    // Storing the returned id means the next export of this project sends it as
                    // ProjectDisplayId.
                    ProjectModelView.GetInstance.myProjectsProjectId = quoteSubmissionResponseDto.Data.ProjectDisplayId.ToString();

                    this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.Completed;
                    ExportTomyProjectsMessage = ExportTomyProjectsStateExtensionMethods.GetMessage(ExportTomyProjectsState, quoteSubmissionResponseDto.Data.ProjectDisplayId);
                    this.ExportTomyProjectsSubMessage = string.Empty;
                    if(quoteSubmissionResponseDto.Data.CallbackHref.Href != null)
                    {
                        // Opens the callback link through the shell's default handler.
                        Process.Start(new ProcessStartInfo { FileName = quoteSubmissionResponseDto.Data.CallbackHref.Href, UseShellExecute = true });
                    }
                    Log.LogInformation("Request to myProjects is complete");
                }
                else
                {

                    HandlemyProjectFailedResponse(quoteSubmissionResponseDto);
                    Log.LogInformation("Export to myProjects did not return a project display id");
                }
               
            }
            else if (quoteSubmissionResponseDto.Data.Status == "Failed")
            {
                HandlemyProjectFailedResponse(quoteSubmissionResponseDto);
                Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportToMyProjectsFail));
            }
            else {

                HandlemyProjectFailedResponse(quoteSubmissionResponseDto);
                Log.LogInformation("{Message}", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportToMyProjectsFail));
            }

        }
        /// <summary>
        /// Builds the sub message and the dialog text. Failed line items are listed by name: items
        /// B and A give the sub message Invalid model numbers: B, A, while the dialog, built after
        /// sorting, lists A, B. Otherwise the state's generic sub message for count 0 is appended.
        /// The dialog is shown on the dispatcher because this runs on polling tasks.
        /// </summary>
        private void HandlemyProjectFailedResponse(QuoteSubmissionResponseDto quoteSubmissionResponseDto)
        {
            this.ExportTomyProjectsState = Reports.ExportTomyProjectsState.Failed;
            ExportTomyProjectsMessage = ExportTomyProjectsStateExtensionMethods.GetMessage(ExportTomyProjectsState, string.Empty);

            string errorMessage = string.Empty;

            if (quoteSubmissionResponseDto.Data != null && quoteSubmissionResponseDto.Data.FailedLineItems != null && quoteSubmissionResponseDto.Data.FailedLineItems.Any())
            {
                ExportTomyProjectsSubMessage = "Invalid model numbers: " + string.Join(", ", quoteSubmissionResponseDto.Data.FailedLineItems);
                quoteSubmissionResponseDto.Data.FailedLineItems.Sort();
                errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportToMyProjectsFail)
                               + "\n\nmyProjects does not support these models: "
                               + string.Join(", ", quoteSubmissionResponseDto.Data.FailedLineItems)
                               + "\n\nPlease remove any invalid models from your project and retry.";
            }
            else
            {
                ExportTomyProjectsSubMessage = ExportTomyProjectsStateExtensionMethods.GetSubMessage(ExportTomyProjectsState, 0);
                errorMessage = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExportToMyProjectsFail)
                               + "\n" + ExportTomyProjectsSubMessage;
            }
            UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
            {
                this.MessageDialogService.ShowError(errorMessage, false);
            });
        }

        /// <summary>
        /// QuoteDataUploadUtilities interprets the priced response; an empty message keeps the
        /// previous one on screen.
        /// </summary>
        private void HandleOQTResponse(ProjectPriceDto projectDTO)
        {
            (var quoteExportState, var quoteExportMessage ) = QuoteDataUploadUtilities.HandleOQTResponse(projectDTO, true);

            this.ExportToOQTState = quoteExportState;
            if (!string.IsNullOrEmpty(quoteExportMessage))
            {
                ExportToOQTMessage = quoteExportMessage;
            }
        }
        /// <summary>
        /// Sets InQueue as soon as the task starts. Exceptions are passed to the exception
        /// processor and become a null result, which HandleMyProjectsResponse treats as a reset.
        /// </summary>
        private Task<QuoteSubmissionResponseDto> GetExportDataFromMyProjects(BOMDto bOMDto)
        {
            return Task<QuoteSubmissionResponseDto>.Factory.StartNew(() =>
            {
                try
                {
                    this.ExportTomyProjectsState = ExportTomyProjectsState.InQueue;
                    return myProjectsServiceManager.Instance.GenerateQuote(bOMDto);
                }
                catch (Exception ex)
                {
                    Log.LogInformation("Exception occurred while sending myProjects data: ");
                    ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
                }
                return null;
            });
        }
        /// <summary>
        /// Same error handling as the initial request; a null result ends the polling loop.
        /// </summary>
        private Task<QuoteSubmissionResponseDto> PingQuoteStatusFromMyProjects(string myProjectssubmissionId)
        {
            return Task<QuoteSubmissionResponseDto>.Factory.StartNew(() =>
            {
                try
                {
                    return myProjectsServiceManager.Instance.CheckQuoteStatus(myProjectssubmissionId);
                }
                catch (Exception ex)
                {
                    Log.LogInformation("Exception occurred while sending myProjects data: ");
                    ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Error);
                }
                return null;
            });
        }
        /// <summary>
        /// Creates the cancellation source and registers CancelOQT. Setting InProgress publishes
        /// the in-process event. It then schedules a re-notification of AllowCancelOQTExport after
        /// ten seconds and starts the upload with the token.
        /// </summary>
        private Task<ProjectPriceDto> GetExportDataFromOQT(ProjectBOMDto projectBOMDto)
        {
            cancelationSource = new CancellationTokenSource();
            CancellationToken cancelationToken = cancelationSource.Token;
            cancelationToken.Register(CancelOQT);
            this.ExportToOQTState = ExportToOQTState.InProgress;

            Task.Delay(10000).ContinueWith(_ => RaisePropertyChangedEvent("AllowCancelOQTExport"));

            return QuoteDataUploadUtilities.CreateQuoteOnQTT(projectBOMDto, cancelationToken);
        }

        /// <summary>
        /// Runs from the token registration on whichever thread cancels, and returns the state to
        /// None, which publishes the leave-InProgress event.
        /// </summary>
        private void CancelOQT()
        {
            ExportToOQTState = ExportToOQTState.None;
        }

        private void CancelmyProjects()
        {
            ExportTomyProjectsState = Reports.ExportTomyProjectsState.None;
        }
        /// <summary>
        /// Generates the BOM report twice; the first call's result is not used. Items are flattened
        /// and, for product types accepted by IsQuantumOrStandAloneOrMyRoomProduct, filtered by the
        /// BOM sync manager on the UI thread. They are then walked group by group in that filtered
        /// order. When grouping by area, each group yields an assembly title row followed by one
        /// line item row per model number.
        /// </summary>
        private List<ProductDto> GetProductList()
        {
            var productDTOs = new List<ProductDto>();

            var areaReportTemplateModelView = ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.BillOfMaterial);
            areaReportTemplateModelView.GenerateReport(true, false, null);

            var reportTemplateModelView = ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.BillOfMaterial);
            ProjectReportData projectReportInfo = null;
            // Enum.Parse throws if the stored group-by value is not a ReportGroupBy name.
            var reportGroupBy = (ReportGroupBy)Enum.Parse(typeof(ReportGroupBy), reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value);

            List<ProjectReportItem> allReportItemsToDisplay = null;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                projectReportInfo = reportTemplateModelView.GenerateReport(false, true, Project.Fetch().ObservableAreaGroups.Where(areaGroup => areaGroup.IsActive).ToList());
                allReportItemsToDisplay = ((List<object>)projectReportInfo.GetGroupsKey()).SelectMany(groupKey => projectReportInfo.GetItemGroup(groupKey).GetReportItems(ReportItemType.All)).ToList();
                this.RunOnUIThread(() => allReportItemsToDisplay = Singleton<BOMReportDataSyncManager>.Instance.SyncAndFilterReportData(allReportItemsToDisplay));
            }
            else
            {
                projectReportInfo = reportTemplateModelView.GenerateReport(true, true);
                allReportItemsToDisplay = ((List<object>)projectReportInfo.GetGroupsKey()).SelectMany(groupKey => projectReportInfo.GetItemGroup(groupKey).GetReportItems(ReportItemType.All)).ToList();
            }

            foreach (var groupKey in (List<object>)projectReportInfo.GetGroupsKey())
            {
                // Keeps only items that survived the sync filtering, in their filtered order.
                var projectReportItems = projectReportInfo.GetItemGroup(groupKey).GetReportItems(ReportItemType.All)
                                                    .Where(items => allReportItemsToDisplay.Contains(items))
                                                    .OrderBy(item => allReportItemsToDisplay.IndexOf(item))
                                                    .ToList();

                string mappedGroup = null;
                if (reportGroupBy.IsGroupByArea())
                {
                    var areaName = VisualIdManager.GetManager().GetString(I18NStringKey.ApplicationArea, ReportUtilities.ReportCultureInfo);
                    // A group total key takes the localized area label, areas use their report
                    // name, area groups their name, and other keys their full path without the
                    // root area.
                    if (groupKey.Equals(ReportItemType.GroupTotal))
                    {
                        mappedGroup = areaName;
                    }
                    else if (groupKey is Area)
                    {
                        mappedGroup = ((Area)groupKey).ReportName;
                    }
                    else if (groupKey is AreaGroup)
                    {
                        mappedGroup = ((AreaGroup)groupKey).Name;
                    }
                    else
                    {
                        mappedGroup = ((AssignableObjectBase)groupKey).Path.FullPathWithoutRootArea;
                    }
                }

                if (!string.IsNullOrWhiteSpace(mappedGroup))
                {
                    // Backslashes followed by a left-to-right mark are reduced to plain
                    // backslashes, so path separators in the title carry no direction mark.
                    productDTOs.Add(new ProductDto()
                    {
                        ItemType = QTTItemType.AssemblyTitle,
                        ItemName = mappedGroup.Replace("\\\u200E", "\\"),
                        Quantity = 1,
                    });
                }

                foreach (var projectReportItem in projectReportItems)
                {
                    // The quantity is TotalQuantityForAllRooms cast to int, which drops any
                    // fraction.
                    productDTOs.Add(new ProductDto
                    {
                        ItemType = QTTItemType.LineItem,
                        ItemName = projectReportItem.ModelNumber,
                        Quantity = (int)projectReportItem.TotalQuantityForAllRooms
                    });
                }
            }
            return productDTOs;
        }

        /// <summary>
        /// Reads the city and the ISO names of the selected state and country. A missing selection
        /// throws, and ExportReportToMyProjects catches that as a failed export.
        /// </summary>
        private LocationDto GetLocationInfo()
        {
            LocationDto locationDto = new LocationDto()
            {
                City = ProjectModelView.GetInstance.SelectedCityName,
                StateCode = ProjectModelView.GetInstance.SelectedState.LocationStateInfo.ISOName,
                CountryCode = ProjectModelView.GetInstance.SelectedCountry.CountryInfo.ISOName
            };
            return locationDto;
        }
         
        /// <summary>
        /// Like GetProductList, but the group-by parameter is switched to None for the duration, so
        /// each item appears once under its own location. The original value is restored in
        /// finally, even when generation throws. Line items are numbered from 1 in output order.
        /// </summary>
        private List<LineItemDto> GetLineItems()
        {
            List<LineItemDto> lineItemDtos = new List<LineItemDto>();

            var areaReportTemplateModelView = ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.BillOfMaterial);
            areaReportTemplateModelView.GenerateReport(true, false, null);

            var reportTemplateModelView = ProjectModelView.GetInstance.GetReportTemplate(ReportFunctionType.BillOfMaterial);
            ProjectReportData projectReportInfo = null;
            string prevGroupByParamValue = reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value;
            try
            {
                reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value = ReportGroupBy.Unknown.ToString();


                List<ProjectReportItem> allReportItemsToDisplay = null;
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                {
                    projectReportInfo = reportTemplateModelView.GenerateReport(false, true, Project.Fetch().ObservableAreaGroups.Where(areaGroup => areaGroup.IsActive).ToList());
                    allReportItemsToDisplay = ((List<object>)projectReportInfo.GetGroupsKey()).SelectMany(groupKey => projectReportInfo.GetItemGroup(groupKey).GetReportItems(ReportItemType.All)).ToList();
                    this.RunOnUIThread(() => allReportItemsToDisplay = Singleton<BOMReportDataSyncManager>.Instance.SyncAndFilterReportData(allReportItemsToDisplay));
                }
                else
                {
                    projectReportInfo = reportTemplateModelView.GenerateReport(true, true);
                    allReportItemsToDisplay = ((List<object>)projectReportInfo.GetGroupsKey()).SelectMany(groupKey => projectReportInfo.GetItemGroup(groupKey).GetReportItems(ReportItemType.All)).ToList();
                }

                int ind = 0;
                foreach (var groupKey in (List<object>)projectReportInfo.GetGroupsKey())
                {
                    var projectReportItems = projectReportInfo.GetItemGroup(groupKey).GetReportItems(ReportItemType.All)
                                                        .Where(items => allReportItemsToDisplay.Contains(items))
                                                        .OrderBy(item => allReportItemsToDisplay.IndexOf(item))
                                                        .ToList();

                    string locationTitle = null;
                    var areaName = VisualIdManager.GetManager().GetString(I18NStringKey.ApplicationArea, ReportUtilities.ReportCultureInfo);
                    if (groupKey.Equals(ReportItemType.GroupTotal))
                    {
                        locationTitle = areaName;
                    }
                    else if (groupKey is Area)
                    {
                        locationTitle = ((Area)groupKey).ReportName;
                    }
                    else if (groupKey is AreaGroup)
                    {
                        locationTitle = ((AreaGroup)groupKey).Name;
                    }
                    else
                    {
                        locationTitle = ((AssignableObjectBase)groupKey).Path.FullPathWithoutRootArea;
                    }

                    foreach (var projectReportItem in projectReportItems)
                    {
                        ind++;
                        // Prefers the model description, then its default name, and falls back to
                        // the report item's own description when there is no model info.
                        string description = projectReportItem.ModelInfo == null
                                             ? projectReportItem.Description
                                             : (projectReportItem.ModelInfo.Description ?? projectReportItem.ModelInfo.DefaultName);
                        // The location becomes path segments: a title such as Floor\Kitchen
                        // becomes the list Floor, Kitchen.
                        AreaDto area = new AreaDto(locationTitle.Replace("\\\u200E", "\\").Split('\\').ToList());
                        lineItemDtos.Add(new LineItemDto(ind, description, (int)projectReportItem.TotalQuantityForAllRooms, projectReportItem.ModelNumber, area));
                    }

                }
            }
            finally
            {
                reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.BOMGroupBy).Value = prevGroupByParamValue;
            }

            return lineItemDtos;
        }

        /// <summary>
        /// The report package screen works without templates; every other screen needs at least
        /// one.
        /// </summary>
        protected bool IsReportTemplateValid()
        {
            if (this.reportTemplates == null || this.reportTemplates.Length == 0)
            {
                return this.UIContext == QuantumResiUIContext.ReportPackage;
            }
            return true;
        }

        public ICommand OrderEngravingCommand { get; private set; }

        /// <summary>
        /// Closes any earlier popup. With internet and loaded engraving data it marks the wizard
        /// open and opens it modally. Otherwise it shows the could-not-load
        /// popup, which closes on an outside click. The flag is cleared when the wizard view
        /// unloads.
        /// </summary>
        private void OrderEngraving(object parameter)
        {
            ClosePopup();
            if (RemoteServiceUtilities.IsconnectedToInternet && LoadEngravingData())
            {
                isEngravingManagerWizardOpen = true;
                DialogHandle dialog = this.PrepareDialog("EngravingManagerWizard");
                this.ShowViewAsModalDialog(dialog, languageManager.GetString(I18NStringKey.EngravingManagerSupportedProductTypes));
            }
            else
            {
                engravingDataNotLoadedPopup = DialogService.CreatePopupForGivenContent(DynamicMessageContentResolver, "CouldNotLoadEngravingData", false, true);
                if (engravingDataNotLoadedPopup != null)
                {
                    engravingDataNotLoadedPopup.OnClickOutside = ClosePopup;
                    engravingDataNotLoadedPopup.ShowDialogPopup();
                }
                else
                {
                    Log.LogInformation("Could not create CouldNotLoadEngravingData popup.");
                }
            }
        }

        /// <summary>
        /// Sets the busy text, then scopes the busy indicator to the validation with using. Returns
        /// whether every piece of engraving data was loaded.
        /// </summary>
        private bool LoadEngravingData()
        {
            Log.LogInformation("ReportViewModel | LoadEngravingData. Load engraving data started");
            bool isEngravingDataLoaded = false;

            BusyAnimationIndicator.BusyText = languageManager.GetString(I18NStringKey.LoadEngravingDataPleaseWait);

            using (BusyAnimationIndicator.Instance)
            {
                isEngravingDataLoaded = new EngravingValidator().IsAllEngravingDataLoaded();
            }
            Log.LogInformation("ReportViewModel | LoadEngravingData. Load engraving data completed");
            return isEngravingDataLoaded;
        }

        private void ClosePopup(object parameter)
        {
            ClosePopup();
        }

        /// <summary>
        /// Safe to call repeatedly: the field is cleared after closing, so later calls find nothing
        /// to close.
        /// </summary>
        internal void ClosePopup()
        {
            if (engravingDataNotLoadedPopup != null)
            {
                engravingDataNotLoadedPopup.ClosePopup();
                engravingDataNotLoadedPopup = null;
            }
        }

        /// <summary>
        /// Builds an error price response holding a single operation response of the given type.
        /// </summary>
        private ProjectPriceDto GenerateDummyFailureFProjectPriceDto(ServiceOperationResponseType dummyServiceOperationResponseType)
        {

            ProjectPriceDto projectPriceDto = new ProjectPriceDto();
            projectPriceDto.ResponseCode = ServiceResponseCode.Failure;
            ResponseDetailDto responseDetailDto = new ResponseDetailDto();
            responseDetailDto.OperationResponse = new List<OperationResponseDto>();
            responseDetailDto.OperationResponse.Add(new OperationResponseDto()
            {
                ServiceOperationResponseType = dummyServiceOperationResponseType
            });
            projectPriceDto.InnerResponse = responseDetailDto;
            return projectPriceDto;
        }
        /// <summary>
        /// A true payload disables engraving ordering and false enables it.
        /// </summary>
        private void ReportParamsChanged(UICommunicationEventArgs args)
        {
            CanOrderEngraving = !(bool)((UIEventArgs<object>)args).Data;
        }

        /// <summary>
        /// Replaces the value read from preferences in the constructor.
        /// </summary>
        private void ReportParamsWithStartingPageNumberChanged(UICommunicationEventArgs args)
        {
            startingPageNumber = (int)(((UIEventArgs<object>)args).Data);
        }

        /// <summary>
        /// Stores the choice under the current screen's report type, replacing any earlier value
        /// for it.
        /// </summary>
        private void ReportParamsWithPrintPageNumbersChanged(UICommunicationEventArgs args)
        {
            if (this.reportTypePrintPageNumbersDictionary.ContainsKey(this.ReportType))
            {
                this.reportTypePrintPageNumbersDictionary[this.ReportType] = (bool)(((UIEventArgs<object>)args).Data);
            }
            else
            {
                this.reportTypePrintPageNumbersDictionary.Add(this.ReportType, (bool)(((UIEventArgs<object>)args).Data));
            }
        }
    }
}
