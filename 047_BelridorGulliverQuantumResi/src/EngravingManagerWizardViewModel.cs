/*
 * Drives a three-page wizard that checks an engraving order's contact, billing and shipping data,
 * asks where to save the order, and then reacts to report and PDF events on the shared event
 * messenger. Finish on the submission page picks temporary PDF paths, exports the order XML and
 * CSV into a timestamped temp folder and publishes PrintReport. The packing happens later, in
 * OnPdfCreated, once a PrintToPDFCompleted event arrives. There PrepareOrder runs for the
 * non-standard order and then the standard one: AppendAttachments builds a combined BOM PDF, which
 * is zipped into the .heo file and copied beside it, and StartUpload publishes the resulting
 * paths. engravingOrderDetail, the current temp folder name and the cancelled flag are state
 * shared by all these steps, and Cancel sets that flag so a completion event arriving afterwards
 * is ignored.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports.RuntimeReports;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.Wizard;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;
using WebSupergoo.ABCpdf13;

#endregion

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Wizard view model whose page index moves from the starting page (0) to the submission page
    /// (1) and then the processing page (2). Finish, Cancel and the Next and Previous commands
    /// depend on that index together with the processing flags declared below.
    /// </summary>
    [BelridorLogging]
    public class EngravingManagerWizardViewModel : WizardViewModel
    {
        /// <summary>
        /// Engraving order submission page
        /// </summary>
        internal const int EngravingOrdersubmissionPage = 1;

        /// <summary>
        /// Engraving order processing page
        /// </summary>
        internal const int EngravingOrderProcessingPage = 2;

        /// <summary>
        /// Initial page where project details will be shown to the user.
        /// </summary>
        internal const int EngravingStartingPage = 0;

        /// <summary>
        /// Shared project instance; its contact and billing data feed both the mandatory-field
        /// check and every generated file name.
        /// </summary>
        private readonly ProjectModelView projectModelView = ProjectModelView.GetInstance;
        /// <summary>
        /// Starts as true, so Finish is available on the submission page until a WizardFinished
        /// event carrying false turns it off.
        /// </summary>
        private bool isEngravingOrderReviewed = true;

        /// <summary>
        /// Changed only by WizardFinished events that carry a status value. While it stays
        /// Sending, Finish is disabled on the processing page.
        /// </summary>
        private EngravingOrderProcessStatus engravingOrderProcessStatus = EngravingOrderProcessStatus.Sending;
        private const string FONT_NAME = "0";
        private const float FONT_SIZE = 10;
        private const string FONT_STYLE = "Regular";
        private const string pdfFileExtension = ".pdf";
        private const string heoFileExtension = ".heo";
        /// <summary>
        /// Holds every path for one submission: the BOM and engraving PDFs, the standard and
        /// non-standard .heo targets, and the exported XML and CSV. The save dialogs,
        /// AppendAttachments, PrepareOrder and OnPdfCreated all rewrite its fields in turn.
        /// </summary>
        private EngravingOrderDetail engravingOrderDetail = new();
        /// <summary>
        /// Set once a combined BOM report finishes printing to PDF. It lets later completion events
        /// of other report types still trigger packing, and is cleared after a packing run that
        /// throws no exception.
        /// </summary>
        private bool hasEngravingBOMpdfCreated;
        /// <summary>
        /// True from the Finish click until upload starts, the dialog is dismissed or packing ends.
        /// While true, it disables Finish on the submission page and Previous on both later pages.
        /// </summary>
        private bool isEngravingOrderProcessingInProgress;
        private const string TEMP_DIRECTORY = "Order";
        private const string STANDARD_TEMP_DIRECTORY = "Standard_Order";
        /// <summary>
        /// Name of the temp subfolder currently being filled. The save dialogs set it to "Order"
        /// plus a timestamp, and AppendAttachments later replaces it, so the folder that
        /// PrepareOrder zips is the one AppendAttachments created.
        /// </summary>
        private string TempZippedDirectory = string.Empty;
        /// <summary>
        /// Every temp folder name created is appended here, and OnPdfCreated's finally block
        /// deletes each one under the application temp directory. The list is never cleared, so
        /// names from earlier runs are attempted again.
        /// </summary>
        private List<string> TempFileList = new();
        /// <summary>
        /// Set by Cancel and cleared at the start of each save dialog. OnPdfCreated checks it on
        /// entry and again after packing, so that a cancelled order never moves to the processing
        /// page or uploads.
        /// </summary>
        private bool hasEngravingOrderCancelled = false;

        /// <summary>
        /// Custom DateTime format of digits and underscores down to seconds. Two names built within
        /// the same second therefore get the same timestamp part.
        /// </summary>
        private readonly string dateTimeFormat = "MM_d_y_Hmmss";

        public bool IsEngravingOrderProcessingInProgress
        {
            get
            {
                return this.isEngravingOrderProcessingInProgress;
            }

            set
            {
                // Raising the notification only on an actual change keeps bindings from refreshing
                // when the flag is set to the value it already has.
                if (this.isEngravingOrderProcessingInProgress != value)
                {
                    this.isEngravingOrderProcessingInProgress = value;
                    this.RaisePropertyChangedEvent(nameof(this.IsEngravingOrderProcessingInProgress));
                }
            }
        }

        public EngravingOrderProcessStatus EngravingOrderProcessStatus
        {
            get
            {
                return this.engravingOrderProcessStatus;
            }
        }

        public bool ShouldSplitOrder
        {
            get
            {
                // Read from the feature flag on every access rather than cached. Finish copies the
                // value into EngravingReportData so the report side sees the same choice for the
                // whole run.
                return FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.SplitOrder);
            }
        }

        private bool isReportPrintInProgress;
        private bool isCancellingReportPrint;

        public bool IsReportPrintInProgress
        {
            get
            {
                return this.isReportPrintInProgress;
            }

            set
            {
                if (this.isReportPrintInProgress != value)
                {
                    this.isReportPrintInProgress = value;
                    this.OnPropertyChanged(nameof(this.IsReportPrintInProgress));
                }
            }
        }

        public bool IsCancellingReportPrint
        {
            get
            {
                return this.isCancellingReportPrint;
            }

            set
            {
                if (this.isCancellingReportPrint != value)
                {
                    this.isCancellingReportPrint = value;
                    this.OnPropertyChanged(nameof(this.IsCancellingReportPrint));
                }
            }
        }

        public ICommand PrintPdfReportCommand
        {
            get;
            private set;
        }

        public ICommand OpenSupportMailCommand
        {
            get;
            private set;
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command is disabled only when a print is running and a cancel has already been
            // requested. It becomes available again once PrintToPdfCompleteOrCancelled clears both
            // flags.
            PrintPdfReportCommand = new DelegateCommand<object>(PrintPDFReport,
                arg => !IsReportPrintInProgress || !IsCancellingReportPrint);
            OpenSupportMailCommand = new DelegateCommand<object>(url =>
            {
                // The parameter is used as the recipient of a mailto: link, which the system's
                // default mail handler opens.
                UtilityFunctions.StartProcessWithURL(@"mailto:" + url);
            });
        }

        protected override bool CanExecuteFinish(object parameter)
        {
            bool rvalue = false;
            // Finish does different jobs by page: on the submission page it starts the order, and
            // on the processing page it closes the wizard. On page 0 it is never available.
            if (this.CurrentPageIndex == EngravingOrdersubmissionPage)
            {
                if (this.isEngravingOrderReviewed && !this.isEngravingOrderProcessingInProgress)
                {
                    rvalue = true;
                }
            }
            else if (this.CurrentPageIndex == EngravingOrderProcessingPage)
            {
                if (this.engravingOrderProcessStatus != EngravingOrderProcessStatus.Sending)
                {
                    rvalue = true;
                }
            }

            return rvalue;
        }

        /// <summary>
        /// A fresh save-to-PDF cancellation token is made on every Finish, so a cancel requested
        /// earlier does not stop this run.
        /// </summary>
        protected override void Finish(object parameter)
        {
            CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.GenerateNewSaveToPdfCancellationToken();
            if (this.CurrentPageIndex == EngravingOrdersubmissionPage)
            {
                this.IsEngravingOrderProcessingInProgress = true;
                // The split choice is copied before any report is printed, so the reports are
                // built for the same mode as the save dialog chosen below.
                EngravingReportData.ShouldSplitEngravingOrder = ShouldSplitOrder;
                // Disables Finish and Previous right away, because the in-progress flag has just
                // been set.
                this.RaiseCanExecuteChanged();
                if (ShouldSplitOrder)
                {
                    this.ShowSaveAsDialogForUSCanadianOrInternational();
                }
                else
                {
                    this.ShowSaveAsDialog();
                }
            }
            else
            {
                // On the processing page Finish only closes the wizard. It resets the split flag
                // and page index so the next opening starts clean.
                EngravingReportData.ShouldSplitEngravingOrder = false;
                this.ClosePopupView("EngravingManagerWizard");
                this.CurrentPageIndex = EngravingStartingPage;
            }
        }

        protected override bool CanMoveToNextPage(object sender)
        {
            // Next is only possible from the starting page; the processing page is reached only
            // through OnPdfCreated calling the base MoveToNextPage.
            return this.CurrentPageIndex < EngravingOrdersubmissionPage;
        }

        protected override bool CanMoveToPreviousPage(object sender)
        {
            // && binds tighter than ||, so this reads as being on page 2 or page 1, and in either
            // case not processing. From the starting page Previous is never possible.
            return this.CurrentPageIndex == EngravingOrderProcessingPage && !this.isEngravingOrderProcessingInProgress || this.CurrentPageIndex == EngravingOrdersubmissionPage && !this.isEngravingOrderProcessingInProgress;
        }

        protected override void Cancel(object parameter)
        {
            // The PDF cancel is requested before the wizard closes, so report generation that is
            // still running can see it.
            CoreInfrastructure.Singleton<ReportCancellationTokenProvider>.Instance.RequestSaveToPdfCancel();
            if (this.CurrentPageIndex == EngravingOrderProcessingPage)
            {
                // Only on the processing page is there an upload to stop, so only there is the
                // cancel event published.
                UICommunicationEventArgs args = new(QuantumResiUIContext.EngravingManagerWizard, QuantumResiUICommunicationType.CancelProcessingEngravingOrder);
                this.EventMessenger.PublishUICommunicationEvent(args);
            }
            RuntimeReportManager.ClearCache();
            this.ClosePopupView("EngravingManagerWizard");
            this.CurrentPageIndex = EngravingStartingPage;
            // Set after closing so that a PrintToPDFCompleted event still in flight makes
            // OnPdfCreated return at once.
            this.hasEngravingOrderCancelled = true;
            EngravingReportData.ShouldSplitEngravingOrder = false;
        }

        protected override void MoveToNextPage(object parameter)
        {
            // Validation runs before the base move, so the page index never advances while data is
            // incomplete.
            if (this.IsAllMandatoryFieldsPopulated())
            {
                base.MoveToNextPage(parameter);
                // Reaching the submission page publishes a request to show the combined engraving
                // BOM report for review.
                if (this.CurrentPageIndex == EngravingOrdersubmissionPage)
                {
                    ReportType reportType = ReportType.EngravingBomCombined;
                    this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs
                    (
                        QuantumResiUIContext.EngravingManagerWizard,
                        QuantumResiUICommunicationType.ShowReport,
                        reportType
                    ));
                }
            }
            else
            {
                this.MessageDialogService.ShowWarning(VisualIdManager.GetManager().
                    GetI18NManager().GetString(I18NStringKey.FillAllMandatoryFields));
            }
        }

        protected override void MoveToPreviousPage(object parameter)
        {
            // Going back changes which Finish rule applies, so Finish's availability is refreshed
            // explicitly.
            base.MoveToPreviousPage(parameter);
            ((DelegateCommand<object>)this.FinishCommand).RaiseCanExecuteChanged();
        }

        static ILogger<EngravingManagerWizardViewModel> Log
        {
            get
            {
                return BelridorLogging<EngravingManagerWizardViewModel>.Log;
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Completion events from both the wizard and the engraving report contexts drive
            // packing. The other three subscriptions accept only their own context, and the
            // WizardFinished handler accepts only payloads that are bool or a process status.
            this.SubscribeToUICommunicationEvent(this.OnPdfCreated, QuantumResiUICommunicationType.PrintToPDFCompleted, args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard ||
                                                            args.UIContext == QuantumResiUIContext.EngravingReport, true);

            this.SubscribeToUICommunicationEvent(this.EnableDisableSubmitButton, QuantumResiUICommunicationType.WizardFinished, args => args.UIContext == QuantumResiUIContext.EngravingManagerWizard && (args.Data is bool || args.Data is EngravingOrderProcessStatus), false);
            this.SubscribeToUICommunicationEvent(this.PrintToPdfCompleteOrCancelled, QuantumResiUICommunicationType.InteractiveViewPrintedToPDF, args => args.UIContext == QuantumResiUIContext.EngravingReport, false);
            this.SubscribeToUICommunicationEvent(this.PrintToPdfStarted, QuantumResiUICommunicationType.InteractiveViewStartedPrintingToPDF, args => args.UIContext == QuantumResiUIContext.EngravingReport, false);

        }

        private void EnableDisableSubmitButton(UIEventArgs args)
        {
            // A bool payload records whether the order has been reviewed, and a status payload
            // records the upload progress. Any other payload is filtered out by the subscription,
            // yet Finish is still refreshed after either kind.
            if (args.Data is bool)
            {
                this.isEngravingOrderReviewed = (bool)args.Data;
            }
            else if (args.Data is EngravingOrderProcessStatus)
            {
                EngravingOrderProcessStatus data = (EngravingOrderProcessStatus)args.Data;
                this.engravingOrderProcessStatus = data;
                this.RaisePropertyChangedEvent(nameof(this.EngravingOrderProcessStatus));
            }
            ((DelegateCommand<object>)this.FinishCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// This function will create the compressed file when engraving BOM is created
        /// If Shipping information need not be applied then file path will be set to file pdF else .heo file will be set
        /// Upload process will be started after updating user settings file
        /// </summary>
        private void OnPdfCreated(UICommunicationEventArgs args)
        {
            // Any completion event that arrives after Cancel only clears the busy flag, and no
            // files are packed.
            if (this.hasEngravingOrderCancelled)
            {
                this.IsEngravingOrderProcessingInProgress = false;
                return;
            }

            // The `as` cast yields null for payloads that are not a ReportType, in which case only
            // an earlier BOM completion can let packing proceed.
            ReportType reportType = args.Data as ReportType;

            if (reportType == ReportType.EngravingBomCombined ||
                reportType == ReportType.EngravingBomCombinedStandard)
            {
                this.hasEngravingBOMpdfCreated = true;
            }

            if (this.hasEngravingBOMpdfCreated)
            {
                string engravingOrderFilePath = string.Empty;
                try
                {
                    // The non-standard order is prepared first and the standard order second. Each
                    // call does nothing when its BOM PDF does not exist, as with the standard side
                    // when the order is not split. Only the path from the second call is kept, for
                    // the access-denied message.
                    engravingOrderFilePath = this.PrepareOrder(false);
                    engravingOrderFilePath = this.PrepareOrder(true);
                    List<string> filePathList = new List<string>();
                    if (!this.hasEngravingOrderCancelled)
                    {
                        // Moves to the processing page through the base method, which skips the
                        // mandatory-field check in this class's override.
                        base.MoveToNextPage(null);

                        // Paths are added in pairs, the .heo order file followed by its BOM PDF
                        // copy, and only for orders whose .heo file was written. For example, a
                        // split order with both files present gives four entries, non-standard
                        // first.
                        if (!string.IsNullOrWhiteSpace(this.engravingOrderDetail.NonStandardEngravingOrderPath) && File.Exists(this.engravingOrderDetail.NonStandardEngravingOrderPath))
                        {
                            filePathList.Add(this.engravingOrderDetail.NonStandardEngravingOrderPath);
                            filePathList.Add(this.engravingOrderDetail.NonStandardBomPath);
                        }
                        if (!string.IsNullOrWhiteSpace(this.engravingOrderDetail.StandardEngravingOrderPath) && File.Exists(this.engravingOrderDetail.StandardEngravingOrderPath))
                        {
                            filePathList.Add(this.engravingOrderDetail.StandardEngravingOrderPath);
                            filePathList.Add(this.engravingOrderDetail.StandardBomPath);
                        }
                    }
                    if (filePathList.Any())
                    {
                        this.StartUpload(filePathList);
                    }

                    // Reset engraving BOM flag
                    this.hasEngravingBOMpdfCreated = false;
                }
                catch (WebSupergoo.ABCpdf13.Internal.PDFException)
                {
                    // An ABCpdf failure and a missing directory both show the same message about
                    // missing administrator privileges.
                    this.AlertUserInCaseOfMissingAdministrativePrivileges();
                }
                catch (DirectoryNotFoundException)
                {
                    this.AlertUserInCaseOfMissingAdministrativePrivileges();
                }
                catch (UnauthorizedAccessException unauthEx)
                {
                    Log.LogError(unauthEx);
                    // The path shown is empty if the non-standard preparation threw, because the
                    // variable is only assigned after a call returns.
                    this.AlertUserInCaseOfUnauthorizedAccess(engravingOrderFilePath);
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                }
                finally
                {
                    // Runs whether or not packing succeeded. Every temp folder recorded so far is
                    // removed, but the .heo files and BOM copies in the user's chosen folder stay.
                    foreach (string filename in TempFileList)
                        UtilityFunctions.DeleteDirectoryIfExists(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, filename));
                    this.IsEngravingOrderProcessingInProgress = false;
                }
            }
        }

        private string PrepareOrder(bool isStandardOrder)
        {
            var engravingOrderFilePath = string.Empty;
            // Picks one side's paths: isStandardOrder true uses the Standard* fields, and false
            // uses the NonStandard* fields.
            string filePath = isStandardOrder ? this.engravingOrderDetail.StandardBomPath : this.engravingOrderDetail.NonStandardBomPath;
            string engravingOrderPath = isStandardOrder ? this.engravingOrderDetail.StandardEngravingOrderPath : this.engravingOrderDetail.NonStandardEngravingOrderPath;
            if (File.Exists(filePath))
            {
                // AppendAttachments replaces the BOM path with the combined PDF it saves, so the
                // path is read again on the next line.
                this.AppendAttachments(isStandardOrder);
                filePath = isStandardOrder ? this.engravingOrderDetail.StandardBomPath : this.engravingOrderDetail.NonStandardBomPath;
                // Zips the folder that AppendAttachments just created, which holds the combined
                // PDF, into the user's chosen .heo path.
                this.CreateZipFile(Path.Combine(GulliverCoreConfiguration.Instance.ApplicationTempDirectory, this.TempZippedDirectory), engravingOrderPath);
                // The BOM copy goes beside the .heo file and keeps the combined PDF's file name.
                engravingOrderFilePath = Path.Combine(Path.GetDirectoryName(engravingOrderPath), Path.GetFileName(filePath));
                int count = 0;
                string fileName = Path.GetFileNameWithoutExtension(filePath);
                string extension = Path.GetExtension(filePath);
                // While the target name fails validation, one more character is cut from the end
                // of the base name, keeping the extension. For "Order-X.pdf", the first pass tries
                // "Order-.pdf" and the second "Order.pdf". If every character is removed,
                // String.Remove throws ArgumentOutOfRangeException, which reaches OnPdfCreated's
                // general catch.
                while (!UtilityFunctions.ValidateFileName(engravingOrderFilePath, false))
                {
                    count++;
                    string shortenedFileName = fileName.Remove(fileName.Length - count) + extension;
                    engravingOrderFilePath = Path.Combine(Path.GetDirectoryName(engravingOrderPath), Path.GetFileName(shortenedFileName));
                }
                // Overwrites any file of the same name, and from here the detail's BOM path points
                // at the copy, which is the file later added to the upload list.
                FileManager.Copy(filePath, engravingOrderFilePath, true);
                if (isStandardOrder)
                {
                    this.engravingOrderDetail.StandardBomPath = engravingOrderFilePath;
                }
                else
                {
                    this.engravingOrderDetail.NonStandardBomPath = engravingOrderFilePath;
                }
            }
            return engravingOrderFilePath;
        }

        private void AlertUserInCaseOfMissingAdministrativePrivileges()
        {
            // Posted to the WPF dispatcher so the dialog shows on the UI thread, even when packing
            // runs on another thread.
            UtilityFunctions.RunOnUIThreadAsync(Application.Current.Dispatcher, new Action(() =>
            {
                string contentToDisplay = VisualIdManager.GetManager().GetString(I18NStringKey.SplitOrderMissingAdminPrivilegesMsg);
                string messageBoxMessage = VisualIdManager.GetManager().GetString(I18NStringKey.Contact_Admin);
                this.MessageDialogService.ShowDialogBoxOnActiveWindow(
                    contentToDisplay, messageBoxMessage, CustomDialogButtons.Close, CustomDialogIcons.Error);
            }));
        }

        private void AlertUserInCaseOfUnauthorizedAccess(string pathName)
        {
            UtilityFunctions.RunOnUIThreadAsync(Application.Current.Dispatcher, new Action(() =>
            {
                // The localized text receives the path that was denied, and that path is empty if
                // the failure happened before any order was prepared.
                string contentToDisplay = VisualIdManager.GetManager().GetString(I18NStringKey.SplitOrderAccessDeniedMsg, pathName);
                string messageBoxMessage = VisualIdManager.GetManager().GetString(I18NStringKey.Contact_Admin);
                this.MessageDialogService.ShowDialogBoxOnActiveWindow(
                    contentToDisplay, messageBoxMessage, CustomDialogButtons.Close, CustomDialogIcons.Error);
            }));
        }

        private void ShowSaveAsDialogForUSCanadianOrInternational()
        {
            this.hasEngravingOrderCancelled = false;
            // Despite the variable names, the first name is built without "-Standard" and the
            // second with it. The full paths made from them below follow that same pairing.
            string engravingOrderFileName = this.GetDefaultFileName(VisualIdManager.GetManager().GetString(I18NStringKey.Order), false) + heoFileExtension;
            string engravingOrderNonStandardFileName = this.GetDefaultFileName(VisualIdManager.GetManager().GetString(I18NStringKey.Order), true) + heoFileExtension;
            this.TempZippedDirectory = TEMP_DIRECTORY + DateTime.Now.ToString(this.dateTimeFormat);
            this.TempFileList.Add(this.TempZippedDirectory);
            // An empty starting folder, or one longer than the maximum path length, is replaced by
            // the user's Documents folder before the browser opens.
            if (string.IsNullOrEmpty(this.FolderBrowserService.SelectedPath) || this.FolderBrowserService.SelectedPath.Length > UtilityFunctions.MaxPathLength)
            {
                this.FolderBrowserService.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }
            if (this.FolderBrowserService.ShowDialog() == FolderBrowserCustomDialogResults.OK)
            {
                string directory = Path.Combine(this.FolderBrowserService.SelectedPath, engravingOrderFileName);
                string standardOrderdirectory = Path.Combine(this.FolderBrowserService.SelectedPath, engravingOrderNonStandardFileName);
                string outputFile = ReportType.EngravingBOM.Name;
                try
                {
                    // Four empty temp PDFs are reserved in the current temp folder, a BOM and an
                    // engraving report for each side; the report printing fills them later.
                    this.engravingOrderDetail.NonStandardBomPath = UtilityFunctions.CreateTempFile(pdfFileExtension, this.GetDefaultFileName(outputFile, false), this.TempZippedDirectory);
                    this.engravingOrderDetail.StandardBomPath = UtilityFunctions.CreateTempFile(pdfFileExtension, this.GetDefaultFileName(outputFile, true), this.TempZippedDirectory);
                    outputFile = ReportType.Engraving.Name;
                    this.engravingOrderDetail.NonStandardEngravingPath = UtilityFunctions.CreateTempFile(pdfFileExtension, this.GetDefaultFileName(outputFile, false), this.TempZippedDirectory);
                    this.engravingOrderDetail.StandardEngravingPath = UtilityFunctions.CreateTempFile(pdfFileExtension, this.GetDefaultFileName(outputFile, true), this.TempZippedDirectory);
                    outputFile = VisualIdManager.GetManager().GetString(I18NStringKey.Project);
                    // Write access is checked for both target .heo paths, and the first failure
                    // shown is the only message; in that case no reports are requested.
                    ActionResult<bool> hasPermission = UtilityFunctions.HasWriteAccessToFolder(directory, false);
                    ActionResult<bool> standardOrderhasPermission = UtilityFunctions.HasWriteAccessToFolder(standardOrderdirectory, false);
                    if (!hasPermission.Result)
                    {
                        this.MessageDialogService.ShowError(hasPermission.Message, false);
                        this.IsEngravingOrderProcessingInProgress = false;
                        RaiseCanExecuteChanged();
                    }
                    else if (!standardOrderhasPermission.Result)
                    {
                        this.MessageDialogService.ShowError(standardOrderhasPermission.Message, false);
                        this.IsEngravingOrderProcessingInProgress = false;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        // Printing is requested before the XML and CSV are exported and before the
                        // .heo targets are stored. AppendAttachments and PrepareOrder, which run
                        // on the later completion event, read all of these.
                        this.CreateEngravingOrderFiles();
                        this.engravingOrderDetail.EngravingOrderXMLFileName = ReportViewModel.ExportToEngravingOrderXml(this.TempZippedDirectory);
                        this.engravingOrderDetail.EngravingOrderCSVFileName = ReportViewModel.ExportToPstoreEngravingOrderCSV(this.TempZippedDirectory);
                        this.engravingOrderDetail.NonStandardEngravingOrderPath = directory;
                        this.engravingOrderDetail.StandardEngravingOrderPath = standardOrderdirectory;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reserving files or exporting is logged and shown to the
                    // user, and the busy flag is cleared so another folder can be chosen.
                    Log.LogError(ex);
                    this.MessageDialogService.ShowError(ex.Message, false);
                    this.IsEngravingOrderProcessingInProgress = false;
                    RaiseCanExecuteChanged();
                }
            }
            else
            {
                // Closing the folder browser without choosing ends the run: the busy flag is
                // cleared so Finish and Previous become available again.
                this.IsEngravingOrderProcessingInProgress = false;
                RaiseCanExecuteChanged();
            }
        }

        private void ShowSaveAsDialog()
        {
            this.hasEngravingOrderCancelled = false;
            string engravingOrderFileName = this.GetDefaultFileName(VisualIdManager.GetManager().GetString(I18NStringKey.Order), false) + heoFileExtension;
            this.TempZippedDirectory = TEMP_DIRECTORY + DateTime.Now.ToString(this.dateTimeFormat);
            this.TempFileList.Add(this.TempZippedDirectory);
            string outputFile;
            // Non-split flow: one .heo file is chosen through a save dialog, and only the
            // non-standard fields of the detail are filled.
            string filter = "Engraving Order Files (.heo)|*.heo";
            string fileName = UtilityFunctions.GetFileNameFromFileService(filter, engravingOrderFileName, true, heoFileExtension);

            if (!string.IsNullOrEmpty(fileName))
            {
                outputFile = ReportType.EngravingBOM.Name;
                try
                {
                    this.engravingOrderDetail.NonStandardBomPath = UtilityFunctions.CreateTempFile(pdfFileExtension, this.GetDefaultFileName(outputFile, false), this.TempZippedDirectory);
                    outputFile = ReportType.Engraving.Name;
                    this.engravingOrderDetail.NonStandardEngravingPath = UtilityFunctions.CreateTempFile(pdfFileExtension, this.GetDefaultFileName(outputFile, false), this.TempZippedDirectory);
                    outputFile = VisualIdManager.GetManager().GetString(I18NStringKey.Project);
                    // The permission check is made on the chosen file path itself.
                    ActionResult<bool> hasPermission = UtilityFunctions.HasWriteAccessToFolder(fileName, false);
                    if (!hasPermission.Result)
                    {
                        this.MessageDialogService.ShowError(hasPermission.Message, false);
                        this.IsEngravingOrderProcessingInProgress = false;
                        RaiseCanExecuteChanged();
                    }
                    else
                    {
                        this.CreateEngravingOrderFiles();
                        this.engravingOrderDetail.EngravingOrderXMLFileName = ReportViewModel.ExportToEngravingOrderXml(this.TempZippedDirectory);
                        this.engravingOrderDetail.EngravingOrderCSVFileName = ReportViewModel.ExportToPstoreEngravingOrderCSV(this.TempZippedDirectory);
                        this.engravingOrderDetail.NonStandardEngravingOrderPath = fileName;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    this.MessageDialogService.ShowError(ex.Message, false);
                    this.IsEngravingOrderProcessingInProgress = false;
                    RaiseCanExecuteChanged();
                }
            }
            else // User cancelled form save as dialog to set save location.
            {
                this.IsEngravingOrderProcessingInProgress = false;
                RaiseCanExecuteChanged();
            }
        }

        private void CreateEngravingOrderFiles()
        {
            // The detail object itself is the payload, so whichever handler prints the reports
            // gets the temp PDF paths reserved by the save dialog.
            this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs
            (
                QuantumResiUIContext.EngravingManagerWizard,
                QuantumResiUICommunicationType.PrintReport,
                this.engravingOrderDetail
            ));
        }

        private bool PrintCoverPage
        {
            get
            {
                // The user preference is a flag set, and the cover-page option counts as on only
                // when the Engraving bit is set, the one the engraving report prints its cover by.
                return ((PreferenceEnumerations.PrintCoverPageUserOptions)CoreInfrastructure.Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceHelper.PrintCoverPagePreferenceGroup, PreferenceHelper.PrintCoverPagePreferenceName, PreferenceTypes.User) & PreferenceEnumerations.PrintCoverPageUserOptions.Engraving) == PreferenceEnumerations.PrintCoverPageUserOptions.Engraving;
            }
        }

        private void CreateZipFile(string directoryPath, string targetZippedFolder)
        {
            // Directory.Delete without the recursive flag only removes an empty folder, so a
            // non-empty folder at the target path makes it throw IOException.
            if (Directory.Exists(targetZippedFolder))
            {
                Directory.Delete(targetZippedFolder);
            }

            // Zips the contents of directoryPath into a single archive at targetZippedFolder,
            // which is the .heo file path.
            CoreInfrastructure.Singleton<ZipServiceProvider>.Instance.GetZipProvider().Zip(directoryPath, targetZippedFolder, false);
        }

        /// <summary>
        /// Builds the combined PDF for one side: the BOM PDF with the order data embedded as
        /// attachments, followed by the engraving report pages. The result is saved in a new temp
        /// folder, and that file becomes the side's BOM path.
        /// </summary>
        private void AppendAttachments(bool isStandardOrder)
        {
            string fileName = string.Empty;
            string orderFile = this.engravingOrderDetail.EngravingOrderXMLFileName;
            string filePath = isStandardOrder ? this.engravingOrderDetail.StandardBomPath : this.engravingOrderDetail.NonStandardBomPath;
            string engravingFile = isStandardOrder ? this.engravingOrderDetail.StandardEngravingPath : this.engravingOrderDetail.NonStandardEngravingPath;
            string engravingOrderPath = isStandardOrder ? this.engravingOrderDetail.StandardEngravingOrderPath : this.engravingOrderDetail.NonStandardEngravingOrderPath;

            string tempDirectory = isStandardOrder ? STANDARD_TEMP_DIRECTORY : TEMP_DIRECTORY;
            using (var pdfOriginal = new ABCPDFDoc())
            {
                try
                {
                    pdfOriginal.Read(filePath);
                    // The order XML is embedded in every BOM PDF that exists.
                    if (File.Exists(orderFile))
                    {
                        UtilityFunctions.EmbedFileIntoPdf(pdfOriginal, orderFile, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Order));
                    }
                    // The CSV goes only into the standard BOM when the order is split, and into
                    // the single BOM when it is not, so the non-standard side of a split order
                    // never carries it.
                    if (this.ShouldSplitOrder && isStandardOrder && File.Exists(this.engravingOrderDetail.EngravingOrderCSVFileName))
                    {
                        UtilityFunctions.EmbedFileIntoPdf(pdfOriginal, this.engravingOrderDetail.EngravingOrderCSVFileName, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Order));
                    }
                    if (!this.ShouldSplitOrder && File.Exists(this.engravingOrderDetail.EngravingOrderCSVFileName))
                    {
                        UtilityFunctions.EmbedFileIntoPdf(pdfOriginal, this.engravingOrderDetail.EngravingOrderCSVFileName, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.Order));
                    }

                    using (var pdfToAttach = new ABCPDFDoc())
                    {
                        if (File.Exists(engravingFile))
                        {
                            pdfToAttach.Read(engravingFile);
                            int pageCount = pdfToAttach.PageCount;
                            // With the cover-page option on, the first page of the engraving
                            // report is deleted before appending.
                            if (this.PrintCoverPage)
                            {
                                pdfToAttach.PageNumber = 1;
                                pdfToAttach.Delete(pdfToAttach.Page);
                            }
                            // pageCount was taken before the deletion. With the cover-page option
                            // on, a one-page report is therefore not appended at all, while a
                            // three-page report adds two pages.
                            if (!this.PrintCoverPage || pageCount != 1)
                            {
                                pdfOriginal.Append(pdfToAttach);
                            }
                        }
                        // A new temp folder, "Standard_Order" or "Order" plus a timestamp, is
                        // created and recorded for cleanup. PrepareOrder zips this folder next.
                        this.TempZippedDirectory = tempDirectory + DateTime.Now.ToString(this.dateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                        this.TempFileList.Add(this.TempZippedDirectory);
                        // The saved PDF takes the base name of the side's .heo target, so the BOM
                        // copy beside the .heo file shares its name.
                        fileName = UtilityFunctions.CreateTempFile(pdfFileExtension, Path.GetFileNameWithoutExtension(engravingOrderPath), this.TempZippedDirectory);
                        pdfOriginal.Save(fileName);
                        pdfToAttach.Clear();
                    }
                    pdfOriginal.Clear();
                }
                finally
                {
                    // fileName is still empty if reading or embedding threw, and the BOM path then
                    // keeps its earlier value. Once a temp name was reserved, the path is updated
                    // even if saving failed.
                    if (fileName != string.Empty)
                    {
                        if (isStandardOrder)
                        {
                            this.engravingOrderDetail.StandardBomPath = fileName;
                        }
                        else
                        {
                            this.engravingOrderDetail.NonStandardBomPath = fileName;
                        }
                    }
                }
            }
        }

        private string GetDefaultFileName(string outputFile, bool isStandard)
        {
            string defaultFileName = string.Empty;
            // The name has the form outputFile-timestamp-account_purchaseOrder-projectName. For
            // example, "Order", account "123", PO "P7" and project "Hall" give
            // "Order-<timestamp>-123_P7-Hall", with "-Standard" added for the standard side.
            defaultFileName = outputFile + @"-" + DateTime.Now.ToString(this.dateTimeFormat, System.Globalization.CultureInfo.InvariantCulture) + @"-" + this.projectModelView.EngravingOrderContactInfo.BillingInformation.AccountNumber + @"_" + this.projectModelView.EngravingOrderContactInfo.BillingInformation.PurchaseOrder + @"-" + this.projectModelView.Name;
            if (isStandard)
            {
                defaultFileName += @"-Standard";
            }
            return defaultFileName;
        }

        private void StartUpload(List<string> filePaths)
        {
            // The busy flag is cleared before upload starts, so Previous and Finish follow their
            // processing-page rules while the upload runs.
            this.IsEngravingOrderProcessingInProgress = false;
            RaiseCanExecuteChanged();
            // The payload is the path list built in OnPdfCreated, in pairs of .heo file and BOM
            // PDF copy.
            UICommunicationEventArgs args = new(QuantumResiUIContext.EngravingManagerWizard, QuantumResiUICommunicationType.StartProcessingEngravingOrder, filePaths);
            this.EventMessenger.PublishUICommunicationEvent(args);
        }

        private bool IsAllMandatoryFieldsPopulated()
        {
            bool isAllMandatoryFieldsPopulated = false;
            ContactInformation contactInfo = this.projectModelView.EngravingOrderContactInfo;
            // A project without contact information always fails validation.
            if (contactInfo != null)
            {
                BillingInformation billingInfo = contactInfo.BillingInformation;
                ShippingInformation shippingInfo = contactInfo.ShippingInfo;

                bool isContactDetailsValid = this.IsContactDetailsComplete(contactInfo);

                // Only the US and International account types count here, and they are what allow
                // the default shipping address to pass without address fields.
                bool isUSCanadianOrInternationalDealer = billingInfo.AccountType == AccountType.US || billingInfo.AccountType == AccountType.International;
                bool isBillingInfoValid = this.IsBillingInfoComplete(billingInfo);

                bool isShippingInfoValid = this.IsShippingInfoComplete(isUSCanadianOrInternationalDealer, shippingInfo);

                // All three checks are computed before combining them, so none is skipped when an
                // earlier one fails.
                isAllMandatoryFieldsPopulated = isContactDetailsValid && isBillingInfoValid && isShippingInfoValid;
            }

            return isAllMandatoryFieldsPopulated;
        }

        private bool IsContactDetailsComplete(ContactInformation contactInfo)
        {
            return !string.IsNullOrEmpty(contactInfo.Company) &&
            !string.IsNullOrEmpty(contactInfo.Name) &&
            !string.IsNullOrEmpty(contactInfo.PhoneNumber) &&
            !string.IsNullOrEmpty(contactInfo.EmailAddress);
        }

        private bool IsShippingInfoComplete(bool isUSCanadianOrInternationalDealer, ShippingInformation shippingInfo)
        {
            bool isShippingInfoValid;
            if (isUSCanadianOrInternationalDealer && shippingInfo.IsUsingDefaultShippingAddress)
            {
                isShippingInfoValid = true; //default shipping address does not contain complete Belridor address
            }
            else
            {
                // Every text field must be non-empty, and State and Country must be set objects.
                isShippingInfoValid = !string.IsNullOrEmpty(shippingInfo.CompanyName) &&
                                        !string.IsNullOrEmpty(shippingInfo.AddressLine1) &&
                                        !string.IsNullOrEmpty(shippingInfo.City) &&
                                        shippingInfo.State != null &&
                                        shippingInfo.Country != null &&
                                        !string.IsNullOrEmpty(shippingInfo.ZipPostalCode);
            }

            return isShippingInfoValid;
        }

        private bool IsBillingInfoComplete(BillingInformation billingInfo)
        {
            // An account number is required only for the StandAlone product type; every other
            // product type passes whatever the billing data holds.
            return GulliverConfiguration.Instance.ProductType != ProductType.StandaloneQS || !string.IsNullOrEmpty(billingInfo.AccountNumber);
        }

        /// <summary>
        /// Refreshes Finish and Previous, the two commands whose availability depends on the
        /// processing flag.
        /// </summary>
        private void RaiseCanExecuteChanged()
        {
            ((DelegateCommand<object>)this.FinishCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.MovePreviousCommand).RaiseCanExecuteChanged();
        }

        private void PrintPDFReport(object obj)
        {
            // When a print is already running, this click is a cancel request. The command is
            // disabled until the completion event arrives, yet the same print event is still
            // published below.
            if (this.IsReportPrintInProgress)
            {
                this.IsCancellingReportPrint = true;
                this.RaiseCanExecuteChanged(this.PrintPdfReportCommand);
            }
            UICommunicationEventArgs args = new(this.UIContext, QuantumResiUICommunicationType.PrintToPDFInteractiveEngravingReport);
            this.EventMessenger.PublishUICommunicationEvent(args);
        }
        private void PrintToPdfStarted(UICommunicationEventArgs args)
        {
            // Set when the engraving report says printing began, so a second click is treated as a
            // cancel.
            this.IsReportPrintInProgress = true;
            this.RaiseCanExecuteChanged(this.PrintPdfReportCommand);
        }

        private void PrintToPdfCompleteOrCancelled(UICommunicationEventArgs args)
        {
            // Completion and cancellation both arrive as this one event, which resets both flags
            // and enables the print command again.
            this.IsReportPrintInProgress = false;
            this.IsCancellingReportPrint = false;
            this.RaiseCanExecuteChanged(this.PrintPdfReportCommand);
        }
    }
}
