/*
 * Tracks the visible state of a transfer to lighting processors: the current stage, a major
 * progress bar, a component-transfer progress bar, error counts, the log filter and a set of
 * localized texts. Setting CurrentTransferState drives most of it. It closes the previous stage's
 * progress range, opens the new one, retitles the screen, starts the timer at PreCompile and
 * publishes events for PreCompile, Compile and WriteFile. LastTransferSummaryText builds its
 * summary from the state and the counts, and it also updates LastTransferStatus as it does so.
 * Initialize must run before the transfer starts, because it loads the texts, creates the major
 * progress timer and chooses the default log filter. ApplicationProgressBarForTransfer must also
 * be assigned before the error count or the transfer flags change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Timer = System.Timers.Timer;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    [BelridorLogging]
    /// <summary>
    /// This calls implements the functionality for Transfer Details form.
    /// </summary>
    public partial class TransferDetailsViewModel : OSUpgradeBase
    {
        #region mem-variable declarations 
        internal CancellationTokenSource cancellationTokenSource;

        //TFS:27830 - this will assist in making the cancel operation aggressive enough. This flag will be checked in the 
        //TransferToProcessor method to see if the CancelCommand was triggered.
        bool isCancelTransfer = false;

        /// <summary>
        /// Gets or sets a value indicating whether [resume transfer after audit rule failed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [resume transfer after audit rule failed]; otherwise, <c>false</c>.
        /// </value>
        bool resumeTransferAfterAuditRuleFailed;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is floorplan publish required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is floorplan publish required; otherwise, <c>false</c>.
        /// </value>
        bool isFloorplanPublishRequired;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is database publish required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is database publish required; otherwise, <c>false</c>.
        /// </value>
        bool isDatabasePublishRequired;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is transformation required.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is transformation required; otherwise, <c>false</c>.
        /// </value>
        bool isTransformationRequired;

        /// <summary>
        /// Gets or sets the floorplan images publish progress.
        /// </summary>
        /// <value>
        /// The floorplan images publish progress.
        /// </value>
        double FloorplanImagesPublishProgress { get; set; }

        /// <summary>
        /// Gets or sets the transfer input object.
        /// </summary>
        /// <value>
        /// The transfer input object.
        /// </value>
        TransferInputObject TransferInputObject { get; set; }

        /// <summary>
        /// The wait for sending inter communication command
        /// </summary>
        public const int WaitForSendingInterCommunicationCommand = 10000;

        /// <summary>
        /// The wait for inter communication timeout
        /// </summary>
        public const int WaitForInterCommunicationTimeout = 300000;


        /// <summary>
        /// The proceeds further after time mismatch warning message
        /// </summary>
        bool proceedsFurtherAfterTimeMismatchWarningMessage = false;
        #endregion

        /// <summary>
        /// 36635 - Simple assignment for communicating the cancel command
        /// </summary>
        private CancellationTokenSource cancellationToken;
        /// <summary>
        /// Backing field for LastTransferStatus. Both the LastTransferStatus setter and the
        /// LastTransferSummaryText getter write it.
        /// </summary>
        private ActivityTaskStatus lastTransferStatus;
        private Timer progressBarTimer;

        private string transferDetailsTitle;
        /// <summary>
        /// Starts at NotStarted, so the summary shows the bare "not started" text and the status
        /// stays Unknown until the first stage is set.
        /// </summary>
        private TransferState currentTransferState = TransferState.NotStarted;
        private bool isTransferInProgress;
        private bool isTransferringToComponentsOnly = false;
        private DeviceClass processorDeviceClassType;
        private bool isReadyToTransfer = false;
        /// <summary>
        /// These commands have private setters, so only this class assigns them.
        /// </summary>
        public ICommand RetryCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand ContinueWithTransferCommand { get; private set; }
        public ICommand PrintPdfTransferReportCommand { get; private set; }
        /// <summary>
        /// The localized text fields stay null until Initialize loads them in the UI culture. Any
        /// code that reads them before then gets null.
        /// </summary>
        private string textTransferDetails;
        private string textCleaningMemory;
        private string textDatabaseLinking;
        private string textPostTransfer;
        private string textComponentTransfer;
        private string textStartingCommunication;
        private string textErrorProcessorCommunication;
        private string textOsUpgradeRequired;
        private string textOsUpgradeSingleSystem;
        private string textOsUpgradeMultiSystem;
        private string textOsUpgradeWarning;
        private string textUpgradeAll;
        private string textUpgradeSelected;
        private string textCancel;
        private string textTransferComplete;
        private string textUpdateOfDeviceFailed;
        private string textUpdateOfComponentFailed;
        private string textDeviceDisconnected;
        private string textDeviceUnaddressed;
        private string textDevicePresetFailed;
        private string textWaitString;
        private string textLinkFailed;
        private string textFilterTableFailed;
        private string textDeviceUpdateStarted;
        private string textTransferFailureStatusBar;
        private string textProcessorFailureConfirmation;
        private string textNoProcessorActivated;
        private string textCompressedDatabaseFailed;
        private string textCompressedDatabaseStarted;
        private string textPerformFilePublishing;
        private string textPerformFloorplanPublishing;
        private string textFilePublishingComplete;
        private string txtFloorplanPublishingComplete;
        private string textPresetTransferFailed;
        private string textTransferring;
        private string textTransferringProgramming;
        private string textDeviceRequireFirmwareUpdate;
        private bool continueTransferWithoutConfigurationUpdate = false;

        private string CurrentTransferObjectTypeProgressTextTemplate = string.Empty;

        private object lockObject = new object();

        /// <summary>
        /// Public and created unsignaled, so any thread that calls WaitOne on it blocks until some
        /// code calls Set.
        /// </summary>
        public ManualResetEvent resetEvent1 = new ManualResetEvent(false);

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferDetailsViewModel"/> class.
        /// </summary>
        /// <param name="dataShippingEnabler">The data shipping enabler.</param>
        public TransferDetailsViewModel(IDataShippingEnabler dataShippingEnabler)
        {
            // The data shipping enabler is the only dependency given through the constructor, and
            // it is stored for later use.
            this.dataShippingEnabler = dataShippingEnabler;
        }

        /// <summary>
        /// Gets or sets the transfer details title.
        /// </summary>
        /// <value>
        /// The transfer details title.
        /// </value>
        public string TransferDetailsTitle
        {
            get
            {
                return this.transferDetailsTitle;
            }
            // Raises the change notification only when the title really changes, so bindings are
            // not refreshed for repeated values.
            private set
            {
                if (this.transferDetailsTitle != value)
                {
                    this.transferDetailsTitle = value;
                    this.RaisePropertyChangedEvent("TransferDetailsTitle");
                }
            }
        }

        /// <summary>
        /// The currently running transfer state
        /// </summary>
        public TransferState CurrentTransferState
        {
            get { return this.currentTransferState; }
            private set
            {
                // Assigning the same state again does nothing at all. No progress step, title
                // change or event repeats.
                if (this.currentTransferState != value)
                {
                    // The previous stage is closed while currentTransferState still holds the old
                    // state, so OnCurrentStateEnd moves the bar to that stage's end value. The
                    // four terminal states from IsNewTransferStateProgressable skip this step, so
                    // a cancel or a final result leaves the bar where it was.
                    if (IsNewTransferStateProgressable(value))
                    {
                        OnCurrentStateEnd();
                    }

                    // The assignment must come before OnCurrentStateBegin, because that method
                    // reads CurrentTransferState to look up the new stage's weight.
                    this.currentTransferState = value;

                    // Example: a stage of weight 20 that starts while the bar is at 30 gets the
                    // range 30 to 50. When the next non-terminal state arrives, the bar is set to
                    // 50, and a following stage of weight 15 then spans 50 to 65.
                    OnCurrentStateBegin();

                    ChangeTransferDetailsTitle();

                    // Only entering PreCompile starts the progress timer. The other published
                    // stages just announce themselves through PublishTransferEvent.
                    if (value == TransferState.PreCompile)
                    {
                        InitializeAndStartTimer();
                        this.PublishTransferEvent(TransferState.PreCompile);
                    }
                    if (value == TransferState.Compile)
                    {
                        this.PublishTransferEvent(TransferState.Compile);
                    }

                    if (value == TransferState.WriteFile)
                    {
                        this.PublishTransferEvent(TransferState.WriteFile);
                    }

                    // The summary is raised before the state itself. Its getter also updates
                    // LastTransferStatus, so both are already current when listeners see the state
                    // change.
                    this.RaisePropertyChangedEvent("LastTransferSummaryText");
                    this.RaisePropertyChangedEvent("CurrentTransferState");
                }
            }
        }

        internal readonly List<Task> listOfTasks = new List<Task>();

        /// <summary>
        /// Returns false only for Cancel, SuccessfulOnline, PCFailure and SuccessfulOffline.
        /// PCSystemFailure and SystemDevicesFailure are not in this list, so they still close the
        /// previous stage's progress range.
        /// </summary>
        private bool IsNewTransferStateProgressable(TransferState newTransferState)
        {
            if (newTransferState == TransferState.Cancel ||
                newTransferState == TransferState.SuccessfulOnline ||
                newTransferState == TransferState.PCFailure ||
                newTransferState == TransferState.SuccessfulOffline)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the last transfer summary message.
        /// </summary>
        public string LastTransferSummaryText
        {
            // This getter has a side effect: it writes LastTransferStatus. When the status really
            // changes, that setter raises this property again, and the second read finds the same
            // status, so it does not loop.
            get
            {
                TransferState currentTransferState = this.CurrentTransferState;

                string message = string.Empty;

                switch (currentTransferState)
                {
                    case TransferState.NotStarted:
                        message = ViewModelBase.languageManager.GetString(I18NStringKey.NotStarted, I18NManager.CurrentUICulture);
                        this.LastTransferStatus = ActivityTaskStatus.Unknown;
                        break;
                    case TransferState.Cancel:
                        message = ViewModelBase.languageManager.GetString(I18NStringKey.CancelledStatusBar, I18NManager.CurrentUICulture);
                        this.LastTransferStatus = ActivityTaskStatus.Cancelled;
                        break;
                    case TransferState.PCFailure:
                    case TransferState.PCSystemFailure:
                    case TransferState.SystemDevicesFailure:
                        message = ViewModelBase.languageManager.GetString(I18NStringKey.Failed, I18NManager.CurrentUICulture);
                        this.LastTransferStatus = ActivityTaskStatus.Failed;
                        break;
                    case TransferState.SuccessfulOnline:
                    case TransferState.SuccessfulOffline:
                        // A successful state still reports Failed when any error was counted.
                        // Warnings only come second.
                        if (this.TransferErrorCount > 0)
                        {
                            message = ViewModelBase.languageManager.GetString(I18NStringKey.Failed, I18NManager.CurrentUICulture);
                            this.LastTransferStatus = ActivityTaskStatus.Failed;
                        }
                        else if (this.TransferWarningCount > 0)
                        {
                            message = ViewModelBase.languageManager.GetString(I18NStringKey.SomeWarnings, I18NManager.CurrentUICulture);
                            this.LastTransferStatus = ActivityTaskStatus.Warning;
                        }
                        else
                        {
                            message = ViewModelBase.languageManager.GetString(I18NStringKey.Succeeded, I18NManager.CurrentUICulture);
                            this.LastTransferStatus = ActivityTaskStatus.Succeeded;
                        }
                        break;
                    // Every other state, such as PreCompile, Compile, WriteFile or the component
                    // stages, counts as in progress.
                    default:
                        message = ViewModelBase.languageManager.GetString(I18NStringKey.InProgress, I18NManager.CurrentUICulture);
                        this.LastTransferStatus = ActivityTaskStatus.InProgress;
                        break;
                }

                // NotStarted returns the plain message. Every other state wraps the message and
                // the error and warning counts in the TransferSummaryReport format.
                return
                    currentTransferState == TransferState.NotStarted ?
                    message :
                    Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(
                        I18NStringKey.TransferSummaryReport,
                        new object[]
                        {
                            message,
                            this.TransferErrorCount,
                            this.TransferWarningCount
                        });
            }
        }
        /// <summary>
        /// Gets or sets the status of the last transfer.
        /// </summary>
        /// <value>
        /// The status of the last transfer.
        /// </value>
        public ActivityTaskStatus LastTransferStatus
        {
            get { return this.lastTransferStatus; }
            set
            {
                // Raises the summary as well as the status, because the summary text depends on
                // the same outcome.
                if (this.lastTransferStatus != value)
                {
                    this.lastTransferStatus = value;
                    this.RaisePropertyChangedEvent("LastTransferSummaryText");
                    this.RaisePropertyChangedEvent("LastTransferStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user has already attempted transfer
        /// and is ready to resume operation.
        /// </summary>
        /// <value>
        /// <c>true</c> if [is ready to transfer]; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadyToTransfer
        {
            get { return this.isReadyToTransfer; }
            private set
            {
                // Raises the change notification only when the flag flips, so bindings are not
                // refreshed for repeated values.
                if (this.isReadyToTransfer != value)
                {
                    this.isReadyToTransfer = value;
                    this.RaisePropertyChangedEvent("IsReadyToTransfer");
                }
            }
        }

        /// <summary>
        /// The transfer log filter options.
        /// </summary>
        private IEnumerable<TransferFilter> transferLogFilterOptions;

        /// <summary>
        /// Gets or sets the transfer log filter options.
        /// </summary>
        /// <value>The transfer log filter options.</value>
        public IEnumerable<TransferFilter> TransferLogFilterOptions
        {
            // No change notification is raised here. Initialize fills this once with every
            // TransferFilter value before the view binds to it.
            get { return this.transferLogFilterOptions; }
            set { this.transferLogFilterOptions = value; }
        }

        /// <summary>
        /// The selected transfer filter
        /// </summary>
        private TransferFilter selectedTransferFilter;

        /// <summary>
        /// Gets or sets the selected transfer filter.
        /// </summary>
        /// <value>The selected transfer filter.</value>
        public TransferFilter SelectedTransferFilter
        {
            get { return this.selectedTransferFilter; }
            set
            {
                // Choosing the same filter again does nothing. A new filter builds a new
                // ObservableFilteredCollection over ActivityMessageCollection with FilteredLogs,
                // and the collection setter then notifies the view.
                if (value != this.selectedTransferFilter)
                {
                    this.selectedTransferFilter = value;

                    //Apply filter and refresh
                    this.FilteredActivityMessageCollection = new ObservableFilteredCollection<ActivityMessage>(
                        this.FilteredLogs,
                        this.ActivityMessageCollection);
                }
            }
        }

        /// <summary>
        /// The filtered log collection
        /// </summary>
        private ObservableCollection<ActivityMessage> filteredActivityMessageCollection = new ObservableCollection<ActivityMessage>();

        /// <summary>
        /// Gets or sets the filtered activity messages collection
        /// </summary>
        public ObservableCollection<ActivityMessage> FilteredActivityMessageCollection
        {
            get { return this.filteredActivityMessageCollection; }
            set
            {
                // Always raises, with no equality check, so every rebuilt filtered collection
                // reaches the view even when its contents match the old one.
                this.filteredActivityMessageCollection = value;
                this.RaisePropertyChangedEvent("FilteredActivityMessageCollection");
            }
        }
        /// <summary>
        /// Gets or sets the application progress bar for transfer.
        /// </summary>
        /// <value>
        /// The application progress bar for transfer.
        /// </value>
        internal ProgressBar ApplicationProgressBarForTransfer { get; set; }

        /// <summary>
        /// The transfer status object for listening tranfer to proc
        /// </summary>
        private TransferStatusObject transferStatusObjectForListeningTranferToProc = new TransferStatusObject();

        /// <summary>
        /// Gets or sets a method to get the dynamic message content to display.
        /// </summary>
        public Func<string, FrameworkElement> DynamicMessageContentResolver { get; set; }

        /// <summary>
        /// Backing field for TransferErrorCount. A uint, so it can never go negative.
        /// </summary>
        private uint transferErrorCount;

        private uint componentToTransferErrorCount;

        /// <summary>
        /// Counts devices reported as disconnected or unaddressed.
        /// </summary>
        private uint disconnectedOrUnAddressedDevicesCount;

        /// <summary>
        /// Gets or sets the transfer error count.
        /// </summary>
        /// <value>
        /// The transfer error count.
        /// </value>
        private uint TransferErrorCount
        {
            get { return this.transferErrorCount; }
            set
            {
                // Only a real change updates the progress bar summary and re-evaluates whether the
                // close command can run.
                if (this.transferErrorCount != value)
                {
                    this.transferErrorCount = value;

                    // Zero clears the progress summary. Any other count, for example 3, shows the
                    // localized ErrorCount text formatted with that count.
                    if (this.transferErrorCount == 0)
                    {
                        this.ApplicationProgressBarForTransfer.ProgressSummary = string.Empty;
                    }
                    else
                    {
                        this.ApplicationProgressBarForTransfer.ProgressSummary =
                            ViewModelBase.languageManager.GetString(I18NStringKey.ErrorCount, this.transferErrorCount);
                    }

                    // The summary is refreshed here because a success state turns into Failed as
                    // soon as the count is above zero.
                    this.OnPropertyChanged("LastTransferSummaryText");
                    ((DelegateCommand<object>)this.ApplicationProgressBarForTransfer.CloseProgressBarCommand).RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the component to transfer error count.
        /// </summary>
        /// <value>
        /// The component to transfer error count.
        /// </value>
        private uint ComponentToTransferErrorCount
        {
            get { return this.componentToTransferErrorCount; }
            set
            {
                // Stores the value without any notification. Nothing on screen binds to this count
                // directly.
                if (this.componentToTransferErrorCount != value)
                {
                    this.componentToTransferErrorCount = value;
                }
            }
        }

        private bool isTransferringOverCloud;

        /// <summary>
        /// Gets a value indicating whether current transfer is over cloud.
        /// </summary>
        public bool IsTransferringOverCloud
        {
            get { return this.isTransferringOverCloud; }
            private set
            {
                // Raises on every assignment, even when the value is unchanged.
                this.isTransferringOverCloud = value;
                this.RaisePropertyChangedEvent("IsTransferringOverCloud");
            }
        }

        /// <summary>
        /// Gets or sets the type of the processor device class.
        /// </summary>
        /// <value>
        /// The type of the processor device class.
        /// </value>
        public DeviceClass ProcessorDeviceClassType
        {
            get
            {
                return this.processorDeviceClassType;
            }

            private set
            {
                // Raises on every assignment, even when the value is unchanged.
                this.processorDeviceClassType = value;

                this.RaisePropertyChangedEvent("ProcessorDeviceClassType");
            }
        }

        /// <summary>
        /// The progress bar texts and values below raise no change notification of their own. Other
        /// members of the class read them and push them to the view.
        /// </summary>
        string majorProgressBarText;
        internal string MajorProgressBarText
        {
            get
            {
                return this.majorProgressBarText;
            }
            private set
            {
                if (this.majorProgressBarText != value)
                {
                    this.majorProgressBarText = value;
                }
            }
        }

        double majorProgressBarCurrentValue = 0;
        internal double MajorProgressBarCurrentValue
        {
            get
            {
                return this.majorProgressBarCurrentValue;
            }
            private set
            {
                // The setter never writes majorProgressBarCurrentValue itself. It hands the value
                // to SetMajorProgressBarValueAndUpdateText or to
                // IncrementMajorProgressBarCurrentValueGradually, so the backing field changes
                // only through those methods.
                if (this.majorProgressBarCurrentValue != value)
                {
                    // Zero is the reset case. It goes straight to
                    // SetMajorProgressBarValueAndUpdateText and leaves the timer alone.
                    if (value == 0)
                    {
                        this.SetMajorProgressBarValueAndUpdateText(value);
                    }
                    else
                    {
                        // it is assumed that the 'value' is weight of a step
                        this.StopMajorProgressTimer();
                        // For any other value, the timer is stopped before the move and started
                        // again afterwards. That keeps its 10-second ticks from running while the
                        // bar is being moved.
                        this.IncrementMajorProgressBarCurrentValueGradually(value);

                        this.StartMajorProgressTimer();
                    }
                }
            }
        }

        private int CurrentMajorStepWeight
        {
            get
            {
                // The weight comes from MajorStepInfo.Instance for whichever state is current at
                // the time of the read.
                return MajorStepInfo.Instance.GetMajorStepWeight(this.CurrentTransferState);
            }
        }

        private double Increment
        {
            get
            {
                // -1 is the value OnCurrentStateBegin sets for each stage that has a major step.
                // In that case the increment is a flat 1.
                if (this.totalMajorSteps == -1)
                {
                    return 1;
                }
                else
                {
                    // Multiplying by 1.0 gives floating-point division. Example: weight 20 with
                    // totalMajorSteps 4 gives 5.0, not the whole-number quotient.
                    return (this.CurrentMajorStepWeight * 1.0) / (double)this.totalMajorSteps;
                }
            }
        }

        private void OnCurrentStateBegin()
        {
            // Only states that MajorStepInfo lists as major steps get a progress range. Other
            // states leave the start and end values as they were.
            if (MajorStepInfo.Instance.ExistsMajorStep(this.CurrentTransferState))
            {
                this.totalMajorSteps = -1;
                this.stateStartValue = this.MajorProgressBarCurrentValue;
                // Once the bar is at 100 or above, stateEndValue keeps its previous value. Below
                // 100, the end is capped at 100, so weight 30 from 85 gives 100, not 115.
                if (MajorProgressBarCurrentValue < 100)
                {
                    this.stateEndValue = Math.Min(this.MajorProgressBarCurrentValue + this.CurrentMajorStepWeight, 100);
                }
            }
        }

        private void OnCurrentStateEnd()
        {
            // This is called before the state changes, so the check and the end value refer to the
            // stage that is ending.
            if (MajorStepInfo.Instance.ExistsMajorStep(this.CurrentTransferState))
            {
                // Assigning through the property runs its timer stop and restart and its gradual
                // increment.
                this.MajorProgressBarCurrentValue = this.stateEndValue;
            }
        }

        /// <summary>
        /// Starts true, so the wait message is shown until some code clears it.
        /// </summary>
        private bool showWaitMessage = true;

        public bool IsTransferringToComponents
        {
            get
            {
                return this.transferToComponents;
            }
            private set
            {
                // Only a real change of the flag updates the tab state, the close command and
                // listeners.
                if (value != this.transferToComponents)
                {
                    this.transferToComponents = value;
                    DisableActivateTabIfRequired();
                    this.RaisePropertyChangedEvent("IsTransferringToComponents");
                    ((DelegateCommand<object>)this.ApplicationProgressBarForTransfer.CloseProgressBarCommand).RaiseCanExecuteChanged();
                    // The new flag value is published as a TransferComponentStatusChanged UI
                    // communication event, so views outside this screen learn that component
                    // transfer started or stopped.
                    UICommunicationEventArgs transferToComponentsEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.TransferComponentStatusChanged, transferToComponents);
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(transferToComponentsEventArgs);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether current transfer is in progress.
        /// This is to enable or disable Exit link
        /// </summary>
        public bool IsTransferInProgress
        {
            get { return this.isTransferInProgress; }
            private set
            {
                // The exit link and the close command depend on this flag, so the close command is
                // re-evaluated whenever it changes.
                if (this.isTransferInProgress != value)
                {
                    this.isTransferInProgress = value;
                    this.RaisePropertyChangedEvent("IsTransferInProgress");
                    ((DelegateCommand<object>)this.ApplicationProgressBarForTransfer.CloseProgressBarCommand).RaiseCanExecuteChanged();
                }
            }
        }

        bool transferToComponents = false;
        string componentTransferProgressBarText;
        internal string ComponentTransferProgressBarText
        {
            get
            {
                return this.componentTransferProgressBarText;
            }
            private set
            {
                if (this.componentTransferProgressBarText != value)
                {
                    this.componentTransferProgressBarText = value;
                }
            }
        }

        /// <summary>
        /// Despite its name, this is the backing field of ComponentTransferProgressBarMaxValue, and
        /// it starts at 100.
        /// </summary>
        double majorProgressBarMaximumValue = 100;
        /// <summary>
        /// Starts at double.MinValue so that the first real assignment, even 0, counts as a change
        /// and sets the bar text.
        /// </summary>
        double componentTransferProgressBarCurrentValue = double.MinValue;
        /// <summary>
        /// The component bar shows the complete text only when its value reaches this number.
        /// </summary>
        uint totalComponentsExpected = 0;
        uint componentsCompleted = 0;
        /// <summary>
        /// Holds the systems whose components are being transferred.
        /// </summary>
        List<ProcessorSystemModelView> systemsUndergoingComponentTransfer = new List<ProcessorSystemModelView>();

        internal double ComponentTransferProgressBarCurrentValue
        {
            get
            {
                return this.componentTransferProgressBarCurrentValue;
            }
            private set
            {
                if (this.componentTransferProgressBarCurrentValue != value)
                {
                    this.componentTransferProgressBarCurrentValue = value;
                    // A value of 0 always shows the programming text. So when no components are
                    // expected (0 of 0), the bar never shows the complete text.
                    if (this.componentTransferProgressBarCurrentValue != 0)
                    {
                        // Example: with 12 components expected, a value of 12 shows
                        // textTransferComplete, and a value of 7 shows
                        // textTransferringProgramming.
                        if (this.componentTransferProgressBarCurrentValue == this.totalComponentsExpected)
                        {
                            this.ComponentTransferProgressBarText = this.textTransferComplete;
                        }
                        else
                        {
                            this.ComponentTransferProgressBarText = this.textTransferringProgramming;
                        }
                    }
                    else
                    {
                        this.ComponentTransferProgressBarText = this.textTransferringProgramming;
                    }
                }
            }
        }

        internal double ComponentTransferProgressBarMaxValue
        {
            get
            {
                return this.majorProgressBarMaximumValue;
            }
            private set
            {
                // Stores the value only when it changes, and raises no notification.
                if (this.majorProgressBarMaximumValue != value)
                {
                    this.majorProgressBarMaximumValue = value;
                }
            }
        }

        /// <summary>
        /// The time out for transfer to be finished
        /// </summary>
        private const double TransferFinishedTimeOut = 120000;

        /// <summary>
        /// The update interval
        /// </summary>
        private const double MajorProgressUpdateInterval = 10000;

        /// <summary>
        /// The operating system upgrade time interval
        /// </summary>
        private const double OsUpgradeTimeInterval = 10000;

        /// <summary>
        /// The major progress timer
        /// </summary>
        Timer majorProgressTimer = null;

        /// <summary>
        /// The total major steps
        /// </summary>
        int totalMajorSteps = 0;

        /// <summary>
        /// The filter table chunk3 success
        /// </summary>
        private const int FilterTableChunk3Success = 3;

        /// <summary>
        /// The list of links with chunk three update
        /// </summary>
        private List<uint?> listOfLinksWithChunkThreeUpdate;

        /// <summary>
        /// Counts RF links.
        /// </summary>
        private int noOfRFLinks = 0;

        /// <summary>
        /// Separator placed between parts of a composed text.
        /// </summary>
        private const string SeperatorString = " >> ";

        private bool isPostTransferStepComplete;

        private bool isOSUpgradeInProgress;
        /// <summary>
        /// Gets a value indicating whether an operating system upgrade is in progress.
        /// </summary>
        public bool IsOSUpgradeInProgress
        {
            get => isOSUpgradeInProgress;

            private set
            {
                // The change is raised through RaisePropertyChangedEventAsync with
                // DispatcherPriority.Render rather than synchronously.
                if (isOSUpgradeInProgress != value)
                {
                    isOSUpgradeInProgress = value;
                    this.RaisePropertyChangedEventAsync("IsOSUpgradeInProgress", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Performes initialization
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs first, and every text below is read in the current UI
            // culture unless another culture is passed.
            base.Initialize();

            this.textTransferDetails = languageManager.GetString(I18NStringKey.TransferDetails, I18NManager.CurrentUICulture);
            this.textCleaningMemory = languageManager.GetString(I18NStringKey.CleaningMemory, I18NManager.CurrentUICulture);
            this.textDatabaseLinking = languageManager.GetString(I18NStringKey.InitializingDatabase, I18NManager.CurrentUICulture);
            this.textPostTransfer = languageManager.GetString(I18NStringKey.PostTransferProcess, I18NManager.CurrentUICulture);
            // The component transfer text joins two localized strings with nothing between them,
            // so any spacing must come from the strings themselves.
            this.textComponentTransfer = languageManager.GetString(I18NStringKey.ComponentTransfer, I18NManager.CurrentUICulture) + languageManager.GetString(I18NStringKey.DevicesTransferFailed, I18NManager.CurrentUICulture);
            this.textStartingCommunication = languageManager.GetString(I18NStringKey.StartingSystem, I18NManager.CurrentUICulture);
            // This text comes from GUILanguageManager, and the two that follow come from the I18N
            // reader instance rather than languageManager.
            this.textErrorProcessorCommunication = GUILanguageManager.GetString(I18NStringKey.ProcessorCommunicationError, I18NManager.CurrentUICulture);
            this.textOsUpgradeRequired = languageManager.GetString(I18NStringKey.IrongateError, I18NManager.CurrentUICulture);
            this.textOsUpgradeSingleSystem = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IrongateInformationMessageSingleSystem, I18NManager.CurrentUICulture);
            this.textOsUpgradeMultiSystem = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.IrongateInformationMessageMultiSystem, I18NManager.CurrentUICulture);
            this.textOsUpgradeWarning = languageManager.GetString(I18NStringKey.IrongateWarning, I18NManager.CurrentUICulture);
            this.textUpgradeAll = languageManager.GetString(I18NStringKey.UpgradeAllSystems, I18NManager.CurrentUICulture);
            this.textUpgradeSelected = languageManager.GetString(I18NStringKey.UpgradeSelectedSystems, I18NManager.CurrentUICulture);
            this.textCancel = languageManager.GetString(I18NStringKey.TransferCancel, I18NManager.CurrentUICulture);
            this.textTransferComplete = languageManager.GetString(I18NStringKey.Transfer, I18NManager.CurrentUICulture);
            this.textUpdateOfDeviceFailed = languageManager.GetString(I18NStringKey.DeviceTransferFailed, I18NManager.CurrentUICulture);
            this.textUpdateOfComponentFailed = languageManager.GetString(I18NStringKey.ComponentTransferFailed, I18NManager.CurrentUICulture);
            this.textDeviceDisconnected = languageManager.GetString(I18NStringKey.TransferDeviceDisconnected, I18NManager.CurrentUICulture);
            this.textDeviceUnaddressed = languageManager.GetString(I18NStringKey.TransferDeviceUnaddressed, I18NManager.CurrentUICulture);
            this.textDevicePresetFailed = languageManager.GetString(I18NStringKey.TransferDevicePresetsError, I18NManager.CurrentUICulture);
            this.textWaitString = languageManager.GetString(I18NStringKey.PleaseWaitMessage, I18NManager.CurrentUICulture);
            this.textLinkFailed = languageManager.GetString(I18NStringKey.TransferLinksError, I18NManager.CurrentUICulture);
            this.textFilterTableFailed = languageManager.GetString(I18NStringKey.TransferFilterTableError, I18NManager.CurrentUICulture);
            this.textDeviceUpdateStarted = languageManager.GetString(I18NStringKey.TransferDeviceFirmwareUpdate, I18NManager.CurrentUICulture);
            this.textTransferFailureStatusBar = languageManager.GetString(I18NStringKey.TransferFailureToGUIStatusBar, I18NManager.CurrentUICulture);
            this.textProcessorFailureConfirmation = languageManager.GetString(I18NStringKey.TransferProcessorAssignmentFailure, I18NManager.CurrentUICulture);
            this.textNoProcessorActivated = languageManager.GetString(I18NStringKey.TransferNoDevicesActivated, I18NManager.CurrentUICulture);
            this.textCompressedDatabaseStarted = languageManager.GetString(I18NStringKey.TransferCompressedDatabaseStarted, I18NManager.CurrentUICulture);
            this.textCompressedDatabaseFailed = languageManager.GetString(I18NStringKey.TransferCompressedDatabaseFailed, I18NManager.CurrentUICulture);
            this.textPerformFilePublishing = languageManager.GetString(I18NStringKey.TransferInformationMessageFileMessageSingleSystemText, I18NManager.CurrentUICulture);
            this.textPerformFloorplanPublishing = languageManager.GetString(I18NStringKey.TransferInformationMessageFloorplanMessageSingleSystemText, I18NManager.CurrentUICulture);
            this.textFilePublishingComplete = languageManager.GetString(I18NStringKey.TransferInformationMessageFileMessagePublishingDoneText, I18NManager.CurrentUICulture);
            // This text is loaded with I18NManager.CurrentUICulture, like the others.
            this.txtFloorplanPublishingComplete = languageManager.GetString(I18NStringKey.TransferInformationMessageFloorplanMessagePublishingDoneText, I18NManager.CurrentUICulture);

            this.textPresetTransferFailed = languageManager.GetString(I18NStringKey.TransferInformationMessagePresetsDataError, I18NManager.CurrentUICulture);
            // textTransferring uses the same InitializingDatabase key as textDatabaseLinking, so
            // the two hold the same text.
            this.textTransferring = languageManager.GetString(I18NStringKey.InitializingDatabase, I18NManager.CurrentUICulture);
            this.textTransferringProgramming = languageManager.GetString(I18NStringKey.TransterMajorProgressBarTextComponents, I18NManager.CurrentUICulture); //TransferMajorProgressBarTextComponents
            this.textDeviceRequireFirmwareUpdate = languageManager.GetString(I18NStringKey.InformationTransferDeviceFirmwareUpdateRequired, I18NManager.CurrentUICulture);


            // The timer is only created and wired here, not started. System.Timers.Timer raises
            // Elapsed on a thread-pool thread, so MajorProgressTimer_Elapsed runs off the UI
            // thread.
            this.majorProgressTimer = new Timer(MajorProgressUpdateInterval);
            this.majorProgressTimer.Elapsed += new ElapsedEventHandler(MajorProgressTimer_Elapsed);
            // The chunk-three link list is created here, so it is null until Initialize runs.
            this.listOfLinksWithChunkThreeUpdate = new List<uint?>();

            // Runs after all texts are loaded, so the GUI setup can read them.
            this.InitializeGUIForTransfer();

            // Every TransferFilter value is offered. The cast is lazy and re-reads the enum values
            // array each time the options are enumerated.
            this.TransferLogFilterOptions = Enum.GetValues(typeof(TransferFilter)).Cast<TransferFilter>();
            // Runs last, so the filtered collection is built from a fully initialized model.
            this.SetAllMessagesTransferFilterAsDefault();
        }

        /// <summary>
        /// Sets all messages transfer filter as default.
        /// </summary>
        private void SetAllMessagesTransferFilterAsDefault()
        {
            // Goes through the property setter, so a real change rebuilds the filtered log
            // collection.
            this.SelectedTransferFilter = TransferFilter.AllMessages;
        }

        /// <summary>
        /// Gets or sets the dynamic popup view.
        /// </summary>
        /// <value>
        /// The popup view.
        /// </value>
        IDynamicPopupView popupView;

        /// <summary>
        /// Holds the enabler passed to the constructor.
        /// </summary>
        IDataShippingEnabler dataShippingEnabler;
    }
}
