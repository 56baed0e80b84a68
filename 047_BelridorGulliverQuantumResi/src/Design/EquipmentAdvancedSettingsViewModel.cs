/*
 * Drives the advanced-settings panel for a processor enclosure. A selection event in the
 * advanced-settings UI context makes it gather the feature-flag-enabled links from the enclosure's
 * devices and select the first one; for a Pegasus link it also schedules background status
 * fetching. User edits then go through SubnetAddress and SelectedChannel. Pegasus channel changes
 * are handed to a CcxChannelChangeManager, and other links go through an availability check and a
 * confirmation dialog before their RF channel is written. Live channel-change start and finish
 * events disable and re-enable the whole UI. The Done command closes the popup and drops the
 * selected link and its listener.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.AppMonitorServices.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Represents the view model for the advanced settings view.
    /// </summary>
    [BelridorLogging]
    public class EquipmentAdvancedSettingsViewModel : ViewModelBase
    {
        #region Private fields
        private EnclosureModelView selectedEnclosureModelView;
        /// <summary>
        /// Mirrors the CCX live channel-change events received for this view model's UI context;
        /// see IsCcxLiveChannelChangeStarted.
        /// </summary>
        private bool isCcxLiveChannelChangeStarted;
        /// <summary>
        /// Created on first access with its own AppMonitorAdapter. The same instance serves the
        /// CcxChannelChangeViewModel property, the status fetch and the channel-change strategy
        /// used for Pegasus updates.
        /// </summary>
        private readonly Lazy<CcxChannelChangeViewModel> ccxChannelChangeViewModel = new Lazy<CcxChannelChangeViewModel>(() => new CcxChannelChangeViewModel(new AppMonitorAdapter()));
        private LinkModelView selectedLinkModelView;
        /// <summary>
        /// Set by the processor branch of OnEquipmentLocationSelectedAsync; null after Done or
        /// after a non-processor enclosure is selected.
        /// </summary>
        private ReadOnlyCollection<LinkModelView> links;

        /// <summary>
        /// Used to schedule the Pegasus status fetch in the background and handed to each
        /// CcxChannelChangeManager.
        /// </summary>
        private readonly IWorkSequencer sequencer;
        /// <summary>
        /// These two constants are only inserted as text into the invalid-subnet error message.
        /// Validation itself happens in the link's SubnetAddress setter, which the catch below
        /// expects to throw PreValidationException.
        /// </summary>
        private const string subnetAddressMaxValue = "0xFFFF";
        private const string subnetAddressMinValue = "0x0001";
        #endregion

        #region Constructor
        /// <summary>
        /// parameterized constructor
        /// </summary>
        public EquipmentAdvancedSettingsViewModel(IWorkSequencer? workSequencer = null)
        {
            // Without an injected sequencer, a DefaultWorkSequencer bound to this view model's
            // Dispatcher is created; callers can pass a different one.
            if (workSequencer == null)
            {
                workSequencer = new DefaultWorkSequencer(Dispatcher);
            }

            this.sequencer = workSequencer;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets CCXChannelChangeViewModel.
        /// </summary>
        public CcxChannelChangeViewModel CcxChannelChangeViewModel
        {
            get
            {
                return this.ccxChannelChangeViewModel.Value;
            }
        }
        /// <summary>
        /// Gets selected enclosure.
        /// </summary>
        public EnclosureModelView SelectedEnclosureModelView
        {
            get
            {
                return this.selectedEnclosureModelView;
            }

            private set
            {
                // Notifies only on a real change of reference.
                if (this.selectedEnclosureModelView != value)
                {
                    this.selectedEnclosureModelView = value;
                    base.RaisePropertyChangedEvent("SelectedEnclosureModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets subnet address.
        /// </summary>
        public ushort? SubnetAddress
        {
            get
            {
                // Reads straight through to the selected link, so it always shows that link's
                // current subnet address.
                return this.selectedLinkModelView?.SubnetAddress;
            }
            set
            {
                // If any activated devices are assigned to the link, the user must confirm first.
                // Answering No skips the assignment and shows nothing else.
                if (this.selectedLinkModelView != null && CanProceedToChangeSubnetAddress())
                {
                    try
                    {
                        // The link's own setter validates the value. A rejected value raises
                        // PreValidationException, which is turned into an error dialog quoting the
                        // min and max texts, plus an information log entry.
                        this.selectedLinkModelView.SubnetAddress = value;
                    }
                    catch (PreValidationException)
                    {
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(
                            BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BRFErrorMessage_InvalidValueMessage, "Subnet address", subnetAddressMinValue, subnetAddressMaxValue));
                        Log.LogInformation("{Value} is a invalid value for subnet address", value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets selected channel.
        /// </summary>
        public byte? SelectedChannel
        {
            get
            {
                byte? channel = default(byte?);
                // Pegasus links keep their channel in Channel and every other link type uses
                // SystemRFChannel. With no selected link the result is null.
                var pegasusLinkModelView = this.SelectedLinkModelView as PegasusLinkModelView;
                if (pegasusLinkModelView != null)
                {
                    channel = pegasusLinkModelView.Channel;
                }
                else
                {
                    channel = this.SelectedLinkModelView?.SystemRFChannel;
                }

                return channel;
            }
            set
            {
                // Null values and values equal to the current channel are ignored, so setting the
                // same channel again triggers no dialog or update.
                if (value.HasValue && (SelectedChannel != value))
                {
                    if (this.SelectedLinkModelView != null)
                    {
                        var selectedPegasusLink = this.SelectedLinkModelView as PegasusLinkModelView;
                        if (selectedPegasusLink != null)
                        {
                            // A new manager is built for each change, and the returned task is
                            // discarded, so the setter returns before the Pegasus change finishes.
                            // When the link's Channel later changes,
                            // SelectedLinkModelView_PropertyChanged raises SelectedChannel again.
                            _ = new CcxChannelChangeManager(
                                                base.UIContext,
                                                new AppMonitorAdapter(),
                                                sequencer).UpdateChannel(selectedPegasusLink.PegasusLink, value.Value, this.CcxChannelChangeViewModel.ChannelChangeStrategy).WaitAsync(CancellationToken.None);
                        }
                        else
                        {
                            // For other links, the availability check, confirmation dialog and
                            // write all happen synchronously inside this call.
                            this.TryUpdatingSystemRFChannel(value);
                        }

                        // Raised whether the update was accepted, declined or failed, so bound
                        // controls re-read the getter and show the link's actual channel. Render
                        // priority queues the notification on the dispatcher instead of raising it
                        // immediately.
                        base.RaisePropertyChangedEventAsync("SelectedChannel", DispatcherPriority.Render);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if the CCX is fetching status
        /// </summary>
        public bool IsCcxLiveChannelChangeStarted
        {
            get
            {
                return this.isCcxLiveChannelChangeStarted;
            }

            set
            {
                if (value != this.IsCcxLiveChannelChangeStarted)
                {
                    this.isCcxLiveChannelChangeStarted = value;
                    base.RaisePropertyChangedEvent("IsCcxLiveChannelChangeStarted");
                }

                // DisableUI and EnableUI run on every set, even when the value did not change, so
                // a repeated start or finish event reapplies the UI state.
                if (value)
                {
                    base.DisableUI();
                }
                else
                {
                    base.EnableUI();
                }
            }
        }

        /// <summary>
        /// Gets or sets Link
        /// </summary>
        public LinkModelView SelectedLinkModelView
        {
            get { return this.selectedLinkModelView; }

            set
            {
                if (this.selectedLinkModelView != value)
                {
                    // The property-change listener moves from the old link to the new one, so only
                    // the selected link's Channel changes refresh SelectedChannel.
                    if (this.selectedLinkModelView != null)
                    {
                        RemovePropertyChangeListener(this.selectedLinkModelView, this.SelectedLinkModelView_PropertyChanged);
                    }

                    this.selectedLinkModelView = value;
                    if (this.selectedLinkModelView != null)
                    {
                        AddPropertyChangeListener(this.selectedLinkModelView, this.SelectedLinkModelView_PropertyChanged);
                    }

                    // Any non-Pegasus selection, including null, raises
                    // ProvisioningProcessorsEnded on the channel-change view model.
                    if (!(this.selectedLinkModelView is PegasusLinkModelView))
                    {
                        this.CcxChannelChangeViewModel.RaiseCheckProcEvent(UICommunicationType.ProvisioningProcessorsEnded);
                    }

                    // SubnetAddress, SelectedChannel and ShouldShowWarningText are derived from the
                    // selected link, so they are re-raised together with it.
                    base.RaisePropertyChangedEvent("SelectedLinkModelView");
                    base.RaisePropertyChangedEvent("SubnetAddress");
                    base.RaisePropertyChangedEvent("SelectedChannel");
                    base.RaisePropertyChangedEvent("ShouldShowWarningText");
                }
            }
        }

        /// <summary>
        /// Gets a collection of link model view which are assigned to the selected devices
        /// </summary>
        public ReadOnlyCollection<LinkModelView> Links
        {
            get { return this.links; }

            private set
            {
                // Notifies on every assignment. Code that writes the field directly, as
                // SaveAndCloseAdvancedSettings and the non-processor branch do, raises no
                // notification.
                this.links = value;
                base.RaisePropertyChangedEvent("Links");
            }
        }

        /// <summary>
        /// Gets whether the backround color of ccx channel combobox should be white or not
        /// </summary>
        public bool ShouldShowWarningText
        {
            // True for every non-Pegasus link and also when no link is selected.
            get { return !(this.SelectedLinkModelView is PegasusLinkModelView); }
        }

        /// <summary>
        /// Gets  the command executed when the done button is clicked.
        /// </summary>
        public ICommand DoneCommand
        {
            get;
            private set;
        }
        #endregion

        #region AvailableComponentsViewSetup
        /// <summary>
        /// Configure commands
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command parameter is passed through but SaveAndCloseAdvancedSettings does not
            // read it.
            this.DoneCommand = new DelegateCommand<object>(this.SaveAndCloseAdvancedSettings);
        }

        /// <summary>
        /// Subscribes to event.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Subscribe based on the global UI context
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
                this.OnEquipmentLocationSelectedAsync,
                args => args.UIContext == QuantumResiUIContext.EquipmentAdvancedSettings &&
                        args.Data is EnclosureModelView);
            // Listen for CCX live channel change started event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(args => { this.IsCcxLiveChannelChangeStarted = true; }, UICommunicationType.CcxLiveChannelChangeStarted, (args) => args.UIContext == base.UIContext);

            // Listen for CCX live channel change finished event
            SubscribeToUICommunicationEvent<UICommunicationEvent>(args => { this.IsCcxLiveChannelChangeStarted = false; }, UICommunicationType.CcxLiveChannelChangeFinished, (args) => args.UIContext == base.UIContext);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Update System RF Channel
        /// </summary>
        /// <param name="value">updating RF channel</param>
        /// <returns>If Update is successful</returns>
        private bool TryUpdatingSystemRFChannel(byte? value)
        {
            bool successfullUpdated = false;
            // If the new value is not equal to the previous value, then check for RF Channel availability
            if (this.IsRfFrequencyAvailable(value))
            {
                // My Room RF links and other wireless links get different warning texts. The
                // yes/no dialog is shown before anything is changed.
                string message = this.SelectedLinkModelView.LinkType.IsMyRoomRFLink() ?
                                    VisualIdManager.GetManager().GetString(I18NStringKey.DropBlockedForEdit_ChangeChannelWarning) :
                                VisualIdManager.GetManager().GetString(I18NStringKey.DropBlockedForEdit__Wireless_ChangeChannelWarning);
                var result = this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.WarningOneButton);
                if (result == CustomDialogResults.Yes)
                {
                    try
                    {
                        // The channel is written first and the devices are reset after it. If the
                        // setter throws, the loop is skipped and the assigned devices keep their
                        // activation state.
                        this.SelectedLinkModelView.SystemRFChannel = value;
                        // Every device assigned to the link is deactivated and its status is set
                        // to None.
                        foreach (var lnmv in this.SelectedLinkModelView.AssignedDeviceNodes)
                        {
                            (lnmv.DeviceModelView as IActivatableObjectModelView).DeactivateDevice();
                            (lnmv.DeviceModelView as IActivatableObjectModelView).DeviceStatus = DeviceActivationStates.None;
                        }

                        // Refreshing SelectedChannel is left to the calling setter, which raises
                        // it afterwards.
                        base.RaisePropertyChangedEvent("SystemRFChannel");
                        successfullUpdated = true;
                    }
                    catch (PreValidationException exception)
                    {
                        // The validation message is shown as is, and the method returns false.
                        this.MessageDialogService.ShowError(exception.Message);
                    }
                }
            }
            else
            {
                this.MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.BRFErrorMessage_RFChannelNotAvailable));
            }

            return successfullUpdated;
        }

        /// <summary>
        /// Update System RF Channel
        /// </summary>
        /// <param name="value">updating RF channel</param>
        /// <returns>If RF frequency is available</returns>
        private bool IsRfFrequencyAvailable(byte? value)
        {
            LinkModelView? link = null;

            // My Room RF links skip the search and are always treated as available. For any other
            // link, the channel counts as taken if another RF link in the selected root area
            // already uses it and is not flagged CanHaveSameRFFrequency. Example: if link B sits
            // on channel 15 without that flag, 15 is unavailable for link A; if B has the flag, 15
            // stays available.
            if (!SelectedLinkModelView.LinkType.IsMyRoomRFLink())
            {
                link = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.LinkModelViewCollection
                                    .FirstOrDefault(x => x.LinkType.IsRFLink() && x.SystemRFChannel == value && !x.Equals(this.selectedLinkModelView) && !x.CanHaveSameRFFrequency);
            }

            return link == null;
        }

        /// <summary>
        /// Closes the advanced settings view and save the changes
        /// </summary>
        /// <param name="parameter">object passed as command parameter</param>
        private void SaveAndCloseAdvancedSettings(object parameter)
        {
            // Besides closing the popup, Done detaches the listener and clears the selection and
            // list, so the next selection event rebuilds them from scratch.
            base.ClosePopupView("EquipmentAdvancedSettingsView");

            if (this.selectedLinkModelView != null)
            {
                this.RemovePropertyChangeListener(this.selectedLinkModelView, this.SelectedLinkModelView_PropertyChanged);
            }

            this.selectedLinkModelView = null;
            this.links = null;
        }

        /// <summary>
        /// Handles what happens when the selected equipment location changes.
        /// </summary>
        /// <param name="args">The UI event arguments.</param>
        private void OnEquipmentLocationSelectedAsync(UIEventArgs args)
        {
            this.SelectedEnclosureModelView = args.Data as EnclosureModelView;
            if (this.SelectedEnclosureModelView.IsProcessor)
            {
                // Collects the link nodes of every device in the enclosure and keeps those that
                // IsLinkEnabled accepts. Each node is mapped to the link it is assigned to, and
                // duplicates are removed, so a link shared by two devices appears once. The first
                // link is selected, or null when the list is empty.
                this.Links = this.SelectedEnclosureModelView.DeviceModelViewCollection
                      .SelectMany(mv => mv.LinkNodeModelViewCollection.Where(lmv => this.IsLinkEnabled(lmv)).Select(lmv => lmv.LinkAssignedTo)).Distinct().ToList().AsReadOnly();
                this.SelectedLinkModelView = this.Links.FirstOrDefault();
                var linkModelView = this.SelectedLinkModelView;
                var selectedPegasusLink = linkModelView as PegasusLinkModelView;
                if (selectedPegasusLink != null)
                {
                    // The status fetch is scheduled on the sequencer rather than awaited, so the
                    // selection handler returns at once.
                    sequencer.ScheduleBackgroundWork(
                                () => this.CcxChannelChangeViewModel.StartFetchingProcStatus(selectedPegasusLink).WaitAsync(CancellationToken.None));
                }
            }
            else
            {
                // For a non-Pegasus or non-processor enclosure the fields are cleared directly, so
                // no Links or SelectedLinkModelView change is raised.
                if (this.selectedLinkModelView != null)
                {
                    this.RemovePropertyChangeListener(this.selectedLinkModelView, this.SelectedLinkModelView_PropertyChanged);
                }

                this.selectedLinkModelView = null;
                this.links = null;
            }
        }

        /// <summary>
        /// Returns true if a link is enabled by feature flag
        /// </summary>
        /// <param name="lmv">Link model view</param>
        /// <returns>if the link is enabled</returns>
        private bool IsLinkEnabled(LinkNodeModelView lmv)
        {
            bool isEnabled = false;
            // Only Pegasus and Sivoia links can be enabled, each behind its own feature flag.
            // Every other link type returns false and never appears in Links.
            if (lmv.LinkType == LinkType.Pegasus)
            {
                isEnabled = FeatureFlagType.StatusDisplayEnabled.IsFeatureFlagEnabled();
            }
            else if (lmv.LinkType == LinkType.Sivoia)
            {
                isEnabled = FeatureFlagType.EnableSonosAudioControl.IsFeatureFlagEnabled();
            }

            return isEnabled;
        }

        /// <summary>
        /// Event handler for View Model's property change
        /// </summary>
        /// <param name="obj">the property change event args</param>
        private void SelectedLinkModelView_PropertyChanged(PropertyChangeEventArgs obj)
        {
            // Only the link's Channel property is of interest. It refreshes SelectedChannel at
            // Render priority, the same way the setter does.
            if (obj.Value.PropertyName == "Channel")
            {
                base.RaisePropertyChangedEventAsync("SelectedChannel", DispatcherPriority.Render);
            }
        }


        /// <summary>
        /// Opens message dialog for user input when subnet address is changed (if needed)
        /// </summary>
        /// <returns>Could changing subnet address</returns>
        private bool CanProceedToChangeSubnetAddress()
        {
            // Short-circuits: with no activated devices on the link, no dialog is shown and the
            // change proceeds; otherwise the user's Yes or No decides.
            return !this.selectedLinkModelView.IsAnyActivatedActivatablesAssignedOnLink() ||
                   Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowYesNo(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Message_EquipmentAdvanceSetting_SubnetChangeError), CustomDialogIcons.Question) == CustomDialogResults.Yes;
        }
        #endregion

        /// <summary>
        /// Static, so every instance shares the logger provided by BelridorLogging for this type.
        /// </summary>
        private static ILogger<EquipmentAdvancedSettingsViewModel> Log
        {
            get { return BelridorLogging<EquipmentAdvancedSettingsViewModel>.Log; }
        }
    }
}
