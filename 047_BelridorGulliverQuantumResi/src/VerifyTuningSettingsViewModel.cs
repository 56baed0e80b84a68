/*
 * Drives a modeless dialog that reads, trials and saves the low-end and high-end dimming limits of
 * the selected zone or switch leg through its controlling processor. Opening the dialog validates
 * processor versions, picks the first editable zone and checks online mode. Selecting a node in
 * the tree reads the device limits into CurrentLowEndOnDevice and CurrentHighEndOnDevice.
 * Adjustment first sends 100 and 1 as high and low end, then pushes the session values as live
 * dimmed levels while the user edits them. Saving sends them as trim values, and the completion
 * callback updates the model and releases a wait handle. Requests run as sequencer background work
 * and hand results back with RunOnUIThreadAsync, while SelectedTrimOperation and
 * SelectedTrimViewMode hold the shared state that decides how each completion is handled.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Most commands branch the same way: SelectedZone wins over SelectedSwitchLeg, and a zone is
    /// handled by repeating the switch-leg request for each associated switch leg that has a
    /// controller assigned. SelectedItemChanged clears the other selection field when it assigns a
    /// zone or a switch leg, so commands see one target at a time after a tree click.
    /// </summary>
    [BelridorLogging]
    public class VerifyTuningSettingsViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Compared case-insensitively with the configured communication mode when the dialog
        /// opens; any other mode shows an error and the dialog is not opened.
        /// </summary>
        private const string ONLINE_MODE = "Online";
        /// <summary>
        /// The numeric constants in this block are string-table keys, cast to I18NStringKey and
        /// looked up through the localisation reader for error messages and the dialog title.
        /// </summary>
        private const int COMMUNICATION_MODE_OFFLINE_ERROR_MESSAGE = 12544;
        private const int VERIFY_DIMMER_LOW_END = 35322;
        private const int ACTIVATED_ZONES_DOES_NOT_EXIST = 36207;
        /// <summary>
        /// Static logger taken from the generic logging holder each time it is read; the catch
        /// blocks of the request methods write their exceptions to it.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger<VerifyTuningSettingsViewModel> Log
        {
            get { return BelridorLogging<VerifyTuningSettingsViewModel>.Log; }
        }

        /// <summary>
        /// Timer used to drive the operation progress bar.
        /// </summary>
        readonly CountDownTimer countDownTimer = new CountDownTimer();

        // Reset signal to know when the current value of the high end and low end is received from device
        readonly AutoResetEvent selectedItemChangeWaitHandle = new AutoResetEvent(false);

        /// <summary>
        /// Private field representing the current Selected Node in the HOTView.
        /// </summary>
        private DomainObjectModelViewBase selectedNode = null;

        /// <summary>
        /// Private field representing the Selected Zone, used to back up the Selected Node.
        /// </summary>
        private ZoneModelView selectedZone = null;

        /// <summary>
        /// Private field representing the Selected Switch Leg, used to back up the Selected Node.
        /// </summary>
        private SwitchLegModelView selectedSwitchLeg = null;

        /// <summary>
        /// Private field that holds whether user can switch to view all load level values
        /// </summary>
        private bool allowLoadLevelTrims = false;

        /// <summary>
        /// Computed when the dialog opens from whether any editable zone has more than one load.
        /// When true, selecting a zone shows the multi-load view instead of reading that zone's
        /// limits.
        /// </summary>
        private bool canSwitchToLoadLevelTrims = false;
        /// <summary>
        /// Trim view mode
        /// </summary>
        private TrimViewModes selectedTrimViewMode = default(TrimViewModes);

        /// <summary>
        /// Trim operation status
        /// </summary>
        private TrimOperations selectedTrimOperation = default(TrimOperations);

        // Current Low End Value in LEAP
        private ushort? currentLowEndOnDevice = null;
        
        // Current High End Value in LEAP
        private ushort? currentHighEndOnDevice = null;

        // Session updated Low End Value during Edit
        private ushort? sessionLowEnd = null;

        // Session updated High End value during Edit
        private ushort? sessionHighEnd = null;

        // When transfer is in progress to the zone from processor
        private bool isZoneTransfer = false;

        // when processor is not responding
        private bool processorNotResponding = false;

        // Progress bar Value
        private int operationProgressValue;

        /// <summary>
        /// Length passed to CountDownTimer.Start and the top of the progress bar; the timer handler
        /// shows this maximum minus the timer's remaining time.
        /// </summary>
        private const int MaximumOperationProgressValue = 40;

        // Text to be displayed along with Progress Bar
        private String operationProgressText;

        //Whether Low End  Value Toggled  Off
        private bool isLowEndValueToggledOff;

        //Whether High End  Value Toggled  Off
        private bool isHighEndValueToggledOff;

        //LEAP minor version validation
        private const int firmwareUpdateRequired = 36073;

        /// <summary>
        /// Minor version value handed to each processor system's
        /// ValidateLeapVersionOfActivatedProcessors before the dialog opens; a failing system shows
        /// the firmware-update message instead.
        /// </summary>
        private const int compatibleLeapMinorVersion = 229;

        // while setting value to processor waiting for 120sec.According to the flow, it has to wait for max of 46sec for complete events.
        private const int settingValuesWaitTimeout = 120000;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the Worksequencer instance to schedule user triggered tasks.
        /// </summary>
        public IWorkSequencer Sequencer { get; set; }

        /// <summary>
        /// Gets or sets the current selected item in the HOT view.
        /// </summary>
        public DomainObjectModelViewBase SelectedNode
        {
            get
            {
                return this.selectedNode;
            }
            set
            {
                // Assigning the same node publishes nothing. Otherwise the order matters:
                // listeners get a deselect event for the old node (which may be null) before the
                // field changes, then a select event carrying the new node.
                if (value != this.selectedNode)
                {
                    // Generate a selection changed event to deselect the previously selected object
                    UIEventArgs args = new UIEventArgs(this.UIContext, this.selectedNode);
                    this.EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(args);

                    this.selectedNode = value;
                    this.RaisePropertyChangedEvent("SelectedNode");
                    // Generate a selection changed event to ensure any listeners to this
                    // event or data binded to this property know that this object has been selected.
                    UIEventArgs eventArgs = new UIEventArgs(this.UIContext, this.selectedNode);
                    this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);
                }
            }
        }

        /// <summary>
        /// Gets the Area Collection.
        /// </summary>
        public AreaModelViewCollection AreaCollection
        {
            get
            {
                // Returns null until the project model view is initialized, so bindings evaluated
                // before a project loads see no areas rather than throwing.
                return ProjectModelView.IsInitialized
                    ? ProjectModelView.GetInstance.SelectedDomainModelView.RootAreaModelView.AreaModelViewCollection
                    : null;
            }
        }

        /// <summary>
        /// Zone whose limits are shown. Every command and limit property checks it before
        /// SelectedSwitchLeg, so while it is set the switch-leg paths are not taken.
        /// </summary>
        public ZoneModelView SelectedZone
        {
            get
            {
                return this.selectedZone;
            }

            set
            {
                if (this.selectedZone != value)
                {
                    this.selectedZone = value;
                    this.RaisePropertyChangedEvent("SelectedZone");
                }
            }
        }

        /// <summary>
        /// Target of the switch-leg paths when no zone is selected, either picked directly in the
        /// tree or reached as a zone's first load when load-level trims are enabled.
        /// </summary>
        public SwitchLegModelView SelectedSwitchLeg
        {
            get
            {
                return this.selectedSwitchLeg;
            }

            set
            {
                if (this.selectedSwitchLeg != value)
                {
                    this.selectedSwitchLeg = value;
                    this.RaisePropertyChangedEvent("SelectedSwitchLeg");
                }
            }
        }

        /// <summary>
        /// Gets Operation Progress bar value
        /// </summary>
        public int OperationProgressValue
        {
            get { return this.operationProgressValue; }
            // Written only by StartProgressBar and the timer handler; assigning an equal value
            // raises no change notification.
            private set
            {
                if (this.operationProgressValue != value)
                {
                    this.operationProgressValue = value;
                    this.RaisePropertyChangedEvent("OperationProgressValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Session Low End value of the light.
        /// </summary>
        public ushort? SessionLowEnd
        {
            // Value trialled on the lights during adjustment. It is seeded from
            // CurrentLowEndOnDevice when adjustment begins or values are restored, and it is cast
            // to ushort whenever it is sent, so it must hold a value by then.
            get { return this.sessionLowEnd; }
            set
            {
                if (this.sessionLowEnd != value)
                {
                    this.sessionLowEnd = value;
                    this.RaisePropertyChangedEvent("SessionLowEnd");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Session High End value of the light.
        /// </summary>
        public ushort? SessionHighEnd
        {
            get { return this.sessionHighEnd; }
            set
            {
                if (this.sessionHighEnd != value)
                {
                    this.sessionHighEnd = value;
                    this.RaisePropertyChangedEvent("SessionHighEnd");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Low End value of the light.
        /// </summary>
        public ushort? CurrentLowEndOnDevice
        {
            // Last low end read from or confirmed by the processor. Each new selection clears it
            // to null until the read response arrives, and a successful update overwrites it with
            // the session value.
            get { return currentLowEndOnDevice; }
            set
            {
                if (currentLowEndOnDevice != value)
                {
                    currentLowEndOnDevice = value;
                    this.RaisePropertyChangedEvent("CurrentLowEndOnDevice");
                }
            }
        }

        /// <summary>
        /// Gets or sets the High End value of the light.
        /// </summary>
        public ushort? CurrentHighEndOnDevice
        {
            get { return currentHighEndOnDevice; }
            set
            {
                if (currentHighEndOnDevice != value)
                {
                    currentHighEndOnDevice = value;
                    this.RaisePropertyChangedEvent("CurrentHighEndOnDevice");
                }
            }
        }

        /// <summary>
        /// High End Max Value
        /// </summary>
        public ushort? HighEndMaximumValue
        {
            // Returns 0 when nothing is selected, so the nullable result is never null here.
            // SelectedItemChanged raises change notifications for all four limit properties after
            // each selection, because they are computed rather than stored.
            get
            {
                ushort maxHighEndValue = 0;

                // If it is zone level
                if (this.SelectedZone != null)
                {
                    maxHighEndValue = this.SelectedZone.MaxAllowableHighEnd;
                }
                else if (this.SelectedSwitchLeg != null)
                {
                    maxHighEndValue = this.SelectedSwitchLeg.MaxAllowableHighEnd;
                }

                return maxHighEndValue;
            }
        }

        /// <summary>
        /// High End Min Value
        /// </summary>
        public ushort? HighEndMinimumValue
        {
            // Same zone-first lookup as the high-end maximum, reading MinAllowableHighEnd; 0 when
            // nothing is selected.
            get
            {
                ushort minHighEndValue = 0;

                // If it is zone level
                if (this.SelectedZone != null)
                {
                    minHighEndValue = this.SelectedZone.MinAllowableHighEnd;
                }
                else if (this.SelectedSwitchLeg != null)
                {
                    minHighEndValue = this.SelectedSwitchLeg.MinAllowableHighEnd;
                }

                return minHighEndValue;
            }
        }

        /// <summary>
        /// Low End Max Value
        /// </summary>
        public ushort? LowEndMaximumValue
        {
            // Zone-first lookup of MaxAllowableLowEnd, falling back to the switch leg and then to
            // 0.
            get
            {
                ushort maxLowEndValue = 0;

                // If it is zone level
                if (this.SelectedZone != null)
                {
                    maxLowEndValue = this.SelectedZone.MaxAllowableLowEnd;
                }
                else if (this.SelectedSwitchLeg != null)
                {
                    maxLowEndValue = this.SelectedSwitchLeg.MaxAllowableLowEnd;
                }

                return maxLowEndValue;
            }
        }

        /// <summary>
        /// Low End Min Value
        /// </summary>
        public ushort? LowEndMinimumValue
        {
            // Zone-first lookup of MinAllowableLowEnd, falling back to the switch leg and then to
            // 0.
            get
            {
                ushort minLowEndValue = 0;

                // If it is zone level
                if (this.SelectedZone != null)
                {
                    minLowEndValue = this.SelectedZone.MinAllowableLowEnd;
                }
                else if (this.SelectedSwitchLeg != null)
                {
                    minLowEndValue = this.SelectedSwitchLeg.MinAllowableLowEnd;
                }

                return minLowEndValue;
            }
        }

        /// <summary>
        /// When zone transfer is in progress
        /// </summary>
        public bool IsZoneTransfer
        {
            // Set true on each new selection and set false when a read returns 404 NotFound; no
            // other code in this class clears it.
            get { return isZoneTransfer; }
            set
            {
                if (this.isZoneTransfer != value)
                {
                    this.isZoneTransfer = value;
                    this.RaisePropertyChangedEvent("IsZoneTransfer");
                }
            }
        }

        /// <summary>
        /// When consultant can not see transfered values because processor
        /// did not received the current high end and low end set in database
        /// </summary>
        public bool ProcessorNotResponding
        {
            get { return processorNotResponding; }
            // Unlike the guarded setters above, this one notifies on every assignment, even when
            // the value is unchanged.
            set
            {
                processorNotResponding = value;
                this.RaisePropertyChangedEvent("ProcessorNotResponding");
            }
        }
        
        /// <summary>
        /// Gets or sets the selected trim mode
        /// </summary>
        public TrimViewModes SelectedTrimViewMode
        {
            get { return selectedTrimViewMode; }
            // Notifies on every assignment. IsTrimModeInAdjustHighLowEnd on this mode decides
            // whether closing the dialog, changing the selection or cancelling asks the user to
            // save.
            set 
            { 
                this.selectedTrimViewMode = value;
                this.RaisePropertyChangedEvent("SelectedTrimViewMode");
            }
        }

        /// <summary>
        /// Gets or sets the selected trim operation
        /// </summary>
        public TrimOperations SelectedTrimOperation
        {
            get { return selectedTrimOperation; }
            set
            {
                // IsAnyTrimOperationInProgress is derived from this value, so its notification is
                // raised here as well; without it, bindings to the derived property would not
                // refresh.
                this.selectedTrimOperation = value;
                this.RaisePropertyChangedEvent("SelectedTrimOperation");
                this.RaisePropertyChangedEvent("IsAnyTrimOperationInProgress");
            }
        }

        /// <summary>
        /// Gets when any trim operation is in progress
        /// </summary>
        public bool IsAnyTrimOperationInProgress
        {
            get { return this.SelectedTrimOperation.IsTrimOperationInProgress(); }
        }

        /// <summary>
        /// Gets or sets the operation progress text which wil be displayed along with Progress Bar
        /// </summary>
        public String OperationProgressText
        {
            get { return this.operationProgressText; }
            set
            {
                this.operationProgressText = value;
                this.RaisePropertyChangedEvent("OperationProgressText");
            }
        }

        /// <summary>
        /// Allow user to check the high end, low end for load level
        /// </summary>
        public bool AllowLoadLevelTrims
        {
            get { return allowLoadLevelTrims; }
            set 
            { 
                // The value is stored before the selection changes, so handlers reached from
                // SelectedItemChanged already see it. Assigning true while a zone is selected
                // reselects that zone's first associated zonable; if the zone has none, null is
                // passed and the selection falls back to the area view with both fields cleared.
                // Assigning false leaves the selection alone.
                this.allowLoadLevelTrims = value;
                if (value)
                {
                    if ((this.SelectedZone != null))
                    {
                        IZonableModelView swl = this.SelectedZone.AssociatedZonableModelViewCollection.FirstOrDefault();
                        this.SelectedItemChanged(swl);
                    }
                }

                this.OnPropertyChanged("AllowLoadLevelTrims");
            }
        }

        /// <summary>
        /// Gets the source collection.
        /// </summary>       
        public ICollection SourceCollection
        {
            get
            {
                // Reads the root area collection of the selected domain directly, so it assumes a
                // project is loaded when the view binds to it.
                return ProjectModelView.GetInstance.SelectedDomainModelView.RootAreaModelView.AreaModelViewCollection;
            }
        }

        public bool CanSwitchToLoadLevelTrims 
        {
            get { return canSwitchToLoadLevelTrims; }
            // Notifies on every assignment; the value is recomputed each time the dialog opens.
            set 
            { 
                this.canSwitchToLoadLevelTrims = value;
                this.OnPropertyChanged("CanSwitchToLoadLevelTrims");
            }
        }

        public CountDownTimer CountDownTimer
        {
            // Exposed so the view can bind to the same timer that StartProgressBar starts and
            // StopTimer stops.
            get { return countDownTimer; }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Typed to AssignableObjectModelViewBase, but its handler ignores the argument and works
        /// from SelectedZone or SelectedSwitchLeg.
        /// </summary>
        public ICommand VerifyHighEndCommand { get; private set; }

        public ICommand VerifyLowEndCommand { get; private set; }

        public ICommand BeginTrimAdjustmentCommand { get; private set; }

        public ICommand SaveHighEndLowEndCommand { get; private set; }

        /// <summary>
        /// Bound to the tree selection; its handler may ask to save pending adjustments before the
        /// selection switches.
        /// </summary>
        public ICommand SelectedItemChangedCommand { get; private set; }

        public ICommand AdjustHighEndCommand { get; private set; }

        public ICommand AdjustLowEndCommand { get; private set; }

        public ICommand CancelTrimCommand { get; private set; }

        public ICommand SessionLowEndValueChangeCommand { get; private set; }

        public ICommand SessionHighEndValueChangeCommand { get; private set; }

        public ICommand ToggleOnOffLowEndCommand { get; private set; }

        public ICommand ToggleOnOffHighEndCommand { get; private set; }
        #endregion

        #region Public Initialization Methods

        /// <summary>
        /// Initializes this object.
        /// </summary>
        public override void Initialize()
        {
            // Sequencer is created here with the view model's dispatcher and every device request
            // is scheduled through it, so no command can run before Initialize.
            base.Initialize();
            this.Sequencer = new DefaultWorkSequencer(this.Dispatcher);
        }

        /// <summary>
        /// Configures commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Commands are created after the base class has configured its own, so handlers here
            // are ready before the view binds.
            this.ConfigureCommand();
        }

        /// <summary>
        /// Configures commands.
        /// </summary>
        public void ConfigureCommand()
        {
            // All handlers act on the current selection rather than on the command argument,
            // except SelectedItemChangedCommand, which receives the newly selected tree item.
            this.SelectedItemChangedCommand = new DelegateCommand<object>(this.OnSelectedItemChanged);
            this.VerifyLowEndCommand = new DelegateCommand<object>(this.VerifyDimmerLowEndAsync);
            this.BeginTrimAdjustmentCommand = new DelegateCommand<object>(this.BeginTrimAdjustment);
            this.VerifyHighEndCommand = new DelegateCommand<AssignableObjectModelViewBase>(this.VerifyDimmerHighEndAsync);
            this.SaveHighEndLowEndCommand = new DelegateCommand<object>(this.SaveHighEndLowEnd);
            this.AdjustHighEndCommand = new DelegateCommand<object>(this.AdjustHighEnd);
            this.AdjustLowEndCommand = new DelegateCommand<object>(this.AdjustLowEnd);
            this.CancelTrimCommand = new DelegateCommand<object>(this.CancelTrim);
            this.SessionLowEndValueChangeCommand = new DelegateCommand<object>(this.SessionLowEndValueChange);
            this.SessionHighEndValueChangeCommand = new DelegateCommand<object>(this.SessionHighEndValueChange);
            this.ToggleOnOffLowEndCommand = new DelegateCommand<object>(this.ToggleOnOffLowEnd);
            this.ToggleOnOffHighEndCommand = new DelegateCommand<object>(this.ToggleOnOffHighEnd);
        }

        /// <summary>
        /// Configures event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Opening comes through a UI communication event rather than a direct call, and the
            // modeless-dialog closing event gives a chance to catch unsaved adjustments.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnOpeningVerifyDimmerLowEndDialog,
                    CommonUICommunicationType.OpenVerifyTuningSettingDialog);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
                this.OnClosingVerifyTuningSettingsDialog,
                    UICommunicationType.ClosingModelessDialog);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when about to load Verify Dimmer Low End.
        /// </summary>
        /// <param name="args">Event payload</param>
        private void OnOpeningVerifyDimmerLowEndDialog(UIEventArgs args)
        {
            //LEAP Minor Version Validation
            if (!this.ValidateLeapVersionOfActivatedProcessors())
            {
                // The version check runs first, so an incompatible processor stops the dialog
                // before any selection, online check or dialog preparation happens.
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)firmwareUpdateRequired), false);
                return;
            }

            // OrdinalIgnoreCase, so any casing of the mode name passes.
            if (!string.Equals(GulliverConfiguration.Instance.CommunicationMode, ONLINE_MODE, StringComparison.OrdinalIgnoreCase))
            {
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)COMMUNICATION_MODE_OFFLINE_ERROR_MESSAGE));
                return;
            }

            // Selecting the first editable zone happens before the empty check, so the
            // selection fields are already settled when the empty check below reads them.
            this.SelectFirstZoneInDatabase();

            AllowLoadLevelTrims = false;
            // Recomputed on each open. When true, setting AllowLoadLevelTrims moves the selection
            // from the zone just chosen to its first load.
            CanSwitchToLoadLevelTrims = this.DoesZoneContainsMultipleLoads();
            if (CanSwitchToLoadLevelTrims)
            {
                AllowLoadLevelTrims = true;
            }

            // Both null normally means SelectFirstZoneInDatabase found no activated zone with
            // editable limits, so there is nothing to verify.
            if ((this.SelectedZone == null) && (this.SelectedSwitchLeg == null))
            {
                // Show nothing needs to be verified as there is no zone in the database
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)ACTIVATED_ZONES_DOES_NOT_EXIST));
                return;
            }

            // The handle is created for the named view before area notifications are raised again,
            // so the tree reflects current zone counts when it appears.
            DialogHandle dialogHandle = this.PrepareDialog("VerifyTuningSettingsView");

            this.RaisePropertyChangeForAreaDescendants();

            // Register property changed event so that it updates the Current Dimmer Low End
            // on Verify Dimmer Low End Dialog whenever device value changes.
            this.CountDownTimer.PropertyChanged -= this.CountDownTimer_PropertyChanged;
            // Removing the handler before adding it keeps a single subscription when the dialog is
            // opened more than once, so each timer tick updates the progress bar once.
            this.CountDownTimer.PropertyChanged += this.CountDownTimer_PropertyChanged;

            // Records a usage event for the opening with the monitoring utility before the dialog
            // is shown.
            DaldeVoUtilities.LogAppCenterEvent("Opened Verify Tuning Setting Dialog");

            // open modeless dialog
            this.ShowViewAsModelessDialog(dialogHandle, BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)VERIFY_DIMMER_LOW_END));
        }

        /// <summary>
        /// Called when Verify Tuning settings dialog is closing to check if there are any unsaved values
        /// </summary>
        /// <param name="obj"></param>
        private async void OnClosingVerifyTuningSettingsDialog(UICommunicationEventArgs obj)
        {
            // Only the adjustment modes prompt; in verify or area mode the dialog closes without a
            // question. The close is cancelled first so the dialog stays open while the three-way
            // question is answered, and Save or Don't Save then sends values to the device.
            if (this.SelectedTrimViewMode.IsTrimModeInAdjustHighLowEnd())
            {
                this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog));
                // Same question and mapping as CancelTrim and OnSelectedItemChanged, so all three
                // exits from an adjustment treat the session values alike.
                var result = this.NotifyForSaveUpdatedTrimValues();
                switch (result)
                {
                    case ResultofNotifyForSaveUpdatedTrimValues.Save:
                        await this.SaveCurrentTrimValues();
                        break;
                    case ResultofNotifyForSaveUpdatedTrimValues.DontSave:
                        await this.RestorePreviousTrimValues();
                        break;
                    case ResultofNotifyForSaveUpdatedTrimValues.Cancel:
                        this.EventMessenger.PublishUICommunicationEvent(new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog));
                        break;
                }
            }
        }

        /// <summary>
        /// Handles tree clicks; clicking the current node does nothing. While adjusting, the user
        /// chooses to save, discard or stay. For save and discard, the values are sent and a
        /// background wait of up to 120000 ms (two minutes) holds the switch until
        /// OnCompletionOfHighEndLowEndUpdate signals the handle, so the new item is read only after
        /// the device answered or the wait ran out.
        /// </summary>
        private async void OnSelectedItemChanged(object parameter)
        {
            if (this.SelectedNode != parameter)
            {
                if (this.SelectedTrimViewMode.IsTrimModeInAdjustHighLowEnd())
                {
                    var result = this.NotifyForSaveUpdatedTrimValues();
                    switch (result)
                    {
                        case ResultofNotifyForSaveUpdatedTrimValues.Save:
                            // An AutoResetEvent stays signalled if nobody waited, so it is reset
                            // before sending; otherwise a signal left by an earlier completion
                            // could release the wait at once.
                            this.selectedItemChangeWaitHandle.Reset();
                            await this.SaveCurrentTrimValues();
                            // The wait runs as background work so the UI thread stays responsive.
                            // WaitOne returns false on timeout and that result is ignored, so the
                            // selection still switches after 120 seconds.
                            await Sequencer.ScheduleBackgroundWork(() => this.selectedItemChangeWaitHandle.WaitOne(settingValuesWaitTimeout));
                            this.SelectedItemChanged(parameter);
                            break;
                        case ResultofNotifyForSaveUpdatedTrimValues.DontSave:
                            // Same reset, send and wait sequence as Save, but the device values
                            // are resent instead of the session values.
                            this.selectedItemChangeWaitHandle.Reset();
                            await this.RestorePreviousTrimValues();
                            await Sequencer.ScheduleBackgroundWork(() => this.selectedItemChangeWaitHandle.WaitOne(settingValuesWaitTimeout));
                            this.SelectedItemChanged(parameter);
                            break;
                        case ResultofNotifyForSaveUpdatedTrimValues.Cancel:
                            // Cancel keeps the adjustment and re-applies the current node, so the
                            // tree's selection returns to it from the item the user clicked.
                            await Sequencer.ScheduleBackgroundWork(
                                () =>
                                {
                                    this.SetPreviousSelectedNode(this.SelectedNode);
                                });
                            break;
                    }
                }
                else
                {
                    this.SelectedItemChanged(parameter);
                }
            }
        }
        /// <summary>
        /// Re-asserts the selection state of the given node, which is the current one when called
        /// from Cancel: its IsSelected flag for this UI context is cleared, it passes through
        /// SelectedItemChange, which changes nothing when it already is SelectedNode, and the flag
        /// is set again so bound tree items refresh.
        /// </summary>
        private void SetPreviousSelectedNode(object parameter)
        {
            // Falls back to the VerifyTuningSettings context when the base class has none.
            UIContext currentUiContext = UIContext.VerifyTuningSettings;      
            if (this.UIContext != null)
            {
                currentUiContext = this.UIContext;
            }

            if (this.SelectedNode != null)
            {
                this.SelectedNode.IsSelected[currentUiContext] = false;
            }

            // Call all UI functions.
            this.SelectedItemChange(parameter);

            if (this.SelectedNode != null)
            {
                this.SelectedNode.IsSelected[currentUiContext] = true;
            }
        }

        /// <summary>
        /// Negotiate what parameter is and assign it to right property
        /// </summary>
        /// <param name="parameter">Can be Zone or switchleg</param>
        private void SelectedItemChanged(object parameter)
        {
            // Shared by tree clicks, dialog opening and AllowLoadLevelTrims. It returns without
            // doing anything when the parameter is already the selected node, so the same item is
            // not read twice.
            UIContext currentUiContext = UIContext.VerifyTuningSettings;
            if (this.UIContext != null)
            {
                currentUiContext = this.UIContext;
            }

            // Treat this as a selection changed event only if the root node is getting changed
            if (this.SelectedNode != parameter)
            {
                // Toggle the selected context so that the old selection loses its selected state
                if (this.SelectedNode != null)
                {
                    // The old node's IsSelected flag is cleared before the change and the new
                    // node's flag set after it, so one item is highlighted for this context.
                    this.SelectedNode.IsSelected[currentUiContext] = false;
                }

                // Call all UI functions.
                this.SelectedItemChange(parameter);

                // A new selection starts with unknown device values: the transfer flag is raised,
                // both current values become null and the not-responding flag is reset before any
                // read starts.
                IsZoneTransfer = true;
                CurrentHighEndOnDevice = null;
                CurrentLowEndOnDevice = null;
                ProcessorNotResponding = false;
                if (this.SelectedNode != null)
                {
                    this.SelectedNode.IsSelected[currentUiContext] = true;
                }

                // Types are tested as zone, then area, then switch leg; anything else, including
                // null, clears both selection fields and shows the area view.
                var zoneModelView = parameter as ZoneModelView;
                if (zoneModelView != null)
                {
                    this.SelectedSwitchLeg = null;
                    this.SelectedZone = zoneModelView;
                    // When any zone in the project has several loads, a zone shows the multi-load
                    // view and reads nothing; limits are then read per load once a switch leg is
                    // selected.
                    if (this.CanSwitchToLoadLevelTrims)
                    {
                        this.SelectedTrimViewMode = TrimViewModes.ZoneWithMultiLoadMode;
                    }
                    else
                    {
                        this.SetTrimViewModeToVerifyTrim();
                        // ReadTrimValuesforZoneAsync is async void, so this method continues
                        // before the values arrive; they are set later on the UI thread.
                        this.ReadTrimValuesforZoneAsync(zoneModelView);
                    }
                }
                else if (parameter is AreaModelView)
                {                
                    // Both selection fields are cleared on this path.
                    this.SelectedZone = null;
                    this.SelectedSwitchLeg = null;
                    this.SelectedTrimViewMode = TrimViewModes.AreaNodeMode;
                }
                else
                {
                    var switchLegModelView = parameter as SwitchLegModelView;
                    if (switchLegModelView != null)
                    {
                        this.SelectedZone = null;
                        this.SelectedSwitchLeg = switchLegModelView;
                        this.SetTrimViewModeToVerifyTrim();
                        // The switch leg path sets verify mode and starts the read without
                        // waiting, like the single-load zone path.
                        this.ReadTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg);
                    }
                    else
                    {
                        this.SelectedTrimViewMode = TrimViewModes.AreaNodeMode;
                        this.SelectedZone = null;
                        this.SelectedSwitchLeg = null;
                    }
                }

                // The allowable-range properties are computed from the selection fields, so their
                // notifications are raised after those fields settle.
                this.RaisePropertyChangedEvent("HighEndMaximumValue");
                this.RaisePropertyChangedEvent("HighEndMinimumValue");
                this.RaisePropertyChangedEvent("LowEndMaximumValue");
                this.RaisePropertyChangedEvent("LowEndMinimumValue");
            }
        }

        /// <summary>
        /// This method helps in differentiating between final HOT selection update, versus interim
        /// HOT selection updates.
        /// </summary>
        /// <param name="parameter"></param>
        private void SelectedItemChange(object parameter)
        {
            // A parameter that isn't a DomainObjectModelViewBase becomes null. When a different
            // object replaces the current node, the old node's Mode is set to None before the
            // swap; the same object leaves everything untouched.
            var selectedObject = parameter as DomainObjectModelViewBase;

            if (this.SelectedNode != null)
            {
                if ((selectedObject == null) || (!selectedObject.Equals(this.SelectedNode)))
                {
                    this.SelectedNode.Mode = ModelViewModes.None;
                    this.SelectedNode = selectedObject;
                }
            }
            else
            {
                this.SelectedNode = selectedObject;
            }
        }

        /// <summary>
        /// Read High End Low End from database after transfter using
        /// get zone high end low end leap call
        /// </summary>
        /// <param name="zoneModelView">zone</param>
        private async void ReadTrimValuesforZoneAsync(ZoneModelView zoneModelView)
        {
            // The processor is resolved once for the zone and switch legs without an assigned
            // controller are skipped. Reads run one after another, and each response overwrites
            // CurrentHighEndOnDevice and CurrentLowEndOnDevice, so the last response handled
            // decides what is shown.
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
               foreach (var switchLegModelView in zoneModelView.AssociatedZonableModelViewCollection.Where(swl => (swl as SwitchLegModelView) != null && (swl as SwitchLegModelView).SwitchLegControllerAssignedTo != null))
               {
                   await this.ReadTrimValuesAsync(switchLegModelView as SwitchLegModelView);
               }
            }
            else
            {
                this.ProcessorNotResponding = true;
            }
        }

        /// <summary>
        /// Read High End Low End from database after transfter using
        /// get load controller high end low end leap call
        /// </summary>
        /// <param name="switchLegModelView">switch leg</param>
        private async void ReadTrimValuesforSwitchLegAsync(SwitchLegModelView switchLegModelView)
        {
             // Wraps the awaited read in an async void method so SelectedItemChanged can start it
             // without waiting.
             await this.ReadTrimValuesAsync(switchLegModelView) ;
        }

        /// <summary>
        /// Read High End Low End from database after transfter using
        /// get load controller high end low end leap call
        /// </summary>
        /// <param name="switchLegModelView"></param>
        /// <returns></returns>
        private async Task ReadTrimValuesAsync(SwitchLegModelView switchLegModelView)
        {
            // The read operation is marked before scheduling; SetSelectedItemTuningSettings sets
            // it back to None once the response is handled.
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
                SelectedTrimOperation = TrimOperations.ReadTrimValues;
                await Sequencer.ScheduleBackgroundWork(() => this.ReadTuningSettings(switchLegModelView, processorModelView));
            }
            else
            {
                // Can check High End And Low End In LEAP Only When Processor In Correct State
                this.ProcessorNotResponding = true;
            }
        }

        /// <summary>
        /// Runs as sequencer background work, so the blocking request stays off the UI thread; the
        /// response is handed to the UI thread because it updates bound properties. After an
        /// exception SelectedTrimOperation is reset on the UI thread. The error dialog is not
        /// shown in test mode.
        /// </summary>
        private void ReadTuningSettings(SwitchLegModelView switchLegModelView, ProcessorModelView processorModelView)
        {
            ReadTuningSettingsRequestResponse response;
            try
            {
                // launching this call from LoadController (QuantumLoadGroup)
                SwitchLegControllerRequestHandler switchLegControllerRequestHandler =
                                                                   new SwitchLegControllerRequestHandler();
                // Uses the Xid of the controller the switch leg is assigned to; a switch leg
                // without one throws here and ends in the catch block.
                response = switchLegControllerRequestHandler.ReadTuningSettingsCommand(processorModelView, switchLegModelView.SwitchLegControllerAssignedTo.Xid);
                this.RunOnUIThreadAsync(
                    () =>
                    {
                        this.SetSelectedItemTuningSettings(response, switchLegModelView);
                    });
            }
            catch (Exception e)
            {
                Log.LogError(e);
                this.RunOnUIThreadAsync(
                    () =>
                    {
                        this.SetDefaultSelectedTrimOperation();
                    });
                if (!UtilityFunctions.IsInTestMode)
                {
                    this.MessageDialogService.ShowError(
                        ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
                }
            }
        }
        
        /// <summary>
        /// Process the Get Tuning Requested Response
        /// </summary>
        /// <param name="response">Response received from LEAP</param>
        /// <param name="switchLegModelView">GetTuningSettings causing switch leg</param>
        private void SetSelectedItemTuningSettings(ReadTuningSettingsRequestResponse response, SwitchLegModelView switchLegModelView)
        {
            // The operation is cleared first, whatever the response holds, so the view leaves the
            // read state even on failure.
            this.SetDefaultSelectedTrimOperation();

            // IsValid is checked before Header and Body are read. A null or invalid response goes
            // to the else branch, which marks the processor as not responding and shows an error.
            if (response != null && response.IsValid())
            {
                // Status codes are matched as exact strings. Any status other than these two
                // leaves the current values null and shows nothing.
                if (response.Header.StatusCode == "200 OK")
                {
                    var highEndTrim = response.Body.TuningSettings.HighEndTrim;
                    var lowEndTrim = response.Body.TuningSettings.LowEndTrim;
                    // Math.Round uses round-half-to-even by default: 24.4 gives 24, 24.5 gives 24
                    // and 25.5 gives 26. Convert.ToUInt16 throws OverflowException for a result
                    // below 0 or above 65535.
                    this.CurrentHighEndOnDevice =
                        Convert.ToUInt16(Math.Round(highEndTrim));
                    this.CurrentLowEndOnDevice =
                        Convert.ToUInt16(Math.Round(lowEndTrim));
                }
                else if (response.Header.StatusCode == "404 NotFound")
                {
                    // Ideally this should not happen, unless something gets wrong while device comes online.
                    this.IsZoneTransfer = false;
                }
            }
            else
            {
                // If the response is null then the processor is not receiving
                this.ProcessorNotResponding = true;
                ////Report processor not responding instead
                this.MessageDialogService.ShowError(
                    ViewModelBase.languageManager.GetString(I18NStringKey.ReportDeviceNotResponding));
            }
        }

        /// <summary>
        /// Determines whether any zone with editable high end and low end contains more than one load
        /// </summary>
        /// <returns>true if such a zone contains multiple loads, otherwise false</returns>
        private bool DoesZoneContainsMultipleLoads()
        {
            // A leaf root is wrapped as a one-element list taken from ModelViewCache; otherwise
            // all leaf areas are searched. Editability comes from the load type's defaults, and a
            // zone counts when it has two or more associated zonables. Returns false when no area
            // has such a zone.
            List<AreaModelView> allAreas;
            var rootArea = ProjectModelView.GetInstance.SelectedDomainModelView.RootAreaModelView;
            if (rootArea.IsLeaf)
            {
                allAreas = new List<AreaModelView> { ModelViewCache.GetModelView<AreaModelView>(rootArea.Area) };
            }
            else
            {
                allAreas = rootArea.GetAllLeafAreas();
            }
            // collect all zones
            return allAreas
                .SelectMany(area => area.ActivatedZones)
                .Where(zoneModelView => LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(zoneModelView.LoadType))
                .Any(zone => zone.AssociatedZonableModelViewCollection.Count > 1);
        }

        /// <summary>
        /// Raise active and supported zone count once switch legs modelviews get initialized
        /// </summary>
        private void RaisePropertyChangeForAreaDescendants()
        {
            // Collects the root's leaf areas plus the leaf children of its non-leaf areas; Union
            // drops any area reached both ways. The Select is there for its side effect of raising
            // the zone-count and zone-list notifications on each area, and ToList forces the lazy
            // query to run, since without it no notification would fire.
            var rootArea = ProjectModelView.GetInstance.SelectedDomainModelView.RootAreaModelView;
            this.RaisePropertyChangedEvent("AreaCollection");
            var allleaves = rootArea
                .AreaModelViewCollection.Where(p => p.IsLeaf).ToList()
                .Union(rootArea.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
                .Select(area =>
                    {
                        area.OnPropertyChanged("DescendantActivatedLowEndSupportedZonesCount");
                        area.OnPropertyChanged("ActivatedZones");
                        return area;
                    })
                .ToList();
        }

        /// <summary>
        /// Select the first zone in the database to start with
        /// </summary>
        private void SelectFirstZoneInDatabase()
        {
            // Notifications are raised first so the area tree reflects the current activated zones
            // before one is selected.
            this.RaisePropertyChangeForAreaDescendants();

            var rootArea = ProjectModelView.GetInstance.SelectedDomainModelView.RootAreaModelView;

            List<AreaModelView> allAreas;

            if (rootArea.IsLeaf)
            {
                allAreas = (new[] { ModelViewCache.GetModelView<AreaModelView>(rootArea.Area) }).ToList();
            }
            else
            {
                allAreas = rootArea.GetAllLeafAreas();
            }

            // Takes the first activated zone whose IsHighEndLowEndEditable is true, in leaf-area
            // order. With none, null is passed on, and SelectedItemChanged clears both selection
            // fields if something was selected.
            var firstZone = allAreas
                    .SelectMany(area => area.ActivatedZones)
                    .Where(
                        (zoneModelView) => (zoneModelView).IsHighEndLowEndEditable)
                        .FirstOrDefault();
            
            this.SelectedItemChanged(firstZone);
            
        }

        /// <summary>
        /// Verify Dimmer High End Value
        /// </summary>
        /// <param name="parameter"></param>
        private async void VerifyDimmerHighEndAsync(AssignableObjectModelViewBase parameter)
        {
            // The command argument is ignored. The zone path runs when a zone is selected,
            // otherwise the switch-leg path, and with neither nothing is sent.
            if (this.SelectedZone != null)
            {
                await this.VerifyHighTrimValuesforZoneAsync(this.SelectedZone);
            }
            else if (this.SelectedSwitchLeg != null)
            {
                await this.VerifyHighTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg);
            }
        }
        
        /// <summary>
        /// Update high end from database after transfer using
        /// verify zone high end low end leap call
        /// </summary>
        /// <param name="zoneModelView">zone</param>
        private async Task VerifyHighTrimValuesforZoneAsync(ZoneModelView zoneModelView)
        {
            // Zone verification sends one zone-level request addressed by the zone's own Xid,
            // unlike reading and updating, which go per switch leg.
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
                // Marks the high-end verify operation; HandleResonseOnVerifyTuningSettings sets it
                // back to None when the response is handled.
                SelectedTrimOperation = TrimOperations.VerifyHighEndTrimValues;
                await Sequencer.ScheduleBackgroundWork(() => this.VerifyProcessorHighTrimValueForZone(processorModelView, zoneModelView));
            }
            else
            {
                // Can check High End And Low End In LEAP Only When Processor In Correct State
                this.ProcessorNotResponding = true;
            }
        }

        /// <summary>
        /// Update high end from database after transfer using
        /// verify load controller high end low end leap call
        /// </summary>
        /// <param name="switchLegModelView">switch leg</param>
        private async Task VerifyHighTrimValuesforSwitchLegAsync(SwitchLegModelView switchLegModelView)
        {
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
                SelectedTrimOperation = TrimOperations.VerifyHighEndTrimValues;
                await Sequencer.ScheduleBackgroundWork(() => this.VerifyProcessorHighTrimValue(processorModelView, switchLegModelView));
            }
            else
            {
                // Can check High End And Low End In LEAP Only When Processor In Correct State
                this.ProcessorNotResponding = true;
            }
        }

        /// <summary>
        /// send the verify high end low end LEAP call to device to get high end per zone
        /// </summary>
        /// <param name="processorModelView"></param>
        /// <param name="zoneModelView"></param>
        private void VerifyProcessorHighTrimValueForZone(ProcessorModelView processorModelView, ZoneModelView zoneModelView)
        {
            // Runs as background work with a new request handler for each call. The response goes
            // to the UI thread. Exceptions are logged and shown, and unlike ReadTuningSettings the
            // dialog also appears in test mode.
            ZoneRequestResponse response;
            try
            {
                // launching this call from LoadController (QuantumLoadGroup)
                ZoneRequestHandler zoneRequest =
                                                                   new ZoneRequestHandler();
                response = zoneRequest.VerifyHighEndZoneCommand(processorModelView, zoneModelView.Xid);
                this.RunOnUIThreadAsync(
                    () =>
                    {
                        this.HandleResonseOnVerifyTuningSettings(response);
                    });
            }
            catch (Exception e)
            {
                Log.LogError(e);
                this.RunOnUIThreadAsync(() => this.SetDefaultSelectedTrimOperation());
                this.MessageDialogService.ShowError(
                    ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
            }
        }

        /// <summary>
        /// send the verify high end low end LEAP call to device to get high end per load controller
        /// </summary>
        /// <param name="processorModelView"></param>
        /// <param name="switchLegModelView"></param>
        private void VerifyProcessorHighTrimValue(ProcessorModelView processorModelView, SwitchLegModelView switchLegModelView)
        {
            // Same pattern as the zone variant, but addressed to the switch leg's assigned
            // controller; a switch leg without one throws and is reported through the catch block.
            SwitchLegControllerRequestResponse response;
            try
            {
                // launching this call from LoadController (QuantumLoadGroup)
                SwitchLegControllerRequestHandler switchLegControllerRequestHandler =
                                                                   new SwitchLegControllerRequestHandler();
                response = switchLegControllerRequestHandler.VerifyHighEndLoadControllerCommand(processorModelView, switchLegModelView.SwitchLegControllerAssignedTo.Xid);
                this.RunOnUIThreadAsync(
                    () =>
                    {
                        this.HandleResonseOnVerifyTuningSettings(response);
                    });
            }
            catch (Exception e)
            {
                Log.LogError(e);
                this.RunOnUIThreadAsync(() => this.SetDefaultSelectedTrimOperation());
                this.MessageDialogService.ShowError(
                    ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
            }
        }

        /// <summary>
        /// Verify the low end value
        /// </summary>
        private async void VerifyDimmerLowEndAsync(object parameter)
        {
            // Low-end counterpart of the high-end command: argument ignored, zone first, then
            // switch leg.
            if (this.SelectedZone != null)
            {
                await this.VerifyLowTrimValuesforZoneAsync(this.SelectedZone);
            }
            else if (this.SelectedSwitchLeg != null)
            {
                await this.VerifyLowTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg);
            }
        }

        /// <summary>
        /// Update low end from database after transfter using
        /// verify zone high end low end leap call
        /// </summary>
        /// <param name="zoneModelView">zone</param>
        private async Task VerifyLowTrimValuesforZoneAsync(ZoneModelView zoneModelView)
        {
            // Mirrors the high-end zone path with the low-end operation and request; without a
            // processor it only sets ProcessorNotResponding.
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
                SelectedTrimOperation = TrimOperations.VerifyLowEndTrimValues;
                await Sequencer.ScheduleBackgroundWork(() => this.VerifyProcessorLowTrimValueForZone(processorModelView, zoneModelView));
            }
            else
            {
                this.ProcessorNotResponding = true;
            }
        }

        /// <summary>
        /// Update low end from database after transfter using
        /// verify load controller high end low end leap call
        /// </summary>
        /// <param name="switchLegModelView">switch leg</param>
        private async Task VerifyLowTrimValuesforSwitchLegAsync(SwitchLegModelView switchLegModelView)
        {
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
                // Marks the low-end verify operation before the controller request is scheduled.
                SelectedTrimOperation = TrimOperations.VerifyLowEndTrimValues;
                await Sequencer.ScheduleBackgroundWork(() => this.VerifyProcessorLowTrimValue(processorModelView, switchLegModelView));
            }
        }

        /// <summary>
        /// sends the verify high end low end LEAP call to device to get low end per load controller
        /// </summary>
        /// <param name="processorModelView"></param>
        /// <param name="switchLegModelView"></param>
        private void VerifyProcessorLowTrimValue(ProcessorModelView processorModelView, SwitchLegModelView switchLegModelView)
        {
            // Low-end counterpart of VerifyProcessorHighTrimValue, addressed by the assigned
            // controller's Xid.
            SwitchLegControllerRequestResponse response;
            try
            {
                // launching this call from LoadController (QuantumLoadGroup)
                SwitchLegControllerRequestHandler switchLegControllerRequestHandler =
                                                                   new SwitchLegControllerRequestHandler();
                response = switchLegControllerRequestHandler.VerifyLowEndLoadControllerCommand(processorModelView, switchLegModelView.SwitchLegControllerAssignedTo.Xid);
                this.RunOnUIThreadAsync(
                    () =>
                    {
                        this.HandleResonseOnVerifyTuningSettings(response);
                    });
            }
            catch (Exception e)
            {
                Log.LogError(e);
                this.RunOnUIThreadAsync(() => this.SetDefaultSelectedTrimOperation());
                this.MessageDialogService.ShowError(
                    ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
            }
        }

        /// <summary>
        /// sends the verify high end low end LEAP call to device to get low end per zone
        /// </summary>
        /// <param name="processorModelView"></param>
        /// <param name="zoneModelView"></param>
        private void VerifyProcessorLowTrimValueForZone(ProcessorModelView processorModelView, ZoneModelView zoneModelView)
        {
            // Low-end counterpart of the zone high-end request, addressed by the zone's Xid.
            ZoneRequestResponse response;
            try
            {
                // launching this call from LoadController (QuantumLoadGroup)
                ZoneRequestHandler zoneRequest =
                                                            new ZoneRequestHandler();
                response = zoneRequest.VerifyLowEndZoneCommand(processorModelView, zoneModelView.Xid);
                this.RunOnUIThreadAsync(
                    () =>
                    {
                        this.HandleResonseOnVerifyTuningSettings(response);
                    });
            }
            catch (Exception e)
            {
                Log.LogError(e);
                this.RunOnUIThreadAsync(() => this.SetDefaultSelectedTrimOperation());
                this.MessageDialogService.ShowError(
                    ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
            }
        }

        /// <summary>
        /// Analyze the High End Low End Fetch Leap response
        /// </summary>
        /// <param name="response">Response</param>
        private void HandleResonseOnVerifyTuningSettings(LeapCommandResponse response)
        {
            // Shared by all four verify requests through their common LeapCommandResponse type.
            // The operation is cleared first. Among non-null responses only "500
            // InternalServerError" produces an error, so every other status passes without a
            // message. A null response marks the processor as not responding.
            this.SetDefaultSelectedTrimOperation();
            if (response != null)
            {
                if (response.Header.StatusCode == "500 InternalServerError")
                {
                    this.MessageDialogService.ShowError(
                    ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
                }
            }
            else
            {
                this.ProcessorNotResponding = true;
                ////Report processor not responding instead
                this.MessageDialogService.ShowError(
                    ViewModelBase.languageManager.GetString(I18NStringKey.ReportDeviceNotResponding));
            }
        }
        
        /// <summary>
        /// Session Low End Value Change
        /// </summary>
        /// <param name="parameter"></param>
        private async void SessionLowEndValueChange(object parameter)
        {
            // The flag is true after this whatever it held before, recording that the lights are
            // at a session level; ToggleOnOffLowEnd reads it to choose its next step.
            if (!this.isLowEndValueToggledOff)
            {
                this.isLowEndValueToggledOff = true;
            }

            if (this.SelectedZone != null)
            {
                // The cast needs SessionLowEnd to hold a value; BeginTrimAdjustment seeds it from
                // the device value, and a null would throw InvalidOperationException.
                await this.GoToDimmedLevelforTrimValuesforZoneAsync(this.SelectedZone, (ushort)this.SessionLowEnd);
            }
            else if (this.SelectedSwitchLeg != null)
            {
                await this.GoToDimmedLevelforTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg, (ushort)this.SessionLowEnd);
            }
        }

        /// <summary>
        /// Session Hgh End Value Change
        /// </summary>
        /// <param name="parameter"></param>
        private async void SessionHighEndValueChange(object parameter)
        {
            // Same as the low-end handler: the flag is true afterwards and ToggleOnOffHighEnd
            // reads it.
            if (!this.isHighEndValueToggledOff)
            {
                this.isHighEndValueToggledOff = true;
            }

            if (this.SelectedZone != null)
            {
                // The cast needs SessionHighEnd to hold a value, seeded from the device value when
                // adjustment begins.
                await this.GoToDimmedLevelforTrimValuesforZoneAsync(this.SelectedZone, (ushort)this.SessionHighEnd);
            }
            else if (this.SelectedSwitchLeg != null)
            {
                await this.GoToDimmedLevelforTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg, (ushort)this.SessionHighEnd);
            }
        }

        /// <summary>
        /// Go To Dimmed Level for trim values for the zone
        /// </summary>
        /// <param name="zoneModelView">zone</param>
        /// <param name="trimValue">trimValue</param>
        private async Task GoToDimmedLevelforTrimValuesforZoneAsync(ZoneModelView zoneModelView, ushort trimValue)
        {
            // Sends the level to each switch leg of the zone that has an assigned controller, one
            // request after another.
            foreach (var switchLegModelView in zoneModelView.AssociatedZonableModelViewCollection.Where(swl => (swl as SwitchLegModelView) != null && (swl as SwitchLegModelView).SwitchLegControllerAssignedTo != null))
            {
                await this.GoToDimmedLevelforTrimValuesforSwitchLegAsync(switchLegModelView as SwitchLegModelView, trimValue);
            }
        }
        
        /// <summary>
        /// Go To Dimmed Level for trim values for the switch leg
        /// </summary>
        /// <param name="switchLegModelView"></param>
        private async Task GoToDimmedLevelforTrimValuesforSwitchLegAsync(SwitchLegModelView switchLegModelView, ushort trimValue)
        {
            // Sends trimValue through GoToDimmedLevelCommand. This path has no completion callback
            // and does not touch the current or session values. With no processor nothing is sent;
            // request errors are logged and shown from inside the background work.
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
                await Sequencer.ScheduleBackgroundWork(() =>
                {
                    try
                    {
                        SwitchLegControllerRequestHandler switchLegControllerRequestHandler = new SwitchLegControllerRequestHandler();
                        switchLegControllerRequestHandler.GoToDimmedLevelCommand(processorModelView, switchLegModelView.SwitchLegControllerAssignedTo.Xid, trimValue);
                    }
                    catch (Exception e)
                    {
                        Log.LogError(e);
                        this.MessageDialogService.ShowError(
                             ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
                    }
                });
            }
        }

        /// <summary>
        /// Count Down Timer event handler
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event args</param>
        protected void CountDownTimer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to Time changes while the timer runs. Example: with the maximum of 40
            // and Time at 25, the bar shows 15; if Time is fractional, the cast drops the
            // fraction, so 24.7 shows 40 minus 24, which is 16.
            if (e.PropertyName == "Time")
            {
                var timer = (CountDownTimer)sender;
                if (timer.IsRunning)
                {
                    this.OperationProgressValue = MaximumOperationProgressValue - (int)timer.Time;
                }
            }
        }

        /// <summary>
        /// Begin Trim adjustment for coming previous value. Receives the current high end and low end to the device and start adjustment for the current high end from database.
        /// </summary>
        /// <param name="parameter"></param>
        private async void BeginTrimAdjustment(object parameter)
        {
            // InitializingTrim is set before sending. OnCompletionOfHighEndLowEndUpdate reads it
            // to switch to low-end adjustment on success or to resend the device values on
            // timeout.
            SelectedTrimOperation = TrimOperations.InitializingTrim;
            StartProgressBar();
            OperationProgressText = ViewModelBase.languageManager.GetString(I18NStringKey.InitializingTrim);

            //Initialize Session Low End and High End values to Current Low End and High End values
            this.UpdateSessionTrimValuesAsCurrentTrimValues();

            //Go to dimmed level
            if (this.SelectedZone != null)
            {
                // Sends 100 as high end and 1 as low end to every controlled switch leg of the
                // zone before the user adjusts.
                await UpdateHighEndLowEndTrimValueforZoneAsync(this.SelectedZone, 100, 1);
            }
            else if (this.SelectedSwitchLeg != null)
            {
                await UpdateHighEndLowEndTrimValuesForSwitchLegAsync(this.SelectedSwitchLeg, 100, 1);
            }
        }

        /// <summary>
        /// make progress of 1 second after successfull execution of Leap call
        /// </summary>
        private void StartProgressBar()
        {
            // Resets the bar to 0 and starts the countdown from MaximumOperationProgressValue; the
            // completion callback calls StopTimer.
            this.OperationProgressValue = 0;
            this.CountDownTimer.Start(MaximumOperationProgressValue);
        }

        /// <summary>
        /// Adjust High End
        /// </summary>
        /// <param name="domainObject">selected Load controller</param>
        private void AdjustHighEnd(object domainObject)
        {
            // Switching to high-end mode and sending the session high end at once puts the lights
            // at that level; the node argument is ignored by the handler.
            this.SelectedTrimViewMode = TrimViewModes.AdjustHighEndTrimMode;
            this.SessionHighEndValueChange(this.SelectedNode);           
        }

        /// <summary>
        /// Adjust Low End
        /// </summary>
        /// <param name="domainObject">selected Load controller</param>
        private void AdjustLowEnd(object domainObject)
        {
            // Switching to low-end mode and sending the session low end at once puts the lights at
            // that level.
            this.SelectedTrimViewMode = TrimViewModes.AdjustLowEndTrimMode;
            this.SessionLowEndValueChange(this.SelectedNode);
        }

        /// <summary>
        /// Cancel Trim changes if the user clicks yes to it and give notification which gives the save functionality if user clicks no.
        /// </summary>
        /// <param name="domainObject">selected Load controller</param>
        private async void CancelTrim(object domainObject)
        {
            // Asks the same three-way question as closing and reselecting. Save sends the session
            // values, Don't Save resends the device values, and Cancel changes nothing.
            var result = this.NotifyForSaveUpdatedTrimValues();
            switch (result)
            {
                case ResultofNotifyForSaveUpdatedTrimValues.Save:
                    await this.SaveCurrentTrimValues();    
                    break;
                case ResultofNotifyForSaveUpdatedTrimValues.DontSave:
                    await this.RestorePreviousTrimValues();                 
                    break;
                case ResultofNotifyForSaveUpdatedTrimValues.Cancel:
                    break;
            }
        }

        /// <summary>
        /// Save High End Low End to database if "OK" is clicked
        /// </summary>
        /// <param name="domainObject">selected Load controller</param>
        private async void SaveHighEndLowEnd(object domainObject)
        {
            // Sets the saving text, then follows the same path as SaveCurrentTrimValues.
            OperationProgressText = ViewModelBase.languageManager.GetString(I18NStringKey.VerifySaving);
            await SaveTrimValues();
        }

        /// <summary>
        /// Save and Start the ProgressBar
        /// </summary>
        /// <returns></returns>
        private async Task SaveTrimValues()
        {
            // SavingTrimValues tells the completion callback to return to verify mode and, on
            // timeout, to ask the user to check the device.
            SelectedTrimOperation = TrimOperations.SavingTrimValues;
            this.StartProgressBar();
            await this.UpdateSessionTrimValues();
        }

        /// <summary>
        /// Update the high end and low end to the connected processors
        /// </summary>
        /// <param name="selectedZone">zone</param>
        /// <param name="highEndValue">high end value</param>
        /// <param name="lowEndValue">low end value</param>
        private async Task UpdateHighEndLowEndTrimValueforZoneAsync(ZoneModelView selectedZone, ushort highEndValue, ushort lowEndValue)
        {
            // Each controlled switch leg gets its own update request, so each one triggers its own
            // call to the completion callback.
            foreach (var switchLegModelView in selectedZone.AssociatedZonableModelViewCollection.Where(swl => (swl as SwitchLegModelView) != null && (swl as SwitchLegModelView).SwitchLegControllerAssignedTo != null))
            {
                await this.UpdateHighEndLowEndTrimValuesForSwitchLegAsync(switchLegModelView as SwitchLegModelView, highEndValue, lowEndValue);
            }
        }

        /// <summary>
        /// Update the high end and low end to the connected processors
        /// </summary>
        /// <param name="switchLegModelView">switch leg</param>
        /// <param name="highEndValue">high end value</param>
        /// <param name="lowEndValue">low end value</param>
        private async Task UpdateHighEndLowEndTrimValuesForSwitchLegAsync(SwitchLegModelView switchLegModelView, ushort highEndValue, ushort lowEndValue)
        {
            // Without a processor the view returns to verify mode and an error is shown;
            // SelectedTrimOperation and the timer stay as the caller set them.
            ProcessorModelView processorModelView = this.GetAssignedProcessorOfSelectedObject();
            if (processorModelView != null)
            {
                await Sequencer.ScheduleBackgroundWork(() => this.UpdateHighEndLowEndProcessorTrimValue
                                                              (processorModelView, switchLegModelView, highEndValue, lowEndValue));
            }
            else
            {
                this.SetTrimViewModeToVerifyTrim();
                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoActiveProcessors));
            }
        }

        /// <summary>
        /// send the set high end low end LEAP call to device to show/save high end and low end for load controller
        /// </summary>
        /// <param name="processorModelView"></param>
        /// <param name="switchLegModelView"></param>
        /// <param name="highEndTrimValue"></param>
        /// <param name="lowEndTrimValue"></param>
        private void UpdateHighEndLowEndProcessorTrimValue(ProcessorModelView processorModelView, SwitchLegModelView switchLegModelView, ushort highEndTrimValue, ushort lowEndTrimValue)
        {
            // Logs a usage event carrying the device values, not the values being sent. If either
            // device value is null, reading .Value throws InvalidOperationException, which lands
            // in the catch block before any request is made.
            try
            {
                DaldeVoUtilities.LogAppCenterEvent(
                    "Save And Verify Low End",
                    new Dictionary<string, string>
                    {
                        { "High End Value", this.CurrentHighEndOnDevice.Value.ToString() },
                        { "Low End Value", this.CurrentLowEndOnDevice.Value.ToString() },
                        { "Load Type", switchLegModelView.LoadType.ToString() },
                    });
                SwitchLegControllerRequestHandler switchLegControllerRequestHandler = new SwitchLegControllerRequestHandler();
                // OnCompletionOfHighEndLowEndUpdate is passed as the callback; this class does not
                // move that callback to the UI thread itself.
                switchLegControllerRequestHandler.UpdateTrimValues(processorModelView, switchLegModelView.SwitchLegControllerAssignedTo.Xid, highEndTrimValue, lowEndTrimValue, this.OnCompletionOfHighEndLowEndUpdate);
            }
            catch (Exception e)
            {
                Log.LogError(e);
                if (!UtilityFunctions.IsInTestMode)
                {
                    this.MessageDialogService.ShowError(
                        ViewModelBase.languageManager.GetString(I18NStringKey.SayValueUnableToMakeExportRequest));
                }
            }
        }

        /// <summary>
        /// Called when the high end and low end update request completes
        /// </summary>
        /// <param name="highEndLowEndResponses"></param>
        public void OnCompletionOfHighEndLowEndUpdate(HighEndLowEndUpdateRequestResponses highEndLowEndResponses)
        {
            // Handles every update result according to SelectedTrimOperation at the time the
            // result arrives. Any result except ProcessorNotResponding (the handler's timeout) stops
            // the timer at once, while ProcessorNotResponding may instead start a resend. The finally block signals selectedItemChangeWaitHandle on
            // every path and resets the operation unless a resend is under way.
            try
            {
                if (highEndLowEndResponses != HighEndLowEndUpdateRequestResponses.ProcessorNotResponding)
                {
                    this.StopTimer();
                }

                switch (highEndLowEndResponses)
                {
                    // On success the session values become the device values and are written to
                    // the selected zone or switch leg. During initialization the session values
                    // still equal the earlier device values, so this confirms them, and low-end
                    // adjustment then starts with both toggle flags set.
                    case HighEndLowEndUpdateRequestResponses.Ok:
                        this.CurrentHighEndOnDevice = this.SessionHighEnd;
                        this.CurrentLowEndOnDevice = this.SessionLowEnd;
                        
                        // Change Zone in DB as per Current Values Of Low End and High End
                        this.SetHighAndLowEndValuesOfDevice();

                        if (this.SelectedTrimOperation == TrimOperations.InitializingTrim)
                        {
                            this.isLowEndValueToggledOff = true;
                            this.isHighEndValueToggledOff = true;
                            this.SelectedTrimViewMode = TrimViewModes.AdjustLowEndTrimMode;
                            this.SessionLowEndValueChange(this.SelectedNode);
                        }
                        break;
                    case HighEndLowEndUpdateRequestResponses.DeviceNotResponding:
                        this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.ReportDeviceNotResponding));
                        break;
                    // A timeout while resetting stops and reports. A timeout while initializing
                    // switches to ResettingTrimValues and resends the device values with the timer
                    // still running. A timeout while saving stops the timer and asks to check the
                    // device. Other operations ignore it.
                    case HighEndLowEndUpdateRequestResponses.ProcessorNotResponding:
                        
                        // In High End Adjustment, Timeout is not a bad thing. So restrict it, when we are doing High End Adjustment
                        if (this.SelectedTrimOperation == TrimOperations.ResettingTrimValues)
                        {
                            this.StopTimer();
                            this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.TrimSettingRequestTimedOut));
                            this.SetDefaultSelectedTrimOperation();
                        }
                        else if (this.SelectedTrimOperation == TrimOperations.InitializingTrim)
                        {
                            /////Reset high end and low end to the values when last verified
                            this.SelectedTrimOperation = TrimOperations.ResettingTrimValues;
                            // These resends are not awaited; their results come back through this
                            // same method with ResettingTrimValues set.
                            if (this.SelectedZone != null)
                            {
                                this.UpdateHighEndLowEndTrimValueforZoneAsync(this.SelectedZone, (ushort)this.CurrentHighEndOnDevice, (ushort)this.CurrentLowEndOnDevice);
                            }
                            else if (this.SelectedSwitchLeg != null)
                            {
                                this.UpdateHighEndLowEndTrimValuesForSwitchLegAsync(this.SelectedSwitchLeg, (ushort)this.CurrentHighEndOnDevice, (ushort)this.CurrentLowEndOnDevice);
                            }
                        }
                        else if (this.SelectedTrimOperation == TrimOperations.SavingTrimValues)
                        {
                             this.StopTimer();
                             this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.CheckIfDeviceWorking));
                        }
                        break;
                    // A failed request stops the timer in the check above and shows an error; the
                    // values are left as they were.
                    case HighEndLowEndUpdateRequestResponses.SomeInternalError:
                        this.MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.TrimSettingRequestFailed));
                        break;
                }
            }
            finally
            {
                // based on the current selected operation to disable/enable buttons
                if (this.SelectedTrimOperation == TrimOperations.SavingTrimValues)
                {
                    // Saving ends in verify mode whatever the result, including failures and
                    // timeouts.
                    this.SetTrimViewModeToVerifyTrim();
                }

                // ResettingTrimValues is kept only when a timeout has just started the resend, so
                // its result is handled as a reset; otherwise the operation returns to None here.
                if (highEndLowEndResponses != HighEndLowEndUpdateRequestResponses.ProcessorNotResponding || this.SelectedTrimOperation != TrimOperations.ResettingTrimValues)
                {
                    this.SetDefaultSelectedTrimOperation();
                }

                // Set runs on every path, including exceptions, so a waiting selection change
                // continues as soon as any result arrives.
                this.selectedItemChangeWaitHandle.Set();
            }
        }

        /// <summary>
        /// Toggle the Session Low End Value On/Off
        /// </summary>
        /// <param name="parameter">selected Load controller</param>
        private async void ToggleOnOffLowEnd(object parameter)
        {
            // The flag records whether the lights are at the session low end. True sends level 0
            // and clears it; false sends SessionLowEnd and sets it. The flag changes only after
            // the send finishes, so a second click during the send repeats the same step.
            if (this.SelectedZone != null)
            {
                if (this.isLowEndValueToggledOff)
                {
                    await this.GoToDimmedLevelforTrimValuesforZoneAsync(this.SelectedZone, 0);
                    this.isLowEndValueToggledOff = false;
                }
                else
                {
                    await this.GoToDimmedLevelforTrimValuesforZoneAsync(this.SelectedZone, (ushort)this.SessionLowEnd);
                    this.isLowEndValueToggledOff = true;
                }
            }
            else if (this.SelectedSwitchLeg != null)
            {
                if (this.isLowEndValueToggledOff)
                {
                    await this.GoToDimmedLevelforTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg, 0);
                    this.isLowEndValueToggledOff = false;
                }
                else
                {
                    await this.GoToDimmedLevelforTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg, (ushort)this.SessionLowEnd);
                    this.isLowEndValueToggledOff = true;
                }
            }
        }

        /// <summary>
        /// Toggle the Session High End Value On/Off
        /// </summary>
        /// <param name="parameter">selected Load controller</param>
        private async void ToggleOnOffHighEnd(object parameter)
        {
            // Same toggle rule as the low end, using SessionHighEnd and its own flag.
            if (this.SelectedZone != null)
            {
                if (this.isHighEndValueToggledOff)
                {
                    await this.GoToDimmedLevelforTrimValuesforZoneAsync(this.SelectedZone, 0);
                    this.isHighEndValueToggledOff = false;
                }
                else
                {
                    await this.GoToDimmedLevelforTrimValuesforZoneAsync(this.SelectedZone, (ushort)this.SessionHighEnd);
                    this.isHighEndValueToggledOff = true;
                }
            }
            else if (this.SelectedSwitchLeg != null)
            {
                if (this.isHighEndValueToggledOff)
                {
                    await this.GoToDimmedLevelforTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg, 0);
                    this.isHighEndValueToggledOff = false;
                }
                else
                {
                    await this.GoToDimmedLevelforTrimValuesforSwitchLegAsync(this.SelectedSwitchLeg, (ushort)this.SessionHighEnd);
                    this.isHighEndValueToggledOff = true;
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the Assigned Processor From Selected ChromaZone Or SwitchLeg
        /// </summary>
        private ProcessorModelView GetAssignedProcessorOfSelectedObject()
        {
            // For a chroma zone, the zone's controlling processor is tried first, and any
            // exception is treated as no processor. Failing that, the first zonable is taken as an
            // emitter and its controller's communications master is used if it is a processor.
            // Other zones and switch legs go through the device of the first or selected switch
            // leg's controller. Returns null when nothing resolves.
            ProcessorModelView processorModelView = null;
            var selectedZone = this.SelectedZone as ChromaZoneModelView;

            // If it is ChromaZone
            if (selectedZone != null)
            {
                try
                {
                    processorModelView = selectedZone.ControllingProcessorModelView;
                }
                catch(Exception)
                {
                }

                if(processorModelView == null)
                {
                    processorModelView = ((selectedZone.AssociatedZonableModelViewCollection.FirstOrDefault() as EmitterModelView)?.
                        EmitterControllerModelView?.CommunicationsMasterDevice as ProcessorModelView);
                }
            }
            else if ((this.SelectedZone != null) || (this.SelectedSwitchLeg != null))
            {
                DeviceModelViewBase deviceModelView = this.GetDeviceofAssignedObject();
                if (deviceModelView != null)
                {
                    processorModelView = deviceModelView.ControllingProcessor;
                }
            }

            return processorModelView;
        }


        /// <summary>
        /// Update the high end low end to the database on save
        /// </summary>
        private async Task UpdateSessionTrimValues()
        {
            // Sends the session values as the new trim; both casts need values, which
            // BeginTrimAdjustment or RestorePreviousTrimValues supply.
            if (this.SelectedZone != null)
            {
                await this.UpdateHighEndLowEndTrimValueforZoneAsync(this.SelectedZone, (ushort)this.SessionHighEnd, (ushort)this.SessionLowEnd);
            }
            else if (this.SelectedSwitchLeg != null)
            {
                await this.UpdateHighEndLowEndTrimValuesForSwitchLegAsync(this.SelectedSwitchLeg, (ushort)this.SessionHighEnd, (ushort)this.SessionLowEnd);
            }
        }

        /// <summary>
        /// Gets the device of selected zone or switchleg
        /// </summary>
        /// <returns>device</returns>
        private DeviceModelViewBase GetDeviceofAssignedObject()
        {
            // For a zone, FirstSwitchLegModelView stands for the whole zone. Null is returned when
            // there is no switch leg, no assigned controller or no device.
            DeviceModelViewBase deviceModelView = null;
            SwitchLegModelView switchLegModelView = null;
            if (this.SelectedZone != null)
            {
                switchLegModelView = this.SelectedZone.FirstSwitchLegModelView;
            }
            else if (this.SelectedSwitchLeg != null)
            {
                switchLegModelView = this.SelectedSwitchLeg;
            }

            if(switchLegModelView != null)
            {
                SwitchLegControllerModelView switchLegControllerModelView =
                    switchLegModelView.SwitchLegControllerAssignedTo;
                if (switchLegControllerModelView != null)
                {
                    deviceModelView = switchLegControllerModelView.DeviceModelView;
                }
            }

            return deviceModelView;
        }

        /// <summary>
        /// Set The Default Trim Operation to None
        /// </summary>
        private void SetDefaultSelectedTrimOperation()
        {
            // Set the Selected Trim Operation to None
            this.SelectedTrimOperation = TrimOperations.None;
        }

        /// <summary>
        /// Set The Trim View Mode To Verify Trim
        /// </summary>
        private void SetTrimViewModeToVerifyTrim()
        {
            // Set the Trim View Mode to Verify Trim
            this.SelectedTrimViewMode = TrimViewModes.VerifyTrimMode;
        }

        /// <summary>
        /// Stop Timer and Reset Operation Progress Text
        /// </summary>
        private void StopTimer()
        {
            // Clearing the text hides the progress label; OperationProgressValue keeps its last
            // value until the next StartProgressBar.
            this.CountDownTimer.Stop();
            this.OperationProgressText = String.Empty;
        }

        /// <summary>
        /// Update Session Trim values as Current Trim Values
        /// </summary>
        private void UpdateSessionTrimValuesAsCurrentTrimValues()
        {
            // Copying current into session makes a later save resend what the device last
            // reported, which is how restore works.
            this.SessionHighEnd = this.CurrentHighEndOnDevice;
            this.SessionLowEnd = this.CurrentLowEndOnDevice;
        }


        /// <summary>
        /// Save Current Trim values to Database and Device
        /// </summary>
        private async Task SaveCurrentTrimValues()
        {
            OperationProgressText = ViewModelBase.languageManager.GetString(I18NStringKey.VerifySaving);
            await SaveTrimValues();
        }

        /// <summary>
        /// Restore Current Trim values to Database and Device
        /// </summary>
        private async Task RestorePreviousTrimValues()
        {
            // Restoring is a save of the device values: the session values are overwritten with
            // the current ones before the shared save path runs, so the trialled values are
            // dropped.
            OperationProgressText = ViewModelBase.languageManager.GetString(I18NStringKey.Restoring);
            this.UpdateSessionTrimValuesAsCurrentTrimValues();
            await SaveTrimValues();
        }

        /// <summary>
        /// This will set the High End and Low End value for switch leg.
        /// </summary>
        private void SetHighAndLowEndValuesOfDevice()
        {
            // Writes the confirmed device values into the selected zone or switch leg model; both
            // casts need non-null current values, which the success path has just copied from the
            // session values.
            if (this.SelectedZone != null)
            {
                this.SelectedZone.LowEnd = (ushort)this.CurrentLowEndOnDevice;
                this.SelectedZone.HighEnd = (ushort)this.CurrentHighEndOnDevice;
            }
            else if (this.SelectedSwitchLeg != null)
            {
                this.SelectedSwitchLeg.LowEnd = (ushort)this.CurrentLowEndOnDevice;
                this.SelectedSwitchLeg.HighEnd = (ushort)this.CurrentHighEndOnDevice;
            }
        }

        /// <summary>
        /// Triggering the confirmation box when the session value is not saved before navigate away.
        /// </summary>
        /// <returns></returns>
        private ResultofNotifyForSaveUpdatedTrimValues NotifyForSaveUpdatedTrimValues()
        {
            // Maps the tri-state dialog: the first button (don't save) to Don't Save, the second
            // (cancel) to Cancel; First (Save) is shown on no button. Any other result keeps the Cancel default, so an unexpected answer never
            // sends values.
            var result = ResultofNotifyForSaveUpdatedTrimValues.Cancel;
            var dialogResult = this.MessageDialogService.ShowTriStateMessageBoxWithGrayButton(VisualIdManager.GetManager().GetString(VisualIds.VerifyTuningSettingsForVerifyTrim), VisualIdManager.GetManager().GetString(VisualIds.SaveString), VisualIdManager.GetManager().GetString(VisualIds.DontSaveString), VisualIdManager.GetManager().GetString(VisualIds.CancelString), VisualIdManager.GetManager().GetString(VisualIds.CancelLowercaseString), CustomDialogIcons.WarningIcon, null, UtilityFunctions.ActiveWindow(), GrayButtonPosition.Third);
            switch (dialogResult)
            {
                case TriStateDialogResult.First:
                    result = ResultofNotifyForSaveUpdatedTrimValues.Save;
                    break;
                case TriStateDialogResult.Button1:
                    result = ResultofNotifyForSaveUpdatedTrimValues.DontSave;
                    break;
                case TriStateDialogResult.Button2:
                    result = ResultofNotifyForSaveUpdatedTrimValues.Cancel;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Validate Leap Version of activated processors
        /// </summary>
        private bool ValidateLeapVersionOfActivatedProcessors()
        {
            // Returns true when there are no processor systems; otherwise stops at the first
            // system that fails and returns false.
            bool validateVersion = true;
            foreach (var processorSystemModelView in ProjectModelView.GetInstance.ProcessorSystemsCollection)
            {
                validateVersion = processorSystemModelView.ValidateLeapVersionOfActivatedProcessors(compatibleLeapMinorVersion);
                if (!validateVersion)
                {
                    break;
                }
            }
            return validateVersion;
        }

        #endregion

        #region Dispose

        protected override void OnDispose()
        {
            base.OnDispose();
            // Unsubscribing everything registered for this instance drops the open and closing
            // subscriptions made in ConfigureEventSubscriptions.
            this.EventMessenger.UnsubscribeAll(this);
        }
        #endregion

        /// <summary>
        /// Status value used to determine what should happen to the newly updated trim values
        /// </summary>
        private enum ResultofNotifyForSaveUpdatedTrimValues
        {
            /// <summary>
            /// Save sends the session values, DontSave resends the device values, and Cancel keeps
            /// the adjustment open.
            /// </summary>
            Save,
            DontSave,
            Cancel,
        }
    }
}
