/*
 * Runs the project audit on a BackgroundWorker, turns the invalid domain objects it reports into
 * deduplicated AuditResult rows, and lets the user print them, save them as CSV, stop the run, or
 * ignore warnings and continue the transfer. A RunAuditRules UI event starts everything: a
 * dictionary payload is shown at once, while any other payload opens a modeless dialog and starts
 * the worker. During a run the shared TransferStatusObject raises progress changes, which drive
 * the progress properties, and hands over the invalid-object map. On completion TransformData
 * fills the observable collection and the progress state is reset. ContinueWithTransfer publishes
 * the proceed or abort decision back to the transfer flow.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.QuantumResi.Reports.AuditResults;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using ValidationError = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.ValidationError;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    public class AuditResultsViewModel : ViewModelBase
    {
        private bool isAuditRulesRunning = false;
        /// <summary>
        /// Set by RunAuditRules: true when the event carries a ready results dictionary, false when
        /// this view model runs the audit itself.
        /// </summary>
        private bool isCalledFromTransferScreen = false;
        /// <summary>
        /// Set by TransformData when any listed row has Critical severity, and reset to false at
        /// the start of every transform.
        /// </summary>
        private bool isCriticalErrorPresent = false;
        private const string FileFilter = "Belridor Audit Failure Files (.csv)|*.csv";
        private const string FileName = "Belridor Audit Failures";
        private const string FileExtension = ".csv";
        private const string ErrorColumnName = "Error";
        private const string SystemColumnName = "System";
        private const string ReasonColumnName = "Reason";
        private const string SeverityColumnName = "Severity";
        private ObservableCollection<AuditResult> auditResults = new ObservableCollection<AuditResult>();
        /// <summary>
        /// Passed to ProjectModelView.AuditProject on every run; its events are the only path by
        /// which progress and results come back from the background work.
        /// </summary>
        TransferStatusObject transferStatusObject = new TransferStatusObject();
        private int oneBasedIndexOfCurrentAuditObjectType;
        /// <summary>
        /// Starts at 1 and is reset to 1 (with index 0) after each run, giving an idle progress of
        /// 0 of 1.
        /// </summary>
        private int totalNumberOfObjectTypes = 1;
        /// <summary>
        /// Holds a percentage from 0 to ProgressBarMaxValue, computed in
        /// UpdateStatusForCurrentTransferObject.
        /// </summary>
        private int progressBarText;
        /// <summary>
        /// Once true, closing the dialog no longer publishes an abort or stops the worker; each
        /// RunAuditRules resets it to false.
        /// </summary>
        private bool isIgnoreAll = false;
        /// <summary>
        /// Separates both header names and field values, and is one of the characters that makes
        /// MakeValueCsvFriendly quote a value.
        /// </summary>
        internal const char ImportExportDelimiter = ',';

        protected const int ProgressBarMaxValue = 100;

        /// <summary>
        /// Created once in Initialize and reused for every run; EvaluateAllSystems starts it only
        /// when it is idle.
        /// </summary>
        private BackgroundWorker backgroundWorker;

        // Please follow the structure of the Audit tool:
        // 1) Each object type to audit is processed on the background
        // 2) The results are stored in the dictionary below
        // 3) Once all objects have been audited, the total results are transposed into the ObservableCollection below
        private Dictionary<DomainObjectBase, string> auditResultsDictionary;

        #region Public Properties
        public int OneBasedIndexOfCurrentAuditObjectType
        {
            get
            {
                return oneBasedIndexOfCurrentAuditObjectType;
            }
            set
            {
                // Each setter compares before assigning, so repeated progress values raise no
                // PropertyChanged notification.
                if (oneBasedIndexOfCurrentAuditObjectType != value)
                {
                    oneBasedIndexOfCurrentAuditObjectType = value;
                    RaisePropertyChangedEvent("OneBasedIndexOfCurrentAuditObjectType");
                }
            }
        }

        public int TotalNumberOfObjectTypes
        {
            get
            {
                return totalNumberOfObjectTypes;
            }
            set
            {
                if (totalNumberOfObjectTypes != value)
                {
                    totalNumberOfObjectTypes = value;
                    RaisePropertyChangedEvent("TotalNumberOfObjectTypes");
                }
            }
        }

        public ObservableCollection<AuditResult> AuditResults
        {
            get
            {
                return auditResults;
            }
        }

        public bool IsCriticalErrorPresent
        {
            get
            {
                return isCriticalErrorPresent;
            }
            set
            {
                if (value != isCriticalErrorPresent)
                {
                    isCriticalErrorPresent = value;
                    RaisePropertyChangedEvent("IsCriticalErrorPresent");
                }
            }
        }

        public bool IsAuditRulesRunning
        {
            get
            {
                return isAuditRulesRunning;
            }
            set
            {
                if (isAuditRulesRunning != value)
                {
                    isAuditRulesRunning = value;
                    RaisePropertyChangedEvent("IsAuditRulesRunning");
                }
            }
        }

        public bool IsCalledFromTransferScreen
        {
            get
            {
                return isCalledFromTransferScreen;
            }
            set
            {
                if (isCalledFromTransferScreen != value)
                {
                    isCalledFromTransferScreen = value;
                    RaisePropertyChangedEvent("IsCalledFromTransferScreen");
                }
            }
        }

        public int ProgressBarText
        {
            get
            {
                return progressBarText;
            }
            set
            {
                if (progressBarText != value)
                {
                    progressBarText = value;
                    RaisePropertyChangedEvent("ProgressBarText");
                }
            }
        }
        #endregion

        /// <summary>
        /// No command passes a can-execute delegate, so all of them are always executable.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ClosePopupCommand = new DelegateCommand<object>(ClosePopup);
            PrintCommand = new DelegateCommand<object>(Print);
            SaveCommand = new DelegateCommand<object>(Save);
            EvaluateAllSystemsCommand = new DelegateCommand<object>(EvaluateAllSystems);
            StopAuditCommand = new DelegateCommand<object>(StopAudit);
            IgnoreAllCommand = new DelegateCommand<object>(IgnoreAllWarningsAndStartTransfer);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Requests from the subsystem, application or transfer contexts are accepted; events
            // from any other context are ignored.
            Predicate<UICommunicationEventArgs> commandAcceptablePredicate = (args) =>
                (args.UIContext == QuantumResiUIContext.Subsystem ||
                args.UIContext == UIContext.Application || args.UIContext == UIContext.Transfer);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(RunAuditRules, (UICommunicationType)QuantumResiUICommunicationType.RunAuditRules, commandAcceptablePredicate, false);
        }

        public override void Initialize()
        {
            base.Initialize();

            // The worker must exist before any event or command reaches EvaluateAllSystems or
            // StopAudit, which use it without a null check.
            InitializeBackgroundWorkerThread();

            // Subscribed once; the same transferStatusObject serves every run, so these handlers
            // see every audit.
            transferStatusObject.AuditResults += new AuditResultsEventHandler(transferStatusObject_AuditResults);
            transferStatusObject.PropertyChanged += new TransferStatusObject.TransferStatusObjectPropertyChangedEventHandler(transferStatusObject_PropertyChanged);
        }

        public ICommand IgnoreAllCommand { get; private set; }

        public ICommand StopAuditCommand { get; private set; }

        public ICommand EvaluateAllSystemsCommand { get; private set; }

        public ICommand ClosePopupCommand { get; private set; }

        public ICommand PrintCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        private bool transferStatusObject_AuditResults(object sender, AuditResultsEventArgs e)
        {
            // Copies the reported map so later changes by the sender do not alter the rows built
            // from it. Each key is an invalid object and its value is the system name shown in the
            // System column.
            auditResultsDictionary = new Dictionary<DomainObjectBase, string>(e.InvalidDomainObjects);
            return true;
        }

        private void transferStatusObject_PropertyChanged(object sender, TransferStatusObjectPropertyChangedEventArgs e)
        {
            UpdateStatus(e);
        }

        internal void UpdateStatus(TransferStatusObjectPropertyChangedEventArgs properties)
        {
            // Only these three progress-related property names update the bar; other
            // TransferStatusObject changes are ignored.
            if (properties.PropertyName == "CurrentTransferObjectType" ||
                properties.PropertyName == "OneBasedIndexOfCurrentTransferObject" ||
                properties.PropertyName == "TotalNumberOfObjectTypes")
            {
                UpdateStatusForCurrentTransferObject(properties);
            }
        }

        private void UpdateStatusForCurrentTransferObject(TransferStatusObjectPropertyChangedEventArgs properties)
        {
            TotalNumberOfObjectTypes = properties.TotalNumberOfObjectTypes;
            OneBasedIndexOfCurrentAuditObjectType = properties.OneBasedIndexOfCurrentTransferObjectType;
            if (TotalNumberOfObjectTypes == 0)
            {
                ProgressBarText = 0;
                return;
            }
            // Example: with 4 object types at index 3, (3 * 100) / 4 gives 75, and integer
            // division makes 1 of 3 show 33. Multiplying before dividing keeps precision, and the
            // zero check above avoids a DivideByZeroException.
            ProgressBarText = (OneBasedIndexOfCurrentAuditObjectType * ProgressBarMaxValue) / TotalNumberOfObjectTypes;
        }

        private void InitializeBackgroundWorkerThread()
        {
            backgroundWorker = new BackgroundWorker();
            // Must be true, or CancelAsync in StopAudit throws InvalidOperationException; progress
            // comes through transferStatusObject rather than ReportProgress.
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(StartAuditRule);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(AuditRuleRunCompleted);
        }

        // Code that gets executed upon completion of Audit rule execution
        private void AuditRuleRunCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Also runs after a cancelled or failed DoWork; the map is then dropped so no rows
            // are built from an earlier run.
            if (e.Error != null || e.Cancelled)
            {
                auditResultsDictionary = null;
            }
            TransformData();
            if (e.Error != null)
            {
                MessageDialogService.ShowError(e.Error.Message);
            }
            // Re-enables the UI that RunAuditRules disabled before opening the dialog.
            EnableUI();
            IsAuditRulesRunning = false;
            ProgressBarText = 0;
            TotalNumberOfObjectTypes = 1;
            OneBasedIndexOfCurrentAuditObjectType = 0;
        }

        void StartAuditRule(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread. The worker completes when AuditProject returns,
            // which raises AuditRuleRunCompleted.
            IsAuditRulesRunning = true;
            ProgressBarText = 0;
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
            ProjectModelView.AuditProject(transferStatusObject);
            if (backgroundWorker.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        private void RunAuditRules(UICommunicationEventArgs parameter)
        {
            // Any payload other than this dictionary type, including null, starts a fresh audit in
            // a dialog.
            Dictionary<DomainObjectBase, string> auditResults = parameter.Data as Dictionary<DomainObjectBase, string>;
            // Reset so that closing the new dialog can again publish an abort.
            isIgnoreAll = false;

            if (auditResults != null)
            {
                IsCalledFromTransferScreen = true;
                if (auditResults.Count > 0)
                {
                    // Assigned directly, unlike the event path, which copies the map.
                    auditResultsDictionary = auditResults;
                    TransformData();
                }
                else
                {
                    // An empty map has nothing to report, so the transfer continues as if the user
                    // had ignored all warnings.
                    IgnoreAllWarningsAndStartTransfer(parameter);
                }
            }
            else
            {
                IsCalledFromTransferScreen = false;
                DisableUI();
                DialogHandle handle = PrepareDialog("AuditResultsView");
                ShowViewAsModelessDialog(handle, VisualIdManager.GetManager().GetString(I18NStringKey.AuditObjectsForConfigurationProblems).ToString(System.Globalization.CultureInfo.InstalledUICulture));
                // The dialog is modeless, so it stays open while the worker runs; the null
                // argument is ignored by EvaluateAllSystems.
                EvaluateAllSystems(null);
            }
        }

        private void ClosePopup(object parameter)
        {
            try
            {
                if (IsDialogOpen("AuditResultsView"))
                {
                    // A close that does not come through Ignore All counts as a cancel: it
                    // publishes proceed=false and requests a worker stop, once. The flag is set
                    // before publishing, so a second close, or a re-entrant one during the
                    // publish, skips this.
                    if(!isIgnoreAll)
                        {
                        isIgnoreAll = true;
                        ContinueWithTransfer(false);
                        StopAuditCommand.Execute(null);
                    }
                    ClosePopupView("AuditResultsView");
                }
            }
            catch (PreValidationException e)
            {
                MessageDialogService.ShowError(e.Message);
            }

        }

        private void Print(object parameter)
        {
            try
            {
                // The report is built from the current AuditResults rows, so it prints exactly
                // what the list shows.
                AuditResultsReportDocument auditResultsDoc = new AuditResultsReportDocument(false, AuditResults);

                // Print Dialog
                PrintDialog printDlg = new PrintDialog();
                printDlg.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;

                // A null PrintQueue means no printer is available, so the user gets an information
                // message instead of the dialog.
                if (printDlg.PrintQueue != null)
                {
                    if (printDlg.ShowDialog() == true)
                    {
                        try
                        {
                            // DisposableHandle restores the default cursor when the using block
                            // exits, even if printing throws.
                            using (var cursor = new DisposableHandle(() => { UtilityFunctions.SetDefaultCursor(); }))
                            {
                                UtilityFunctions.SetWaitCursor();
                                ReportUtility.PrintDocument(printDlg, auditResultsDoc);
                            }
                        }
                        catch (System.OutOfMemoryException)
                        {
                            // An out-of-memory error while printing is rethrown as a
                            // BelridorException with a localized message key.
                            throw new BelridorException(I18NStringKey.OutOfMemory);
                        }
                    }
                }
                else
                {
                    MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.PrinterErrorMessage, I18NManager.CurrentUICulture));
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void Save(object parameter)
        {
            try
            {
                string filename = UtilityFunctions.GetFileNameFromFileService(FileFilter, FileName, true, FileExtension);
                // Nothing is written when no file name comes back from the file service.
                if (!string.IsNullOrEmpty(filename))
                {
                    var result = UtilityFunctions.HasWriteAccessToFolder(filename);
                    if (!result.Result)
                    {
                        MessageDialogService.ShowError(result.Message);
                        return;
                    }
                    UtilityFunctions.SetWaitCursor();

                    // FileMode.Create truncates any existing file, so the append that follows
                    // writes the whole CSV into an empty file instead of adding to old content.
                    using (FileStream fs = new FileStream(filename, FileMode.Create))
                    {
                        fs.Close();
                    }

                    File.AppendAllText(filename, this.GetCsvData());
                    UtilityFunctions.SetDefaultCursor();
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }
        /// <summary>
        /// Attempt to cancel the background audit thread
        /// </summary>
        /// <param name="parameter"></param>
        private void StopAudit(object parameter)
        {
            try
            {
                // CancelAsync only sets CancellationPending, and the audit stops only if the code
                // in DoWork checks it; the call is skipped when a cancel is already pending.
                if (!backgroundWorker.CancellationPending)
                {
                    backgroundWorker.CancelAsync();
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void IgnoreAllWarningsAndStartTransfer(object parameter)
        {
            try
            {
                // Set before ClosePopup so the close skips the abort path; proceed=true is then
                // published. RunAuditRules also calls this for an empty map, when no dialog is
                // open and ClosePopup does nothing.
                isIgnoreAll = true;
                ClosePopup(null);
                ContinueWithTransfer(true);
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void EvaluateAllSystems(object parameter)
        {
            try
            {
                // The IsBusy guard makes a repeated start during a run do nothing, because
                // RunWorkerAsync would throw InvalidOperationException.
                if (!backgroundWorker.IsBusy)
                {
                    backgroundWorker.RunWorkerAsync();
                }
            }
            catch (PreValidationException ex)
            {
                MessageDialogService.ShowError(ex.Message);
            }
        }

        private void TransformData()
        {
            IsCriticalErrorPresent = false; // Set this flag before evaluating auditResultsDictionary
            // Clearing first means a null or empty map leaves an empty list with no critical flag.
            this.AuditResults.Clear();


            if (auditResultsDictionary != null && auditResultsDictionary.Count > 0)
            {
                foreach (DomainObjectBase domainObject in auditResultsDictionary.Keys)
                {
                    // Rows are read from each object's ValidationState at transform time, one row
                    // per validation error, and each is tagged with that object's system name from
                    // the map.
                    IReadOnlyList<ValidationError> validationErrors = domainObject.ValidationState.GetValidationErrors();
                    foreach (ValidationError validationError in validationErrors)
                    {
                        AuditResult auditResult = new AuditResult();
                        auditResult.Severity = validationError.Severity;
                        auditResult.Error = validationError.ErrorMessage;
                        auditResult.Reason = validationError.Reason;
                        auditResult.System = auditResultsDictionary[domainObject];
                        // Compares all four fields through AuditResult.Equals, so two objects in
                        // the same system with the same error, reason and severity produce one
                        // row.
                        if (!AuditResults.Any(item => item.Equals(auditResult)))
                        {
                            AuditResults.Add(auditResult);
                            if (auditResult.Severity == BusinessRuleSeverity.Critical)
                            {
                                IsCriticalErrorPresent = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null becomes an empty string. Example: a,b becomes "a,b", and say "x" becomes "say
        /// ""x""", because a comma or quote wraps the value in quotes and doubles any inner quotes.
        /// </summary>
        internal static string MakeValueCsvFriendly(object value)
        {
            string temp = string.Empty;
            if (value != null)
            {
                temp = value.ToString();
                //if temp contains comma or ", then the whole string needs to be wrapped in quotes
                if (temp.Contains(ImportExportDelimiter) || temp.Contains("\""))
                {
                    temp = "\"" + temp.Replace("\"", "\"\"") + "\"";
                }
            }
            return temp;
        }

        private string GetCsvData()
        {
            var sb = new StringBuilder();

            // Header names come from reflection over AuditResult's public properties, but rows are
            // written in a fixed Error, Reason, System, Severity order, so any property change
            // must update both.
            var props = typeof(AuditResult).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            for (int index = 0; index < props.Length; index++)
            {
                sb.Append(props[index].Name);
                sb.Append(ImportExportDelimiter);
            }
            // Removes the delimiter left after the last header name.
            --sb.Length;
            sb.AppendLine();

            foreach (AuditResult item in AuditResults)
            {
                sb.Append(MakeValueCsvFriendly(item.Error));
                sb.Append(ImportExportDelimiter);
                sb.Append(MakeValueCsvFriendly(item.Reason));
                sb.Append(ImportExportDelimiter);
                sb.Append(MakeValueCsvFriendly(item.System));
                sb.Append(ImportExportDelimiter);
                // An enum's ToString gives the member name, so Severity is written as text.
                sb.Append(MakeValueCsvFriendly(item.Severity));
                sb.AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Publishes the decision under InitiatingOrAbortingTransfer: true continues the transfer
        /// and false aborts it. Ignore All sends true and a plain dialog close sends false.
        /// </summary>
        public void ContinueWithTransfer(bool proceed)
        {
            UICommunicationEventArgs parameters = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.InitiatingOrAbortingTransfer,
                                    proceed);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(parameters);
        }

        internal void EnableUIAndClosePopup()
        {
        }
    }
}
