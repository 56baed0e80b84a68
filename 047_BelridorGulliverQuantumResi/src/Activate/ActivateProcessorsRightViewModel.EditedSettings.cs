/*
 * Gates processor activation, records per-processor edits to network settings, and pushes those
 * edits to the device for the selected processor system. Edits come from grid cell changes and
 * from system-wide subnet and DNS changes, and all pass through AddToEditedProcessorData into
 * editedProcessorData. That store is keyed by processor system id, then processor id, and holds at
 * most one ProcessorPropertyData per property name; changes to it are made under
 * editedProcessorDataLockObject. UpdateProcessorNetworkSettings reads the entries under
 * selectedProcessorSystem's id to build the IPv4, proxy and IPL payloads. It sends them, then
 * sends the NTP settings if the status allows, and finally either clears the entries or marks them
 * UpdationFailed. Activation state changes are announced to other views through the event
 * messenger.
 */
using Autofac;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.PCDesigner.OnPremSupport;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.Enums;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        /// <summary>
        /// Publishes an ActivationEvents UI communication carrying
        /// ProcessorActivationStateChanging, scoped to this view's UIContext, so listeners learn
        /// that an activation state change is starting.
        /// </summary>
        private void RaiseEventForProcessorActivationStateChanging()
        {
            UICommunicationEventArgs uICommunicationEventArgs = new(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents,
                ActivationState.ProcessorActivationStateChanging);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uICommunicationEventArgs);
        }

        /// <summary>
        /// Same ActivationEvents channel and UIContext as the Changing event above, but carries
        /// ProcessorActivationStateChanged to close the pair.
        /// </summary>
        private void RaiseEventForProcessorActivationStateChanged()
        {
            UICommunicationEventArgs uICommunicationEventArgs = new(this.UIContext, (UICommunicationType)QuantumResiUICommunicationType.ActivationEvents,
                ActivationState.ProcessorActivationStateChanged);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uICommunicationEventArgs);
        }

        /// <summary>
        /// Runs the checks in order and applies only the first one that matches: a static processor
        /// without an IP address, then a device class that differs from the discovered processor,
        /// then the mounting guide for processors where IsJanusProcessor holds. Returns true when
        /// no check blocks activation; each blocking case shows its own error or dialog.
        /// </summary>
        internal bool CanProceedToActivate(ProcessorModelView processorModelView)
        {
            bool proceed = true;
            // With DHCP disabled the processor has no other source of an address, so a null
            // IPAddress stops activation.
            if (!processorModelView.DHCPEnabled && processorModelView.IPAddress == null)
            {
                proceed = false;
                MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.InvalidIPAddressMessage));
            }
            else if (DiscoveredProcessor.DeviceClassType != processorModelView.DeviceClassType)
            {
                proceed = false;
                var deviceTypeInApp = Belridor.Gulliver.Infrastructure.I18N.BelridorEnum.GetValueString(processorModelView.DeviceClassType, null);
                // The message shows the localized device type name and both device class values in
                // hexadecimal, so a class value of 255 appears as FF.
                var message = VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorDeviceTypesDoesntMatch, deviceTypeInApp, processorModelView.DeviceClassType.ToString("X"), discoveredProcessor.DeviceClassType.ToString("X"));
                MessageDialogService.ShowError(message);
            }
            else if (!ProcessorMountingGuideViewModel.ShowWarning && processorModelView.DeviceClassType.IsJanusProcessor())
            {
                // This branch runs only while ShowWarning is false; proceed then takes
                // CanActivateProcessor as left by the modal mounting guide dialog.
                var handle = PrepareDialog("ProcessorMountingGuideDialog");
                ShowViewAsModalDialog(handle, languageManager.GetString(QuantumResiIDs.Label_ProcessorMountingGuide), true);
                proceed = ProcessorMountingGuideViewModel.CanActivateProcessor;
            }
            Log.LogInformation("CanProceed = {CanProceed}", proceed);
            return proceed;
        }

        /// <summary>
        /// Returns Removed without touching the device for removed processors. Otherwise it sends
        /// the IPv4, proxy and IPL edits, then the NTP settings if that succeeded. It then clears
        /// the applied entries or flags them as failed, logs the outcome with its elapsed time, and
        /// returns the final status.
        /// </summary>
        private async Task<ProcessorStatus> UpdateProcessorNetworkSettings(ProcessorModelView processorModelView)
        {
            if (processorModelView.Status != ProcessorStatus.Removed)
            {
                Stopwatch timer = eventLogger.StartTimer();
                // The device is still reachable only at its current address, so an edited IP
                // address is reached through the entry's OldValue rather than the new address held
                // by the model.
                IPAddress ipAddress = processorModelView.IPAddress;
                if (editedProcessorData.ContainsKey(selectedProcessorSystem.Id) && editedProcessorData[selectedProcessorSystem.Id].ContainsKey(processorModelView.Id))
                {
                    if (editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id].Any(processorProperty => processorProperty.PropertyName == ActivateProcessorsRightViewModel.IP_ADDRESS_KEY))
                    {
                        ipAddress = IPAddress.Parse(editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id].First(processorProperty => processorProperty.PropertyName == ActivateProcessorsRightViewModel.IP_ADDRESS_KEY).OldValue.ToString());
                    }
                }
                Belridor.Gulliver.ModelViews.NetworkInterfaceSettings networkInterfaceSettings = new()
                {
                    Ipv4Properties = GetEditedIpv4Properties(processorModelView)
                };
                NetworkProxySettings networkProxySettings = GetEditedProxyProperties(processorModelView);
                IplProperties editedIplProperties = GetEditedIplProperties(processorModelView);
                ProcessorStatus processorStatus;
                // The proxy settings object is never null, so its two inner properties are checked
                // instead. When nothing was edited, the status is Good without contacting the
                // device.
                if (networkInterfaceSettings.Ipv4Properties != null || networkProxySettings.Socks5ProxyProperties != null || networkProxySettings.HTTPSProxyProperties != null || editedIplProperties != null)
                {
                    processorStatus = await processorModelView.UpdateNetworkSettings(ipAddress, editedIplProperties, networkInterfaceSettings, networkProxySettings, CancellationTokenSource);
                }
                else
                {
                    processorStatus = ProcessorStatus.Good;
                }
                // CanRemoveEditedProcessorData doubles as the success test here, so NTP settings
                // are sent only after the network update reached an applied status and only when
                // an NTP configuration edit is pending.
                if (CanRemoveEditedProcessorData(processorStatus))
                {
                    if (editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id].Any(p => p.PropertyName == NTP_SERVER_CONFIGURATION_TYPE_KEY))
                    {
                        processorStatus = await UpdateNTPServerSettingsAsync(processorModelView, processorStatus);
                    }
                }
                // Checked again because the NTP step may have replaced the status.
                if (CanRemoveEditedProcessorData(processorStatus))
                {
                    RemoveEditedProcessorData(processorModelView);
                }
                else if (processorStatus is ProcessorStatus.Timeout or ProcessorStatus.IncompatibleFirmwareVersion or ProcessorStatus.InvalidResponse or ProcessorStatus.DhcpOrStaticMustBeReenabled)
                {
                    SetProcessorUpdationStatus(processorModelView, ProcessorPropertyStatus.UpdationFailed);
                }
                // An empty list after removal means every edit was applied. failedProcSettings is
                // a deferred query over the same list, passed with the status to the
                // apply-settings event log.
                bool isAppliedUpdatedSettings = !editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id].Any();
                var failedProcSettings = editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id]
                    .Where(p => p.ProcessorPropertyStatus == ProcessorPropertyStatus.UpdationFailed).Select(p => p.PropertyName);
                eventLogger.LogApplyProcSettingsEvent(processorModelView, timer, isAppliedUpdatedSettings, failedProcSettings, processorStatus);
                return processorStatus;
            }
            return ProcessorStatus.Removed;
        }

        /// <summary>
        /// Runs the NTP step from ActivationStepContainer only when its CanExecute accepts the
        /// processor; otherwise the incoming status is returned unchanged.
        /// </summary>
        private async Task<ProcessorStatus> UpdateNTPServerSettingsAsync(ProcessorModelView processorModelView, ProcessorStatus procStatus)
        {
            IUpdateNtpServerSettingsStep step = ActivationStepContainer.GetProcessorNtpServerSettingsStep();
            if (step.CanExecute(processorModelView))
            {
                procStatus = await step.Execute(processorModelView, CancellationTokenSource);
            }
            return procStatus;
        }

        /// <summary>
        /// These three statuses count as applied, which lets the edit entries be removed; every
        /// other status keeps them.
        /// </summary>
        private bool CanRemoveEditedProcessorData(ProcessorStatus status)
        {
            return status switch
            {
                ProcessorStatus.Good or ProcessorStatus.ConfigurationNotOverriden or ProcessorStatus.NTPServerAddressNotSet => true,
                _ => false,
            };
        }

        /// <summary>
        /// Builds an IPL payload when any system-level property or the processor number was edited,
        /// and returns null otherwise. Values are read from the current system and processor models
        /// as zero-based addresses, not from the stored NewValue strings.
        /// </summary>
        private IplProperties GetEditedIplProperties(ProcessorModelView processorModelView)
        {
            IplProperties iplProperties = null;
            if (editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id].Any(propertyData => SystemProperties.Contains(propertyData.PropertyName) || propertyData.PropertyName.Equals(ActivateProcessorsRightViewModel.PROCESSOR_NUMBER_KEY)))
            {
                iplProperties = new IplProperties()
                {
                    SystemNumber = selectedProcessorSystem.AddressOfSystemInDomainZeroBased,
                    SystemAddress = selectedProcessorSystem.MulticastAddress.ToString(),
                    ProcessorID = processorModelView.Processor.AddressOfProcessorInSystemZeroBased
                };
            }
            return iplProperties;
        }

        /// <summary>
        /// Fills only the fields whose key has a pending edit, taking each value from the live
        /// model rather than from the stored strings. Returns null when IsAnyPropertyUpdated is
        /// false, which the caller treats as no IPv4 change.
        /// </summary>
        private Ipv4Properties GetEditedIpv4Properties(ProcessorModelView processorModelView)
        {
            Ipv4Properties iplProperties = new Ipv4Properties { };
            foreach (ProcessorPropertyData data in editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id])
            {
                switch (data.PropertyName)
                {
                    case ActivateProcessorsRightViewModel.DHCP_KEY:
                        // The type follows the model's current DHCPEnabled flag: false gives
                        // Static and true gives Dhcp.
                        iplProperties.Type = !processorModelView.DHCPEnabled ? (NetworkInterfaceTypes.Static).ToString() : (NetworkInterfaceTypes.DHCP).ToString();
                        break;
                    case ActivateProcessorsRightViewModel.IP_ADDRESS_KEY:
                        iplProperties.IP = processorModelView.IPAddress.ToString();
                        break;
                    case ActivateProcessorsRightViewModel.SUBNET_ADDRESS_KEY:
                        iplProperties.SubnetMask = processorModelView.SubnetMask.ToString();
                        break;
                    case ActivateProcessorsRightViewModel.GATEWAY_ADDRESS_KEY:
                        iplProperties.Gateway = processorModelView.DefaultGateway.ToString();
                        break;
                    case ActivateProcessorsRightViewModel.DNS_ADDRESS_KEY:
                        // Both DNS addresses come from the assigned processor system model view,
                        // so they are the same for every processor in that system.
                        iplProperties.DNS1 = processorModelView.AssignedProcessorSystemModelView.PreferredDnsAddress.ToString();
                        break;
                    case ActivateProcessorsRightViewModel.ALTERNATE_DNS_ADDRESS_KEY:
                        iplProperties.DNS2 = processorModelView.AssignedProcessorSystemModelView.AlternateDnsAddress.ToString();
                        break;
                    default:
                        break;
                }
            }
            if (!iplProperties.IsAnyPropertyUpdated())
            {
                return null;
            }
            return iplProperties;
        }

        /// <summary>
        /// Always returns an object. Socks5ProxyProperties and HTTPSProxyProperties are each set
        /// only when an edited property name falls in their own key set, so a null sub-property
        /// means that proxy was not edited.
        /// </summary>
        private NetworkProxySettings GetEditedProxyProperties(ProcessorModelView processorModelView)
        {
            NetworkProxySettings networkProxySettings = new NetworkProxySettings();
            if (editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id].Exists((ProcessorPropertyData prop) => ProxyProperties.Contains(prop.PropertyName)))
            {
                networkProxySettings.Socks5ProxyProperties = processorModelView.GetSocks5ProxyProperties();
            }
            if (editedProcessorData[selectedProcessorSystem.Id][processorModelView.Id].Exists((ProcessorPropertyData prop) => HttpsProxyProperties.Contains(prop.PropertyName)))
            {
                networkProxySettings.HTTPSProxyProperties = processorModelView.GetHttpsProxyProperties();
            }
            return networkProxySettings;
        }

        /// <summary>
        /// Returns the first processor in the selected system that is not activated. If all are
        /// activated it falls back to the first processor, and it returns null only when the
        /// collection is empty.
        /// </summary>
        private ProcessorModelView GetFirstUnactivatedProcessor()
        {
            ProcessorModelView processorModelView = null;
            ProcessorModelViewCollection processorModelViews = this.SelectedProcessorSystem.ProcessorModelViewCollection;
            foreach (ProcessorModelView procModelView in processorModelViews)
            {
                if (!procModelView.IsActivated)
                {
                    processorModelView = procModelView;
                    break;
                }
            }
            // If all processors are activated, return the first processor in the list
            if (processorModelView == null && processorModelViews.Count > 0)
            {
                processorModelView = processorModelViews[0];
            }
            return processorModelView;
        }

        /// <summary>
        /// Returns the activated processor whose MAC address matches the discovered one, compared
        /// ignoring case. Otherwise it returns the first processor, or null when the system has no
        /// processors.
        /// </summary>
        private ProcessorModelView GetMatchingProcessor(DiscoveredProcessorModelView discoveredProcessor)
        {
            ProcessorModelView processorModelView = null;
            ProcessorModelViewCollection processorModelViews = this.SelectedProcessorSystem.ProcessorModelViewCollection;
            foreach (ProcessorModelView procModelView in processorModelViews)
            {
                // Return activated processor if mac addresses matches otherwise first processor in processor system
                if (procModelView.IsActivated && string.Compare(discoveredProcessor.MacAddress, procModelView.MacAddress, true) == 0)
                {
                    processorModelView = procModelView;
                    break;
                }
            }
            if (processorModelView == null && processorModelViews.Count > 0)
            {
                processorModelView = processorModelViews[0];
            }
            return processorModelView;
        }

        private void EscapeKeyPress(ProcessorModelView processorModelView)
        {
            // A null processor is ignored; otherwise the serial number handling runs again for the
            // row being escaped.
            if (processorModelView != null)
            {
                OnSerialNumberChanged(processorModelView);
            }
        }

        /// <summary>
        /// Dispatches a grid cell edit by its column identifier; an empty identifier or an unlisted
        /// column does nothing.
        /// </summary>
        private void ProcessorPropertyModified(DataGridCellArgs processorPropertyModifiedArgs)
        {
            ProcessorModelView processorModelView = processorPropertyModifiedArgs.DataContext as ProcessorModelView;
            if (!string.IsNullOrEmpty(processorPropertyModifiedArgs.ColumnIdentifier))
            {
                switch (processorPropertyModifiedArgs.ColumnIdentifier)
                {
                    case "Serial#":
                        {
                            // Serial number changes publish or deactivate immediately and record
                            // no edit entry.
                            OnSerialNumberChanged(processorModelView);
                            return;
                        }
                    case IPAddressColumnIdentifier:
                        // The IP edit is recorded only when UpdateIPAddressForSelectedProcessor
                        // accepts the change. The old value comes from the cell arguments and the
                        // new value from the model, and TCP settings are updated afterwards.
                        if (UpdateIPAddressForSelectedProcessor(processorPropertyModifiedArgs.OldValue, processorModelView.IPAddress.ToString(), processorModelView))
                        {
                            AddToEditedProcessorData(processorModelView.AssignedProcessorSystemModelView.Id, processorModelView.Id, ActivateProcessorsRightViewModel.IP_ADDRESS_KEY, processorPropertyModifiedArgs.OldValue, processorModelView.IPAddress.ToString(), ProcessorPropertyStatus.NeedUpdation);
                            UpdateTCPSettings(processorModelView);
                        }
                        return;
                    case DefaultGatewayColumnIdentifier:
                        // The gateway edit is recorded from the cell's old and new values. If a
                        // subnet mask is set, the subnet entry's NewValue is then refreshed to the
                        // model's current mask through UpdatePrcessorPropertyNewValue.
                        AddToEditedProcessorData(processorModelView.AssignedProcessorSystemModelView.Id, processorModelView.Id, ActivateProcessorsRightViewModel.GATEWAY_ADDRESS_KEY, processorPropertyModifiedArgs.OldValue, processorPropertyModifiedArgs.NewValue, ProcessorPropertyStatus.NeedUpdation);
                        if (processorModelView.SubnetMask != null)
                        {
                            UpdatePrcessorPropertyNewValue(processorModelView.AssignedProcessorSystemModelView.Id, processorModelView.Id, ActivateProcessorsRightViewModel.SUBNET_ADDRESS_KEY, processorModelView.SubnetMask);
                        }
                        return;
                    case SubnetMaskColumnIdentifier:
                        // Grid subnet changes record nothing here; subnet edits are recorded for
                        // all static processors by AddUpdatedSubnetMaskToEditedProcessorData.
                        return;
                    case AddressOfProcessorInSystemOneBasedColumnIdentifier:
                        ProcessorModelView procModelView = processorPropertyModifiedArgs.DataContext as ProcessorModelView;
                        if (procModelView != null)
                        {
                            try
                            {
                                // The setter can throw PreValidationException, and the processor
                                // number edit is recorded only when both the conversion and the
                                // setter succeed. Convert.ToUInt32 raises FormatException for
                                // non-numeric text, OverflowException for values such as "-1", and
                                // InvalidCastException for non-convertible objects; all three show
                                // the same error.
                                procModelView.AddressOfProcessorInSystemOneBased = Convert.ToUInt32(processorPropertyModifiedArgs.NewValue);
                                AddToEditedProcessorData(procModelView.AssignedProcessorSystemModelView.Id, procModelView.Id, ActivateProcessorsRightViewModel.PROCESSOR_NUMBER_KEY, processorPropertyModifiedArgs.OldValue, processorPropertyModifiedArgs.NewValue, ProcessorPropertyStatus.NeedUpdation);
                            }
                            catch (FormatException)
                            {
                                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ValidAlphaNumeric));
                            }
                            catch (InvalidCastException)
                            {
                                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ValidAlphaNumeric));
                            }
                            catch (OverflowException)
                            {
                                this.MessageDialogService.ShowError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ValidAlphaNumeric));
                            }
                            catch (PreValidationException ex)
                            {
                                // When the number is already assigned, the user may confirm the
                                // change. On Yes, jProc (the adjacent processor when this one is
                                // the first processor) runs UnassignExtraEthernetDevices, and the
                                // number is assigned again. Any other rule error shows the
                                // exception message.
                                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.ProcNumAlreadyAssigned)
                                {
                                    CustomDialogResults result = this.MessageDialogService.ShowYesNo(ex.Message, CustomDialogIcons.Warning, null);
                                    if (result == CustomDialogResults.Yes)
                                    {
                                        ProcessorModelView jProc = procModelView;
                                        if (procModelView.IsFirstProcessor)
                                        {
                                            jProc = procModelView.AdjacentProcessor;
                                        }
                                        jProc?.UnassignExtraEthernetDevices(5);
                                        procModelView.AddressOfProcessorInSystemOneBased = Convert.ToUInt32(processorPropertyModifiedArgs.NewValue);
                                    }
                                }
                                else
                                {
                                    this.MessageDialogService.ShowError(ex.Message);
                                }
                            }
                            // Raised whatever the outcome, so the cell re-reads the processor
                            // number from the model.
                            procModelView.OnPropertyChanged(ActivateProcessorsRightViewModel.AddressOfProcessorInSystemOneBasedColumnIdentifier);
                        }
                        return;
                }
            }
        }

        /// <summary>
        /// Records the system-wide subnet change for every processor in
        /// ProcessorModelViewCollection with DHCP disabled; processors on DHCP get no entry.
        /// </summary>
        private void AddUpdatedSubnetMaskToEditedProcessorData(string oldValue, string newValue)
        {
            foreach (ProcessorModelView processorModelView in ProcessorModelViewCollection)
            {
                if (!processorModelView.DHCPEnabled)
                {
                    AddToEditedProcessorData(selectedProcessorSystem.Id, processorModelView.Id, ActivateProcessorsRightViewModel.SUBNET_ADDRESS_KEY, oldValue, newValue, ProcessorPropertyStatus.NeedUpdation);
                }
            }
        }

        /// <summary>
        /// Records the preferred DNS change only for processors in the selected system with DHCP
        /// disabled.
        /// </summary>
        private void AddUpdatedPreferredDNSToEditedProcessorData(IPAddress oldValue, IPAddress newValue)
        {
            foreach (var processorModelView in SelectedProcessorSystem.ProcessorModelViewCollection.Where(proc => proc.DHCPEnabled == false))
            {
                AddToEditedProcessorData(selectedProcessorSystem.Id, processorModelView.Id, ActivateProcessorsRightViewModel.DNS_ADDRESS_KEY, oldValue, newValue, ProcessorPropertyStatus.NeedUpdation);
            }
        }

        /// <summary>
        /// Both values are compared as strings, so an edit from "3" to "3" records nothing. A real
        /// change is merged into the store by a predicate that also compares as strings.
        /// </summary>
        public override void AddToEditedProcessorData(uint processorSystemId, uint processorId, string propertyName, object oldValue, object newValue, ProcessorPropertyStatus processorPropertyStatus)
        {
            string oldVal = oldValue.ToString();
            string newVal = newValue.ToString();
            if (string.Compare(oldVal, newVal) != 0)
            {
                UpdateEditedProcessorData(processorSystemId, processorId, propertyName, oldVal, newVal, processorPropertyStatus, (object c, object d) => string.Compare(c.ToString(), d.ToString()) == 0);
            }
        }

        /// <summary>
        /// Creates the nested containers on demand and keeps one entry per property name, whose
        /// OldValue stays the value from before the first edit. Example: processor number 3 to 4
        /// adds an entry with old 3. A later change to 5 updates NewValue and keeps old 3, and a
        /// change back to 3 removes the entry.
        /// </summary>
        private void UpdateEditedProcessorData(uint processorSystemId, uint processorId, string propertyName, object oldValue, object newValue, ProcessorPropertyStatus processorPropertyStatus, Func<object, object, bool> equalityPredicate)
        {
            lock (editedProcessorDataLockObject)
            {
                if (!editedProcessorData.Keys.Contains(processorSystemId))
                {
                    editedProcessorData.Add(processorSystemId, new Dictionary<uint, List<ProcessorPropertyData>>());
                }
                if (!editedProcessorData[processorSystemId].Keys.Contains(processorId))
                {
                    editedProcessorData[processorSystemId].Add(processorId, new List<ProcessorPropertyData>());
                }
                if (!editedProcessorData[processorSystemId][processorId].Exists((ProcessorPropertyData propertyData) => string.Compare(propertyData.PropertyName, propertyName) == 0))
                {
                    editedProcessorData[processorSystemId][processorId].Add(new ProcessorPropertyData
                    {
                        PropertyName = propertyName,
                        ProcessorPropertyStatus = processorPropertyStatus,
                        OldValue = oldValue,
                        NewValue = newValue
                    }
                    );
                    if (string.Compare(propertyName, ActivateProcessorsRightViewModel.IP_ADDRESS_KEY) == 0)
                    {
                        // Marks the processor, found by id in ProcessorModelViewCollection, as
                        // having an edited IP address when the IP entry is first added.
                        ProcessorModelViewCollection.First(proc => proc.Id == processorId).IsIpAddressEdited = true;
                    }
                    OnPropertyChanged("EditedProcessorData");
                    OnPropertyChanged("IsAnyProcessorUpdating");
                }
                else
                {
                    ProcessorPropertyData processorPropertyData = editedProcessorData[processorSystemId][processorId].First((ProcessorPropertyData propertyData) => string.Compare(propertyData.PropertyName, propertyName) == 0);
                    // The value has returned to its original, so the pending edit is dropped.
                    // Otherwise the new value replaces the old target and the entry is set back to
                    // NeedUpdation, even if it had been flagged as failed.
                    if (equalityPredicate(processorPropertyData.OldValue, newValue))
                    {
                        RemoveEditedProcessorData(processorSystemId, processorId, propertyName);
                    }
                    else
                    {
                        processorPropertyData.NewValue = newValue;
                        processorPropertyData.ProcessorPropertyStatus = ProcessorPropertyStatus.NeedUpdation;
                    }
                    OnPropertyChanged("EditedProcessorData");
                    OnPropertyChanged("IsAnyProcessorUpdating");
                }
                // Every change to the store can alter whether the refresh and deactivate commands
                // may run, so their CanExecute is re-evaluated.
                RaiseCanExecuteChanged(RefreshProcessorStatusCommand);
                RaiseCanExecuteChanged(DeactivateProcessorCommand);
            }
        }

        /// <summary>
        /// A non-zero serial is formatted as eight uppercase hex digits, so 255 becomes 000000FF,
        /// and is published as a manual entry. A zero serial deactivates the device instead.
        /// </summary>
        private void OnSerialNumberChanged(ProcessorModelView processorModelView)
        {
            if (processorModelView.SerialNumber != 0)
            {
                string serialNumber = processorModelView.SerialNumber.ToString("X8");

                PublishManualEntryDoneEvent(serialNumber);
            }
            else
            {
                processorModelView.DeactivateDevice();
            }
        }
    }
}
