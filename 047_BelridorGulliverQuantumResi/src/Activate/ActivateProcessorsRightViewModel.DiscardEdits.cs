/*
 * Tracks pending edits in editedProcessorData, a map from processor system id to processor id to a
 * list of ProcessorPropertyData entries that hold a property name, old and new values and an
 * update status. Discard paths parse each entry's OldValue back onto the processor or system model
 * view. They then drop the entry through the three-argument RemoveEditedProcessorData, the single
 * place that removes entries and raises change and CanExecute notifications. Applying validates
 * proxy and NTP settings, opens the progress dialog and drops proxy and NTP entries. Cancelling
 * sets a flag under a lock and prunes failed system and DNS entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.AppAutoUpdater;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Services.Core.LAPFramework.Enums;
using QuantumResi = Belridor.Gulliver.QuantumResi;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        #region Private Methods
        /// <summary>
        /// Drops system and DNS edits after a partially successful apply. A processor is picked
        /// when at least one of its system or DNS entries failed. Every system or DNS entry of that
        /// processor is then removed, whatever its own status, as long as the matching group status
        /// is PartialSuccessful. Old values are not restored here, so the model views keep the
        /// edited values.
        /// </summary>
        private void RemoveEditedSystemPropertyData()
        {
            // Keys of the returned pairs are processor ids; the system id always comes from
            // selectedProcessorSystem.
            List<KeyValuePair<uint, List<ProcessorPropertyData>>> failedChangedProperties = GetFailedEditedPropertyData(SystemProperties.Union(DNSProperties));
            foreach (KeyValuePair<uint, List<ProcessorPropertyData>> property in failedChangedProperties)
            {
                // ToList takes a snapshot because RemoveEditedProcessorData removes from this same
                // list, and enumerating the live list while it shrinks would throw.
                foreach (ProcessorPropertyData propertyData in property.Value.ToList())
                {
                    // Both status getters are called again for every entry; a system entry is kept
                    // when only the DNS group is partial, and the other way round.
                    if ((SystemProperties.Contains(propertyData.PropertyName) && GetEditedSystemPropertyUpdateStatus() == PropertyUpdateStatus.PartialSuccessful)
                            || (DNSProperties.Contains(propertyData.PropertyName) && GetEditedDnsPropertyUpdateStatus() == PropertyUpdateStatus.PartialSuccessful))
                    {
                        RemoveEditedProcessorData(selectedProcessorSystem.Id, property.Key, propertyData.PropertyName);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the processors of the selected system whose list has at least one UpdationFailed
        /// entry named in propertyList; null lists are skipped. Unlike the guarded helpers below,
        /// it indexes by the selected system id without checking the key first.
        /// </summary>
        private List<KeyValuePair<uint, List<ProcessorPropertyData>>> GetFailedEditedPropertyData(IEnumerable<string> propertyList)
        {
            return editedProcessorData[selectedProcessorSystem.Id].Where(proc => proc.Value != null && proc.Value.Any(prop => prop.ProcessorPropertyStatus == ProcessorPropertyStatus.UpdationFailed && propertyList.Contains(prop.PropertyName))).ToList();
        }

        /// <summary>
        /// Publishes the flag as a DeviceDataUpdating UI communication event before storing it in
        /// ProcessorUpdating, so listeners outside this view model get the same value.
        /// </summary>
        private void SetProcessorUpdating(bool value)
        {
            UICommunicationEventArgs e = new UICommunicationEventArgs(UIContext, (UICommunicationType)QuantumResiUICommunicationType.DeviceDataUpdating, value);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(e);
            ProcessorUpdating = value;
        }

        /// <summary>
        /// Empties the processor's list in place, so its key stays and later Keys.Contains checks
        /// still succeed. Unlike per-property removal it neither resets IsIpAddressEdited nor
        /// raises CanExecuteChanged, and it checks no keys first.
        /// </summary>
        private void ClearProcessorData(ProcessorModelView processorMV)
        {
            editedProcessorData[selectedProcessorSystem.Id][processorMV.Id].Clear();
            OnPropertyChanged(nameof(EditedProcessorData));
            OnPropertyChanged(nameof(IsAnyProcessorUpdating));
        }

        /// <summary>
        /// Sets every pending entry of the processor to the given status; does nothing when the
        /// selected system or the processor has no entry.
        /// </summary>
        private void SetProcessorUpdationStatus(ProcessorModelView processorMV, ProcessorPropertyStatus processorPropertyStatus)
        {
            if (editedProcessorData.Keys.Contains(selectedProcessorSystem.Id) && editedProcessorData[selectedProcessorSystem.Id].Keys.Contains(processorMV.Id))
            {
                foreach (ProcessorPropertyData processorProperty in editedProcessorData[selectedProcessorSystem.Id][processorMV.Id])
                {
                    UpdateProcessorPropertyStatus(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, processorProperty.PropertyName, processorPropertyStatus);
                }
            }
        }

        /// <summary>
        /// Removes every pending entry of the processor one at a time, so each removal resets the
        /// IP flag and raises notifications as usual; values are not rolled back.
        /// </summary>
        private void RemoveEditedProcessorData(ProcessorModelView processorMV)
        {
            if (editedProcessorData.Keys.Contains(selectedProcessorSystem.Id) && editedProcessorData[selectedProcessorSystem.Id].Keys.Contains(processorMV.Id))
            {
                // Snapshot, because each removal shrinks the list being walked.
                foreach (ProcessorPropertyData processorPropertyData in editedProcessorData[selectedProcessorSystem.Id][processorMV.Id].ToList())
                {
                    RemoveEditedProcessorData(selectedProcessorSystem.Id, processorMV.Id, processorPropertyData.PropertyName);
                }
            }
        }

        /// <summary>
        /// Removes the first entry named propertyName, matched with the culture-sensitive,
        /// case-sensitive string.Compare; a second entry with the same name would remain. A missing
        /// system, processor or entry makes this a silent no-op, so callers may pass keys that were
        /// never edited.
        /// </summary>
        private void RemoveEditedProcessorData(uint processorSystemId, uint processorId, string propertyName)
        {
            if (editedProcessorData.Keys.Contains(processorSystemId) && editedProcessorData[processorSystemId].Keys.Contains(processorId))
            {
                var processorPropertyData = editedProcessorData[processorSystemId][processorId].FirstOrDefault(propertyData => string.Compare(propertyData.PropertyName, propertyName) == 0);
                if (processorPropertyData != null)
                {
                    editedProcessorData[processorSystemId][processorId].Remove(processorPropertyData);
                    if (string.Compare(processorPropertyData.PropertyName, IP_ADDRESS_KEY) == 0)
                    {
                        // First throws when the processor id is not in
                        // ProcessorModelViewCollection.
                        ProcessorModelViewCollection.First(proc => proc.Id == processorId).IsIpAddressEdited = false;
                    }

                    // Raised only when an entry was actually removed, so the edited-data view, the
                    // updating flag and the refresh and deactivate commands re-evaluate.
                    OnPropertyChanged(nameof(EditedProcessorData));
                    OnPropertyChanged(nameof(IsAnyProcessorUpdating));
                    RaiseCanExecuteChanged<ProcessorModelView>(RefreshProcessorStatusCommand);
                    RaiseCanExecuteChanged<ProcessorModelView>(DeactivateProcessorCommand);
                }
            }
        }

        protected override void CancelApplyAllSettings(DomainObjectModelViewBase obj)
        {
            // Setting the flag and clearing the pushed device ids happen together under
            // cancellApplyAllSettingsLockObject, so other code holding that lock never sees one
            // change without the other.
            lock (cancellApplyAllSettingsLockObject)
            {
                cancellApplyAllSettings = true;
                ClearPushedDeviceIds();
            }

            // The dialog is closed outside the lock. Failed system and DNS edits are pruned only
            // once no processor is still updating and at least one of the two groups ended
            // PartialSuccessful.
            CloseDialog("ApplyChangesProgress");
            if (!IsAnyProcessorUpdating)
            {
                if (GetEditedSystemPropertyUpdateStatus() == PropertyUpdateStatus.PartialSuccessful || GetEditedDnsPropertyUpdateStatus() == PropertyUpdateStatus.PartialSuccessful)
                {
                    RemoveEditedSystemPropertyData();
                }
            }
        }

        /// <summary>
        /// Validates before anything is shown: proxy settings first, and only when they changed,
        /// then the NTP server. A failed check or a declined prompt returns early with all edits
        /// left pending.
        /// </summary>
        protected override void ApplyAllSettingsPopup(DomainObjectModelViewBase obj)
        {
            if (HasProxySettingsUpdated)
            {
                // Hostname and port must both be blank or both be set, because comparing the two
                // IsNullOrWhiteSpace results acts as an exclusive or. A hostname with a blank port
                // gives false != true and shows the HTTPS proxy error; both blank gives true !=
                // true and passes.
                if (string.IsNullOrWhiteSpace(selectedProcessorSystem.ProcessorSystem.HttpsProxyHostname) != string.IsNullOrWhiteSpace(selectedProcessorSystem.ProcessorSystem.HttpsProxyPort))
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.HTTPSProxyValidation), false);
                    return;
                }

                // Reached only when the HTTPS hostname and port agree, so the user is asked to
                // confirm only a consistent pair.
                if (!DoesUserConfirmToApplyProxySettings())
                {
                    return;
                }
            }

            // Blocks the apply when an NTP configuration edit is pending, the current type is
            // Static and the hostname is blank. The selected system's key is read here without a
            // check, so it must exist.
            if (editedProcessorData[selectedProcessorSystem.Id].SelectMany(p => p.Value).Any(proc => proc.PropertyName == NTP_SERVER_CONFIGURATION_TYPE_KEY && selectedProcessorSystem.ProcessorSystem.NtpServerProperties.ConfigurationType == NtpServerConfigurationType.Static && string.IsNullOrWhiteSpace(selectedProcessorSystem.ProcessorSystem.NtpServerProperties.Hostname)))
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.NtpServerHostNameMessage), false);
                return;
            }

            // This dialog name must match the one CancelApplyAllSettings closes.
            DialogHandle Dialog = PrepareDialog("ApplyChangesProgress");
            ShowViewAsModalDialog(Dialog, VisualIdManager.GetManager().GetString(I18NStringKey.CHANGES_CONFIRMATION), false);

            // After the dialog call returns, proxy and NTP entries are dropped for every processor
            // without restoring values, so they no longer count as pending edits.
            foreach (ProcessorModelView mv in ProcessorModelViewCollection)
            {
                RemoveEditedProxyPropertyData(mv);
                RemoveEditedNtpServerData(mv);
            }

            OnPropertyChanged(nameof(HasProxyUpdateFailed));
        }

        /// <summary>
        /// Rolls back one column of the selected processor. The stored OldValue is turned back into
        /// text, parsed into the property's type, and then that single entry is removed. An unknown
        /// column identifier changes nothing but still raises the two notifications.
        /// </summary>
        protected override void DiscardSingleProperty(string columnIdentifier)
        {
            if (selectedProcessor != null)
            {
                switch (columnIdentifier)
                {
                    case AddressOfProcessorInSystemOneBasedColumnIdentifier:
                        if (GetPropertyData(selectedProcessor, PROCESSOR_NUMBER_KEY) != null)
                        {
                            // The text of OldValue must parse as a uint, or uint.Parse throws
                            // before the entry is removed.
                            selectedProcessor.AddressOfProcessorInSystemOneBased = uint.Parse(GetPropertyData(selectedProcessor, PROCESSOR_NUMBER_KEY).OldValue.ToString());
                            RemoveEditedProcessorData(selectedProcessor.AssignedProcessorSystemModelView.Id, selectedProcessor.Id, PROCESSOR_NUMBER_KEY);
                        }
                        break;

                    case DHCPEnabledColumnIdentifier:
                        if (GetPropertyData(selectedProcessor, DHCP_KEY) != null)
                        {
                            // The DHCP flag is restored before SetDHCPEnabledAllValue runs, so
                            // that call sees the restored value.
                            selectedProcessor.DHCPEnabled = bool.Parse(GetPropertyData(selectedProcessor, DHCP_KEY).OldValue.ToString());
                            SetDHCPEnabledAllValue();
                            RemoveEditedProcessorData(selectedProcessor.AssignedProcessorSystemModelView.Id, selectedProcessor.Id, DHCP_KEY);
                        }
                        break;

                    case IPAddressColumnIdentifier:
                        // IP, subnet and gateway edits are rolled back only while DHCP is off;
                        // with DHCP on, the entry stays pending and untouched.
                        if (GetPropertyData(selectedProcessor, IP_ADDRESS_KEY) != null && !selectedProcessor.DHCPEnabled)
                        {
                            // IPAddress.Parse throws on text that is not a valid address, and the
                            // entry then stays pending.
                            selectedProcessor.IPAddress = IPAddress.Parse(GetPropertyData(selectedProcessor, IP_ADDRESS_KEY).OldValue.ToString());
                            RemoveEditedProcessorData(selectedProcessor.AssignedProcessorSystemModelView.Id, selectedProcessor.Id, IP_ADDRESS_KEY);
                        }
                        break;

                    case SubnetMaskColumnIdentifier:
                        if (GetPropertyData(selectedProcessor, SUBNET_ADDRESS_KEY) != null && !selectedProcessor.DHCPEnabled)
                        {
                            selectedProcessor.SubnetMask = IPAddress.Parse(GetPropertyData(selectedProcessor, SUBNET_ADDRESS_KEY).OldValue.ToString());
                            RemoveEditedProcessorData(selectedProcessor.AssignedProcessorSystemModelView.Id, selectedProcessor.Id, SUBNET_ADDRESS_KEY);
                        }
                        break;

                    case DefaultGatewayColumnIdentifier:
                        if (GetPropertyData(selectedProcessor, GATEWAY_ADDRESS_KEY) != null && !selectedProcessor.DHCPEnabled)
                        {
                            selectedProcessor.DefaultGateway = IPAddress.Parse(GetPropertyData(selectedProcessor, GATEWAY_ADDRESS_KEY).OldValue.ToString());
                            RemoveEditedProcessorData(selectedProcessor.AssignedProcessorSystemModelView.Id, selectedProcessor.Id, GATEWAY_ADDRESS_KEY);
                        }
                        break;
                }

                // Raised in every case, including when nothing was rolled back.
                OnPropertyChanged(nameof(EditedProcessorData));
                OnPropertyChanged(nameof(IsAnyProcessorUpdating));
            }
        }

        protected override void DiscardConfiguration(uint subsystemId)
        {
            // Rolls back every processor of the given system that has pending entries, then
            // removes the system's key, so later guarded lookups treat the system as having no
            // edits. Everything runs under editedProcessorDataLockObject, including the
            // notifications raised by each removal.
            lock (editedProcessorDataLockObject)
            {
                if (editedProcessorData.Keys.Contains(subsystemId))
                {
                    // Processors come from the domain's full system list, matched by
                    // ProcessorSystem.Id, not from the selected system.
                    foreach (ProcessorModelView mv in DomainModelView.AllProcessorSystemModelViewCollection.FirstOrDefault(d => d.ProcessorSystem.Id == subsystemId).ProcessorModelViewCollection)
                    {
                        if (editedProcessorData[subsystemId].Keys.Contains(mv.Id) && editedProcessorData[subsystemId][mv.Id].Any())
                        {
                            DiscardEditedProcessorData(mv);
                        }
                    }

                    editedProcessorData.Remove(subsystemId);
                }
            }
        }

        /// <summary>
        /// Looks up by the processor's own assigned system id; returns null when the system, the
        /// processor or the named entry is absent.
        /// </summary>
        private ProcessorPropertyData GetPropertyData(ProcessorModelView processorMV, string key)
        {
            ProcessorPropertyData ppd = null;
            if (editedProcessorData.Keys.Contains(processorMV.AssignedProcessorSystemModelView.Id) && editedProcessorData[processorMV.AssignedProcessorSystemModelView.Id].Keys.Contains(processorMV.Id))
            {
                ppd = editedProcessorData[processorMV.AssignedProcessorSystemModelView.Id][processorMV.Id].FirstOrDefault(propertyData => string.Compare(propertyData.PropertyName, key) == 0);
            }
            return ppd;
        }

        private void DiscardEditedProcessorData(ProcessorModelView processorMV)
        {
            // Restores each known property from its OldValue and removes its entry, in a fixed
            // order. Every removal is called whether or not an entry existed, since a missing
            // entry is a no-op. DHCP goes first, and the order matters: the gateway and subnet
            // checks below read processorMV.DHCPEnabled. An edit from DHCP off to on is therefore
            // undone before those checks run, and the static gateway and subnet are restored as
            // well.
            ProcessorPropertyData propertyData = GetPropertyData(processorMV, DHCP_KEY);
            if (propertyData != null)
            {
                processorMV.DHCPEnabled = bool.Parse(propertyData.OldValue.ToString());
                SetDHCPEnabledAllValue();
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, DHCP_KEY);

            propertyData = GetPropertyData(processorMV, PROCESSOR_NUMBER_KEY);
            if (propertyData != null)
            {
                // The processor number is rolled back through RollbackAddressOfProcessor, not
                // through the plain setter used in DiscardSingleProperty.
                processorMV.RollbackAddressOfProcessor(uint.Parse(propertyData.OldValue.ToString()));
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, PROCESSOR_NUMBER_KEY);

            propertyData = GetPropertyData(processorMV, IP_ADDRESS_KEY);
            if (propertyData != null)
            {
                processorMV.EditIPAddress(IPAddress.Parse(propertyData.OldValue.ToString()));

                // When the system connects over TCP and the selected connection address is the new
                // IP, the selection moves back to the old IP so it matches the restored address. A
                // null SelectedAddress compares false and is left alone.
                if (processorMV.AssignedProcessorSystemModelView.UseTcpConnection)
                {
                    if (SelectedAddress?.Address == propertyData.NewValue.ToString())
                    {
                        SelectedAddress = CommunicationAddress.Create(propertyData.OldValue.ToString());
                    }
                }
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, IP_ADDRESS_KEY);

            propertyData = GetPropertyData(processorMV, GATEWAY_ADDRESS_KEY);
            // Gateway and subnet are restored only when DHCP is off after the rollback above;
            // otherwise their entries are still dropped and the current values stay.
            if (!processorMV.DHCPEnabled && propertyData != null)
            {
                processorMV.DefaultGateway = IPAddress.Parse(propertyData.OldValue.ToString());
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, GATEWAY_ADDRESS_KEY);

            propertyData = GetPropertyData(processorMV, SUBNET_ADDRESS_KEY);
            if (!processorMV.DHCPEnabled && propertyData != null)
            {
                processorMV.SubnetMask = IPAddress.Parse(propertyData.OldValue.ToString());
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, SUBNET_ADDRESS_KEY);

            // System number, multicast and DNS addresses are stored on the processor's entries but
            // restored onto the assigned system model view, then raised by name on this view
            // model.
            propertyData = GetPropertyData(processorMV, SYSTEM_NUMBER_KEY);
            if (propertyData != null)
            {
                processorMV.AssignedProcessorSystemModelView.AddressOfSystemInDomainOneBased = uint.Parse(propertyData.OldValue.ToString());
                RaisePropertyChangedEvent(nameof(AddressOfSystemInDomainOneBased));
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, SYSTEM_NUMBER_KEY);

            propertyData = GetPropertyData(processorMV, SYSTEM_ADDRESS_KEY);
            if (propertyData != null)
            {
                processorMV.AssignedProcessorSystemModelView.MulticastAddress = IPAddress.Parse(propertyData.OldValue.ToString());
                RaisePropertyChangedEvent(nameof(MulticastAddress));
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, SYSTEM_ADDRESS_KEY);

            propertyData = GetPropertyData(processorMV, DNS_ADDRESS_KEY);
            if (propertyData != null)
            {
                processorMV.AssignedProcessorSystemModelView.PreferredDnsAddress = IPAddress.Parse(propertyData.OldValue.ToString());
                RaisePropertyChangedEvent(nameof(PreferredDnsAddress));
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, DNS_ADDRESS_KEY);

            propertyData = GetPropertyData(processorMV, ALTERNATE_DNS_ADDRESS_KEY);
            if (propertyData != null)
            {
                processorMV.AssignedProcessorSystemModelView.AlternateDnsAddress = IPAddress.Parse(propertyData.OldValue.ToString());
                RaisePropertyChangedEvent(nameof(AlternateDnsAddress));
            }

            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, ALTERNATE_DNS_ADDRESS_KEY);

            // Proxy and NTP come last and perform their own removals.
            DiscardProxyConfigurationEditedData(processorMV);
            DiscardNtpServerCongurationEditedData(processorMV);
        }

        /// <summary>
        /// OldValue holds a whole NtpServerProperties object, which is cast back and assigned to
        /// SelectedProcessorSystem's ProcessorSystem. The entry is removed only when one was found.
        /// </summary>
        private void DiscardNtpServerCongurationEditedData(ProcessorModelView processorMV)
        {
            ProcessorPropertyData propertyData = GetPropertyData(processorMV, NTP_SERVER_CONFIGURATION_TYPE_KEY);
            if (propertyData != null)
            {
                SelectedProcessorSystem.ProcessorSystem.NtpServerProperties = (NtpServerProperties)propertyData.OldValue;
                RaisePropertyChangedEvent(nameof(NtpServerConfigurationType));
                RaisePropertyChangedEvent(nameof(NtpServerHostName));
                RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, NTP_SERVER_CONFIGURATION_TYPE_KEY);
            }
        }

        /// <summary>
        /// Each proxy setting is restored on its own when its entry exists: SOCKS values go on
        /// SelectedProcessorSystem, and HTTPS values go on its ProcessorSystem. Convert.ToBoolean
        /// accepts either a stored bool or its text form. All proxy entries are then removed in one
        /// pass.
        /// </summary>
        private void DiscardProxyConfigurationEditedData(ProcessorModelView processorMV)
        {
            ProcessorPropertyData propertyData = GetPropertyData(processorMV, USE_PROXY_KEY);
            if (propertyData != null)
            {
                SelectedProcessorSystem.IsSocksProxyEnabled = Convert.ToBoolean(propertyData.OldValue);
                RaisePropertyChangedEvent(nameof(IsSocksProxyEnabled));
            }

            propertyData = GetPropertyData(processorMV, PROXY_HOST_NAME_KEY);
            if (propertyData != null)
            {
                SelectedProcessorSystem.SocksProxyHostname = propertyData.OldValue.ToString();
                RaisePropertyChangedEvent(nameof(SocksProxyHostname));
            }

            propertyData = GetPropertyData(processorMV, PROXY_HOST_PORT_KEY);
            if (propertyData != null)
            {
                SelectedProcessorSystem.SocksProxyPort = propertyData.OldValue.ToString();
                RaisePropertyChangedEvent(nameof(SocksProxyPort));
            }

            propertyData = GetPropertyData(processorMV, HTTPS_USE_PROXY_KEY);
            if (propertyData != null)
            {
                SelectedProcessorSystem.ProcessorSystem.IsHttpsProxyEnabled = Convert.ToBoolean(propertyData.OldValue);
                RaisePropertyChangedEvent(nameof(IsHttpsProxyEnabled));
            }

            propertyData = GetPropertyData(processorMV, HTTPS_PROXY_HOST_NAME_KEY);
            if (propertyData != null)
            {
                SelectedProcessorSystem.ProcessorSystem.HttpsProxyHostname = propertyData.OldValue.ToString();
                RaisePropertyChangedEvent(nameof(HttpsProxyHostname));
            }

            propertyData = GetPropertyData(processorMV, HTTPS_PROXY_HOST_PORT_KEY);
            if (propertyData != null)
            {
                SelectedProcessorSystem.ProcessorSystem.HttpsProxyPort = propertyData.OldValue.ToString();
                RaisePropertyChangedEvent(nameof(HttpsProxyPort));
            }

            RemoveEditedProxyPropertyData(processorMV);
        }

        /// <summary>
        /// Tries every key in ProxyProperties and HttpsProxyProperties; keys with no entry are
        /// skipped by the removal.
        /// </summary>
        private void RemoveEditedProxyPropertyData(ProcessorModelView processorMV)
        {
            ProxyProperties.ForEach(prop => RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, prop));
            HttpsProxyProperties.ForEach(prop => RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, prop));
        }
        /// <summary>
        /// Drops the pending NTP configuration entry without restoring its old value; the discard
        /// path is the one that restores it.
        /// </summary>
        private void RemoveEditedNtpServerData(ProcessorModelView processorMV)
        {
            RemoveEditedProcessorData(processorMV.AssignedProcessorSystemModelView.Id, processorMV.Id, NTP_SERVER_CONFIGURATION_TYPE_KEY);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Base initialization runs first, and the collection listener is attached after the
        /// network-setting visibility is set. The intialized flag is set before Sequencer and
        /// eventLogger are created, and Sequencer is built on this view model's Dispatcher.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            OnPropertyChanged("SelectedProcessor");
            SetNetworkSettingVisible();
            AddCollectionChangeListener(DomainModelView.ProcessorSystemModelViewCollection, NumberOfProcessorSystem_CollectionChanged);
            intialized = true;
            Sequencer = new DefaultWorkSequencer(Dispatcher);
            eventLogger = new ActivateProcessorEventLogger();
        }
        #endregion
    }
}
