/*
 * Discovers lighting devices and applies setting changes to them, either by multicast on each
 * local non-loopback network interface or through the runtime server when remote access is on. A
 * refresh clears three shared collections and then fills them: the flat device list, a map from
 * MAC address to the local IPv4 address that reached the device, and a map from network interface
 * to its devices. One lazily created singleton owns this state. Every search takes the same lock,
 * so local and remote searches run one at a time. GetDeviceFromNetwork runs a fresh search that
 * leaves the stored collections unchanged.
 */
using Belridor.DeviceIP;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using CommunicationManager = Belridor.DeviceIP.CommunicationManager;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.RuntimeServerProxy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// Device IP ModelView class - wraps the DeviceIP dll
/// </summary>
[BelridorLogging]
public class DeviceIPModelView : ModelViewBase
{
    #region Fields

    /// <summary>
    /// Set only by UpdateConnectionToUse; it decides whether refresh, update and lookup go through
    /// the runtime server or through local multicast.
    /// </summary>
    private bool useTcpConnection;

    private static DeviceIPModelView instance;
    /// <summary>
    /// Guards creating the singleton in Instance and clearing it in Cleanup.
    /// </summary>
    private static object instanceLock = new object();

    /// <summary>
    /// Multicast time to live, passed to every local Discover and UpdateDevice call.
    /// </summary>
    private short timeToLive = 32;

    // Protocol constants
    private const int messageTimeout = 4000;
    /// <summary>
    /// The parameterless refresh and GetAllDevicesOnNetwork send each discovery message once.
    /// </summary>
    private const int sendCount = 1;
    /// <summary>
    /// Devices that report this address are left out of the stored lists during a local refresh.
    /// </summary>
    private const string BlankIPAddress = "0.0.0.0";
    /// <summary>
    /// Devices whose PRODTYPE tag equals this value pass the DEVTYPE filter in local discovery;
    /// remote discovery has no such exception.
    /// </summary>
    private const string CONNECTBRIDGE = "Connect Bridge";

    #endregion

    /// <summary>
    /// Raised by HandleDisconnectionEvent when the runtime server used for remote updates reports a
    /// disconnection.
    /// </summary>
    public event EventHandler<DisconnectionEventArgs> DisconnectionExceptionHandler;

    #region Properties

    /// <summary>
    /// Gets the list of discovered devices
    /// </summary>
    public ObservableCollection<DiscoveredDeviceModelView> DiscoveredDevices { get; private set; }

    /// <summary>
    /// Filled during refresh; if a MAC address is found twice, the first interface address it was
    /// found on is kept.
    /// </summary>
    public Dictionary<string, IPAddress> DiscoveredDeviceMacAddressToNetworkInterface { get; private set; }

    /// <summary>
    /// Each interface maps to a list that holds each device at most once; see
    /// AddToNicToProcessorDictionary.
    /// </summary>
    public AsyncObservableDictionary<NetworkInterface, List<DiscoveredDeviceModelView>> NicToProcessorDictionary { get; private set; }

    /// <summary>
    /// Assigned a new object when the singleton is created, so it is non-null on any instance
    /// returned by Instance.
    /// </summary>
    public object ClientLock { get; set; }

    /// <summary>
    /// Gets the singlton instance of Device IP Model View
    /// </summary>
    public static DeviceIPModelView Instance
    {
        get
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops two threads that both passed the outer test from creating two
            // instances.
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        DeviceIPModelView newInstance = new DeviceIPModelView();
                        newInstance.ClientLock = new object();
                        instance = newInstance;
                    }
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// Gets whether remote access is being used
    /// </summary>
    public bool UseRemoteAccess
    {
        // Reflects the last value passed to UpdateConnectionToUse; false until it is first called.
        get { return useTcpConnection; }
    }

    /// <summary>
    /// Gets or sets the time to live for multicast message.
    /// </summary>
    public short TimeToLive
    {
        get { return timeToLive; }
        set
        {
            if (timeToLive != value)
            {
                timeToLive = value;
            }
        }
    }

    /// <summary>
    /// Gets and sets the dev type to be included while sending discover message.
    /// </summary>
    string devTypesToInclude = string.Empty;

    /// <summary>
    /// Matched by substring against each device's DEVTYPE tag, so "AB,CD" admits a device of type
    /// "CD" and also any type that is a substring such as "B". An empty string turns the filter
    /// off.
    /// </summary>
    public string DevTypesToInclude
    {
        get { return devTypesToInclude; }
        set { devTypesToInclude = value; }
    }

    private static ILogger<DeviceIPModelView> Log
    {
        get { return BelridorLogging<DeviceIPModelView>.Log; }
    }
    #endregion Properties

    #region Methods

    private DeviceIPModelView()
    {
        this.InitializeMyself();

        DiscoveredDevices = new ObservableCollection<DiscoveredDeviceModelView>();
        DiscoveredDeviceMacAddressToNetworkInterface = new Dictionary<string, IPAddress>();
        NicToProcessorDictionary = new AsyncObservableDictionary<NetworkInterface, List<DiscoveredDeviceModelView>>();
    }

    /// <summary>
    /// Update all connected devices to detect if we are using local or TCP connection.
    /// </summary>
    public void UpdateConnectionToUse(bool useTcp)
    {
        useTcpConnection = useTcp;
    }

    /// <summary>
    /// Requeries all connected IP devies to update device information
    /// </summary>
    public void RefreshConnectedDevices()
    {
        RefreshConnectedDevices(messageTimeout, sendCount);
    }

    /// <summary>
    /// Held for the whole of each local or remote discovery, so two searches never run at once.
    /// </summary>
    private object searchLock = new object();

    /// <summary>
    /// Requeries all connected IP devices to update device information for given systemID.
    /// </summary>
    /// <param name="systemID">systemID for which connected IP devices to be queried.</param>
    public void RefreshConnectedDevices(ushort systemID)
    {
        // Uses the default timeout of 4000 ms and a single send.
        RefreshConnectedDevices(messageTimeout, sendCount, systemID);
    }

    /// <summary>
    /// Requeries all connected IP devices to update device information for given systemID.
    /// </summary>
    /// <param name="messageTimeout">messageTimeout. milliseconds to wait to receive response before timing out.</param>
    /// <param name="sendCount">Number of times to send message</param>
    /// <param name="systemID">systemID for which connected IP devices to be queried.</param>
    public void RefreshConnectedDevices(int messageTimeout, int sendCount, ushort systemID)
    {
        // The lists are cleared before searching, so they are empty while the search runs and stay
        // empty if it finds nothing.
        ResetDeviceLists();

        if (useTcpConnection)
        {
            // Remote mode queries only the given system; local mode ignores systemID and searches
            // every interface.
            GetDevicesOnRemoteAccess(true, systemID);
        }
        else
        {
            GetDevicesOnAllNetworInterfaces(messageTimeout, sendCount);
        }
    }

    /// <summary>
    /// Requeries all connected IP devices to update device information
    /// </summary>
    /// <param name="messageTimeout">Time in milliseconds to wait to receive response before timing out</param>
    /// <param name="sendCount">Number of times to send message</param>
    public void RefreshConnectedDevices(int messageTimeout, int sendCount)
    {
        ResetDeviceLists();

        if (useTcpConnection)
        {
            // Without a system ID, every system in the first domain that uses a TCP connection is
            // queried.
            GetDevicesOnRemoteAccess(true);
        }
        else
        {
            GetDevicesOnAllNetworInterfaces(messageTimeout, sendCount);
        }
    }

    /// <summary>
    /// Cleanup memory for this instance
    /// </summary>
    public static void Cleanup()
    {
        // Clears the lists and drops the singleton, so the next Instance access builds a new one
        // with a new ClientLock.
        lock (instanceLock)
        {
            if (instance != null)
            {
                instance.ResetDeviceLists();
                instance = null;
            }
        }
    }

    private void ResetDeviceLists()
    {
        DiscoveredDevices.Clear();
        DiscoveredDeviceMacAddressToNetworkInterface.Clear();
        NicToProcessorDictionary.Clear();
    }

    private void GetDevicesOnAllNetworInterfaces(int messageTimeout, int sendCount)
    {
        // Loopback interfaces are skipped; each remaining interface is searched in turn, and the
        // search lock is taken once per interface.
        ObservableCollection<NetworkInterface> allNetworkInterfaces = new ObservableCollection<NetworkInterface>(NetworkInterface.GetAllNetworkInterfaces().ToList());
        foreach (NetworkInterface networkInterface in allNetworkInterfaces)
        {
            if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            {
                GetDevicesOnNetworkInterface(networkInterface, messageTimeout, sendCount);
            }
        }
    }

    internal string UpdateDeviceViaUDPMulticast(DiscoveredDeviceModelView discoveredDeviceModelView, IPAddress localAddressToUse)
    {
        return UpdateDeviceUsingLocalAddress(discoveredDeviceModelView, localAddressToUse);
    }

    /// <summary>
    /// Update the properties of discovered device
    /// </summary>
    /// <param name="discoveredDeviceModelView">The discovered device Model View</param>
    /// <param name="localAddressToUse">The local address of the NIC to use for connection</param>
    /// <param name="systemId">Id for System</param>
    /// <returns>Device UDP Multicast Address</returns>
    public string UpdateDevice(DiscoveredDeviceModelView discoveredDeviceModelView, IPAddress localAddressToUse, ushort systemId)
    {
        string discoveredDevice = string.Empty;
        // The connection mode chooses the route: remote mode ignores localAddressToUse and local
        // mode ignores systemId.
        if (useTcpConnection)
        {
            discoveredDevice = UpdateDeviceUsingRemoteAccess(discoveredDeviceModelView, systemId);
        }
        else
        {
            discoveredDevice = UpdateDeviceUsingLocalAddress(discoveredDeviceModelView, localAddressToUse);
        }

        return discoveredDevice;
    }

    private string UpdateDeviceUsingLocalAddress(DiscoveredDeviceModelView discoveredDeviceModelView, IPAddress localAddressToUse)
    {
        string discoveredDevice = string.Empty;
        try
        {
            discoveredDevice = CommunicationManager.UpdateDevice(discoveredDeviceModelView.DiscoveredDevice, localAddressToUse, TimeToLive);
        }
        catch (SocketException exception)
        {
            // If the local address is not on this machine, for example because the adapter went
            // away after discovery, the error is only logged and an empty string is returned;
            // every other socket error goes to the caller.
            if (exception.SocketErrorCode == SocketError.AddressNotAvailable)
            {
                Log.LogInformation("LocalAddressToUse: {LocalAddressToUse}, discoveredDeviceModelView.DiscoveredDevice.Address {DiscoveredDeviceAddress}", localAddressToUse.ToString(), discoveredDeviceModelView.DiscoveredDevice.LocalNicIPAddress);
            }
            else
            {
                throw;
            }
        }

        return discoveredDevice;
    }

    /// <summary>
    /// Update the properties of discovered device
    /// </summary>
    /// <param name="discoveredDeviceModelView">The discovered device Model View</param>
    /// <param name="systemId">System ID</param>
    /// <returns>Device UDP Multicast Address</returns>
    private string UpdateDeviceUsingRemoteAccess(DiscoveredDeviceModelView discoveredDeviceModelView, ushort systemId)
    {
        var monitorClient = Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.MonitorClient.GetInstance;
        IDeviceIPServer server = RuntimeServerProxy.RuntimeServerProxy.GetInstance(monitorClient).GetDeviceIPServer();
        // Removing the handler before adding it means repeated updates leave one subscription on
        // the server object, not one per call.
        server.DisconnectionEvent -= HandleDisconnectionEvent;
        server.DisconnectionEvent += HandleDisconnectionEvent;
        return server.UpdateDevice(discoveredDeviceModelView.DiscoveredDevice, systemId);
    }

    /// <summary>
    /// Returns thie device with the matching uniqe address if found or null
    /// </summary>
    /// <param name="macAddress">The MAC address of the matching device</param>
    /// <returns>A matching <see cref="DiscoveredDeviceModelView"/></returns>
    public DiscoveredDeviceModelView GetDeviceWithMacAddress(string macAddress)
    {
        foreach (DiscoveredDeviceModelView device in DiscoveredDevices)
        {
            // Case-insensitive, so "00-1A-2B" matches "00-1a-2b"; the first match in
            // DiscoveredDevices wins and null means no match.
            if (string.Compare(macAddress, device.MacAddress, true) == 0)
            {
                return device;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns thie device with the matching serial number if found or null
    /// </summary>
    /// <param name="serialNumber">The Serial Number of the matching device</param>
    /// <returns>A matching <see cref="DiscoveredDeviceModelView"/></returns>
    public DiscoveredDeviceModelView GetDeviceWithSerialNumber(string serialNumber)
    {
        uint firstSerialNumber = 0;
        uint secondSerialNumber = 0;
        DiscoveredDeviceModelView matchedDevice = null;

        foreach (DiscoveredDeviceModelView device in DiscoveredDevices)
        {
            // When both serial numbers parse as hex they are compared as numbers, so "1F" matches
            // "001f" (both 31). If either fails to parse, the match falls back to a
            // case-insensitive text comparison.
            if (UInt32.TryParse(serialNumber, NumberStyles.HexNumber, I18NManager.CurrentCulture, out firstSerialNumber)
                && UInt32.TryParse(device.SerialNumber, NumberStyles.HexNumber, I18NManager.CurrentCulture, out secondSerialNumber))
            {
                if (firstSerialNumber == secondSerialNumber)
                {
                    matchedDevice = device;
                    break;
                }
            }
            else if (string.Compare(serialNumber, device.SerialNumber, true) == 0)
            {
                matchedDevice = device;
                break;
            }
        }

        return matchedDevice;
    }

    /// <summary>
    /// Returns a device on the current network via a Belridor discover message
    /// </summary>
    /// <param name="macAddress">The MAC address of the matching device</param>
    /// <param name="systemAddress">The system adress to filter to find device</param>
    /// <returns>A matching <see cref="DiscoveredDeviceModelView"/></returns>
    public DiscoveredDeviceModelView GetDeviceFromNetwork(string macAddress, ushort systemAddress)
    {
        // Runs a new search instead of reading DiscoveredDevices, and compares MAC addresses with
        // case-sensitive equality, unlike GetDeviceWithMacAddress.
        return GetAllDevicesOnNetwork(systemAddress).FirstOrDefault(t => t.MacAddress == macAddress);
    }

    private void HandleDisconnectionEvent(object sender, DisconnectionEventArgs e)
    {
        // Copying the delegate first means a subscriber that unsubscribes between the null test
        // and the call cannot cause a null call; the event is raised again with this model view as
        // sender.
        EventHandler<DisconnectionEventArgs> disconnectionExceptionHandler = DisconnectionExceptionHandler;

        if (disconnectionExceptionHandler != null)
        {
            disconnectionExceptionHandler(this, e);
        }
    }

    #region Get Devices

    /// <summary>
    /// Returns a list of devices from all networks
    /// </summary>
    /// <param name="systemAddress">The system adress to filter to find device</param>
    /// <returns>A list of <see cref="DiscoveredDeviceModelView"/>s</returns>
    private List<DiscoveredDeviceModelView> GetAllDevicesOnNetwork(ushort systemAddress)
    {
        List<DiscoveredDeviceModelView> allDiscoveredDevicesOnNetwork = new List<DiscoveredDeviceModelView>();
        if (useTcpConnection)
        {
            // Calls with updateState false, so the stored collections are left as they are.
            allDiscoveredDevicesOnNetwork.AddRange(GetDevicesOnRemoteAccess(false, systemAddress));
        }
        else
        {
            ObservableCollection<NetworkInterface> allNetworkInterfaces = new ObservableCollection<NetworkInterface>(NetworkInterface.GetAllNetworkInterfaces().ToList());
            foreach (NetworkInterface networkInterface in allNetworkInterfaces)
            {
                if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    IPAddress networkInterfaceIPv4Address = GetIPv4AddressForNetworkInterface(networkInterface);

                    if (networkInterfaceIPv4Address != null)
                    {
                        // Uses the class defaults for timeout and send count, not values from the
                        // caller.
                        allDiscoveredDevicesOnNetwork.AddRange(GetDevicesOnIPAddress(networkInterfaceIPv4Address, messageTimeout, sendCount, networkInterface.Name));
                    }
                }
            }
        }

        return allDiscoveredDevicesOnNetwork;
    }

    private void GetDevicesOnNetworkInterface(NetworkInterface networkInterface, int messageTimeout, int sendCount)
    {
        IPAddress networkInterfaceIPv4Address = GetIPv4AddressForNetworkInterface(networkInterface);

        if (networkInterfaceIPv4Address != null)
        {
            List<DiscoveredDeviceModelView> discoveredDevicesOnInterface = GetDevicesOnIPAddress(networkInterfaceIPv4Address, messageTimeout, sendCount, networkInterface.Name);
            foreach (DiscoveredDeviceModelView discoveredDeviceModelView in discoveredDevicesOnInterface)
            {
                // Only devices with a real address are stored; each one is added to the interface
                // map, the flat list and the MAC map, in that order.
                if (!discoveredDeviceModelView.IPAddress.Equals(BlankIPAddress))
                {
                    AddToNicToProcessorDictionary(networkInterface, discoveredDeviceModelView);
                    DiscoveredDevices.Add(discoveredDeviceModelView);
                    try
                    {
                        // Dictionary.Add throws if the MAC address is already present; the error
                        // is logged on the dispatcher, and the device stays in the other two
                        // collections with its first interface address kept.
                        DiscoveredDeviceMacAddressToNetworkInterface.Add(discoveredDeviceModelView.MacAddress, networkInterfaceIPv4Address);
                    }
                    catch (Exception e)
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new SendOrPostCallback((a) =>
                        {
                            Log.LogError(e);
                        }), null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns a list of devices on the network through the specificed IP address
    /// </summary>
    /// <param name="networkInterfaceIPv4Address">The local address we are sending through</param>
    /// <returns>A list of found processoer models</returns>
    private List<DiscoveredDeviceModelView> GetDevicesOnIPAddress(IPAddress networkInterfaceIPv4Address, int messageTimeout, int sendCount, string interfaceName = "")
    {
        lock (searchLock)
        {
            IList<DiscoveredDevice> discoveredDevices = null;
            List<DiscoveredDeviceModelView> discoveredProcessors = new List<DiscoveredDeviceModelView>();
            uint membershipStatusRetryCount = GulliverConfiguration.Instance.MulticastMembershipStatusRetryCount;

            try
            {
                // Every interface passes the same retry count from configuration, along with this
                // class's time to live.
                discoveredDevices = CommunicationManager.Discover(networkInterfaceIPv4Address, messageTimeout, TimeToLive, sendCount, membershipStatusRetryCount, interfaceName);

                if (discoveredDevices != null)
                {
                    foreach (DiscoveredDevice discoveredDevice in discoveredDevices)
                    {
                        try
                        {
                            // A device whose tags lack a key the filter reads throws here, and the
                            // empty catch below skips only that device. If Discover itself fails,
                            // the outer catch returns an empty list.
                            if (string.IsNullOrEmpty(DevTypesToInclude) || discoveredDevice.DiscoveredDeviceTags["PRODTYPE"].Value == CONNECTBRIDGE || DevTypesToInclude.Contains(discoveredDevice.DiscoveredDeviceTags["DEVTYPE"].Value))
                            {
                                // Devices that pass the type filter are still dropped unless
                                // IsCompatibleToProduct accepts them.
                                if (DiscoveredDeviceModelView.IsCompatibleToProduct(discoveredDevice))
                                {
                                    discoveredProcessors.Add(new DiscoveredDeviceModelView(discoveredDevice));
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Local device discovery failed.");
            }

            return discoveredProcessors;
        }
    }

    /// <summary>
    /// Returns a list of devices on the network through the remote access
    /// </summary>
    /// <returns>A list of found processoer models</returns>
    private List<DiscoveredDeviceModelView> GetDevicesOnRemoteAccess(bool updateState)
    {
        List<DiscoveredDeviceModelView> discoveredDevices = new List<DiscoveredDeviceModelView>();
        var systems = Belridor.Gulliver.DomainObjects.Project.Fetch().GetDomains()[0].GetChildProcessorSystems();
        for (int index = 0; index < systems.Count; index++)
        {
            if (systems[index].UseTcpConnection)
            {
                // The domain stores system addresses starting at one and the server expects a
                // zero-based ID, so a system at address 3 is queried as ID 2.
                discoveredDevices.AddRange(GetDevicesOnRemoteAccess(updateState, (ushort)(systems[index].AddressOfSystemInDomainOneBased - 1)));
            }
        }

        return discoveredDevices;
    }

    /// <summary>
    /// Returns a list of devices on the network through the remote access
    /// </summary>
    /// <param name="systemId">SystemId</param>
    /// <returns>A list of found processoer models</returns>
    private List<DiscoveredDeviceModelView> GetDevicesOnRemoteAccess(bool updateState, ushort systemId)
    {
        lock (searchLock)
        {
            IList<DiscoveredDevice> discoveredDevices = null;
            List<DiscoveredDeviceModelView> discoveredProcessors = new List<DiscoveredDeviceModelView>();

            try
            {
                // Any failure while querying the server is caught below and gives an empty or
                // partly filled list.
                discoveredDevices = RuntimeServerProxy.RuntimeServerProxy.GetInstance(Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.MonitorClient.GetInstance).GetDeviceIPServer().SendDiscovery(systemId);
                if (discoveredDevices != null)
                {
                    NetworkInterface currentNetowrkInterface = null;
                    foreach (DiscoveredDevice discoveredDevice in discoveredDevices)
                    {

                        bool includeDevice;
                        try
                        {
                            includeDevice = string.IsNullOrEmpty(DevTypesToInclude) || DevTypesToInclude.Contains(discoveredDevice.DiscoveredDeviceTags["DEVTYPE"].Value);
                        }
                        catch (Exception e)
                        {
                            Log.LogError(e, "Remote device has no usable DEVTYPE tag.");
                            continue;
                        }

                        if (includeDevice)
                        {
                            DiscoveredDeviceModelView discoveredDeviceModleView = new DiscoveredDeviceModelView(discoveredDevice);
                            discoveredProcessors.Add(discoveredDeviceModleView);
                            if (updateState)
                            {
                                DiscoveredDevices.Add(discoveredDeviceModleView);
                                // The last matched interface is kept, and the interfaces are
                                // listed again only when a device's local NIC address is not on
                                // it. Consecutive devices reached through the same adapter
                                // therefore need just one lookup.
                                if (currentNetowrkInterface == null || !IsInThisInterface(currentNetowrkInterface, discoveredDevice.LocalNicIPAddress))
                                {
                                    currentNetowrkInterface = GetNetWorkInterface(discoveredDevice.LocalNicIPAddress);
                                }

                                // If no active interface owns the device's local address, the
                                // device is still added to DiscoveredDevices but to neither map.
                                if (currentNetowrkInterface != null)
                                {
                                    AddToNicToProcessorDictionary(currentNetowrkInterface, discoveredDeviceModleView);

                                    try
                                    {
                                        // A duplicate MAC address makes Add throw, and the catch
                                        // keeps the first entry without logging.
                                        DiscoveredDeviceMacAddressToNetworkInterface.Add(discoveredDeviceModleView.MacAddress, discoveredDevice.LocalNicIPAddress);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e, "Remote device discovery failed.");
            }

            return discoveredProcessors;
        }
    }

    private static NetworkInterface GetNetWorkInterface(IPAddress address)
    {
        // Returns the first interface that IsInThisInterface accepts, or null if none holds the
        // address.
        foreach (var nuc in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
        {
            if (IsInThisInterface(nuc, address))
            {
                return nuc;
            }
        }

        return null;
    }

    private static bool IsInThisInterface(NetworkInterface nic, IPAddress address)
    {

        bool foundMatchingAddress = false;
        // Interfaces that are not Up never match, even if one of their IPv4 addresses equals the
        // given address.
        if (nic.OperationalStatus == OperationalStatus.Up)
        {
            foreach (var nicAddress in nic.GetIPProperties().UnicastAddresses)
            {
                if (nicAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                {
                    if (address.Equals(nicAddress.Address))
                    {
                        foundMatchingAddress = true;
                        break;
                    }
                }
            }
        }

        return foundMatchingAddress;
    }

    private static IPAddress GetIPv4AddressForNetworkInterface(NetworkInterface networkInterface)
    {
        // Returns the first IPv4 unicast address in the interface's list, or null if it has only
        // IPv6 addresses; callers skip interfaces that give null. The interface's operational
        // status is not checked here.
        IPAddress iPv4Address = null;
        UnicastIPAddressInformationCollection unicastAddressesCollection = networkInterface.GetIPProperties().UnicastAddresses;
        foreach (IPAddressInformation ipAddress in unicastAddressesCollection)
        {
            if (ipAddress.Address.AddressFamily == AddressFamily.InterNetwork)
            {
                iPv4Address = ipAddress.Address;
                break;
            }
        }

        return iPv4Address;
    }

    private void AddToNicToProcessorDictionary(NetworkInterface networkInterface, DiscoveredDeviceModelView discoveredDeviceModelView)
    {
        if (NicToProcessorDictionary.ContainsKey(networkInterface))
        {
            List<DiscoveredDeviceModelView> listOfProcessors = NicToProcessorDictionary[networkInterface];

            // Stops the same device from being listed twice under one interface; an interface seen
            // for the first time gets a new one-item list.
            if (!listOfProcessors.Contains(discoveredDeviceModelView))
            {
                listOfProcessors.Add(discoveredDeviceModelView);
            }
        }
        else
        {
            NicToProcessorDictionary.Add(networkInterface, new List<DiscoveredDeviceModelView>() { discoveredDeviceModelView });
        }
    }

    #endregion

    #endregion

}
