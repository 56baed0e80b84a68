using System.Linq;
using System.Net;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using Belridor.Gulliver.ModelViews;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Threading;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using System.Windows;
using System.Windows.Threading;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.ConfigureIntegration
{
    /// <summary>
    /// Reads processors and the system BACnet state through ProjectModelView.GetInstance on every
    /// access, so it always sees the current project rather than a copy taken when it was built.
    /// </summary>
    [BelridorLogging]
    public class BACnetNetworkSettingsViewModel : ViewModelBase
    {
        #region Private properties
        /// <summary>
        /// The three bulk checkboxes start checked, so SetAllNetworkSettingCommand can execute as
        /// soon as the view opens.
        /// </summary>
        private bool canSetBACnetPort = true;
        private bool canSetBBMDIPAddress = true;
        private bool canSetBBMDTimeToLive = true;
        /// <summary>
        /// Each RefreshProcessorStatus and ApplyAllSettings call replaces this source, and
        /// CancelApplyAllSettings cancels whichever instance was stored last.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// Held while EditedProcessorData is changed by edits, discard and the whole apply loop.
        /// </summary>
        private object editedProcessorDataLockObject = new object();

        /// <summary>
        /// Guards cancellApplyAllSettings and PushedDeviceIds, which the apply loop and the cancel
        /// command both touch.
        /// </summary>
        private object cancellApplyAllSettingsLockObject = new object();

        private ushort bACnetPortValue;
        private IPAddress bBMDIPAddressValue;
        private uint bBMDTimeToLiveValue;
        /// <summary>
        /// Set by CancelApplyAllSettings and polled after each processor in the apply loop, so no
        /// further pushes are queued once it is true.
        /// </summary>
        private bool cancellApplyAllSettings;

        private static ILogger<BACnetNetworkSettingsViewModel> Log => BelridorLogging<BACnetNetworkSettingsViewModel>.Log;
        #endregion //Private properties

        #region Public properties
        /// <summary>
        /// These four names are what a record's PropertyName holds and what DiscardAllSettings
        /// looks up; a record stored under any other column identifier is never reverted.
        /// </summary>
        public const string NetworkNumberIdentifier = "NetworkNumber";

        public const string PortIdentifier = "Port";

        public const string BBMDIPAddressIdentifier = "BBMDIPAddress";

        public const string BBMDTimeToLiveIdentifier = "BBMDTimeToLive";
        /// <summary>
        /// Each list holds at most one record per property name, because AddToEditedProcessorData
        /// checks Exists before adding. Lists can stay empty after their records are removed, so
        /// callers test list contents rather than keys.
        /// </summary>
        public Dictionary<uint, List<ProcessorPropertyData>> EditedProcessorData { get; } = new Dictionary<uint, List<ProcessorPropertyData>>();

        /// <summary>
        /// Gets whether the project has any processors added in Design Studio
        /// </summary>
        public bool HasProcessor
        {
            get
            {
                // Short-circuits on the license count, and only scans processors when that count
                // is zero; IPLink enclosures never count.
                return QuantumLicenseManager.Instance.AthenaProcessorsCount > 0? true:
                    QuantumLicenseManager.Instance.GetAllProcessors().Any(proc => proc.EnclosureType != InfoObjects.ModelInfo.EnclosureType.IPLink && proc.IsMyRoomHydraProcessor());
            }
        }

        /// <summary>
        /// Resolved from the singleton on every read.
        /// </summary>
        public DomainModelView DomainModelView => ProjectModelView.GetInstance.DomainModelView;

        /// <summary>
        /// Gets or sets the BACNet device instance
        /// </summary>
        public long DeviceInstance
        {
            get => deviceInstance;
            set
            {
                if (deviceInstance != value)
                {
                    deviceInstance = value;
                    // IsTransferRequired is derived from DeviceInstance, so its change is raised
                    // here too.
                    OnPropertyChanged(nameof(DeviceInstance));
                    OnPropertyChanged(nameof(IsTransferRequired));
                }
            }
        }

        private long deviceInstance;

        public bool IsTransferRequired
        {
            get
            {
                // True whenever the stored instance differs from the manager's full base address.
                // DeviceInstance stays 0 until a refresh reports a positive instance, so the value
                // reads true unless the base address is also 0.
                return !(DeviceInstance == BACNetIdManager.GetManager().GetFullBaseAddress());
            }
        }

        /// <summary>
        /// Gets or sets whether BACNet setting is enabled
        /// </summary>
        public bool IsBACNetSettingEnabled
        {
            get
            {
                return DomainModelView.IsBACNetSettingEnabled;
            }
            set
            {
                if (DomainModelView.IsBACNetSettingEnabled != value)
                {
                    // Turning BACnet on is always allowed. Turning it off first runs
                    // CanProcessWithClosing(false), which skips the state-mismatch warning and
                    // prompts only about pending edits; if edits remain after the apply dialog,
                    // the switch stays on.
                    if (value || CanProcessWithClosing(false))
                    {
                        DomainModelView.IsBACNetSettingEnabled = value;
                        OnPropertyChanged(nameof(IsBACNetSettingEnabled));
                    }
                }
            }
        }

        public bool CanSetBACnetPort
        {
            get
            {
                return canSetBACnetPort;
            }
            set
            {
                if (canSetBACnetPort != value)
                {
                    // The field is set before the reset and the can-execute refresh, because
                    // CanSetAllNetworkSettingOptions reads it.
                    canSetBACnetPort = value;

                    //Reset the port value, if the checkbox is checked
                    if (canSetBACnetPort)
                    {
                        // Rechecking the box restores the default port, so a stale bulk value is
                        // not reused.
                        ResetBACnetPortValue();
                    }

                    RaiseCanExecuteChanged(SetAllNetworkSettingCommand);
                    RaisePropertyChangedEvent(nameof(CanSetBACnetPort));
                }
            }
        }

        public ushort BACnetPortValue
        {
            get
            {
                return bACnetPortValue;
            }
            set
            {
                // Any rejected port, including one the user typed, leaves the field unchanged and
                // throws PreValidationException carrying the range message key; the reset value
                // also passes through this check.
                if (bACnetPortValue != value)
                {
                    //Validate the BACNet port
                    if (BACNetProperties.IsPortValid(value))
                    {
                        bACnetPortValue = value;
                        RaisePropertyChangedEvent(nameof(BACnetPortValue));
                    }
                    else
                    {
                        throw new PreValidationException(I18NStringKey.BACNetPortRangeValidationErrMsg);
                    }
                }
            }
        }

        public bool CanSetBBMDIPAddress
        {
            get
            {
                return canSetBBMDIPAddress;
            }
            set
            {
                if (canSetBBMDIPAddress != value)
                {
                    // Same pattern as CanSetBACnetPort: set the flag, restore the default when
                    // rechecked, then requery the bulk command.
                    canSetBBMDIPAddress = value;

                    //Reset the BBMD IP address value, if the checkbox is checked
                    if (canSetBBMDIPAddress)
                    {
                        ResetBBMDIPAddressValue();
                    }

                    RaiseCanExecuteChanged(SetAllNetworkSettingCommand);
                    RaisePropertyChangedEvent(nameof(CanSetBBMDIPAddress));
                }
            }
        }

        public IPAddress BBMDIPAddressValue
        {
            get
            {
                return bBMDIPAddressValue;
            }
            set
            {
                if (bBMDIPAddressValue != value)
                {
                    // Null is never stored; it throws PreValidationException with the IP range
                    // message key.
                    if (value != null)
                    {
                        bBMDIPAddressValue = value;
                        RaisePropertyChangedEvent(nameof(BBMDIPAddressValue));
                    }
                    else
                    {
                        throw new PreValidationException(I18NStringKey.IPAddressRangeValidationErrMsg);
                    }
                }
            }
        }

        public bool CanSetBBMDTimeToLive
        {
            get
            {
                return canSetBBMDTimeToLive;
            }
            set
            {
                if (canSetBBMDTimeToLive != value)
                {
                    // Same pattern as the other two checkboxes.
                    canSetBBMDTimeToLive = value;

                    //Reset the BBMD time to live value, if the checkbox is checked
                    if (canSetBBMDTimeToLive)
                    {
                        ResetBBMDTimeToLiveValue();
                    }

                    RaiseCanExecuteChanged(SetAllNetworkSettingCommand);
                    RaisePropertyChangedEvent(nameof(CanSetBBMDTimeToLive));
                }
            }
        }

        public uint BBMDTimeToLiveValue
        {
            get
            {
                return bBMDTimeToLiveValue;
            }
            set
            {
                // No range check, so any uint is accepted as the bulk time to live.
                if (bBMDTimeToLiveValue != value)
                {
                    bBMDTimeToLiveValue = value;
                    RaisePropertyChangedEvent(nameof(BBMDTimeToLiveValue));
                }
            }
        }

        /// <summary>
        /// Null until ResetPushedDeviceIds first runs, which ApplyAllSettings does before adding.
        /// It receives every processor the apply loop visits, whether or not anything is pushed to
        /// it.
        /// </summary>
        public List<uint> PushedDeviceIds { get; set; }

        public bool ShowDatabaseTransferMessage
        {
            get
            {
                // Always true.
                return true;
            }
        }

        /// <summary>
        /// Returns processor model view collection
        /// </summary>
        public ProcessorModelViewCollection ProcessorModelViewCollection
        {
            get
            {
                // Uses only the first processor system; Enumerable.First throws
                // InvalidOperationException when the collection is empty.
                return DomainModelView.ProcessorSystemModelViewCollection.First().ProcessorModelViewCollection;
            }
        }

        /// <summary>
        /// Returns modified devices model view collection
        /// </summary>
        public ObservableCollection<ProcessorModelView> ModifiedDevicesModelViewCollection
        {
            get
            {
                // Builds a new collection on every read, so bindings see fresh contents only when
                // the property change is raised, as ApplyAllSettings does before it clears
                // records.
                ObservableCollection<ProcessorModelView> modifiedProcessors = new ObservableCollection<ProcessorModelView>();
                ProcessorModelViewCollection.ToList().ForEach(processor =>
                {
                    // Lists a processor that has recorded edits or whose BACnet state disagrees
                    // with the system.
                    if (IsProcessorPropertyModified(processor) || IsProcessorBACNetStateNotMatching(processor))
                    {
                        modifiedProcessors.Add(processor);
                    }
                });

                return modifiedProcessors;
            }
        }
        #endregion //Public properties

        #region Commands
        /// <summary>
        /// Gets the set all network settings command
        /// </summary>
        public ICommand SetAllNetworkSettingCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the refresh processor status command
        /// </summary>
        public ICommand RefreshProcessorStatusCommand
        {
            get;
            private set;
        }

        public ICommand ProcessorNetworkSettingPropertyModifiedCommand
        {
            get;
            private set;
        }

        public ICommand DiscardAllSettingsCommand
        {
            get;
            private set;
        }

        public ICommand OpenApplyAllSettingsPopupCommand
        {
            get;
            private set;
        }

        public ICommand ApplyAllSettingsCommand
        {
            get;
            private set;
        }

        public ICommand CancelAllSettingsPopupCommand
        {
            get;
            private set;
        }
        #endregion //Commands

        #region ViewModelBase overriden methods
        /// <summary>
        /// Handles initialization; called after dependencies are injected by container but before user interface is visible.
        /// </summary>
        public override void Initialize()
        {
            // Bulk values get their defaults before base initialization; the setters raise changes
            // because the fields start at 0 and null.
            ResetAllBACnetSettingValues();

            base.Initialize();
            // Paired with the unsubscribe in OnDispose so the singleton's event does not keep this
            // instance alive.
            DomainModelView.PropertyChanged += DomainModelView_PropertyChanged;
        }

        /// <summary>
        /// Handles dispose by cleaning up any managed resources used by this instance.
        /// </summary>
        /// <remarks>
        /// CRITICAL: This method should have enough resilience to handle unexpected failures when disposing of any instance, 
        /// regardless of whether (and possibly because) another instance failed to initialize correctly.
        /// </remarks>
        protected override void OnDispose()
        {
            DomainModelView.PropertyChanged -= DomainModelView_PropertyChanged;

            base.OnDispose();
        }

        /// <summary>
        /// Handles creation of the commands used by commandable controls (e.g. buttons).
        /// </summary>
        /// <remarks>
        /// Allow commands to be subscribed within Initialize instead of the constructor - must override on a separate thread (see class remarks).
        /// </remarks>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // The can-execute predicate reads the three checkbox flags and is requeried from each
            // flag setter.
            SetAllNetworkSettingCommand = new DelegateCommand<object>(SetAllNetworkSettingOptions, CanSetAllNetworkSettingOptions);
            RefreshProcessorStatusCommand = new DelegateCommand<ProcessorModelView>(RefreshProcessorStatus);
            ProcessorNetworkSettingPropertyModifiedCommand = new DelegateCommand<DataGridCellArgs>(ProcessorNetworkSettingPropertyModified);
            // Discard and open-apply share CanApplyOrDiscardChanges, which OnProcessorDataEdited
            // requeries after every record change.
            DiscardAllSettingsCommand = new DelegateCommand<DomainObjectModelViewBase>(DiscardAllSettings, CanApplyOrDiscardChanges);
            OpenApplyAllSettingsPopupCommand = new DelegateCommand<DomainObjectModelViewBase>(OpenApplyAllSettingsPopup, CanApplyOrDiscardChanges);
            // No can-execute predicates, so apply and cancel inside the popup are always enabled.
            ApplyAllSettingsCommand = new DelegateCommand<DomainObjectModelViewBase>(ApplyAllSettings);
            CancelAllSettingsPopupCommand = new DelegateCommand<DomainObjectModelViewBase>(CancelApplyAllSettings);
        }

        /// <summary>
        /// Handles the subscribe event to event messenger.
        /// </summary>
        /// <remarks>
        /// Allow event subscribing within Initialize instead of the constructor - must override on a separate thread (see class remarks).
        /// </remarks>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnOpenPopup, UICommunicationType.ShowingModalDialog);
            // The filter handles only the BACnet integration context where the first element of
            // the object[] payload is ConfigureBACnetTab.NetworkSettings.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(BeforeTabChange, (UICommunicationType)QuantumResiUICommunicationType.BeforeTabChange, args => args.UIContext == (object)QuantumResiUIContext.ConfigureBACnetIntegration &&
            ((object[])args.Data)[0] is ConfigureBACnetTab && (ConfigureBACnetTab)((object[])args.Data)[0] == ConfigureBACnetTab.NetworkSettings, false);
            SubscribeToUICommunicationEvent<ModalDialogOpenClose>(OnClosingPopup, UICommunicationType.ClearModalDialog, null, false);
        }
        #endregion //ViewModelBase overriden methods

        #region Command callback methods
        /// <summary>
        /// Callback method for set all network setting
        /// </summary>
        /// <param name="parameter"></param>
        private void SetAllNetworkSettingOptions(object parameter)
        {
            // Each helper checks its own checkbox and IsBACNetSettingEnabled, so an unchecked
            // column is left untouched.
            SetAllBACnetPortValues();
            SetAllBBMDIPAddressValues();
            SetAllBBMDTimeToLiveValues();
        }

        /// <summary>
        /// Callback method for checking if all network setting data can be set 
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        private bool CanSetAllNetworkSettingOptions(object parameter)
        {
            // Enabled while at least one bulk checkbox is checked.
            return CanSetBACnetPort || CanSetBBMDIPAddress || CanSetBBMDTimeToLive;
        }

        /// <summary>
        /// Callback method for refreshing processor status
        /// </summary>
        /// <param name="processorModelView"></param>
        private async void RefreshProcessorStatus(ProcessorModelView processorModelView)
        {
            cancellationTokenSource = new CancellationTokenSource();
            // Skips null, inactive or already communicating processors, so at most one query per
            // processor runs at a time.
            if (processorModelView != null && processorModelView.IsActivated && processorModelView.Status != ProcessorStatus.Updating)
            {
                long deviceInstance = await processorModelView.UpdateProcessorBACnetSettingStatusAsync(cancellationTokenSource);
                // Only a positive reported instance is stored; 0 or a negative result keeps the
                // previous DeviceInstance.
                if (deviceInstance > 0)
                {
                    DeviceInstance = deviceInstance;
                }
            }
        }
        #endregion //Command callback methods

        #region Event callback methods
        /// <summary>
        /// Event callback handler for modal popup open
        /// </summary>
        /// <param name="args"></param>
        private void OnOpenPopup(UICommunicationEventArgs args)
        {
            // Reacts only when the dialog being shown is the BACnet integration main view.
            if (args.Data?.ToString() == "ConfigureBACnetIntegrationMainView")
            {
                if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
                {
                    foreach (var processor in ProcessorModelViewCollection)
                    {
                        // Marking each processor Pending first makes
                        // IsProcessorBACNetStateNotMatching ignore it until its refresh reports
                        // back. The refreshes are started without being awaited, so they run side
                        // by side.
                        processor.BACNetPropertiesModelView.ProcessorBacNetStatus = BacNetSettingsStatus.Pending;
                        RefreshProcessorStatus(processor);
                    }
                }

                // Processors may have changed while the dialog was closed, so HasProcessor is
                // raised every time it opens.
                OnPropertyChanged(nameof(HasProcessor));
            }
        }

        /// <summary>
        /// Event callback handler for tab changed
        /// </summary>
        /// <param name="args"></param>
        private void BeforeTabChange(UICommunicationEventArgs args)
        {
            // Uses the default arguments, so both the pending-edit prompt and the mismatch warning
            // can appear; the tab change is cancelled only when edits remain after the apply
            // dialog.
            if (!CanProcessWithClosing())
            {
                args.Cancel = true;
            }
        }

        /// <summary>
        /// Event callback handler for modal popup close
        /// </summary>
        /// <param name="args"></param>
        private void OnClosingPopup(UICommunicationEventArgs args)
        {
            if (args.Data?.ToString() == "ConfigureBACnetIntegrationMainView")
            {
                // Passing isClosingMainView true makes CanProcessWithClosing publish
                // ClearModalDialog itself when closing may go ahead.
                if (!CanProcessWithClosing(true, true))
                {
                    CancelClosingPopup();
                }
            }
        }

        /// <summary>
        /// Event callback handler for processor editing properties
        /// </summary>
        /// <param name="modifiedArgs"></param>
        private void ProcessorNetworkSettingPropertyModified(DataGridCellArgs modifiedArgs)
        {
            // The row's DataContext is expected to be a ProcessorModelView, because its Id is read
            // when a column identifier is present.
            ProcessorModelView processorMV = modifiedArgs.DataContext as ProcessorModelView;

            // Edits from columns without an identifier are not tracked.
            if (!string.IsNullOrEmpty(modifiedArgs.ColumnIdentifier))
            {
                AddToEditedProcessorData(processorMV.Id, modifiedArgs.ColumnIdentifier, modifiedArgs.OldValue, modifiedArgs.NewValue, ProcessorPropertyStatus.NeedUpdation);
            }
        }

        /// <summary>
        /// Callback method for checking if setting changes can be discarded/applied
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanApplyOrDiscardChanges(DomainObjectModelViewBase arg)
        {
            // Enabled while any processor has at least one recorded edit, not just a dictionary
            // key.
            return IsAnyProcessorEdited();
        }

        /// <summary>
        /// Callback method for editing all processors discarded
        /// </summary>
        /// <param name="obj"></param>
        private void DiscardAllSettings(DomainObjectModelViewBase obj)
        {
            if (IsAnyProcessorEdited())
            {
                // Nothing is reverted unless the user confirms with Yes.
                if (PromptDiscardChangesMessage() == CustomDialogResults.Yes)
                {
                    DiscardAllSettings();
                }
            }
        }

        /// <summary>
        /// Callback method for opening apply all settings popup
        /// </summary>
        /// <param name="obj"></param>
        private void OpenApplyAllSettingsPopup(DomainObjectModelViewBase obj)
        {
            // In a template database, an information message is shown and settings are applied at
            // once without the progress popup.
            if (TemplatedProjectServicesContainer.GetProjectTemplateDBService().IsTemplateDB)
            {
                MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BACnetTemplateDBMessage));
                ApplyAllSettings(null);
                return;
            }
            // The dialog name matches the one CloseDialog uses in CancelApplyAllSettings.
            DialogHandle handle = PrepareDialog("ApplyBACnetNetworkSettingsView");
            ShowViewAsModalDialog(
                                handle,
                                languageManager.GetString(I18NStringKey.Arg0_Apply),
                                false);
        }

        /// <summary>
        /// Callback method for ApplyAllSettingsCommand
        /// </summary>
        /// <param name="obj"></param>
        private void ApplyAllSettings(DomainObjectModelViewBase obj)
        {
            // The token, pushed list and cancel flag are reset at the start of every run, so an
            // earlier cancel cannot stop this one.
            cancellationTokenSource = new CancellationTokenSource();
            lock (cancellApplyAllSettingsLockObject)
            {
                ResetPushedDeviceIds();
                cancellApplyAllSettings = false;
            }

            // Raised before any records are cleared, so the modified list shows processors as they
            // were before applying.
            OnPropertyChanged(nameof(ModifiedDevicesModelViewCollection));
            // The edit lock is held across the loop and the wait, so discard and edits from other
            // threads cannot change records during apply.
            lock (editedProcessorDataLockObject)
            {
                // Runs when there are edits or a state mismatch; a processor with only a mismatch
                // is still pushed when online.
                if (IsAnyProcessorEdited() || IsAnyProcessorBACNetStateNotMatching())
                {
                    List<Task> updateBACnetTasks = new List<Task>();
                    foreach (ProcessorModelView processorMV in ProcessorModelViewCollection)
                    {
                        AddToPushedDeviceIds(processorMV);
                        // A push needs online mode and an activated processor; the settings
                        // themselves already sit in the model.
                        if (GulliverConfiguration.Instance.IsCommunicationModeOnline && processorMV.IsActivated)
                        {
                            if (IsProcessorPropertyModified(processorMV) || IsProcessorBACNetStateNotMatching(processorMV))
                            {
                                Log.LogInformation("Applying BACnet network settings to processor: {ProcessorName} via LEAP", processorMV.Name);
                                SetUpdationStatusForProcessorProperties(processorMV, ProcessorPropertyStatus.Updating);
                                // Returns null for a processor that is already communicating, so
                                // nothing is awaited for it.
                                Task updateBACnet = UpdateProcessorBACnetNetworkSettings(processorMV);
                                if (updateBACnet != null)
                                {
                                    updateBACnetTasks.Add(updateBACnet);
                                }
                            }
                        }
                        else
                        {
                            // Offline or for unactivated processors, the model values are already
                            // the project values, so the edit records are simply cleared; a state
                            // mismatch is not acted on here.
                            if (IsProcessorPropertyModified(processorMV))
                            {
                                Log.LogInformation("Updated BACnet network settings for processor: {ProcessorName} in project database.", processorMV.Name);
                                ClearProcessorData(processorMV);
                            }
                        }

                        // Checked after each processor: on cancel, pushes already started are
                        // dropped from the list so nothing waits on them, and the loop stops.
                        lock (cancellApplyAllSettingsLockObject)
                        {
                            if (cancellApplyAllSettings)
                            {
                                updateBACnetTasks.Clear();
                                break;
                            }
                        }
                    }

                    if (updateBACnetTasks.Any())
                    {
                        // Waits on the collected pushes using the current token source, which
                        // CancelApplyAllSettings can cancel.
                        UtilityFunctions.WaitAll(updateBACnetTasks.ToArray(), cancellationTokenSource);
                    }
                }
            }
        }

        /// <summary>
        /// Callback method for CancelAllSettingsPopupCommand
        /// </summary>
        /// <param name="obj"></param>
        private void CancelApplyAllSettings(DomainObjectModelViewBase obj)
        {
            lock (cancellApplyAllSettingsLockObject)
            {
                // Cancelling the token stops the pending waits and result continuations; the flag
                // stops the loop from starting more pushes.
                cancellationTokenSource.Cancel();
                cancellApplyAllSettings = true;
                ResetPushedDeviceIds();
            }

            CloseDialog("ApplyBACnetNetworkSettingsView");
        }

        /// <summary>
        /// Adds processor mode view model to pushed list
        /// </summary>
        /// <param name="deviceModelViewBase"></param>
        private void AddToPushedDeviceIds(DeviceModelViewBase deviceModelViewBase)
        {
            // Relies on ResetPushedDeviceIds having created the list; raises a change after each
            // add so the dialog can show progress.
            PushedDeviceIds.Add(deviceModelViewBase.Id);
            OnPropertyChanged(nameof(PushedDeviceIds));
        }

        /// <summary>
        /// Clears the pushed list, creating it if needed
        /// </summary>
        private void ResetPushedDeviceIds()
        {
            // Reuses an existing list instance and creates one only on first use.
            if (PushedDeviceIds != null)
            {
                PushedDeviceIds.Clear();
            }
            else
            {
                PushedDeviceIds = new List<uint>();
            }
            OnPropertyChanged(nameof(PushedDeviceIds));
        }

        #endregion //Event callback methods

        #region Private methods
        /// <summary>
        /// Callback method for apply all settings to processors
        /// </summary>
        private Task UpdateProcessorBACnetNetworkSettings(ProcessorModelView processorMV)
        {
            Task<ProcessorStatus> updateBACNetNetworkSettingsAsync = null;
            // Processors already communicating get no push and a null result.
            if (processorMV.Status != ProcessorStatus.Updating)
            {
                updateBACNetNetworkSettingsAsync = processorMV.UpdateBACnetNetworkSettingsAsync(cancellationTokenSource);

                // The continuation runs only when the push completes without fault or
                // cancellation, on the synchronization context captured here, so this method is
                // called from the UI thread. The original task is returned, not the continuation,
                // so waiting callers do not wait for the record clean-up.
                updateBACNetNetworkSettingsAsync.ContinueWith(status =>
                    {
                        // Success clears the processor's edit records. The listed failure statuses
                        // mark them UpdationFailed, and any other result leaves them at Updating.
                        if (status.Result == ProcessorStatus.Good)
                        {
                            ClearProcessorData(processorMV);
                        }
                        else if (status.Result == ProcessorStatus.SystemVersionMismatch || status.Result == ProcessorStatus.NoDatabase
                        || status.Result == ProcessorStatus.NotResponding || status.Result == ProcessorStatus.ProtocolMismatch)
                        {
                            //If updation failed, mark the properties as failed
                            SetUpdationStatusForProcessorProperties(processorMV, ProcessorPropertyStatus.UpdationFailed);
                        }
                    }, 
                    UtilityFunctions.GetCancellationToken(cancellationTokenSource), TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            }
            return updateBACNetNetworkSettingsAsync;
        }

        /// <summary>
        /// Callback method for window closing event. Prompt for discard or apply changes if any changes are pending
        /// </summary>
        private bool CanProcessWithClosing(bool isClosingBACNetSettingView = true, bool isClosingMainView = false)
        {
            // Stays true except when the user chose apply and edits still remain afterwards.
            bool canclose = true;

            if (IsAnyProcessorEdited())
            {
                // Primary opens the apply dialog and any other result discards every edit; for
                // example, with a pending port change, Primary followed by a successful push
                // clears the records, so closing goes ahead.
                var dialogResult = PromptApplyOrDiscardChangesMessage();
                if (dialogResult == DualStateDialogResult.Button1)
                {
                    OpenApplyAllSettingsPopup(null);
                    canclose = !IsAnyProcessorEdited();
                }
                else
                {
                    DiscardAllSettings();
                }
                if (isClosingMainView & canclose)
                {
                    EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
                }
            }
            else if (isClosingBACNetSettingView && IsAnyProcessorBACNetStateNotMatching())
            {
                // The not-communicating message is the default, and the mismatch message is used
                // when BACnet is enabled for the system.
                I18NStringKey i18NStatusMessageKey = I18NStringKey.BACnetNetworkProcessorNotCommunicating;
                if (ProjectModelView.GetInstance.DomainModelView.IsBACNetSettingEnabled)
                {
                    i18NStatusMessageKey = I18NStringKey.BACnetSettingsNotMatchingBetweenSystemAndProcessors;
                }

                string bacnetSettingMessage = languageManager.GetString(i18NStatusMessageKey);
                // In the mismatch case, Yes opens the apply dialog, but closing goes ahead
                // whatever the answer.
                var dialogResult = MessageDialogService.ShowYesNo(bacnetSettingMessage, CustomDialogIcons.Warning, hideCloseButton: true);
                if (dialogResult == CustomDialogResults.Yes)
                {
                    OpenApplyAllSettingsPopup(null);
                }
                if (isClosingMainView & canclose)
                {
                    EventMessenger.PublishUICommunicationEvent<ModalDialogOpenClose>(new UICommunicationEventArgs(UICommunicationType.ClearModalDialog));
                }
            }
            return canclose;
        }

        /// <summary>
        /// Cancels the window closing event
        /// </summary>
        private void CancelClosingPopup()
        {
            // Asks the dialog host to abort the close that is in progress.
            UICommunicationEventArgs args = new UICommunicationEventArgs(UICommunicationType.CancelClosingDialog);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Returns whether any processor network settings are changed
        /// </summary>
        /// <returns></returns>
        private bool IsAnyProcessorEdited()
        {
            // Keys whose lists have been emptied do not count as edits.
            return EditedProcessorData.Values.Any(processorData =>
              processorData.Any());
        }

        /// <summary>
        /// Returns whether any processor's BACNet switch state not matching with the system switch state
        /// </summary>
        /// <returns></returns>
        private bool IsAnyProcessorBACNetStateNotMatching()
        {
            return ProcessorModelViewCollection.Any(processor=> IsProcessorBACNetStateNotMatching(processor));
        }

        /// <summary>
        /// Returns whether given processor BACNet switch state not matching with the system switch state
        /// </summary>
        /// <returns></returns>
        private bool IsProcessorBACNetStateNotMatching(ProcessorModelView processor)
        {
            // A processor counts as mismatched only when activated, no longer Pending, and
            // reporting a status other than the system's BACnetSettingStatus. A Pending processor
            // never counts.
            return processor.IsActivated && processor.BACNetPropertiesModelView.ProcessorBacNetStatus != BacNetSettingsStatus.Pending &&
                processor.BACNetPropertiesModelView.ProcessorBacNetStatus != ProjectModelView.GetInstance.DomainModelView.BACnetSettingStatus;
        }

        /// <summary>
        /// Returns whether processor properties are edited
        /// </summary>
        /// <param name="processor"></param>
        /// <returns></returns>
        private bool IsProcessorPropertyModified(ProcessorModelView processor)
        {
            // Null-safe, and scans every dictionary entry for the processor's Id with a non-empty
            // list.
            return processor != null && EditedProcessorData != null && EditedProcessorData.Any(propertyData => propertyData.Key == processor.Id &&
                propertyData.Value.Any());
        }

        private CustomDialogResults PromptDiscardChangesMessage()
        {
           // Yes/No warning; only Yes leads to a discard.
           return MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.BACNetDiscardBACnetNetworkSettingChanges),
                    CustomDialogIcons.Warning, languageManager.GetString(I18NStringKey.BACNetDiscardSettingsChanges), true);
        }

        private DualStateDialogResult PromptApplyOrDiscardChangesMessage()
        {
            // The primary button applies and the secondary discards, as CanProcessWithClosing
            // reads it.
            return MessageDialogService.ShowDualStateMessageBox(
                languageManager.GetString(I18NStringKey.BACNetUnsavedBACNetNetworkSettingChangesMessage),
                languageManager.GetString(I18NStringKey.ProjectTransferRequiredViewCaptionString),
                languageManager.GetString(I18NStringKey.BACNetApplyBACNetSettingsChanges),
                languageManager.GetString(I18NStringKey.BACNetDiscardSettingsChanges), CustomDialogIcons.Warning);
        }

        /// <summary>
        /// Discard edited all edited processor data
        /// </summary>
        private void DiscardAllSettings()
        {
            lock (editedProcessorDataLockObject)
            {
                foreach (ProcessorModelView processorMV in ProcessorModelViewCollection)
                {
                    // Only processors with at least one record are reverted.
                    if (EditedProcessorData.Keys.Contains(processorMV.Id) && EditedProcessorData[processorMV.Id].Any())
                    {
                        //Revert network number value
                        ProcessorPropertyData data = GetPropertyData(processorMV.Id, NetworkNumberIdentifier);

                        if (data != null)
                        {
                            // Each property is restored from its stored string, then its record is
                            // removed. For example, a record with OldValue "47808" and NewValue
                            // "47809" sets Port back to 47808 and then disappears.
                            processorMV.BACNetPropertiesModelView.NetworkNumber = Convert.ToUInt16(data.OldValue);
                        }

                        RemoveEditedProcessorData(processorMV.Id, NetworkNumberIdentifier);

                        // Revert port value
                        data = GetPropertyData(processorMV.Id, PortIdentifier);

                        if (data != null)
                        {
                            processorMV.BACNetPropertiesModelView.Port = Convert.ToUInt16(data.OldValue);
                        }

                        RemoveEditedProcessorData(processorMV.Id, PortIdentifier);

                        // Revert BBMDIPAddress value
                        data = GetPropertyData(processorMV.Id, BBMDIPAddressIdentifier);

                        if (data != null)
                        {
                            // The stored old address is parsed back from its text form.
                            processorMV.BACNetPropertiesModelView.BBMDIPAddress = IPAddress.Parse(data.OldValue.ToString());
                        }

                        RemoveEditedProcessorData(processorMV.Id, BBMDIPAddressIdentifier);

                        // Revert BBMDTimeToLive value
                        data = GetPropertyData(processorMV.Id, BBMDTimeToLiveIdentifier);

                        if (data != null)
                        {
                            processorMV.BACNetPropertiesModelView.BBMDTimeToLive = Convert.ToUInt32(data.OldValue);
                        }

                        RemoveEditedProcessorData(processorMV.Id, BBMDTimeToLiveIdentifier);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the processor property data for given processor and property
        /// </summary>
        /// <param name="processorId"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private ProcessorPropertyData GetPropertyData(uint processorId, string propertyName)
        {
            // Returns null when the processor has no entry or no record for that property; names
            // are matched with ordinal, case-sensitive string equality.
            ProcessorPropertyData data = null;
            if (EditedProcessorData.Keys.Contains(processorId))
            {
                data = EditedProcessorData[processorId].FirstOrDefault(propertyData => propertyData.PropertyName.Equals(propertyName));
            }

            return data;
        }

        /// <summary>
        /// Remove processor property data for given processor and property
        /// </summary>
        /// <param name="processorId"></param>
        /// <param name="propertyName"></param>
        private void RemoveEditedProcessorData(uint processorId, string propertyName)
        {
            if (EditedProcessorData.Keys.Contains(processorId))
            {
                var data = EditedProcessorData[processorId].FirstOrDefault(propertyData => propertyData.PropertyName.Equals(propertyName));
                // Listeners are notified only when a record was actually removed.
                if (data != null)
                {
                    EditedProcessorData[processorId].Remove(data);
                    OnProcessorDataEdited();
                }
            }
        }

        /// <summary>
        /// Clears all edited property data for given processor mode view
        /// </summary>
        /// <param name="processorMV"></param>
        private void ClearProcessorData(ProcessorModelView processorMV)
        {
            if (EditedProcessorData.ContainsKey(processorMV.Id))
            {
                // Keeps the key with an empty list, which IsAnyProcessorEdited treats as unedited.
                EditedProcessorData[processorMV.Id].Clear();
                OnProcessorDataEdited();
            }
        }

        /// <summary>
        /// Update whether BACNet properties for given processor are in updation or not.
        /// </summary>
        /// <param name="processorMV"></param>
        private void SetUpdationStatusForProcessorProperties(ProcessorModelView processorMV, ProcessorPropertyStatus processorPropertyStatus)
        {
            if (EditedProcessorData.Keys.Contains(processorMV.Id))
            {
                foreach (ProcessorPropertyData data in EditedProcessorData[processorMV.Id])
                {
                    // Marks every record of the processor, such as Updating before a push or
                    // UpdationFailed after one. Only EditedProcessorData is raised, because the
                    // record count does not change.
                    data.ProcessorPropertyStatus = processorPropertyStatus;
                }
                OnPropertyChanged(nameof(EditedProcessorData));
            }
        }

        /// <summary>
        /// Adds/Update processor data in the given dictionary
        /// </summary>
        /// <param name="processorId"></param>
        /// <param name="propertyName"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="processorPropertyStatus"></param>
        private void AddToEditedProcessorData(uint processorId, string propertyName, object oldValue, object newValue, ProcessorPropertyStatus processorPropertyStatus)
        {
            // Values are compared as strings, so a ushort, uint or IPAddress is judged by its
            // ToString form.
            var oldValueString = oldValue.ToString();
            var newValueString = newValue.ToString();

            //We don't fire the property changed event when there is no change in the value
            //to prevent unnecessary update when value is not changed.
            if (oldValueString != newValueString)
            {
                lock (editedProcessorDataLockObject)
                {
                    if (!EditedProcessorData.Keys.Contains(processorId))
                    {
                        EditedProcessorData.Add(processorId, new List<ProcessorPropertyData>());
                    }

                    // The first change to a property stores its original value; later edits keep
                    // that original.
                    if (!EditedProcessorData[processorId].Exists(propertyData => propertyData.PropertyName.Equals(propertyName)))
                    {
                        EditedProcessorData[processorId].Add(new ProcessorPropertyData()
                        {
                            PropertyName = propertyName,
                            ProcessorPropertyStatus = processorPropertyStatus,
                            OldValue = oldValue.ToString(),
                            NewValue = newValue.ToString()
                        });
                    }
                    else
                    {
                        var updatedData = EditedProcessorData[processorId].First(propertyData => propertyData.PropertyName.Equals(propertyName));

                        //If the new value is the original value removes preview record.
                        if (updatedData.OldValue.ToString() == newValue.ToString())
                        {
                            EditedProcessorData[processorId].Remove(updatedData);
                        }
                        else
                        {
                            // An updated record always returns to NeedUpdation, whatever status
                            // was passed in, so a failed property is marked for sending again.
                            updatedData.NewValue = newValue.ToString();
                            updatedData.ProcessorPropertyStatus = ProcessorPropertyStatus.NeedUpdation;
                        }
                    }

                    OnProcessorDataEdited();
                }
            }
        }

        /// <summary>
        /// OnProperty changed EditedProcessorData
        /// </summary>
        private void OnProcessorDataEdited()
        {
            // Also requeries the discard and apply commands, whose enablement depends on records
            // existing.
            OnPropertyChanged(nameof(EditedProcessorData));
            RaiseCanExecuteChanged<DomainObjectModelViewBase>(DiscardAllSettingsCommand);
            RaiseCanExecuteChanged<DomainObjectModelViewBase>(OpenApplyAllSettingsPopupCommand);
        }

        private bool CanEditProcessorSettings(ProcessorModelView processorMV)
        {
            // Editable when the processor's last query or push left it Good, or when the status is
            // Unknown and the processor is neither activated nor has a serial number selected.
            return processorMV.Status == ProcessorStatus.Good
                || (processorMV.Status == ProcessorStatus.Unknown && !processorMV.IsActivated && !processorMV.IsSerialNumberSelected);
        }
        #endregion //Private methods

        #region Update All BACNet Network Settings
        /// <summary>
        /// Set all BACNet port values in the datagrid
        /// </summary>
        private void SetAllBACnetPortValues()
        {
            if (CanSetBACnetPort && IsBACNetSettingEnabled)
            {
                foreach (ProcessorModelView processorMV in ProcessorModelViewCollection)
                {
                    if (CanEditProcessorSettings(processorMV))
                    {
                        // The old value is read before the overwrite so the record keeps the
                        // original; processors already at the bulk value get no record.
                        ushort oldValue = processorMV.BACNetPropertiesModelView.Port;
                        processorMV.BACNetPropertiesModelView.Port = this.BACnetPortValue;
                        AddToEditedProcessorData(processorMV.Id, PortIdentifier, oldValue, processorMV.BACNetPropertiesModelView.Port, ProcessorPropertyStatus.NeedUpdation);
                    }
                }
            }
        }

        /// <summary>
        /// Set all BBMD IP address values in the datagrid
        /// </summary>
        private void SetAllBBMDIPAddressValues()
        {
            if (CanSetBBMDIPAddress && IsBACNetSettingEnabled)
            {
                foreach (ProcessorModelView processorMV in ProcessorModelViewCollection)
                {
                    if (CanEditProcessorSettings(processorMV))
                    {
                        // Recorded through the address's text form, which is how
                        // DiscardAllSettings parses it back.
                        IPAddress oldValue = processorMV.BACNetPropertiesModelView.BBMDIPAddress;
                        processorMV.BACNetPropertiesModelView.BBMDIPAddress = this.BBMDIPAddressValue;
                        AddToEditedProcessorData(processorMV.Id, BBMDIPAddressIdentifier, oldValue, processorMV.BACNetPropertiesModelView.BBMDIPAddress, ProcessorPropertyStatus.NeedUpdation);
                    }
                }
            }
        }

        /// <summary>
        /// Set all BBMD time to live values in the datagrid
        /// </summary>
        private void SetAllBBMDTimeToLiveValues()
        {
            if (CanSetBBMDTimeToLive && IsBACNetSettingEnabled)
            {
                foreach (ProcessorModelView processorMV in ProcessorModelViewCollection)
                {
                    if (CanEditProcessorSettings(processorMV))
                    {
                        // Same pattern for time to live, stored as seconds in a uint.
                        uint oldValue = processorMV.BACNetPropertiesModelView.BBMDTimeToLive;
                        processorMV.BACNetPropertiesModelView.BBMDTimeToLive = this.BBMDTimeToLiveValue;
                        AddToEditedProcessorData(processorMV.Id, BBMDTimeToLiveIdentifier, oldValue, processorMV.BACNetPropertiesModelView.BBMDTimeToLive, ProcessorPropertyStatus.NeedUpdation);
                    }
                }
            }
        }


        /// <summary>
        /// Reset all BACnet network setting values
        /// </summary>
        private void ResetAllBACnetSettingValues()
        {
            ResetBACnetPortValue();
            ResetBBMDIPAddressValue();
            ResetBBMDTimeToLiveValue();
        }

        /// <summary>
        /// Goes through the validating setter, which also raises the property change.
        /// </summary>
        private void ResetBACnetPortValue()
        {
            //Initial recommended default value of BACnet port should be 47808(BAC0)
            BACnetPortValue = 47808;
        }

        private void ResetBBMDIPAddressValue()
        {
            //Initial default IP Address is 0.0.0.0
            BBMDIPAddressValue = IPAddress.Any;
        }

        private void ResetBBMDTimeToLiveValue()
        {
            //Initial default time to live is 30 minutes (30*60 seconds = 1800 seconds)
            BBMDTimeToLiveValue = 1800;
        }

        #endregion //Update All BACNet Network Settings

        private void DomainModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a base address change affects IsTransferRequired, so other property changes are
            // ignored.
            if (e.PropertyName == nameof(DomainModelView.BaseAddress))
            {
                OnPropertyChanged(nameof(IsTransferRequired));
            }
        }
    }
}
