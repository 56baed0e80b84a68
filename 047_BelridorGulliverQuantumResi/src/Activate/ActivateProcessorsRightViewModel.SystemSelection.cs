/*
 * Runs the processor activation screen for the selected processor system. It checks a proposed
 * processor IP address against the local machine's addresses and the duplicate-address rule, and
 * reacts to processor property changes by reporting activation results. It also keeps the
 * system-wide gateway, subnet mask and DNS in step with the processors and picks the remote-access
 * address. Switching systems goes through SetSelectedProcessorSystem, which may ask to discard
 * pending edits in EditedProcessorData, publishes the before-change, deselect and select events,
 * and moves property-change listeners from the old system to the new one. UpdateTCPSettings and
 * the gateway and subnet helpers read SelectedProcessorSystem, so a system must be selected before
 * processor events arrive. Disposal stops background searches in every system before cancelling
 * the connection task.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Unity;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    #region class ActivateProcessorsRightViewModel

    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        #region --------------- private methods -----------------
        /// <summary>
        /// Updates if ip doesn't match the ip of local (remote desktop) computer,
        /// throws error if matches.
        /// </summary>
        /// <param name="oldValue">old IP address for the processor.</param>
        /// <param name="newValue">new/proposed IP address for the processor.</param>
        /// <param name="processorModelView">ProcessorModelView type.</param>
        /// <returns> returns true if valid else returns false.</returns>
        private bool UpdateIPAddressForSelectedProcessor(object oldValue, object newValue, ProcessorModelView processorModelView)
        {
            // Both values are cast straight to string, so a non-string argument throws
            // InvalidCastException before any check runs; the old address is converted up front so
            // it can be restored if the new one is rejected.
            IPAddress oldIpAddress = NetworkUtilities.ConvertStringIPAddressToIPAddress((string)oldValue);
            IPAddress ipAddressToSet = NetworkUtilities.ConvertStringIPAddressToIPAddress((string)newValue);

            // The proposed address is compared by value against every non-loopback address of this
            // machine; on a match the processor is put back to its old address and false is
            // returned, which is the only path that returns false.
            if (NetworkUtilities.GetAllLocalIPAddressesExceptLoopBackAddresses().Exists(P => P.Equals(ipAddressToSet)))
            {
                MessageDialogService.ShowError(ViewModelBase.languageManager.GetString(I18NStringKey.CannotSetProcessorIPToLocalIPAddress, I18NManager.CurrentUICulture, newValue));
                processorModelView.IPAddress = oldIpAddress;
                return false;
            }
            else
            {
                try
                {
                    // The setter runs the business-rule pre-validation; a PreValidationException
                    // here means the rules rejected the address.
                    processorModelView.IPAddress = ipAddressToSet;
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException e)
                {
                    // Only the unique-address rule leads to the three-button prompt; any other
                    // rule failure is shown as a plain error and the method still returns true.
                    if (e.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.A0006)
                    {
                        // If duplicate IP address is detected at the application level, show a warning message to user and proceed with further actions.
                        TriStateDialogResult uniqueIpAddressDialogResult = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                                                                                    ViewModelBase.languageManager.GetString(I18NStringKey.UpdateProcWithDuplicateIpTitle, I18NManager.CurrentUICulture),
                                                                                    ViewModelBase.languageManager.GetString(I18NStringKey.UpdateProcWithDuplicateIpMessage, I18NManager.CurrentUICulture),
                                                                                    ViewModelBase.languageManager.GetString(I18NStringKey.Yes, I18NManager.CurrentUICulture),
                                                                                    ViewModelBase.languageManager.GetString(I18NStringKey.No, I18NManager.CurrentUICulture),
                                                                                    ViewModelBase.languageManager.GetString(I18NStringKey.YesAll, I18NManager.CurrentUICulture),
                                                                                    CustomDialogIcons.Question,
                                                                                    positionOfGrayButton: GrayButtonPosition.Second);

                        // Yes makes no further assignment, so the address stays as the rejected
                        // setter left it. No and Ignore both set the bypass flag and assign again.
                        // Only the Ignore path clears the flag afterwards, so after No every later
                        // assignment also skips the duplicate check.
                        if (uniqueIpAddressDialogResult == TriStateDialogResult.No)
                        {
                            // Allow setting of IP address by ignoring the logic of check for duplication at the application level.
                            ProcessorSystemModelView.IgnoreFutureDuplicatesForIPAddresses = true;
                            processorModelView.IPAddress = ipAddressToSet;
                        }
                        else if (uniqueIpAddressDialogResult == TriStateDialogResult.Ignore)
                        {
                            // Allow setting of IP address by ignoring the logic of check for duplication at the application level for the current operation only.
                            ProcessorSystemModelView.IgnoreFutureDuplicatesForIPAddresses = true;
                            processorModelView.IPAddress = ipAddressToSet;

                            // Reset the value so that future operations check for duplicate IP addresses again.
                            ProcessorSystemModelView.IgnoreFutureDuplicatesForIPAddresses = false;
                        }
                    }
                    else
                    {
                        MessageDialogService.ShowError(e.Message);
                    }
                }
                // Reached whether or not the address was accepted, so true means only that the
                // address did not clash with a local machine address.
                return true;
            }
        }

        /// <summary>
        /// Publishes UI communication event to update serial in manual mode for device ip.
        /// </summary>
        /// <param name="newValue">value to update.</param>
        private void PublishManualEntryDoneEvent(string newValue)
        {
            // The module's own communication type is cast to the shared UICommunicationType so it
            // can travel on the common UI communication event, carrying the entered value as
            // payload.
            UICommunicationEventArgs args = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.SerialNumberManualEntry, newValue);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        /// <summary>
        /// Calls refresh method on processor objects.
        /// </summary>
        private void RefreshAllProcessorsWithNotifyOnIPAddressChanged()
        {
            // Set at most once, so however many processors qualify, the mismatch message is shown
            // only one time after the loop.
            bool notified = false;
            foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
            {
                // The discovered device is matched by MAC address; a processor with no discovered
                // device keeps the empty string and never sets the flag.
                DiscoveredDeviceModelView deviceWithMachAddress = DeviceIPModelView.Instance.GetDeviceWithMacAddress(processor.MacAddress);

                // The device's IP is captured before RefreshProcessor runs, so the comparison
                // below can detect whether the device's address differs once the refresh is done.
                string ipAddress = deviceWithMachAddress != null ? deviceWithMachAddress.IPAddress : string.Empty;

                RefreshProcessor(processor);

                if (deviceWithMachAddress != null && string.Compare(ipAddress, deviceWithMachAddress.IPAddress, true) != 0 && notified == false)
                {
                    notified = true;
                }
            }

            // TCP connection status is updated once for the whole system after every processor has
            // been refreshed, not inside the loop.
            SelectedProcessorSystem.UpdateProcessorStatusForTCPConnection();
            if (notified == true)
            {
                MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.InformationIPAddressDeviceMismatchAtActivation));
            }
        }

        /// <summary>
        /// Reads the activation state of the processor and checks whether it belongs to the processor grid.
        /// </summary>
        /// <param name="processor"></param>
        private void RefreshProcessor(ProcessorModelView processor)
        {
            bool isActivated = processor.IsActivated;

            if (ProcessorModelViewCollection.Contains(processor))
            {
            }

        }

        /// <summary>
        /// Handles changes to the model view that is not editable by user in the UI.
        /// </summary>
        /// <param name="eventArgs">property change event details.</param>
        protected override void processor_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // The cast yields null when the sender is not a ProcessorModelView, and several cases
            // below dereference it.
            ProcessorModelView processor = eventArgs.Sender as ProcessorModelView;
            switch (eventArgs.Value.PropertyName)
            {
                case "IsActivated":
                    OnPropertyChanged("IsAnyChildProcessorActivated");
                    // The result dialog is queued at Background priority, so it appears after the
                    // current property-change handling finishes; CanActivate and the TCP settings
                    // below are therefore updated before the user sees any message.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Status is read when the queued action runs, not when IsActivated
                        // changed; statuses other than these three produce no dialog.
                        if (processor.IsActivated)
                        {
                            if (processor.Status == ProcessorStatus.ActivatedClaimed)
                            {
                                MessageDialogService.ShowWarning(VisualIdManager.GetManager().GetString(I18NStringKey.WarningActivationClaimed));
                            }
                            else if (processor.Status == ProcessorStatus.ActivatedOffline)
                            {
                                MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.InformationActivationOffline, processor.FullPathWithoutRootArea));
                            }
                            else if (processor.Status == ProcessorStatus.ActivatedRepeaterMode)
                            {
                                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.ErrorActivationRepeater, processor.FullPathWithoutRootArea));
                            }
                        }

                    }), DispatcherPriority.Background);
                    OnPropertyChanged("CanActivate");

                    // Activation can change which processors hold a valid TCP address, so the
                    // remote-access address list is rebuilt for this processor.
                    UpdateTCPSettings(processor);
                    break;

                case DHCPEnabledColumnIdentifier:
                    // Update the UI for the network settings pannel when DHCP Enabled is changed.
                    this.SetNetworkSettingVisible();
                    // The advanced settings expand or collapse from this processor's own DHCP
                    // flag. Then the system gateway and subnet are recomputed from the processors
                    // that still use static addresses, and finally the panel fields are re-raised.
                    this.UpdateAdvancedSettingsExpandedState(processor.DHCPEnabled);
                    UpdateProcessorSystemGateway();
                    UpdateProcessorSystemSubnetMask();
                    RaisePropertyChangedForRefreshUI();
                    break;

                case DefaultGatewayColumnIdentifier:
                    // Auto-update Subnet Mask if Default Gateway changed
                    IPAddress recalculatedSubnetMask = DomainUtilityFunctions.RecalculateSubnetMask(processor.DefaultGateway, processor.AssignedProcessorSystemModelView.ProcessorSystem);
                    // The new mask is recorded only when both the current and the recalculated
                    // masks exist and differ. It goes into EditedProcessorData as a pending edit
                    // with old and new values, instead of being assigned to the processor here.
                    if (!object.Equals(processor.SubnetMask, recalculatedSubnetMask)
                        && recalculatedSubnetMask != null
                        && processor.SubnetMask != null)
                    {
                        AddToEditedProcessorData(selectedProcessorSystem.Id, processor.Id, SUBNET_ADDRESS_KEY, processor.SubnetMask, recalculatedSubnetMask, ProcessorPropertyStatus.NeedUpdation);
                        OnPropertyChanged(SubnetMaskColumnIdentifier);
                    }
                    // Runs after the subnet bookkeeping, so a gateway shared by all static
                    // processors reaches the system, which may also move the preferred DNS.
                    UpdateProcessorSystemGateway();
                    OnPropertyChanged(eventArgs.Value.PropertyName);
                    break;

                case SubnetMaskColumnIdentifier:
                    UpdateProcessorSystemSubnetMask();
                    OnPropertyChanged(eventArgs.Value.PropertyName);
                    break;

                case "Status":
                    // A status change can move a processor into or out of an update, so the
                    // dependent flag is re-raised.
                    OnPropertyChanged("IsProcessorInUpdateState");
                    break;

                case IPAddressColumnIdentifier:
                    // The processor is passed in so its own IP can serve as a fallback when
                    // picking the remote-access address.
                    UpdateTCPSettings(processor);
                    break;

                case "CanUpdateBeCancelled":
                    // The application state is set to false as soon as any processor in the
                    // selected system cannot cancel its update, and to true only when every
                    // processor can.
                    if (SelectedProcessorSystem.ProcessorModelViewCollection.Any(proc => !proc.CanUpdateBeCancelled))
                    {
                        UpdateApplicationState(false);
                    }
                    else
                    {
                        UpdateApplicationState(true);
                    }
                    break;

                default:
                    // Do nothing for other properties
                    break;
            }
        }


        /// <summary>
        /// Add Listener for DiscoveredProcessor Object
        /// </summary>
        private void AddPropertyChangeListenerForDiscoveredProcessor()
        {
            // Detaching from the current DiscoveredProcessor first means repeated calls for the
            // same object do not register the handler twice; a null DiscoveredProcessor simply
            // ends with no listener.
            this.RemovePropertyChangeListenerForDiscoveredProcessor();
            if (this.DiscoveredProcessor != null)
            {
                this.AddPropertyChangeListener(this.DiscoveredProcessor, this.DiscoveredProcessor_PropertyChanged);
            }
        }

        /// <summary>
        /// Remove Listener for Processor Object
        /// </summary>
        private void RemovePropertyChangeListenerForDiscoveredProcessor()
        {
            // Removal is skipped when there is no discovered processor, so this is safe to call
            // before one has been assigned.
            if (this.DiscoveredProcessor != null)
            {
                this.RemovePropertyChangeListener(this.DiscoveredProcessor, this.DiscoveredProcessor_PropertyChanged);
            }
        }

        /// <summary>
        /// Notified if any property changed event occured for DiscoveredProcessor object.
        /// </summary>
        /// <param name="eventArgs">DiscoveredProcessor PropertyChangeEventArgs</param>
        private void DiscoveredProcessor_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            switch (eventArgs.Value.PropertyName)
            {
                // Only the claim report matters here, because it decides whether activation is
                // allowed; other properties are ignored.
                case "IsReportedAsClaimed":
                    base.RaisePropertyChangedEvent("CanActivate");
                    break;
            }
        }

        /// <summary>
        /// Overrides the OnDispose method for this class
        /// Implements IDispoable
        /// </summary>
        protected override void OnDispose()
        {
            // Background searches are stopped for processors in every processor system of the
            // project, not only the selected one, before the connection task is cancelled and the
            // base disposal runs last.
            foreach (ProcessorSystemModelView processorSystemModelView in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection)
            {
                foreach (ProcessorModelView processorModelView in processorSystemModelView.ProcessorModelViewCollection)
                {
                    processorModelView.StopSearchProcessorInBackground();
                }
            }
            this.CancelProcessorConnectionTask(false);
            base.OnDispose();
        }

        /// <summary>
        /// Gets the processor default gateway.
        /// </summary>
        /// <returns>Default gateway Ip</returns>
        private IPAddress GetAllProcessorDefaultGateway()
        {
            IPAddress defaultGateway = null;
            // Only processors with DHCP off count, because DHCP processors get their gateway from
            // the network.
            List<IPAddress> defaultGatewayList = SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => !proc.DHCPEnabled).Select(proc => proc.DefaultGateway).ToList();
            if (defaultGatewayList.Count > 0)
            {
                if (defaultGatewayList.Distinct().Count() == 1)
                {
                    defaultGateway = defaultGatewayList[0];
                }
            }
            return defaultGateway;
        }

        /// <summary>
        /// Gets the processor subnet mask.
        /// </summary>
        /// <returns></returns>
        private IPAddress GetAllProcessorSubnetMask()
        {
            IPAddress subnetMask = null;
            // Same rule as the gateway: masks from static-IP processors only, and a value only
            // when they all agree.
            List<IPAddress> subnetMaskList = SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => !proc.DHCPEnabled).Select(proc => proc.SubnetMask).ToList();
            if (subnetMaskList.Count > 0)
            {
                if (subnetMaskList.Distinct().Count() == 1)
                {
                    subnetMask = subnetMaskList[0];
                }
            }
            return subnetMask;
        }

        /// <summary>
        /// Updates the processor system default gateway depends on the ProcessorCollection DefaultGateway values.
        /// </summary>
        private void UpdateProcessorSystemGateway()
        {
            IPAddress defaultGateway = GetAllProcessorDefaultGateway();
            // The system gateway is written only when the processors agree on a gateway and it
            // differs from the system's current one, so a null result never clears the system
            // value.
            if (defaultGateway != null && SelectedProcessorSystem != null && !SelectedProcessorSystem.DefaultGateway.Equals(defaultGateway))
            {
                // Auto-update Primary DNS if Gateway IP changed
                IPAddress oldPrimaryDnsAddress = this.PreferredDnsAddress;
                // Setting the system gateway may also change the preferred DNS. The old DNS was
                // captured just above so that any resulting change can be recorded as a pending
                // edit.
                SelectedProcessorSystem.DefaultGateway = defaultGateway;
                if (this.PreferredDnsAddress != oldPrimaryDnsAddress)
                    this.AddUpdatedPreferredDNSToEditedProcessorData(oldPrimaryDnsAddress, this.PreferredDnsAddress);
            }
        }

        /// <summary>
        /// Updates the processor system subnet mask depends on the ProcessorCollection Subnet mark values.
        /// </summary>
        private void UpdateProcessorSystemSubnetMask()
        {
            IPAddress subnetMask = GetAllProcessorSubnetMask();

            // The system mask is changed only when the static processors share one mask that
            // differs from the current system mask.
            if (subnetMask != null && SelectedProcessorSystem != null && !SelectedProcessorSystem.SubnetMask.Equals(subnetMask))
            {
                SelectedProcessorSystem.SubnetMask = subnetMask;
            }
        }

        /// <summary>
        /// Updates the processor grid and notify if any device ip address is mismatched to the processor.
        /// </summary>
        private void UpdateProcessorGrid()
        {
            // The collection and the selection are re-raised so the grid rebinds even when the
            // underlying objects are the same.
            RaisePropertyChangedEvent("ProcessorModelViewCollection");
            RaisePropertyChangedEvent("SelectedProcessor");
            // Device-IP refresh and the mismatch message run only after initialization and when
            // not in offline mode, because they rely on live discovery data.
            if (base.Initialized && IsCommunicationModeOffline == false)
            {
                RefreshAllProcessorsWithNotifyOnIPAddressChanged();
            }
        }

        /// <summary>
        /// get/sets the selected processor systrem and data refersh logic for the processor grid.
        /// </summary>
        protected override void SetSelectedProcessorSystem(ProcessorSystemModelView value)
        {
            // Starts as Yes so that a switch with no pending edits, or with no current system,
            // goes ahead without a prompt.
            CustomDialogResults result = CustomDialogResults.Yes;
            if (selectedProcessorSystem != null)
            {
                if (EditedProcessorData.Keys.Contains(selectedProcessorSystem.Id))
                {
                    // The prompt appears only when at least one processor entry under the current
                    // system actually holds an edit; a system key with only empty entries switches
                    // silently.
                    if (editedProcessorData[selectedProcessorSystem.Id].Values.Any(processor => processor.Any()))
                    {
                        // Choosing Yes discards the pending edits for the current system and lets
                        // the switch continue; choosing No leaves both the edits and the current
                        // selection in place.
                        result = ServiceLocator.Instance.GetMessageDialogService().ShowYesNo(VisualIdManager.GetManager().GetString(I18NStringKey.DiscardProcessorConfigurationChanges), CustomDialogIcons.Question, VisualIdManager.GetManager().GetString(I18NStringKey.NoUnsavedProcessorConfigurationChanges), true);

                        if (result == CustomDialogResults.Yes)
                        {
                            DiscardConfiguration(selectedProcessorSystem.Id);
                        }
                    }
                }
            }

            // Subscribers to the before-change event can veto the switch through Cancel even after
            // the discard prompt was accepted.
            if (selectedProcessorSystem == null || result == CustomDialogResults.Yes)
            {
                UICommunicationEventArgs args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.BeforeProcessorSystemChange, value);
                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(args);
                if (args.Cancel)
                {
                    // On a veto the field keeps the old system, and the notification is raised
                    // asynchronously so the bound selector snaps back to it.
                    RunOnUIThreadAsync(() => this.OnPropertyChanged("SelectedProcessorSystem"));
                }
                else
                {
                    //Remove the Property Change Listener for the old selected processor
                    if (SelectedProcessorSystem != null)
                    {
                        //Publish an event that the selected processor System is going to de-select.
                        UIEventArgs eventArgs = new UIEventArgs(UIContext.Activate, SelectedProcessorSystem);
                        // The deselect event is published and the old system's listeners are
                        // removed before the field is reassigned, because SelectedProcessorSystem
                        // still returns the old system at this point.
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(eventArgs);
                        this.RemoveListenersForSystem(selectedProcessorSystem);
                        this.RemovePropertyChangeListener(SelectedProcessorSystem, SelectedProcessorSystem_PropertyChanged);
                    }

                    // From here on SelectedProcessorSystem returns the new value; if the new value
                    // is null, none of the setup below runs.
                    selectedProcessorSystem = value;
                    RaisePropertyChangedEvent("SelectedProcessorSystem");

                    if (SelectedProcessorSystem != null)
                    {
                        // These fields keep the new system's TCP address and port as they were at
                        // selection time; a null address is stored as an empty string.
                        this.previousTcpAddress = SelectedProcessorSystem.TcpAddress ?? string.Empty;
                        this.previousPort = SelectedProcessorSystem.TcpPort;

                        // Listeners are attached before the grid refresh and the TCP update, so
                        // processor events raised during setup are handled.
                        AddListenersForSystem(selectedProcessorSystem);

                        //Refresh the complete Processor grid
                        UpdateProcessorGrid();
                        SetNetworkSettingVisible();
                        this.UpdateSubsystemExtractionRelatedProperties();

                        //Publish an event that the selected processor System is going to selected.
                        UIEventArgs eventArgs = new UIEventArgs(UIContext.Activate, value);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(eventArgs);

                        AddPropertyChangeListener(SelectedProcessorSystem, SelectedProcessorSystem_PropertyChanged);
                        SetDHCPEnabledAllValue();
                        RaisePropertyChangedForRefreshUI();
                        // Null is passed because no particular processor started this update, so
                        // the processor-IP fallback in UpdateTCPSettings is skipped.
                        UpdateTCPSettings(null);
                        UpdateProcessorsStatus();
                    }
                }
            }

            // Raised at Render priority on every path, including a declined prompt or a veto, so
            // the selector always shows the field's actual value.
            RaisePropertyChangedEventAsync("SelectedProcessorSystem", DispatcherPriority.Render);
            this.OnPropertyChanged("IsAnyChildProcessorActivated");
        }

        /// <summary>
        /// Update all the data which rely on a processor in the processor system having a valid IP address.
        /// </summary>
        /// <param name="processor">The processor whose property changes which trigger this update method. (could be null)</param>
        private void UpdateTCPSettings(ProcessorModelView processor)
        {
            // This local is separate from the previousTcpAddress field. It stays null unless the
            // current address should be kept, and that choice decides the selection branch below.
            string previousTcpAddress = null;
            // When no processor has a usable TCP address, the system's TCP address is cleared
            // before the address list is rebuilt.
            if (this.SelectedProcessorSystem.ProcessorModelViewCollection.Any(proc => proc.IsIPAddressValidForTCPCommunication) == false)
            {
                // ensure that no processors share the same IP address as the TCP Address
                this.UpdateProcessorSystemTCPAddress(string.Empty);
            }
            else if (this.SelectedProcessorSystem.TcpPrivateIPOnly && this.SelectedProcessorSystem.UseTcpConnection)
            {
                // Previous TCP address needs to be maintained to keep old selected address if available.
                previousTcpAddress = this.SelectedProcessorSystem.TcpAddress;
            }
            // The candidate address list is rebuilt before either branch reads
            // CommunicationAddresses.
            this.UpdateCommunicationAddresses(processor);

            if (previousTcpAddress != null)
            {
                // Preference order: the previously selected address, then the triggering
                // processor's own IP, then the first candidate. If the list is empty, the
                // selection becomes null.
                CommunicationAddress sameValueAddress =
                    this.CommunicationAddresses.FirstOrDefault(commAddress => commAddress.Address.Equals(previousTcpAddress));

                if (sameValueAddress == null && processor != null)
                {
                    sameValueAddress =
                        this.CommunicationAddresses.FirstOrDefault(commAddress => commAddress.Address.Equals(
                            processor.IPAddress.ToString()));
                }

                if (sameValueAddress == null)
                {
                    this.SelectedAddress = this.CommunicationAddresses.FirstOrDefault();
                }
                else
                {
                    this.SelectedAddress = sameValueAddress;
                }
            }
            else
            {
                // An empty system address falls back to the first candidate, which may be null.
                // Otherwise an address is built from the stored value even if it is not in the
                // candidate list.
                CommunicationAddress address =
                    string.IsNullOrEmpty(this.SelectedProcessorSystem.TcpAddress) ? this.CommunicationAddresses.FirstOrDefault() :
                    CommunicationAddress.Create(this.SelectedProcessorSystem.TcpAddress);

                if (address != null)
                {
                    // The address type is validated only when an address exists; a null selection
                    // skips it.
                    address.ValidateAddressType();
                }

                this.SelectedAddress = address;
            }

            // Raised on every path, because the port shown depends on the address just selected.
            this.OnPropertyChanged("RemoteAccessPort");
        }

        /// <summary>
        /// Raise Processor system and Network setting properties to triger UI refresh.
        /// </summary>
        private void RaisePropertyChangedForRefreshUI()
        {
            // The network panel reads these values from the selected system, so all of them are
            // re-raised together after a system change or a DHCP toggle.
            this.RaisePropertyChangedEvent(DefaultGatewayColumnIdentifier);
            this.RaisePropertyChangedEvent(SubnetMaskColumnIdentifier);
            this.RaisePropertyChangedEvent("IsProcessorInUpdateState");
            this.RaisePropertyChangedEvent("AddressOfSystemInDomainOneBased");
            this.RaisePropertyChangedEvent("MulticastAddress");
            this.RaisePropertyChangedEvent("PreferredDnsAddress");
            this.RaisePropertyChangedEvent("AlternateDnsAddress");
        }

        /// <summary>
        /// Handles Project closed events.
        /// </summary>
        /// <param name="args">event args.</param>
        private void OnProjectClosed(UICommunicationEventArgs args)
        {
            // Connection use is turned off before any running processor update is cancelled.
            DeviceIPModelView.Instance.UpdateConnectionToUse(false);
            CancelProcessorUpdate();
        }

        /// <summary>
        /// Discard configuration for all processor system
        /// </summary>
        private void DiscardAllConfiguration()
        {
            // Discards pending edits system by system, using each system's Id, for every processor
            // system in the domain.
            foreach (ProcessorSystemModelView processorSystem in new ReadOnlyCollection<ProcessorSystemModelView>(ActivateProcessorsBaseViewModel.DomainModelView.AllProcessorSystemModelViewCollection))
            {
                this.DiscardConfiguration(processorSystem.Id);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the SelectedProcessorSystem control.
        /// </summary>
        /// <param name="e">The property change event details.</param>
        private void SelectedProcessorSystem_PropertyChanged(PropertyChangeEventArgs e)
        {
            switch (e.Value.PropertyName)
            {
                // A change in subsystem activation re-evaluates the extraction-related flags, and
                // with them the DHCP-all value and the network settings' visibility.
                case "SubsystemActivationStatus":
                    UpdateSubsystemExtractionRelatedProperties();
                    break;
                case "PreferredDnsAddress":
                    // PreferredDnsAddress can be changed by the user and also be updated if Gateway IP is changed.
                    this.OnPropertyChanged(e.Value.PropertyName);
                    break;
            }
        }

        /// <summary>
        /// Event to notify when processor system is added/deleted
        /// </summary>
        /// <param name="eventArgs">collecion change event details.</param>
        private void NumberOfProcessorSystem_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Refreshes only when exactly one processor system remains. For example, going from 1
            // to 2 systems does nothing, while deleting back down to 1 triggers the refresh.
            if (ActivateProcessorsBaseViewModel.DomainModelView.AllProcessorSystemModelViewCollection.Count == 1)
            {
                this.UpdateSubsystemExtractionRelatedProperties();
            }
        }

        /// <summary>
        /// Fires the change events for all subsystem extraction related fields
        /// </summary>
        private void UpdateSubsystemExtractionRelatedProperties()
        {
            this.OnPropertyChanged("SubsystemActivationMessage");
            this.OnPropertyChanged("IsProcessorSystemExtractionModeDisable");
            this.OnPropertyChanged("IsProcessorSystemExtractionModeDisableNotValue");
            // The DHCP-all value is reapplied only while extraction mode is disabled; visibility
            // is recomputed in both cases.
            if (this.IsProcessorSystemExtractionModeDisable)
            {
                SetDHCPEnabledAllValue();
            }
            SetNetworkSettingVisible();
        }

        private UICommunicationEventArgs PublishSaveProjectEvent(VersionOperationTypes versionOperationType = VersionOperationTypes.Save)
        {
            // Publishes the save request and returns the same args object, so anything subscribers
            // set on it during publishing is visible to the caller.
            var projectCloseArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject, versionOperationType);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(projectCloseArgs);
            return projectCloseArgs;
        }

        private async void ApplySecuritySettingsAsync()
        {
            // Being async void, this returns to the caller at the first await and cannot be
            // awaited. The shared CancellationTokenSource is passed so a cancel on that source can
            // stop the apply.
            await UtilityFunctions.RunAsync(ApplySecuritySettings(this.CancellationTokenSource));
        }
        #endregion
    }
    #endregion
}
