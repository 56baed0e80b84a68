/*
 * Backs the right-hand panel of the processor activation screen. It exposes the selected processor
 * system's network settings for binding: remote port, SOCKS and HTTPS proxies, gateway, subnet,
 * DNS, multicast address and system number, plus the machine's local network card. It also tracks
 * which discovered processor can be activated. Most setters write the new value onto the selected
 * processor system or processor, then record an old/new pair through AddToEditedProcessorData,
 * keyed by system Id, processor Id and a setting key; system-wide settings are recorded once for
 * every processor in the system. The communication-address list mirrors, in processor order, the
 * processors whose IP is usable for TCP, and choosing an address writes it back as the system's
 * TCP address once the intialized flag is set. Most getters read straight through
 * SelectedProcessorSystem, so it must be set before the view binds.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ProcessorInformation;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Common;
using System.Windows;
using Belridor.Gulliver.FeatureFlagServiceProvider;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// ViewModel for ActivateProcessorsRight control
    /// </summary>
    [BelridorLogging]
    public partial class ActivateProcessorsRightViewModel : ActivateProcessorsAndBridgeBaseViewModel
    {
        /// <summary>
        /// The processor found on the network that the panel is currently showing; its
        /// property-change subscription is swapped by the DiscoveredProcessor setter whenever this
        /// field is replaced.
        /// </summary>
        private DiscoveredProcessorModelView discoveredProcessor;
        /// <summary>
        /// Backing field shared by SelectedProcessorInGUI and the SelectedProcessor setter;
        /// SelectedProcessorSubnetMask reads and writes through it, while the SelectedProcessor
        /// getter never returns it.
        /// </summary>
        private ProcessorModelView selectedProcessor;
        /// <summary>
        /// Backing value of DHCPEnabledForAllProc; being nullable, it can hold no value as well as
        /// true or false.
        /// </summary>
        private bool? dhcpEnabledForAllProc;
        /// <summary>
        /// Stays null until the CommunicationAddresses getter first builds it;
        /// RefreshCommunicationAddresses checks for null so a refresh never builds the list by
        /// itself.
        /// </summary>
        private ObservableCollection<CommunicationAddress> communicationAddresses;

        ///  Mirrors System ConnectionView
        private ObservableCollectionView processorSystemCollectionView;

        private bool validatingBeforeApplyingAllSetting;

        private CommunicationAddress selectedAddress;
        private string previousTcpAddress;
        private int? previousPort;
        /// <summary>
        /// Gate for UpdateTCPAddress: until this is true, assigning SelectedAddress changes only
        /// the selection and does not write the TCP address back to the processor system.
        /// </summary>
        private bool intialized = false;
        private ActivateAction currentActivateAction = null;
        /// <summary>
        /// Filled on the first read of LocalNicIPAddresses with one entry per IPv4 network
        /// interface of this machine.
        /// </summary>
        private ObservableCollection<LocalNicIPAddress> localNicIPAddresses;
        private bool canShowRetryOptionToApplySecuritSettingsOnProcessor;

        private bool isAdvancedSettingsExpanded;
        /// <summary>
        /// Created on demand by the ProcessorConnectionCancellationTokenSource property rather than
        /// in the constructor.
        /// </summary>
        private CancellationTokenSource processorConnectionCancellationTokenSource;
        /// <summary>
        /// 5000 milliseconds, that is five seconds.
        /// </summary>
        private const int RefreshProcessorConnectionStatusTimeoutInMS = 5000;

        private ActivateProcessorEventLogger eventLogger;
        private bool processorUpdating = false;

        /// <summary>
        /// The key used to store the proxy host name in the SQL DB, this is internal because it is also used inside ActivateRightCommon_SystemProxySettings
        /// </summary>
        internal const string PROXY_HOST_NAME_KEY = "PROXYHOSTNAME";

        /// <summary>
        /// The key used to store the proxy host port in the SQL DB, this is internal because it is also used inside ActivateRightCommon_SystemProxySettings
        /// </summary>
        internal const string PROXY_HOST_PORT_KEY = "PROXYHOSTPORT";

        /// <summary>
        /// The key used to store the use proxy flag in the SQL DB, this is internal because it is also used inside ActivateRightCommon_SystemProxySettings
        /// </summary>
        internal const string USE_PROXY_KEY = "USEPROXY";

        /// <summary>
        /// The key used to store the HTTPS proxy host name in the SQL DB, this is internal because it is also used inside ActivateRightCommon_SystemProxySettings
        /// </summary>
        internal const string HTTPS_PROXY_HOST_NAME_KEY = "HTTPSPROXYHOSTNAME";

        /// <summary>
        /// The key used to store the HTTPS proxy host port in the SQL DB, this is internal because it is also used inside ActivateRightCommon_SystemProxySettings
        /// </summary>
        internal const string HTTPS_PROXY_HOST_PORT_KEY = "HTTPSPROXYHOSTPORT";

        /// <summary>
        /// The key used to store the HTTPS proxy enabled flag in the SQL DB, this is internal because it is also used inside ActivateRightCommon_SystemProxySettings
        /// </summary>
        internal const string HTTPS_USE_PROXY_KEY = "HTTPSUSEPROXY";

        /// <summary>
        /// The key used to store the NTP server configuration type
        /// </summary>
        internal const string NTP_SERVER_CONFIGURATION_TYPE_KEY = "NTPSERVERCONFIGURATIONTYPE";

        /// <summary>
        /// cmd to deactivate selected processor
        /// </summary>
        public ICommand DeactivateProcessorCommand
        {
            // Commands are exposed with private setters, so only this class assigns them and the
            // view can only bind to and invoke them.
            get;
            private set;
        }

        /// <summary>
        /// cmd to activate selected processor (right side UI)
        /// </summary>
        public ICommand ActivateProcessorCommand
        {
            get;
            private set;
        }

        public ICommand ProcessorPropertyModifiedCommand
        {
            get;
            private set;
        }


        /// <summary>
        /// cmd to call when escape key is pressed
        /// </summary>
        public ICommand EscapeKeyPressCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// cmd to call dhcp enable/disable
        /// </summary>
        public ICommand DhcpEnableDisableCommand
        {
            get;
            private set;
        }

        /// <summary>
        ///  cmd to discard extract setting btn
        /// </summary>
        public ICommand DiscardExtractSettingCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// command for activating all the processors discovered
        /// </summary>
        public ICommand ActivateAllProcessorCommand
        {
            get;
            private set;
        }

        public ICommand DiscoverProcessorCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// command to refresh the list of local nic ip address for a machine 
        /// </summary>
        public ICommand RefreshNicIPAddressesCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// command to store system communication changes
        /// </summary>
        public ICommand SystemCommunicationChangedCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// command to refresh processors IP status  
        /// </summary>
        public ICommand RefreshProcessorStatusCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// command to apply the security settings changed recently on Activate processor screen to the Processor
        /// </summary>
        public ICommand ApplySecuritySettingsCommand
        {
            get;
            private set;
        }

        public ICommand UpdateProcessorFirmwareCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Sequencer that has the activation steps
        /// </summary>
        public IWorkSequencer Sequencer { get; set; }

        /// <summary>
        /// Defines, whether Validation is running
        /// </summary>
        public bool ValidatingBeforeApplyingAllSetting
        {
            get => validatingBeforeApplyingAllSetting;
            set
            {
                // Raises the change event only when the value really changes, so assigning the
                // same flag twice causes no extra UI refresh.
                if (value != validatingBeforeApplyingAllSetting)
                {
                    validatingBeforeApplyingAllSetting = value;
                    OnPropertyChanged("ValidatingBeforeApplyingAllSetting");
                }
            }
        }


        /// <summary>
        /// Flag to indicate whether the advanced setting panel is expanded or not.
        /// </summary>
        public bool IsAdvancedSettingsExpanded
        {
            get { return isAdvancedSettingsExpanded; }
            set
            {
                if (isAdvancedSettingsExpanded != value)
                {
                    isAdvancedSettingsExpanded = value;
                    OnPropertyChanged("IsAdvancedSettingsExpanded");
                }
            }
        }

        /// <summary>
        /// Returns cancellation token source used for processor connection refresh operations. Creates a new instance if it's not yet defined.
        /// </summary>
        private CancellationTokenSource ProcessorConnectionCancellationTokenSource
        {
            get
            {
                // Lazily created on first read; every later read returns the same source for as
                // long as the field holds it.
                if (processorConnectionCancellationTokenSource == null)
                {
                    processorConnectionCancellationTokenSource = new CancellationTokenSource();
                }
                return processorConnectionCancellationTokenSource;
            }
        }

        /// <summary>
        /// Check if any Child Processor is already activated
        /// Mainly needed to enable/disable Extract Settings
        /// </summary>
        public bool IsAnyChildProcessorActivated
        {
            get
            {
                // Evaluated afresh on each read: true as soon as one processor in the selected
                // system is activated, false for a system with no processors at all.
                return SelectedProcessorSystem.ProcessorModelViewCollection.Any(processorMV => processorMV.IsActivated);
            }
        }

        public bool ProcessorUpdating
        {
            get { return processorUpdating; }
            set
            {
                if (processorUpdating != value)
                {
                    // Notified through RaisePropertyChangedEvent, while most properties here use
                    // OnPropertyChanged; both are given the property name as text.
                    processorUpdating = value;
                    RaisePropertyChangedEvent("ProcessorUpdating");
                }
            }
        }

        /// <summary>
        /// Defines Subnet mask in the UI textbox
        /// Used for an Item of ListBox
        /// </summary>		
        public IPAddress SelectedProcessorSubnetMask
        {
            get { return selectedProcessor.SubnetMask; }
            set
            {
                // The old mask is captured before the write so the edit record holds both values;
                // a record is added on every assignment, even when the new mask equals the old
                // one.
                var oldValue = selectedProcessor.SubnetMask;
                selectedProcessor.SubnetMask = value;

                AddToEditedProcessorData(selectedProcessor.AssignedProcessorSystemModelView.Id, selectedProcessor.Id,
                    SUBNET_ADDRESS_KEY, oldValue, selectedProcessor.SubnetMask, ProcessorPropertyStatus.NeedUpdation);


                RaisePropertyChangedEvent("SelectedProcessorSubnetMask");
            }
        }

        public CommunicationAddress SelectedAddress
        {
            get
            {
                return selectedAddress;
            }
            set
            {
                // No equality check here: every assignment, including re-assigning the same
                // address, is passed on to UpdateTCPAddress.
                selectedAddress = value;
                UpdateTCPAddress(value);
                OnPropertyChanged("SelectedAddress");
            }
        }

        private void UpdateTCPAddress(CommunicationAddress address)
        {
            // Null addresses, empty address text and anything assigned before intialized is set
            // are ignored, so those never change the system's TCP address.
            if (address != null && !string.IsNullOrEmpty(address.Address) && intialized)
            {
                UpdateProcessorSystemTCPAddress(address.Address);
            }
        }

        private void UpdateProcessorSystemTCPAddress(string tcpAddress)
        {
            // The address is assigned before UpdateSystemCommunicationInfo runs, so that call
            // already sees the new value.
            SelectedProcessorSystem.TcpAddress = tcpAddress;
            SelectedProcessorSystem.UpdateSystemCommunicationInfo();
        }

        public ObservableCollection<CommunicationAddress> CommunicationAddresses
        {
            get
            {
                // The first read builds and fills the list from the selected system's processors;
                // later reads return the same instance.
                if (communicationAddresses == null)
                {
                    LoadCommunicationAddresses();
                }
                return communicationAddresses;
            }
        }

        public ObservableCollection<LocalNicIPAddress> LocalNicIPAddresses
        {
            get
            {
                if (localNicIPAddresses == null)
                {
                    // Built once on first read; later reads return the same list until the private
                    // setter replaces it.
                    localNicIPAddresses = new ObservableCollection<LocalNicIPAddress>();
                    var retrievedLocalNICIPAddresses = LocalIPAddressInformation.GetIPV4NetworkInterfacesOfThisMachine();
                    foreach (NetworkInterface localNic in retrievedLocalNICIPAddresses)
                    {
                        localNicIPAddresses.Add(new LocalNicIPAddress(localNic));
                    }
                    // SelectedLocalNicIPAddress is looked up in this list, so its binding is told
                    // to re-read once the list exists.
                    OnPropertyChanged("SelectedLocalNicIPAddress");
                }
                return localNicIPAddresses;
            }
            private set
            {
                localNicIPAddresses = value;
                OnPropertyChanged("LocalNicIPAddresses");
            }
        }

        public LocalNicIPAddress SelectedLocalNicIPAddress
        {
            get
            {
                if (LocalNicIPAddresses != null)
                {
                    // The selected card is the one whose IP equals the configured local address
                    // for processor communications; the result is null when no interface carries
                    // that address.
                    return LocalNicIPAddresses.FirstOrDefault(localNic => localNic.IPAddress
                            .Equals(GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications));
                }
                return null;
            }
            set
            {
                // Null and re-selecting the current address are ignored, so configuration is
                // written and communication reset only on a real change.
                if ((value != null) && !value.IPAddress.Equals(GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications))
                {
                    // Updates the in-memory setting first, then persists the same address under
                    // the LocalIPAddressForProcessorCommunications app-setting key.
                    GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = value.IPAddress;
                    ((IConfigurationBase)GulliverConfiguration.Instance).UpdateAppSettingKeyValuePair(
                        "LocalIPAddressForProcessorCommunications",
                        value.IPAddress.ToString());
                    // The reset comes after both writes, so anything it re-creates reads the newly
                    // chosen address.
                    ModelViews.CommunicationHelper.ResetCommunication();
                    OnPropertyChanged("SelectedLocalNicIPAddress");
                }
            }
        }

        private void LoadCommunicationAddresses()
        {
            // The lock object is registered with WPF together with the collection through
            // EnableCollectionSynchronization, so the binding engine locks on it whenever it reads
            // the list.
            object communicationAddressLock = new object();
            communicationAddresses = new ObservableCollection<CommunicationAddress>();
            System.Windows.Data.BindingOperations.EnableCollectionSynchronization(communicationAddresses, communicationAddressLock);
            ReinitializeCommunicationAddresses();
        }

        private void ReinitializeCommunicationAddresses()
        {
            // Clears only when there is something to remove; the list is then rebuilt from scratch
            // in processor-collection order.
            if (communicationAddresses != null && communicationAddresses.Any())
            {
                communicationAddresses.Clear();
            }
            foreach (ProcessorModelView processorMV in SelectedProcessorSystem.ProcessorModelViewCollection)
            {
                // Only processors whose IP is valid for TCP get an entry, each created as an
                // IP-address type with its processor as owner device.
                if (processorMV.IsIPAddressValidForTCPCommunication)
                {
                    communicationAddresses.Add(CommunicationAddress.Create(processorMV.IPAddress.ToString(), AddressTypes.IpAddress, processorMV));
                }
            }
        }

        private void RefreshCommunicationAddresses()
        {
            // Does nothing before the CommunicationAddresses getter has built the list.
            if (communicationAddresses != null)
            {
                ReinitializeCommunicationAddresses();
                if (!string.IsNullOrEmpty(SelectedProcessorSystem.TcpAddress))
                {
                    // Rebuilding creates new address objects, so the selection is pointed again at
                    // the entry whose text equals the system's TCP address; with no match,
                    // SelectedAddress is left as it was.
                    var matchingAddress = communicationAddresses.FirstOrDefault(address => address.Address == SelectedProcessorSystem.TcpAddress);
                    if (matchingAddress != null)
                    {
                        // This goes through the SelectedAddress setter, so once intialized is set
                        // the same address is written back to the system and its communication
                        // info is refreshed.
                        SelectedAddress = matchingAddress;
                    }
                }
            }
        }

        private void UpdateCommunicationAddresses(ProcessorModelView processorModelView)
        {
            if (processorModelView != null)
            {
                // A processor whose IP has become unusable for TCP loses its entry and nothing new
                // is added for it.
                if (!processorModelView.IsIPAddressValidForTCPCommunication)
                {
                    //IP Address has been changed to invalid. So remove communication address for the proc now.
                    RemoveCommunicationAddress(processorModelView);
                    return;
                }
                // Entries are matched by owner processor, not by address text, so an IP change
                // updates that processor's existing entry in place.
                CommunicationAddress existingCommunicationAddress = CommunicationAddresses.FirstOrDefault(addr => addr.OwnerDevice == processorModelView);
                if (existingCommunicationAddress != null)
                {
                    //Should not fail if this communication address is already assigned to some processor else where
                    existingCommunicationAddress.Address = processorModelView.IPAddress.ToString();
                }
                else
                {
                    //if ip address exists for another proc, then do not create new address
                    if (CommunicationAddresses.Any(addr => addr.Address == processorModelView.IPAddress.ToString()))
                    {
                        return;
                    }

                    // Finds the insertion point that keeps the list in processor-collection order:
                    // it walks forward to the first later processor that already has an entry and
                    // inserts just before it. Example: with processors A, B and C, where A becomes
                    // valid, B is invalid and C has an entry at list index 0, the walk skips B,
                    // finds C and inserts A at index 0.
                    int indexOfProc = SelectedProcessorSystem.ProcessorModelViewCollection.IndexOf(processorModelView);
                    while (indexOfProc < SelectedProcessorSystem.ProcessorModelViewCollection.Count - 1) // Loop till the processor is not added in the communication address at correct index
                    {
                        ProcessorModelView nextProc = SelectedProcessorSystem.ProcessorModelViewCollection[indexOfProc + 1];
                        if (nextProc.IsIPAddressValidForTCPCommunication)
                        {
                            CommunicationAddress commAddressOfNextProc = CommunicationAddresses.FirstOrDefault(addr => addr.Address == nextProc.IPAddress.ToString());
                            if (commAddressOfNextProc != null)
                            {
                                int indexOfNextProc = CommunicationAddresses.IndexOf(commAddressOfNextProc);
                                // Inserting at the next processor's index shifts that entry and
                                // every entry after it down by one place.
                                CommunicationAddresses.Insert(indexOfNextProc, CommunicationAddress.Create(processorModelView.IPAddress.ToString(), AddressTypes.IpAddress, processorModelView));
                                break;
                            }
                        }
                        indexOfProc++;
                    }
                    // Reached only when the walk ran past the last processor without inserting,
                    // because break exits before the increment; the entry is then appended. This
                    // also covers a processor that is itself last in the collection, where the
                    // loop never runs.
                    if (indexOfProc == SelectedProcessorSystem.ProcessorModelViewCollection.Count - 1)
                    {
                        CommunicationAddresses.Add(CommunicationAddress.Create(processorModelView.IPAddress.ToString(), AddressTypes.IpAddress, processorModelView));
                    }
                }
            }
        }

        private void RemoveCommunicationAddress(ProcessorModelView processorModelView)
        {
            // Looks the entry up by owner, so it is found even if its address text already
            // differs; nothing happens when the processor has no entry.
            CommunicationAddress existingCommunicationAddress = CommunicationAddresses.FirstOrDefault(commAddress => commAddress.OwnerDevice == processorModelView);
            if (existingCommunicationAddress != null)
            {
                CommunicationAddresses.Remove(existingCommunicationAddress);
            }
        }

        public static ObservableCollection<string> SubnetMaskValues
        {
            // Static, so the same shared list of mask choices is offered whichever system is
            // selected.
            get { return SubnetMaskUtilities.SubnetMaskValues; }
        }

        /// <summary>
        /// Defines Port for an Item of ListBox
        /// </summary>
        public string RemoteAccessPort
        {
            get
            {
                // With the secure service mode flag on, the configured secure connection port is
                // shown instead of the system's TCP port; the setter still writes only the
                // system's TcpPort.
                if (!FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.IPLSecureServiceMode))
                {
                    // TcpPort is nullable, and a null port shows as empty text because ToString on
                    // an empty nullable returns an empty string.
                    return SelectedProcessorSystem.TcpPort.ToString();
                }
                else
                {
                    return GulliverConfiguration.Instance.SecureIPLConnectionPort.ToString();
                }
            }
            set
            {
                // Accepts a whole number or an empty string, where empty clears the port to null.
                // Example: "8080" stores 8080, "" stores null, and "80a" throws.
                if (int.TryParse(value, out int port) || value == string.Empty)
                {
                    int? newPort = null;
                    if (value != string.Empty)
                    {
                        newPort = port;
                    }
                    // The change event is raised only when the stored port actually differs from
                    // the new one.
                    if (SelectedProcessorSystem.TcpPort != newPort)
                    {
                        SelectedProcessorSystem.TcpPort = newPort;
                        OnPropertyChanged("RemoteAccessPort");
                    }
                }
                else
                {
                    // Throwing from the setter rejects the entered text; the message is the
                    // localized invalid-port string.
                    throw new NotSupportedException(VisualIdManager.GetManager().GetString(I18NStringKey.InvalidPortNumber));
                }
            }
        }

        public string SocksProxyHostname
        {
            get { return SelectedProcessorSystem.SocksProxyHostname; }
            set
            {
                // The system value is written first, then one edit is recorded for each processor
                // in the system so the proxy host reaches every processor; the recorded new value
                // is read back through the getter.
                if (value != SocksProxyHostname)
                {
                    string oldTcpHostName = SocksProxyHostname;
                    selectedProcessorSystem.SocksProxyHostname = value;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData( //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                PROXY_HOST_NAME_KEY,
                                                //OldValue
                                                oldTcpHostName,
                                                //NewValue
                                                SocksProxyHostname,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("SocksProxyHostname");
                }
            }
        }

        public string SocksProxyPort
        {
            get { return SelectedProcessorSystem.SocksProxyPort; }
            set
            {
                // Same pattern as the SOCKS host name: the old port is captured before the write,
                // then one PROXY_HOST_PORT_KEY edit is recorded per processor.
                if (value != SocksProxyPort)
                {
                    string oldTcpHostPort = SocksProxyPort;
                    selectedProcessorSystem.SocksProxyPort = value;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData( //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                PROXY_HOST_PORT_KEY,
                                                //OldValue
                                                oldTcpHostPort,
                                                //NewValue
                                                SocksProxyPort,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("SocksProxyPort");
                }
            }
        }

        public bool IsSocksProxyEnabled
        {
            get { return SelectedProcessorSystem.IsSocksProxyEnabled; }
            set
            {
                // The toggle is recorded as bool old and new values under USE_PROXY_KEY for every
                // processor in the system.
                if (value != IsSocksProxyEnabled)
                {
                    bool oldEnabled = IsSocksProxyEnabled;
                    selectedProcessorSystem.IsSocksProxyEnabled = value;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData( //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                USE_PROXY_KEY,
                                                //OldValue
                                                oldEnabled,
                                                //NewValue
                                                IsSocksProxyEnabled,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("IsSocksProxyEnabled");
                }
            }
        }


        public string HttpsProxyHostname
        {
            // The HTTPS proxy settings are read from and written to the underlying ProcessorSystem
            // object, while the SOCKS settings go through the model view's own properties.
            get { return SelectedProcessorSystem.ProcessorSystem.HttpsProxyHostname; }
            set
            {
                if (value != HttpsProxyHostname)
                {
                    string protocolStripped = StripHttpProtocol(value);
                    if (protocolStripped == value)
                    {
                        //http/https not present in url
                        protocolStripped = value;
                    }
                    // The old host name is read before the write and the new one is read back
                    // after it, so the edit record holds the form that was actually stored.
                    string oldTcpHostName = HttpsProxyHostname;
                    selectedProcessorSystem.ProcessorSystem.HttpsProxyHostname = protocolStripped;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData(                         //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                HTTPS_PROXY_HOST_NAME_KEY,
                                                //OldValue
                                                oldTcpHostName,
                                                //NewValue
                                                HttpsProxyHostname,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("HttpsProxyHostname");
                }
            }
        }


        public string HttpsProxyPort
        {
            get { return SelectedProcessorSystem.ProcessorSystem.HttpsProxyPort; }
            set
            {
                // The port is stored as text with no number parsing, unlike RemoteAccessPort.
                if (value != HttpsProxyPort)
                {
                    string oldTcpHostPort = HttpsProxyPort;
                    selectedProcessorSystem.ProcessorSystem.HttpsProxyPort = value;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData( //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                HTTPS_PROXY_HOST_PORT_KEY,
                                                //OldValue
                                                oldTcpHostPort,
                                                //NewValue
                                                HttpsProxyPort,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("HttpsProxyPort");
                }
            }
        }
        public bool IsHttpsProxyEnabled
        {
            get { return SelectedProcessorSystem.ProcessorSystem.IsHttpsProxyEnabled; }
            set
            {
                // Recorded under HTTPS_USE_PROXY_KEY as bool old and new values for every
                // processor in the system.
                if (value != IsHttpsProxyEnabled)
                {
                    bool oldEnabled = IsHttpsProxyEnabled;
                    selectedProcessorSystem.ProcessorSystem.IsHttpsProxyEnabled = value;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData( //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                HTTPS_USE_PROXY_KEY,
                                                //OldValue
                                                oldEnabled,
                                                //NewValue
                                                IsHttpsProxyEnabled,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("IsHttpsProxyEnabled");
                }
            }
        }


        public DiscoveredProcessorModelView DiscoveredProcessor
        {
            get
            {
                return discoveredProcessor;
            }
            private set
            {
                // The listener is detached from the old processor before the field changes and
                // attached to the new one afterward, so events from a processor no longer shown
                // stop reaching this view model.
                RemovePropertyChangeListenerForDiscoveredProcessor();
                discoveredProcessor = value;
                AddPropertyChangeListenerForDiscoveredProcessor();

                OnPropertyChanged("DiscoveredProcessor");
                // SelectedProcessor and CanActivate are both computed from DiscoveredProcessor, so
                // their bindings are refreshed as well.
                OnPropertyChanged("SelectedProcessor");
                OnPropertyChanged("CanActivate");
            }
        }

        public ProcessorModelView SelectedProcessorInGUI
        {
            get { return selectedProcessor; }
            set
            {
                // Writes through SelectedProcessor so that its change events and CanActivate's are
                // raised, then raises its own event.
                if (selectedProcessor != value)
                {
                    SelectedProcessor = value;
                    OnPropertyChanged("SelectedProcessorInGUI");
                }
            }
        }

        public ProcessorModelView SelectedProcessor
        {
            get 
            {
                //we are retunring first unactivated processor in the list because we need to show the default address for selected processor on UI when multi processors are there. 
                //Ex., default address 1.1 is activated then default address 1.2 should be populated on UI
                if (DiscoveredProcessor == null)
                {
                    return GetFirstUnactivatedProcessor();
                }

                if (!DiscoveredProcessor.IsActivated)
                {
                    return GetFirstUnactivatedProcessor();
                }
                // For an activated discovered processor, the project processor matched to it is
                // shown.
                return GetMatchingProcessor(DiscoveredProcessor);
            }
            set
            {
                // Stores the field used by SelectedProcessorInGUI and SelectedProcessorSubnetMask;
                // the getter above computes its result instead of returning this field.
                if (selectedProcessor != value)
                {
                    selectedProcessor = value;
                    OnPropertyChanged("SelectedProcessor");
                    OnPropertyChanged("CanActivate");
                }
            }
        }

        public bool CanActivate
        {
            get
            {
                // Activation needs a discovered processor that is not reported as claimed, a
                // non-null SelectedProcessor, and either a device class equal to the type's
                // default value or no pending firmware upgrade. Example: an unclaimed processor
                // with a set device class that still requires a firmware upgrade gives false.
                if ((DiscoveredProcessor != null) && !DiscoveredProcessor.IsReportedAsClaimed)
                {
                    if ((SelectedProcessor != null))
                    {
                        if (DiscoveredProcessor.DeviceClassType == default(DeviceClass))
                        {
                            return true;
                        }
                        if (!DiscoveredProcessor.IsFirmwareUpgradeRequired)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public ProcessorModelViewCollection ProcessorModelViewCollection
        {
            get
            {
                // Shortcut to the selected system's processors, used by
                // ModifiedDevicesModelViewCollection and IsProcessorSystemExtractionModeDisable.
                return SelectedProcessorSystem.ProcessorModelViewCollection;
            }
        }

        public ObservableCollection<ProcessorModelView> ModifiedDevicesModelViewCollection
        {
            get
            {
                // A new collection is built on every read, so adding to or removing from the
                // returned list has no effect on later reads.
                ObservableCollection<ProcessorModelView> modifiedProcessors = new ObservableCollection<ProcessorModelView>();
                ProcessorModelViewCollection.ToList().ForEach(processor =>
                {
                    // IsProcessorPropertyModified alone decides which processors are included.
                    if (IsProcessorPropertyModified(processor))
                    {
                        modifiedProcessors.Add(processor);
                    }
                });
                return modifiedProcessors;
            }
        }

        public string SubsystemActivationMessage
        {
            get
            {
                // Recomputed on each read, with no caching.
                return GetSubsystemActivationMessage();
            }
        }

        /// <summary>
        /// Defines whether extraction mode is disabled for the processor system
        /// </summary>
        public bool IsProcessorSystemExtractionModeDisable
        {
            get
            {
                // Gives false only when the product-type check passes, the system has at least one
                // processor, and its activation status is Activated or ActivationInProgress.
                // Example: a system with two processors whose activation is in progress gives
                // false; the same system with no processors gives true.
                if(GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && ProcessorModelViewCollection.Count > 0)
                {
                    if(SelectedProcessorSystem.SubsystemActivationStatus == ProcessorSystemActivationStatus.Activated || SelectedProcessorSystem.SubsystemActivationStatus == ProcessorSystemActivationStatus.ActivationInProgress)
                    {
                        return false;
                    }
                }
                return true;

            }
        }

        /// <summary>
        /// Returns the Processor System Collection.
        /// </summary>
        public ListCollectionView ProcessorSystemCollectionView
        {
            get
            {
                if (processorSystemCollectionView == null)
                {
                    // Built once over every processor system in the domain, sorted with
                    // ProcessorSystemAlphaNumericComparer, and with Name added to its watched
                    // property list.
                    processorSystemCollectionView = new ObservableCollectionView(ActivateProcessorsBaseViewModel.DomainModelView.AllProcessorSystemModelViewCollection);

                    processorSystemCollectionView.PropertyChangedDescriptions.Add("Name");
                    processorSystemCollectionView.CustomSort = new ProcessorSystemAlphaNumericComparer();
                }

                // Bindings receive the wrapped View rather than the ObservableCollectionView
                // itself.
                return processorSystemCollectionView.View;
            }
        }

        public bool? DHCPEnabledForAllProc
        {
            get { return dhcpEnabledForAllProc; }
            set
            {
                // The second argument is passed as true; afterwards the warning check reads the
                // backing field rather than the incoming value.
                SetDHCPEnabledForAllProc(value, true);
                ShowDHCPDisabledWarningIfNeeded(dhcpEnabledForAllProc);
            }
        }

        public IPAddress DefaultGateway
        {
            get
            {
                return GetAllProcessorDefaultGateway();
            }
            set
            {
                // The old subnet mask and preferred DNS are captured before the gateway is
                // applied; if either changes as a side effect of the gateway update, that change
                // can then be recorded with its old value.
                if (!Equals(DefaultGateway, value))
                {
                    var oldSubnetMask = SelectedProcessorSystem.SubnetMask;
                    var oldPreferredDNS = PreferredDnsAddress;
                    SelectedProcessorSystem.DefaultGateway = value;
                    // this "All" means all non DHCP, because other do not accept user added value
                    UpdateAllNonDHCPProcessorGateway(value);

                    // Extra edit records are added only for the mask and the DNS, and only when
                    // they differ after the update.
                    if (oldSubnetMask != SelectedProcessorSystem.SubnetMask)
                    {
                        AddUpdatedSubnetMaskToEditedProcessorData(oldSubnetMask.ToString(), SubnetMask.ToString());
                    }
                    if (oldPreferredDNS != PreferredDnsAddress)
                    {
                        AddUpdatedPreferredDNSToEditedProcessorData(oldPreferredDNS, PreferredDnsAddress);
                    }

                    // Notification uses DefaultGatewayColumnIdentifier rather than a literal
                    // property name.
                    OnPropertyChanged(DefaultGatewayColumnIdentifier);
                }
            }
        }

        public IPAddress SubnetMask
        {
            get
            {
                return GetAllProcessorSubnetMask();
            }
            set
            {
                // Applied to the system and then to every processor not using DHCP; the getter
                // combines the processors' masks through GetAllProcessorSubnetMask.
                if (!Equals(SubnetMask, value))
                {
                    SelectedProcessorSystem.SubnetMask = value;
                    UpdateAllNonDHCPProcessorSubnet(value);
                    OnPropertyChanged(SubnetMaskColumnIdentifier);
                }
            }
        }

        public uint AddressOfSystemInDomainOneBased
        {
            get
            {
                return SelectedProcessorSystem.AddressOfSystemInDomainOneBased;
            }
            set
            {
                // Recorded under SYSTEM_NUMBER_KEY for every processor. Example: changing the
                // system number from 1 to 2 stores old 1 and new 2 once per processor in the
                // system.
                if (AddressOfSystemInDomainOneBased != value)
                {
                    uint oldValue = AddressOfSystemInDomainOneBased;
                    SelectedProcessorSystem.AddressOfSystemInDomainOneBased = value;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData( //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                SYSTEM_NUMBER_KEY,
                                                //OldValue
                                                oldValue,
                                                //NewValue
                                                AddressOfSystemInDomainOneBased,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("AddressOfSystemInDomainOneBased");
                }
            }
        }

        /// <summary>
        /// Defines System multicast address
        /// </summary>
        public IPAddress MulticastAddress
        {
            get
            {
                return SelectedProcessorSystem.MulticastAddress;
            }
            set
            {
                // The multicast address is recorded under SYSTEM_ADDRESS_KEY for every processor,
                // with the old value captured before the write.
                if (!Equals(MulticastAddress, value))
                {
                    IPAddress oldValue = MulticastAddress;
                    SelectedProcessorSystem.MulticastAddress = value;
                    foreach (ProcessorModelView processor in SelectedProcessorSystem.ProcessorModelViewCollection)
                    {
                        AddToEditedProcessorData( //EdData Id, 
                                                 selectedProcessorSystem.Id,
                                                //Processor Id, 
                                                processor.Id,
                                                //Key
                                                SYSTEM_ADDRESS_KEY,
                                                //OldValue
                                                oldValue,
                                                //NewValue
                                                MulticastAddress,
                                                //Action
                                                ProcessorPropertyStatus.NeedUpdation);
                    }
                    OnPropertyChanged("MulticastAddress");
                }
            }
        }

        public IPAddress PreferredDnsAddress
        {
            get => SelectedProcessorSystem.PreferredDnsAddress;
            set
            {
                // The static Equals used here treats two nulls as equal and a null against an
                // address as different; the DNS edit is recorded through the same helper that the
                // DefaultGateway setter uses.
                if (!Equals(PreferredDnsAddress, value))
                {
                    var oldPreferredDns = PreferredDnsAddress;
                    SelectedProcessorSystem.PreferredDnsAddress = value;
                    AddUpdatedPreferredDNSToEditedProcessorData(oldPreferredDns, PreferredDnsAddress);
                    OnPropertyChanged("PreferredDnsAddress");
                }
            }
        }
    }
}
