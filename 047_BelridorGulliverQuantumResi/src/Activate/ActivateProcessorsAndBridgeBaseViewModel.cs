/*
 * Base view model that keeps the pending edits for the selected processor system and provides the
 * commands that apply, cancel or discard them. Edits are stored by subsystem id, then processor
 * id, as a list of ProcessorPropertyData entries found by property name. Subclasses fill that
 * store through the virtual AddToEditedProcessorData, which the bulk gateway and subnet updates
 * call before they change each processor. The new-value and status updaters change only entries
 * that already exist, and they notify EditedProcessorData and IsAnyProcessorUpdating.
 * ConfigureCommands binds each command to a virtual handler. ClearPushedDeviceIds must run before
 * AddToPushedDeviceIds, because the pushed-id list starts out null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.ModelViews;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class ActivateProcessorsAndBridgeBaseViewModel : ActivateProcessorsBaseViewModel
    {
        #region Constants
        /// <summary>
        /// Grid column identifiers. The view reads a column's identifier and passes it to
        /// DiscardSinglePropertyCommand when Escape is pressed.
        /// </summary>
        public const string AddressOfProcessorInSystemOneBasedColumnIdentifier = "AddressOfProcessorInSystemOneBased";
        public const string DHCPEnabledColumnIdentifier = "DHCPEnabled";
        public const string IPAddressColumnIdentifier = "IPAddress";
        public const string SubnetMaskColumnIdentifier = "SubnetMask";
        public const string DefaultGatewayColumnIdentifier = "DefaultGateway";

        #endregion
        #region Fields
        private bool networkSettingsVisible;

        /// <summary>
        /// Key
        /// </summary>
        protected const string GATEWAY_ADDRESS_KEY = "GATEADDR";
        /// <summary>
        /// Key
        /// </summary>
        protected const string SUBNET_ADDRESS_KEY = "SUBNETMK";
        /// <summary>
        /// Key
        /// </summary>
        protected const string PROCESSOR_NUMBER_KEY = "DEVADDR";
        /// <summary>
        /// Key
        /// </summary>
        protected const string SYSTEM_NUMBER_KEY = "SYSADDR";
        /// <summary>
        /// Key
        /// </summary>
        protected const string SYSTEM_ADDRESS_KEY = "IPLADDR";
        /// <summary>
        /// Unlike the other keys, this one is internal, so other types in the assembly can read it.
        /// </summary>
        internal const string IP_ADDRESS_KEY = "IPADDR";
        /// <summary>
        /// Key
        /// </summary>
        protected const string DHCP_KEY = "DHCP";
        /// <summary>
        /// Key
        /// </summary>
        protected const string SERIAL_NUMBER_KEY = "SERNUM";
        /// <summary>
        /// Key
        /// </summary>
        protected const string MAC_ADDRESS_KEY = "MACADDR";
        /// <summary>
        /// Key
        /// </summary>
        protected const string DNS_ADDRESS_KEY = "DNSADDR";
        /// <summary>
        /// Key
        /// </summary>
        protected const string ALTERNATE_DNS_ADDRESS_KEY = "ALTDNSADDR";

        /// <summary>
        /// Indicates if the user clicked on the cancel button in the ApplyToAllParameters view
        /// </summary>
        protected bool cancellApplyAllSettings = false;///flag set to identify if old values have to be reset or not;
        /// <summary>
        /// Dictionary for storing edited processor data
        /// </summary>
        protected Dictionary<uint, Dictionary<uint, List<ProcessorPropertyData>>> editedProcessorData = new Dictionary<uint, Dictionary<uint, List<ProcessorPropertyData>>>();

        /// <summary>
        /// Object that maintains lock on editedProcessorData
        /// </summary>
        protected object editedProcessorDataLockObject = new object();

        /// <summary>
        /// Object that maintains lock on cancellApplyAllSettings
        /// </summary>
        protected object cancellApplyAllSettingsLockObject = new object();
        /// <summary>
        /// Null until ClearPushedDeviceIds creates it.
        /// </summary>
        protected List<uint> pushedDeviceIds;
        #endregion

        #region Properties
        /// <summary>
        /// Raises the change notification only when the value actually changes, so setting the same
        /// value twice notifies once.
        /// </summary>
        public bool NetworkSettingsVisible
        {
            get
            {
                return networkSettingsVisible;
            }
            set
            {                
                if (value != this.networkSettingsVisible)
                {
                    this.networkSettingsVisible = value;
                    OnPropertyChanged(nameof(NetworkSettingsVisible));
                }
            }
        }
        /// <summary>
        /// Returns the field's own dictionary, not a copy, so bound callers see the live pending
        /// edits.
        /// </summary>
        public Dictionary<uint, Dictionary<uint, List<ProcessorPropertyData>>> EditedProcessorData
        {
            get
            {
                return this.editedProcessorData;
            }
        }
        /// <summary>
        /// Null until ClearPushedDeviceIds has run.
        /// </summary>
        public IEnumerable<uint> PushedDeviceIds
        {
            get
            {
                return pushedDeviceIds;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// True when at least one processor in the selected system has DHCP off, otherwise false.
        /// For example, three processors with one on a static address give true. An empty
        /// collection gives false.
        /// </summary>
        public void SetNetworkSettingVisible()
        {
            var networkSettingsVisible = false;
            if (SelectedProcessorSystem.ProcessorModelViewCollection.Any(proc => !proc.DHCPEnabled))
            {
                networkSettingsVisible = true;
            }
            NetworkSettingsVisible = networkSettingsVisible;
        }

        /// <summary>
        /// Skips DHCP processors. The old gateway is recorded with NeedUpdation before the
        /// assignment. If the order were reversed, the recorded old value would already equal the
        /// new one.
        /// </summary>
        public void UpdateAllNonDHCPProcessorGateway(System.Net.IPAddress defaultGateway)
        {
            foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
            {
                if (!processor.DHCPEnabled)
                {
                    AddToEditedProcessorData(this.selectedProcessorSystem.Id, processor.Id, GATEWAY_ADDRESS_KEY,
                        processor.DefaultGateway, defaultGateway, ProcessorPropertyStatus.NeedUpdation);
                    processor.DefaultGateway = defaultGateway;
                }
            }
        }

        /// <summary>
        /// Same pattern as the gateway update: only non-DHCP processors change, and the old mask is
        /// captured before it is overwritten.
        /// </summary>
        public void UpdateAllNonDHCPProcessorSubnet(System.Net.IPAddress subnetMask)
        {
            foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
            {
                if (!processor.DHCPEnabled)
                {
                    AddToEditedProcessorData(this.selectedProcessorSystem.Id, processor.Id, SUBNET_ADDRESS_KEY,
                        processor.SubnetMask, subnetMask, ProcessorPropertyStatus.NeedUpdation);
                    processor.SubnetMask = subnetMask;
                }
            }
        }

        /// <summary>
        /// Acts only when the subsystem, the processor and an entry with this property name all
        /// exist. Otherwise nothing changes and nothing is notified. The value is stored as its
        /// string form, and only the first matching entry is updated.
        /// </summary>
        protected void UpdatePrcessorPropertyNewValue(uint subsystemId, uint processorId, string propertyNamekey, object newValue)
        {
            if (this.editedProcessorData.Keys.Contains(subsystemId) && this.editedProcessorData[subsystemId].Keys.Contains(processorId)
                && this.editedProcessorData[subsystemId][processorId].Any(propData => string.Compare(propData.PropertyName, propertyNamekey) == 0))
            {
                this.editedProcessorData[subsystemId][processorId].
                    First(propertyData => string.Compare(propertyData.PropertyName, propertyNamekey) == 0).NewValue = newValue.ToString();
                OnPropertyChanged(nameof(EditedProcessorData));
                OnPropertyChanged(nameof(ActivateProcessorsRightViewModel.IsAnyProcessorUpdating));
            }
        }

        #endregion
        /// <summary>
        /// Does nothing here. The bulk gateway and subnet updates record edits only when a subclass
        /// overrides this.
        /// </summary>
        public virtual void AddToEditedProcessorData(uint processorSystemId, uint processorId, string propertyName, object oldValue, object newValue, ProcessorPropertyStatus processorPropertyStatus)
        {
        }
        /// <summary>
        /// Uses the same existence checks as UpdatePrcessorPropertyNewValue but sets the status
        /// instead. A missing entry is silently ignored.
        /// </summary>
        public void UpdateProcessorPropertyStatus(uint subsystemId, uint processorId, string propertyNamekey, ProcessorPropertyStatus processorPropertyStatus)
        {
            if (this.editedProcessorData.Keys.Contains(subsystemId) && this.editedProcessorData[subsystemId].Keys.Contains(processorId)
                && this.editedProcessorData[subsystemId][processorId].Any(propData => string.Compare(propData.PropertyName, propertyNamekey) == 0))
            {
                this.editedProcessorData[subsystemId][processorId].
                    First(propertyData => string.Compare(propertyData.PropertyName, propertyNamekey) == 0).ProcessorPropertyStatus = processorPropertyStatus;
                OnPropertyChanged(nameof(EditedProcessorData));
                OnPropertyChanged(nameof(ActivateProcessorsRightViewModel.IsAnyProcessorUpdating));
            }
        }

        /// <summary>
        /// The command argument is ignored. The discard runs when the prompt returns No. No is also
        /// the result when nothing is edited, so an unedited system is discarded without a dialog.
        /// </summary>
        private void DiscardConfiguration(DomainObjectModelViewBase obj)
        {
            if (PromptDisscardChangesMessage() == CustomDialogResults.No)
            {
                DiscardConfiguration(this.selectedProcessorSystem.Id);
            }
        }
        /// <summary>
        /// No-op in this class. DiscardConfiguration(obj) calls it with the selected system's id.
        /// </summary>
        protected virtual void DiscardConfiguration(uint subsystemId)
        {
        }

        protected virtual void CancelApplyAllSettings(DomainObjectModelViewBase obj)
        {
        }

        /// <summary>
        /// Completes at once in this class.
        /// </summary>
        protected virtual async void ApplyAllSettings(DomainObjectModelViewBase obj)
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Shows the Yes/No warning only when the selected system has pending edits. Otherwise it
        /// returns No without showing a dialog.
        /// </summary>
        protected CustomDialogResults PromptDisscardChangesMessage()
        {
            CustomDialogResults result = CustomDialogResults.No;
            if (DoesAnyProcessorEdited())
            {
                result = ServiceLocator.Instance.GetMessageDialogService().ShowYesNo(
                    VisualIdManager.GetManager().GetString(I18NStringKey.SettingsChangesWillDiscarded), CustomDialogIcons.Warning,
                    VisualIdManager.GetManager().GetString(I18NStringKey.ProcessorLossMayOccur)
                    );
            }
            return result;
        }

        /// <summary>
        /// False when no system is selected or it has no entry. A system whose processors all have
        /// empty lists counts as unedited. For example, {7: {1: [], 2: [GATEADDR]}} gives true for
        /// system 7.
        /// </summary>
        protected bool DoesAnyProcessorEdited()
        {
            // If any processor is edited, return yelse return false
            if (this.selectedProcessorSystem != null && EditedProcessorData.Keys.Contains(this.selectedProcessorSystem.Id))
            {
                return EditedProcessorData[this.selectedProcessorSystem.Id].Values.Any(processor => processor.Count() > 0);
            }
            return false;
        }

        /// <summary>
        /// The base commands are configured first. Each new command calls a virtual handler, so
        /// subclasses change behaviour by overriding the handler rather than rewiring the command.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.ApplyAllSettingsPopupCommand = new DelegateCommand<DomainObjectModelViewBase>(ApplyAllSettingsPopup);
            this.DiscardConfigurationCommand = new DelegateCommand<DomainObjectModelViewBase>(DiscardConfiguration);
            this.CancelAllSettingsPopupCommand = new DelegateCommand<DomainObjectModelViewBase>(CancelApplyAllSettings);
            this.ApplyAllSettingsCommand = new DelegateCommand<DomainObjectModelViewBase>(ApplyAllSettings);
            this.DiscardSinglePropertyCommand = new DelegateCommand<string>(DiscardSingleProperty);
        }


        #region Commands
        /// <summary>
        /// Gets the ApplyAllSettingsPopupCommand.
        /// </summary>
        public ICommand ApplyAllSettingsPopupCommand { get; private set; }
        /// <summary>
        /// Runs CancelApplyAllSettings.
        /// </summary>
        public ICommand CancelAllSettingsPopupCommand { get; private set; }

        /// <summary>
        /// Gets the ApplyAllSettingsCommand.
        /// </summary>
        public ICommand ApplyAllSettingsCommand { get; private set; }

        /// <summary>
        /// Gets the DiscardConfigurationCommand.
        /// </summary>
        public ICommand DiscardConfigurationCommand { get; private set; }
        /// <summary>
        /// Gets the DiscardSinglePropertyCommand.
        /// </summary>
        public ICommand DiscardSinglePropertyCommand { get; private set; }
        /// <summary>
        /// No-op in this class.
        /// </summary>
        protected virtual void ApplyAllSettingsPopup(DomainObjectModelViewBase obj)
        {
        }
        /// <summary>
        /// Receives the column identifier the view reads from the current grid column.
        /// </summary>
        protected virtual void DiscardSingleProperty(string columnIdentifier)
        {
        }
        #endregion
        /// <summary>
        /// Appends without checking for duplicates, then notifies. It needs the list that
        /// ClearPushedDeviceIds creates.
        /// </summary>
        protected void AddToPushedDeviceIds(DeviceModelViewBase deviceModelViewBase)
        {
            pushedDeviceIds.Add(deviceModelViewBase.Id);
            OnPropertyChanged(nameof(PushedDeviceIds));
        }
        /// <summary>
        /// Reuses the existing list or creates an empty one. Both paths notify, so bindings refresh
        /// either way.
        /// </summary>
        protected void ClearPushedDeviceIds()
        {
            if (pushedDeviceIds != null)
                pushedDeviceIds.Clear();
            else
                pushedDeviceIds = new List<uint>();
            OnPropertyChanged(nameof(PushedDeviceIds));
        }
    }
}
