/*
 * Drives the modal dialog that merges a primary and a secondary project database into a new output
 * file. The user picks the three paths, and CanMerge allows a merge only when all three are set
 * and all differ from each other. StartMerge flags the merge as in progress and runs Merge, which
 * copies the processor's status messages into MergeMessageCollection. ProcessMergeResult then
 * turns the result flags into success or failure messages and sets MergeSuccess. IsMergeInProgress
 * and MergeSuccess together gate every command, so file selection stays locked during a merge and
 * after a successful one, until the view is cleared or the merged file is opened.
 */
namespace Belridor.Gulliver.QuantumResi.DatabaseMerge
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Belridor.DatabaseMerge;
    using Belridor.DatabaseMerge.DatabaseFile;
    using Belridor.DatabaseMerge.Merge;
    using Belridor.DatabaseMerge.MergeStatus;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// View Model for Database Merge View.
    /// </summary>
    [BelridorLogging]
    public class DatabaseMergeViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// This string key supplies the description text for both the open filter and the save
        /// filter.
        /// </summary>
        private const int belridorProjectsMessageStringId = 7134;
        /// <summary>
        /// False while a merge runs; MergeComplete sets it back to true whether the merge succeeded
        /// or failed.
        /// </summary>
        private bool canClose = true;
        private string primaryFileToMergePath = string.Empty;
        private string secondaryFileToMergePath = string.Empty;
        private string outputFilePath = string.Empty;
        /// <summary>
        /// The QuantumResi save extension, used in both file dialog filters and as the save
        /// dialog's default extension.
        /// </summary>
        private readonly string fileExtension = ProjectDatabaseFileExtension.GetSaveFileExtension(ProductType.QuantumResi);
        private bool isMergeInProgress;
        private bool mergeSuccess;
        /// <summary>
        /// Created on first access by the MergeMessageCollection getter, so code should read it
        /// through that property rather than this field.
        /// </summary>
        private ObservableCollection<ActivityMessage> mergeMessageCollection;

        #endregion // Private Variables

        #region Public Properties
        /// <summary>
        /// Gets the ClearDatabaseMergeViewCommand.
        /// </summary>
        public ICommand ClearDatabaseMergeViewCommand { get; private set; }

        /// <summary>
        /// Gets the OpenPrimaryFileDialog.
        /// </summary>
        public ICommand OpenPrimaryFileCommand { get; private set; }

        /// <summary>
        /// Gets the OpenSecondaryFileDialog.
        /// </summary>
        public ICommand OpenSecondaryFileCommand { get; private set; }

        /// <summary>
        /// Gets the OpenMergeFileAndCloseDatabaseMergeView.
        /// </summary>
        public ICommand OpenMergeFileAndCloseDatabaseMergeViewCommand { get; private set; }

        /// <summary>
        /// Gets the SaveMergeFileDialogCommand.
        /// </summary>
        public ICommand SaveMergeFileCommand { get; private set; }

        /// <summary>
        /// Gets the StartMergeCommand.
        /// </summary>
        public ICommand MergeCommand { get; private set; }

        /// <summary>
        /// Gets or sets the Error Message.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the secondary file to merge to.
        /// </summary>
        public string SecondaryFileToMergePath
        {
            get
            {
                return this.secondaryFileToMergePath;
            }

            set
            {
                // CanMerge depends on all three paths, so each path setter asks MergeCommand to
                // re-query whether it can run.
                if (value != this.secondaryFileToMergePath)
                {
                    this.secondaryFileToMergePath = value;
                    OnPropertyChanged(nameof(this.SecondaryFileToMergePath));

                    ((DelegateCommand<object>)this.MergeCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the primary file to merge with.
        /// </summary>
        public string PrimaryFileToMergePath
        {
            get
            {
                return this.primaryFileToMergePath;
            }

            set
            {
                if (value != this.primaryFileToMergePath)
                {
                    this.primaryFileToMergePath = value;
                    OnPropertyChanged(nameof(this.PrimaryFileToMergePath));

                    ((DelegateCommand<object>)this.MergeCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the output file path.
        /// </summary>
        public string OutputFilePath
        {
            get
            {
                return this.outputFilePath;
            }

            set
            {
                if (value != this.outputFilePath)
                {
                    this.outputFilePath = value;
                    this.OnPropertyChanged(nameof(this.OutputFilePath));
                    ((DelegateCommand<object>)this.MergeCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag that controls whether the dialog can be closed
        /// </summary>
        public bool CanClose
        {
            get
            {
                return this.canClose;
            }

            set
            {
                if (value != this.canClose)
                {
                    this.canClose = value;
                    this.OnPropertyChanged(nameof(this.CanClose));
                }
            }
        }

        /// <summary>
        /// Gets the value indicating whether a merge can be performed.
        /// </summary>
        public bool CanMerge
        {
            get
            {
                // All of these must hold for a merge. For example, primary "a.db", secondary
                // "b.db" and output "a.db" fail, because the output would overwrite an input. Any
                // empty path also fails, and so does any run while a merge is in progress or after
                // one has succeeded.
                return !this.IsMergeInProgressOrSuccessful &&
                    !string.IsNullOrEmpty(this.PrimaryFileToMergePath) &&
                    !string.IsNullOrEmpty(this.SecondaryFileToMergePath) &&
                    !string.IsNullOrEmpty(this.OutputFilePath) &&
                    this.PrimaryFileToMergePath != this.SecondaryFileToMergePath &&
                    this.PrimaryFileToMergePath != this.OutputFilePath &&
                    this.SecondaryFileToMergePath != this.OutputFilePath;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a merge is in progress.
        /// </summary>
        public bool IsMergeInProgress
        {
            get
            {
                return this.isMergeInProgress;
            }

            set
            {
                // Changing this flag re-evaluates all six commands, which locks file selection and
                // clearing while a merge runs.
                if (value != this.isMergeInProgress)
                {
                    this.isMergeInProgress = value;
                    this.OnPropertyChanged(nameof(this.IsMergeInProgress));
                    this.RefreshCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a merge is successful.
        /// </summary>
        public bool MergeSuccess
        {
            get
            {
                return this.mergeSuccess;
            }

            set
            {
                // Every command is refreshed here. A successful merge enables opening the merged
                // file and disables file selection and further merges.
                if (value != this.mergeSuccess)
                {
                    this.mergeSuccess = value;
                    this.RefreshCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether a merge is in progress or successful.
        /// </summary>
        public bool IsMergeInProgressOrSuccessful
        {
            get
            {
                return this.IsMergeInProgress || this.MergeSuccess;
            }
        }

        /// <summary>
        /// Gets the collection of database merge messages.
        /// </summary>
        public ObservableCollection<ActivityMessage> MergeMessageCollection
        {
            get
            {
                // The collection is created on first read, so callers never see null.
                if (this.mergeMessageCollection == null)
                {
                    this.mergeMessageCollection = new ObservableCollection<ActivityMessage>();
                }

                return this.mergeMessageCollection;
            }
        }

        #endregion // Public Properties

        #region Private Properties

        /// <summary>
        /// Returns the shared static logger for this type; no instance state is involved.
        /// </summary>
        private static ILogger<DatabaseMergeViewModel> Log
        {
            get { return BelridorLogging<DatabaseMergeViewModel>.Log; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Configure the view model commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Each CanExecute predicate reads IsMergeInProgress, MergeSuccess or the paths. That
            // is why the setters of those values call RaiseCanExecuteChanged; without those calls
            // the buttons would keep stale enabled states.
            this.ClearDatabaseMergeViewCommand = new DelegateCommand<object>(this.ClearView, this.CanClearView);
            this.OpenMergeFileAndCloseDatabaseMergeViewCommand = new DelegateCommand<object>(this.OpenMergeFileAndCloseView, this.CanOpenMergeFileAndCloseView);
            this.OpenPrimaryFileCommand = new DelegateCommand<object>(this.OpenPrimaryFile, this.CanOpenOrSaveFiles);
            this.OpenSecondaryFileCommand = new DelegateCommand<object>(this.OpenSecondaryFile, this.CanOpenOrSaveFiles);
            this.SaveMergeFileCommand = new DelegateCommand<object>(this.SaveMergeFile, this.CanOpenOrSaveFiles);
            this.MergeCommand = new DelegateCommand<object>(this.StartMerge, this.CanStartMerge);
        }

        /// <summary>
        /// Override to subscribe to event aggregator specific events.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The dialog opens in response to a UI communication event, and it is reset whenever a
            // ClearModalDialog event is received.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OpenDatabaseMergeView, (UICommunicationType)QuantumResiUICommunicationType.OpenDatabaseMergeView);
            this.SubscribeToUICommunicationEvent<ModalDialogOpenClose>(this.CloseDatabaseMergeView, UICommunicationType.ClearModalDialog);
        }

        void ClearView(object obj)
        {
            // Cleanup empties the paths and messages. Resetting MergeSuccess afterwards re-enables
            // file selection so a new merge can be set up.
            this.Cleanup();
            this.MergeSuccess = false;
        }

        bool CanClearView(object obj)
        {
            return !this.IsMergeInProgress;
        }

        private string OpenFile()
        {
            // Stays empty unless the dialog returns true. Callers compare against string.Empty, so
            // cancelling keeps the path chosen earlier.
            string openFileName = string.Empty;
            this.OpenFileService.Filter = GetFilterForOpenFileService();
            this.OpenFileService.MultiSelect = false;

            if (this.OpenFileService.ShowDialog() == true)
            {
                openFileName = this.OpenFileService.FileNames.FirstOrDefault();
            }

            return openFileName;
        }

        void OpenPrimaryFile(object obj)
        {
            var filePath = OpenFile();
            // An empty result means the user cancelled, so the current primary path is left as it
            // is.
            if (filePath != string.Empty)
            {
                PrimaryFileToMergePath = filePath;
            }
        }

        void OpenSecondaryFile(object obj)
        {
            var filePath = OpenFile();
            // Same cancel rule as the primary file: an empty result leaves the secondary path
            // unchanged.
            if (filePath != string.Empty)
            {
                SecondaryFileToMergePath = filePath;
            }
        }

        void SaveMergeFile(object obj)
        {
            // The filter is built from the same localized description and extension that the open
            // dialog uses. OverwritePrompt asks the user before an existing file is replaced.
            this.SaveFileService.Filter = ProjectDatabaseFileExtension.GetFilterForSaveDialog(languageManager.GetString((I18NStringKey)belridorProjectsMessageStringId), this.fileExtension);
            this.SaveFileService.OverwritePrompt = true;
            this.SaveFileService.DefaultExt = this.fileExtension;

            // OutputFilePath changes only when the dialog returns true, so a cancelled save keeps
            // the previous output path.
            if (this.SaveFileService.ShowDialog(true, this.fileExtension) == true)
            {
                OutputFilePath = this.SaveFileService.FileName;
            }
        }

        /// <summary>
        /// File choices are locked both while a merge runs and after a successful one.
        /// </summary>
        bool CanOpenOrSaveFiles(object obj)
        {
            return !this.IsMergeInProgressOrSuccessful;
        }

        void StartMerge(object obj)
        {
            // The in-progress flag is set first, which disables every command through
            // RefreshCanExecuteChanged. CanClose is cleared so the dialog cannot be closed
            // mid-merge.
            this.IsMergeInProgress = true;
            CanClose = false;
            RunOnUIThreadAsync(() =>
            {
                // Merge and MergeComplete run one after the other inside the delegate. The
                // in-progress flag therefore clears only after the result has been processed, on
                // both success and failure.
                Merge(this.PrimaryFileToMergePath, this.SecondaryFileToMergePath, this.OutputFilePath);
                MergeComplete();
                return;
            });
        }

        bool CanStartMerge(object obj)
        {
            return CanMerge;
        }

        void OpenMergeFileAndCloseView(object obj)
        {
            // OpenMergeFile runs before Cleanup, because Cleanup empties OutputFilePath.
            if (OutputFilePath != string.Empty)
            {
                string file = OutputFilePath;
                this.OpenMergeFile(file);
                this.Cleanup();
                this.MergeSuccess = false;
                this.ClosePopupView("DatabaseMergeView");
            }
        }

        bool CanOpenMergeFileAndCloseView(object obj)
        {
            // Enabled only after a successful merge, so only a finished output file can be opened.
            return MergeSuccess;
        }

        void CloseDatabaseMergeView(UICommunicationEventArgs uICommunicationEventArgs)
        {
            // Resets the view when a ClearModalDialog event is received, so the dialog starts
            // empty the next time it opens.
            Cleanup();
            MergeSuccess = false;
        }

        void Merge(string primaryDatabaseFilePath, string secondaryDatabaseFilePath, string outputFilePath)
        {
            // A monitoring event is logged at the start, and the Finished event below records the
            // result as text.
            DaldeVoUtilities.LogAppCenterEvent("Database Merge | Started");

            var dbFiles = new List<BelridorDatabaseFile>();

            // The primary file is added first and the secondary second; MergeProcessor receives
            // them in that order.
            dbFiles.Add(new BelridorDatabaseFile(primaryDatabaseFilePath));
            dbFiles.Add(new BelridorDatabaseFile(secondaryDatabaseFilePath));

            var exportDbFile = new BelridorDatabaseFile(outputFilePath);

            var mergeUtil = new MergeProcessor(dbFiles, exportDbFile, false);

            // Messages from any earlier run are cleared before the handler is attached, so the
            // list shows only this merge.
            MergeMessageCollection.Clear();
            // Attaching the handler before StartMerge lets status messages reach the view while
            // the merge is still running.
            mergeUtil.MergeStatusMessages.CollectionChanged += MergeStatusMessages_CollectionChanged;
            MergeProcessResult mergeResult;

            try
            {
                mergeResult = mergeUtil.StartMerge();
            }
            catch (Exception exception)
            {
                // An exception is logged, shown to the user as a failed entry with its message,
                // and mapped to MergeOperationFailure so the steps below still run.
                Log.LogError(exception);
                this.ProcessEventMessage(languageManager.GetString((I18NStringKey)34989, exception.Message), ActivityTaskStatus.Failed);
                mergeResult = MergeProcessResult.MergeOperationFailure;
            }
            finally
            {
                // Detaching the handler in finally means it never stays attached to the processor,
                // even when StartMerge throws.
                mergeUtil.MergeStatusMessages.CollectionChanged -= MergeStatusMessages_CollectionChanged;
            }

            var appInsights = new Dictionary<string, string>
            {
                { "Database Merge | Status", mergeResult.ToString() },
            };
            DaldeVoUtilities.LogAppCenterEvent("Database Merge | Finished", appInsights);
            this.ProcessMergeResult(mergeResult, mergeUtil);
        }

        private void ProcessMergeResult(MergeProcessResult result, MergeProcessor mergeProcessor)
        {
            // Success returns early, so none of the failure flag checks run and MergeSuccess
            // becomes true.
            if (result == MergeProcessResult.MergeSuccess)
            {
                this.ProcessEventMessage(languageManager.GetString((I18NStringKey)34990), ActivityTaskStatus.Succeeded);
                MergeSuccess = true;
                return;
            }

            // The result is a set of flags, and each check adds its own failure message. A result
            // with both MissingCloudServerSetting and CloudKeyMismatch set therefore produces two
            // entries.
            if ((result & MergeProcessResult.SecondSelectedDatabaseFileAndAttachedPacfilesAreInvalid) == MergeProcessResult.SecondSelectedDatabaseFileAndAttachedPacfilesAreInvalid)
            {
                this.ProcessEventMessage(languageManager.GetString((I18NStringKey)34992, SecondaryFileToMergePath), ActivityTaskStatus.Failed);
            }

            if ((result & MergeProcessResult.MissingCloudServerSetting) == MergeProcessResult.MissingCloudServerSetting)
            {
                this.ProcessEventMessage(languageManager.GetString((I18NStringKey)35414), ActivityTaskStatus.Failed);
            }

            if ((result & MergeProcessResult.IncompatibleProjectDatabaseVersion) == MergeProcessResult.IncompatibleProjectDatabaseVersion)
            {
                // One message is added for each file the processor reported as having an
                // incompatible version.
                foreach (var file in mergeProcessor.IncompatibleVersionFiles)
                {
                    this.ProcessEventMessage(languageManager.GetString((I18NStringKey)35413, file.AbsoluteFileName), ActivityTaskStatus.Failed);
                }
            }

            if ((result & MergeProcessResult.CloudKeyMismatch) == MergeProcessResult.CloudKeyMismatch)
            {
                this.ProcessEventMessage(languageManager.GetString((I18NStringKey)35415), ActivityTaskStatus.Failed);
            }

            if ((result & MergeProcessResult.MissingRequiredSoftwarePackage) == MergeProcessResult.MissingRequiredSoftwarePackage)
            {
                this.ProcessEventMessage(languageManager.GetString((I18NStringKey)35107, OutputFilePath), ActivityTaskStatus.Failed);
            }

            if ((result & MergeProcessResult.CommissionUpgradeStatusBackup) == MergeProcessResult.CommissionUpgradeStatusBackup)
            {
                this.ProcessEventMessage(languageManager.GetString((I18NStringKey)35417), ActivityTaskStatus.Failed);
            }

            // Any non-success result ends here, so the open-merged-file command stays disabled.
            MergeSuccess = false;
        }

        private void OpenMergeFile(string mergeFilePath)
        {
            // Publishing this event asks the application to close the dialog and open the merged
            // database at the given path.
            UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.CloseDialogAndOpenProjectDatabase, mergeFilePath);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        private void ProcessEventMessage(string message, ActivityTaskStatus status)
        {
            var item = new ActivityMessage(message);
            item.TaskStatus = status;
            // The add runs through the view model's Dispatcher because the collection is bound to
            // the view. Invoke waits until the item has been added, so entries appear in the order
            // they were reported.
            this.Dispatcher.Invoke(() => this.MergeMessageCollection.Add(item), DispatcherPriority.Background);
            Log.LogInformation("{Message}", message);
        }

        private void MergeStatusMessages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Only additions and resets are handled; other collection changes on the processor's
            // list are ignored.
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in args.NewItems)
                {
                    var message = (item as StatusMessage).ToString();
                    // A multi-line status message becomes one entry per line.
                    // StringSplitOptions.None keeps blank lines, so "A" + NewLine + "B" gives two
                    // entries, and a trailing NewLine gives an extra empty entry.
                    foreach(var line in message.Split(new string[] { Environment.NewLine }, StringSplitOptions.None))
                    {
                        ProcessEventMessage(line, ActivityTaskStatus.Succeeded);
                    }
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                // When the processor resets its message list, the view's list is cleared to match.
                this.MergeMessageCollection.Clear();
            }
        }

        private void OpenDatabaseMergeView(UICommunicationEventArgs obj)
        {
            // The view is prepared by name and then shown modally with a localized title.
            var windowHandle = PrepareDialog("DatabaseMergeView");
            ShowViewAsModalDialog(windowHandle, languageManager.GetString((I18NStringKey)35388), false);
        }

        /// <summary>
        /// Helper method to construct the file filter for the OpenFileService.
        /// </summary>
        /// <returns>String file filter for the OpenFileService.</returns>
        private string GetFilterForOpenFileService()
        {
            // For description D and extension E this produces "D (E)|*E", a single filter entry
            // for project files.
            return string.Format(I18NManager.CurrentCulture, "{0} ({1})|*{1}", languageManager.GetString((I18NStringKey)belridorProjectsMessageStringId), this.fileExtension);
        }

        private void Cleanup()
        {
            // MergeComplete re-enables closing. Each path setter then re-queries MergeCommand, and
            // callers reset MergeSuccess afterwards.
            MergeMessageCollection.Clear();
            MergeComplete();
            PrimaryFileToMergePath = string.Empty;
            SecondaryFileToMergePath = string.Empty;
            OutputFilePath = string.Empty;
        }

        private void MergeComplete()
        {
            // Clearing the in-progress flag refreshes every command's enabled state.
            IsMergeInProgress = false;
            CanClose = true;
        }

        /// <summary>
        /// Each command is cast back to DelegateCommand&lt;object&gt;, the type ConfigureCommands
        /// created, so all of them re-query CanExecute after a flag change.
        /// </summary>
        private void RefreshCanExecuteChanged()
        {
            ((DelegateCommand<object>)this.ClearDatabaseMergeViewCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.OpenMergeFileAndCloseDatabaseMergeViewCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.OpenPrimaryFileCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.OpenSecondaryFileCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.SaveMergeFileCommand).RaiseCanExecuteChanged();
            ((DelegateCommand<object>)this.MergeCommand).RaiseCanExecuteChanged();
        }

        #endregion // Private Methods
    }
}
