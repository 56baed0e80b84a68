/*
 * Works out which local IPv4 address reaches a processor and records it in GulliverConfiguration,
 * either in memory or, in some cases, in the config file. ProcessorCommunicator has two discovery
 * paths. The first starts an external discoverer and waits on a shared wait handle for the first
 * accepted device, then picks the local address whose octets match that device's IP address. The
 * second binds a UDP socket on one NIC, joins a multicast group, sends a request and lets a
 * background thread collect replies for a fixed window. The static ProcessorDiscoverer class
 * classifies the saved address and calls the communicator, or its internal delegates, to confirm
 * or replace it. Per-search state lives in instance fields, so one instance runs one search at a
 * time, and the static methods create a fresh instance per call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.ProcessorInformation;

/// <summary>
/// The communicator with the processor.
/// Searches for devices of a given type.
/// </summary>
[BelridorLogging]
internal class ProcessorCommunicator
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Request sent to the multicast group. A reply is kept only if it starts with the preamble
    /// below, compared ordinally and case-sensitively.
    /// </summary>
    private const string discoveryCommand = "<BELRIDOR=1>";
    private const string discoveryCommandResponsePreamble = "<BELRIDOR=2>";
    /// <summary>
    /// Random local ports are drawn from 1024 up to 4999, because Random.Next excludes
    /// maxRandomPortValue.
    /// </summary>
    private const int minRandomPortValue = 1024;
    /// <summary>
    /// GetFreeUDPPort throws on the 101st draw, so at most 100 candidate ports are checked.
    /// </summary>
    private const int maxNumberOfPortsToTest = 100;
    private const int maxRandomPortValue = 5000;
    /// <summary>
    /// The group and port that the request is sent to: the setting CommunicationManager.MulticastEndPoint
    /// of the same discovery protocol (224.0.37.42:2647 unless set). multicastPort is also kept out of
    /// the local ports chosen for binding.
    /// </summary>
    private static string multicastIPAddressText => Belridor.DeviceIP.CommunicationManager.MulticastEndPoint.Address.ToString();
    private static int multicastPort => Belridor.DeviceIP.CommunicationManager.MulticastEndPoint.Port;
    /// <summary>
    /// Each received datagram is read into a fresh buffer of this size, and the unused tail is
    /// trimmed as zero bytes.
    /// </summary>
    private const int receivedDataBufferSize = 1024;
    /// <summary>
    /// Receive window in milliseconds for the multicast path, measured from the start of the
    /// receive thread.
    /// </summary>
    private const int timeout = 1000;
    /// <summary>
    /// How long, in milliseconds, the discoverer path waits for an accepted device before it stops
    /// discovery and reports none.
    /// </summary>
    private const int discoveryWaitTimeout = 6000;

    private List<IPAddress> localIPAddressesChecked;
    /// <summary>
    /// The type is fully qualified because, inside this namespace, the simple name
    /// ProcessorDiscoverer resolves to the static class declared below. The field is non-null only
    /// while a discovery runs, and StopProcessorDiscovery sets it back to null.
    /// </summary>
    private Belridor.Gulliver.Infrastructure.ProcessorDiscoverer processorDiscoverer;
    /// <summary>
    /// TXT record of the last accepted device. It is cleared at the start of each discovery and is
    /// read only after discoveryWaitHandle has been signaled.
    /// </summary>
    private Dictionary<TxtRecordFields, string> discoveredProcessorRecord;
    /// <summary>
    /// MAC filter read by the DeviceFound handler. Null or empty means the first device reported is
    /// accepted.
    /// </summary>
    private string macAddressToSearch;
    /// <summary>
    /// Starts unsignaled. The handler signals it once per accepted device, and the search methods
    /// block on it for up to discoveryWaitTimeout.
    /// </summary>
    private readonly ManualResetEvent discoveryWaitHandle = new (false);

    /// <summary>
    /// Initializes a new instance of the <see cref="ProcessorCommunicator"/> class.
    /// </summary>
    public ProcessorCommunicator()
    {
        this.localIPAddressesChecked = new ();
    }

    /// <summary>
    /// Returns true if the given NIC has one or more processors attached to it
    /// Returns false otherwise.
    /// </summary>
    /// <param name="localIPAddress">The local ip address that we are going to test.</param>
    /// <returns>True or false.</returns>
    public bool DoesNicContainAnyProcessors(IPAddress localIPAddress)
    {
        // Runs a whole discovery and checks only the first accepted device against this one
        // address. A processor that is reported first but sits on another NIC therefore gives
        // false, even if this NIC also has one.
        return this.GetNicIpAddressWithAProcessor(new List<IPAddress>() { localIPAddress }) != null;
    }

    /// <summary>
    /// Find all processors on a given NIC
    /// </summary>
    /// <param name="localIPAddress">The local ip address of the NIC to test.</param>
    /// <returns>A list of processors on the NIC</returns>
    private List<DiscoveredDevice> FindAllProcessorsOnNic(IPAddress localIPAddress)
    {
        this.localIPAddressesChecked.Add(localIPAddress);

        // portsToAvoid already holds multicastPort, so GetFreeUDPPort always draws a random port
        // and never returns 0. The list is also mutable, so failed ports can be added to it.
        Socket socket = BindToLocalPort(localIPAddress, new List<int> { multicastPort });
        IPAddress multicastIPAddress = IPAddress.Parse(multicastIPAddressText);

        DiscoveryReceiveThreadData data = null;
        Thread t = null;
        try
        {
            // Must come after the bind, because JoinMulticastGroup reads the socket's LocalEndPoint,
            // which is set by Bind.
            JoinMulticastGroup(socket, multicastIPAddress);

            data = new(socket, timeout);
            // A background thread does not keep the process alive if the app exits during the receive
            // window.
            t = new (DiscoveryReceiveThreadRoutine) { IsBackground = true };

            // The thread starts before the request is sent, so the receive window already covers the
            // time replies arrive.
            t.Start(data);

            Send(socket, multicastIPAddress, discoveryCommand);
        }
        catch
        {
            if (t != null && t.IsAlive)
            {
                t.Join();
            }

            data?.Dispose();
            socket.Close();
            throw;
        }

        // Join blocks until the receive thread ends. The thread always sets ReceiveCompleteEvent
        // in its finally block, so this returns after about the timeout window.
        while (!data.ReceiveCompleteEvent.WaitOne(0, false))
        {
            t.Join();
        }

        LeaveMulticastGroup(socket, multicastIPAddress);

        // The socket belongs to this method; DiscoveryReceiveThreadData.Dispose does not close it.
        socket.Close();

        // The list is taken before Dispose, which only closes the event, so the returned list
        // stays usable.
        List<DiscoveredDevice> retVal = data.DiscoveredDevices;

        data.Dispose();
        return retVal;
    }

    /// <summary>
    /// Discovers the processors on the system.
    /// The result (if success) is returned as a list of TXT records from the processors.
    /// </summary>
    private void DiscoverProcessorsOnSystem()
    {
        // The member which contains the TXT record(s) of the device that was found last.
        this.discoveredProcessorRecord = null;

        // Make sure any previous processor discoverer is stopped.
        this.StopProcessorDiscovery();

        // Getting ready for this round, so WaitOne blocks until a device is accepted.
        this.discoveryWaitHandle.Reset();

        // A new discoverer is created for every search, after any previous one has been
        // unsubscribed and disposed.
        this.processorDiscoverer = new ();

        // The handler is subscribed before StartDiscovery, so a device reported right away still
        // reaches it.
        this.processorDiscoverer.DeviceFound += this.ProcessorDiscoverer_DeviceFound;

        Log.LogInformation(
            "Discovery started to update current LocalIPAddressForProcessorCommunications : {LocalIPAddress}",
            GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications);

        // Returns without waiting. Callers then block on discoveryWaitHandle, and the handler or
        // the timeout branch stops the discoverer.
        this.processorDiscoverer.StartDiscovery();
    }

    // ***********
    // METHODS: subscription and unsubscription to events.
    // ***********
    /// <summary>
    /// Occurs, when processor discoverer finds a device.
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The event arguments.</param>
    private void ProcessorDiscoverer_DeviceFound(object sender, EventArgs e)
    {
        // Events whose args are not DeviceDiscoveryEventArgs are ignored, and discovery continues.
        if (e is DeviceDiscoveryEventArgs args)
        {
            // Let's consider the appropriate mac address, if it has been specified.
            if (string.IsNullOrEmpty(this.macAddressToSearch)
            || NetworkUtilities.AreMacAddressesEqual(args.TextRecords[TxtRecordFields.MACADDR], this.macAddressToSearch))
            {
                // The record is stored before Set, so the thread released by Set reads this
                // device's record.
                this.discoveredProcessorRecord = args.TextRecords;

                // Discovery is stopped before signaling, so no later device can overwrite the
                // record the waiter is about to read.
                this.StopProcessorDiscovery();
                // Set releases the thread blocked in WaitOne. The handle stays signaled until the
                // next search resets it.
                this.discoveryWaitHandle.Set();
            }
        }
    }

    /// <summary>
    /// Stops the processor discovery.
    /// </summary>
    private void StopProcessorDiscovery()
    {
        // The null check makes repeat calls harmless, since both the handler and the timeout
        // branch of a search may call this.
        if (this.processorDiscoverer != null)
        {
            // Unsubscribing before Dispose stops any further DeviceFound callbacks into this
            // instance.
            this.processorDiscoverer.DeviceFound -= this.ProcessorDiscoverer_DeviceFound;
            this.processorDiscoverer.Dispose();
            this.processorDiscoverer = null;
            Log.LogInformation(
            "Discovery finished to update LocalIPAddressForProcessorCommunications: {LocalIPAddress}",
            GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications);
        }
    }

    /// <summary>
    /// Finds the NIC with processors on it.
    /// </summary>
    /// <returns>the IPAddress of the NIC with the processor on it. Null if none was found.</returns>
    public IPAddress FindNicWithProcessorsOnIt()
    {
        List<IPAddress> nicIPAddresses = LocalIPAddressInformation.GetAllIPV4AddressesOnThisMachine();
        // Any device accepted by discovery is matched against every IPv4 address of the machine.
        return this.GetNicIpAddressWithAProcessor(nicIPAddresses);
    }

    /// <summary>
    /// Gets the NIC IP address with a processor.
    /// </summary>
    /// <param name="nicIPAddresses">The nic IP addresses.</param>
    /// <returns>
    /// The network interface card IP addresss where there is a processor or null if no processor was found.
    /// </returns>
    private IPAddress GetNicIpAddressWithAProcessor(List<IPAddress> nicIPAddresses)
    {
        IPAddress nicIPAddressWithProcessor = null;

        // Uses whatever MAC filter is in macAddressToSearch. FindNicWithProcessorHavingMacAddress
        // clears it afterwards, so here it accepts any device.
        this.DiscoverProcessorsOnSystem();

        // At least one device found. Let's do our analysis!
        if (this.discoveryWaitHandle.WaitOne(discoveryWaitTimeout))
        {
            // IPAddress.Parse throws FormatException if the record's IPADDRESS text is not an
            // address.
            IPAddress processorIPAddress = IPAddress.Parse(this.discoveredProcessorRecord[TxtRecordFields.IPADDRESS]);
            nicIPAddressWithProcessor = this.CompareNicAndProcAddressForAllOctets(processorIPAddress, nicIPAddresses);
        }
        else
        {
            // On timeout no handler has stopped the discoverer, so it is stopped here before
            // returning null.
            this.StopProcessorDiscovery();
        }

        return nicIPAddressWithProcessor;
    }

    /// <summary>
    /// Determines whether there are any radio ra2 main repeater on nic.
    /// </summary>
    /// <param name="localIPAddress">The local IP address.</param>
    /// <returns>true if radio ra2 main repeater is present; False Otherwise.</returns>
    public bool AreThereAnyRadioRA2MainRepeaterOnNic(IPAddress localIPAddress)
    {
        // Let's find all processors on the given NIC and see if the RadioRA2 main repeater is there.
        var devices = this.FindAllProcessorsOnNic(localIPAddress);

        foreach (var device in devices)
        {
            // Devices have already been filtered to processors by the receive routine. The first
            // one flagged IsMainRepeater gives true, and an empty list gives false.
            if (device.IsMainRepeater)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A Method to find the network card in current machine that is connected to a device with the specified MAC address.
    /// </summary>
    /// <param name="macAddress">
    /// String that specifies the mac address of the device <See cref="TxtRecordFields.MACADDR"/> that must be connected to
    /// the network card.
    /// This may be null in which case we will pick the first device we get.
    /// </param>
    /// <returns>The IPAddress of the network card if found. Null if not found.</returns>
    public IPAddress FindNicWithProcessorHavingMacAddress(string macAddress)
    {
        IPAddress nicIPAddressWithProcessor = null;

        // Set before discovery starts, because the DeviceFound handler reads it for every device.
        // It is reset to null before returning, so later searches on this instance accept any
        // device.
        this.macAddressToSearch = macAddress;

        this.DiscoverProcessorsOnSystem();

        // At least one device found. Let's do our analysis!
        if (this.discoveryWaitHandle.WaitOne(discoveryWaitTimeout))
        {
            IPAddress processorIPAddress = IPAddress.Parse(this.discoveredProcessorRecord[TxtRecordFields.IPADDRESS]);
            // The accepted device is matched against all IPv4 addresses of the machine, in the
            // order LocalIPAddressInformation returns them.
            nicIPAddressWithProcessor = this.CompareNicAndProcAddressForAllOctets(processorIPAddress, LocalIPAddressInformation.GetAllIPV4AddressesOnThisMachine());
        }
        else
        {
            this.StopProcessorDiscovery();
        }

        // We have done our job. Let's reset all our flags/internal fields
        this.macAddressToSearch = null;

        return nicIPAddressWithProcessor;
    }

    /// <summary>
    /// Returns the NIC that best matches the processor address, or null. It tries octetNumber 3,
    /// then 2, then 1; within each pass the first NIC in list order for which CheckOctet is true
    /// wins. For example, with NICs [A, B], where only B passes at 3 and A passes at 2, B is
    /// returned. A match at a higher octetNumber always beats any match at a lower one.
    /// </summary>
    private IPAddress CompareNicAndProcAddressForAllOctets(IPAddress processorIPAddress, List<IPAddress> nicIPAddresses)
    {
        IPAddress nicIPAddressWithProcessor = null;
        for (int octetNumber = 3; octetNumber >= 1; octetNumber--)
        {
            foreach (IPAddress nicAddress in nicIPAddresses)
            {
                if (NetworkUtilities.CheckOctet(nicAddress.GetAddressBytes(), processorIPAddress.GetAddressBytes(), octetNumber))
                {
                    nicIPAddressWithProcessor = nicAddress;
                    break;
                }
            }

            // Leave the outer loop once a pass has found a NIC, so lower octet numbers are never
            // tried.
            if (nicIPAddressWithProcessor != null)
            {
                break;
            }
        }

        return nicIPAddressWithProcessor;
    }

    /// <summary>
    /// Receives the discovery responses on the socket until the timeout expires
    /// and collects the processors that answered.
    /// </summary>
    /// <param name="data">The <see cref="DiscoveryReceiveThreadData"/> for this receive.</param>
    private static void DiscoveryReceiveThreadRoutine(object data)
    {
        DiscoveryReceiveThreadData threadData = (DiscoveryReceiveThreadData)data;
        Queue<byte[]> receivedBuffers = new ();
        // The window is timed from when the thread starts running, not from when the request is
        // sent.
        DateTime endTime = DateTime.Now.AddMilliseconds(threadData.Timeout);

        try
        {
            while (DateTime.Compare(DateTime.Now, endTime) <= 0)
            {
                // Checking Available first avoids a blocking Receive, so the loop keeps to its
                // deadline even when nothing arrives.
                if (threadData.Socket.Available > 0)
                {
                    // A new buffer per datagram is needed because the buffers are queued and
                    // parsed only after the window ends.
                    byte[] buffer = new byte[receivedDataBufferSize];
                    threadData.Socket.Receive(buffer);
                    receivedBuffers.Enqueue(buffer);
                }

                // The 1 ms sleep keeps the polling loop from spinning a core during the window.
                Thread.Sleep(1);
            }

            foreach (byte[] buffer in receivedBuffers)
            {
                // Decoded as ASCII. Trim removes the zero padding left in the fixed-size buffer.
                string response = Encoding.ASCII.GetString(buffer).Trim('\0');
                if (!string.IsNullOrEmpty(response) && response.StartsWith(discoveryCommandResponsePreamble, StringComparison.Ordinal))
                {
                    // Each reply with the preamble is parsed into a DiscoveredDevice, and only
                    // those reporting IsProcessor are kept.
                    DiscoveredDevice device = new (response);
                    if (device.IsProcessor)
                    {
                        threadData.DiscoveredDevices.Add(device);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception ends the routine after logging. Devices are parsed only after the
            // window, so an error during receiving leaves the list empty.
            Log.LogError(ex);
        }
        finally
        {
            // Always signaled, so FindAllProcessorsOnNic is never left waiting when the routine
            // fails.
            threadData.ReceiveCompleteEvent.Set();
        }
    }

    /// <summary>
    /// Creates a UDP socket bound to a free port on the given local address.
    /// </summary>
    /// <param name="localIPAddress">The local ip address to bind to.</param>
    /// <param name="portsToAvoid">The ports that must not be used.</param>
    /// <returns>The socket.</returns>
    private static Socket BindToLocalPort(IPAddress localIPAddress, ICollection<int> portsToAvoid)
    {
        int attemptNumber = 1;
        // The loop runs while attemptNumber < maxAttempts, so binding is attempted with attempt
        // numbers 1 and 2.
        int maxAttempts = 3;
        Socket socket = null;

        while (attemptNumber < maxAttempts)
        {
            // A new port is picked on every attempt, so a port that failed to bind is not reused.
            int localPort = GetFreeUDPPort(localIPAddress, portsToAvoid);
            try
            {
                socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Binding to the given local address ties the request and the multicast membership
                // to that NIC.
                socket.Bind(new IPEndPoint(localIPAddress, localPort));
            }
            catch (SocketException ex)
            {
                socket?.Close();
                if (attemptNumber < maxAttempts - 1)
                {
                    Log.LogInformation(
                        "BindToLocalPort. Socket creation attempt number= {AttemptNumber} and port number = {LocalPort}",
                        attemptNumber.ToString(),
                        localPort);
                    Log.LogError(ex);
                    // This adds to the caller's collection, so GetFreeUDPPort skips this port on
                    // the next attempt.
                    portsToAvoid.Add(localPort);
                    attemptNumber++;
                }
                else
                {
                    throw;
                }

                continue;
            }

            break;
        }

        return socket;
    }

    /// <summary>
    /// Gets a UDP port that is not in use on the given local address.
    /// </summary>
    /// <param name="localIPAddress">The local ip address.</param>
    /// <param name="portsToAvoid">The ports that must not be used.</param>
    /// <returns>The port, or 0 to let the system pick one.</returns>
    private static int GetFreeUDPPort(IPAddress localIPAddress, ICollection<int> portsToAvoid)
    {
        int port = int.MinValue;

        if (portsToAvoid == null || portsToAvoid.Count == 0)
        {
            // Port 0 lets the system assign a free port when there is nothing to avoid.
            port = 0;
        }
        else
        {
            Random random = new ();
            // A snapshot of the UDP ports in use on this address, taken once before drawing.
            List<int> portsInUse = LocalIPAddressInformation.GetAllUdpPortsInUseOnLocalAddress(localIPAddress);
            int portsTested = 0;
            do
            {
                // Each draw is rejected while it is in portsToAvoid or in use. For example, with
                // portsToAvoid {2647}, a draw of 2647 is discarded and drawn again.
                port = random.Next(minRandomPortValue, maxRandomPortValue);
                portsTested++;
                if (portsTested > maxNumberOfPortsToTest)
                {
                    throw new BelridorException(I18NStringKey.UnableToFindFreeUdpPort);
                }
            }
            while (portsToAvoid.Contains(port) || portsInUse.Contains(port));
        }

        return port;
    }

    /// <summary>
    /// Joins on the interface of the socket's bound address. The socket must already be bound,
    /// because LocalEndPoint is read here.
    /// </summary>
    private static void JoinMulticastGroup(Socket socket, IPAddress multicastIPAddress)
    {
        socket.SetSocketOption(
            SocketOptionLevel.IP,
            SocketOptionName.AddMembership,
            new MulticastOption(multicastIPAddress, ((IPEndPoint)socket.LocalEndPoint).Address));
    }

    private static void LeaveMulticastGroup(Socket socket, IPAddress multicastIPAddress)
    {
        socket.SetSocketOption(
            SocketOptionLevel.IP,
            SocketOptionName.DropMembership,
            new MulticastOption(multicastIPAddress, ((IPEndPoint)socket.LocalEndPoint).Address));
    }

    private static void Send(Socket socket, IPAddress ipAddressToSendTo, string message)
    {
        // Sends from the bound random local port to the group on multicastPort. Replies are read
        // on the same socket.
        socket.SendTo(Encoding.ASCII.GetBytes(message), new IPEndPoint(ipAddressToSendTo, multicastPort));
    }

    /// <summary>
    /// The data shared with the discovery receive thread.
    /// </summary>
    private class DiscoveryReceiveThreadData : IDisposable
    {
        private List<DiscoveredDevice> discoveredDevices;
        private ManualResetEvent receiveCompleteEvent;
        private Socket socket;
        private int timeout;

        public DiscoveryReceiveThreadData(Socket socket, int timeout)
        {
            this.socket = socket;
            this.timeout = timeout;
            this.discoveredDevices = new ();
            this.receiveCompleteEvent = new (false);
        }

        /// <summary>
        /// Filled by the receive thread and read by FindAllProcessorsOnNic only after that thread
        /// has ended.
        /// </summary>
        public List<DiscoveredDevice> DiscoveredDevices => this.discoveredDevices;

        /// <summary>
        /// Set by the receive thread when it finishes, and owned and closed by Dispose.
        /// </summary>
        public ManualResetEvent ReceiveCompleteEvent => this.receiveCompleteEvent;

        /// <summary>
        /// Owned by the caller, which closes it. Dispose leaves it open.
        /// </summary>
        public Socket Socket => this.socket;

        public int Timeout => this.timeout;

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.receiveCompleteEvent != null)
            {
                // Only the event is closed, and the field is set to null so a second Dispose does
                // nothing.
                this.receiveCompleteEvent.Close();
                this.receiveCompleteEvent = null;
            }
        }
    }
}
#pragma warning disable IDE1006 // Naming Styles

/// <summary>
/// Finds and sets the local network interface that is used to communicate with processors.
/// </summary>
public static class ProcessorDiscoverer
{
    /// <summary>
    /// Delegate that tells whether there are any processors on a NIC.
    /// </summary>
    internal delegate bool AreThereAnyProcessorsOnNicDelegate();

    /// <summary>
    /// Delegate that finds the NIC with processors on it.
    /// </summary>
    internal delegate IPAddress FindNicWithProcessorsOnItDelegate();

    /// <summary>
    /// Internal code should call FindNicWithProcessorsOnItMethod() instead of
    /// ProcessorCommunicator.FindNicWithProcessorsOnIt().
    /// If this is null, then the method <b>CheckConfigIPAddressForProcessorCommunications</b> uses the processor communicator,
    /// else it will call this delegate instead
    /// </summary>
    internal static FindNicWithProcessorsOnItDelegate FindNicWithProcessorsOnItMethod;

    /// <summary>
    /// Internal code should call this method instead of ProcessorCommunicator.DoesNicContainAnyProcessors().
    /// If this is null, then the method <b>CheckConfigIPAddressForProcessorCommunications</b> uses the processor communicator,
    /// else it will call this delegate instead
    /// </summary>
    internal static AreThereAnyProcessorsOnNicDelegate AreThereAnyProcessorsOnNicMethod;

    /// <summary>
    /// Enum type for the return values for the method SetNicAddressThatTalksToProcessors
    /// </summary>
    public enum SetNicAddressThatTalksToProcessorsReturnValue
    {
        /// <summary>
        /// Unknown return value
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// When the valueInFile is valid
        /// </summary>
        ValueInFileIsValid,

        /// <summary>
        /// When the valueInFile is NOT valid
        /// </summary>
        ValueInFileIsNotValid,

        /// <summary>
        /// When the valueInFile is valid but no processors were found with the given ip address
        /// </summary>
        NoProcessorsFoundWithValueInFile,

        /// <summary>
        /// When NO processors were found
        /// </summary>
        NoProcessorsWereFound,

        /// <summary>
        /// When an address was set
        /// </summary>
        AddressSet,

        /// <summary>
        /// When an address was set in file
        /// </summary>
        AddressSetInFile,
    }

    /// <summary>
    /// Sets the nic address that talks to processors.
    /// Calls SetNicAddressThatTalksToProcessors(false)
    /// </summary>
    /// <returns>The return value for the operation</returns>
    public static SetNicAddressThatTalksToProcessorsReturnValue SetNicAddressThatTalksToProcessors()
    {
        // Passing false means the config file value is checked before any search of all NICs.
        return SetNicAddressThatTalksToProcessors(false);
    }

    /// <summary>
    /// We want to be able to update IP Address for procesor communications when an Belridor alarm system or installer is used.
    /// </summary>
    /// <param name="macAddress">The mac address of the device to which we want to be able to send commands to.</param>
    public static void UpdateIPAddressForProcessorCommunications(string macAddress)
    {
        ProcessorCommunicator processorCommunicator = new ();
        // A null or empty macAddress accepts the first device found.
        var ipAddress = processorCommunicator.FindNicWithProcessorHavingMacAddress(macAddress);
        // When no NIC is found, the current setting is left as it is.
        if (ipAddress != null)
        {
            GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = ipAddress;
        }
    }

    /// <summary>
    /// Are there any processors on the given Nic
    /// </summary>
    /// <param name="processorCommunicator">The processor communicator object.</param>
    /// <param name="ipAddress">The ip address</param>
    /// <returns>true or false</returns>
    private static bool AreThereAnyProcessorsOnNic(ProcessorCommunicator processorCommunicator, IPAddress ipAddress)
    {
        // With no delegate, the communicator probes the given address. A delegate takes no
        // arguments, so in that case ipAddress is not used.
        if (AreThereAnyProcessorsOnNicMethod == null)
        {
            return processorCommunicator.DoesNicContainAnyProcessors(ipAddress);
        }

        return AreThereAnyProcessorsOnNicMethod();
    }

    /// <summary>
    /// Private enum for supporting the below
    /// </summary>
    private enum ConfigIPAddressStatus
    {
        /// <summary>
        /// Only the starting value; every branch of the check replaces it.
        /// </summary>
        Unknown = 0,
        SyntacticallyInvalidIPAddress,
        DefaultIPAddress,
        /// <summary>
        /// Parsed, but not one of this machine's addresses.
        /// </summary>
        IPAddressNotOnMachine,
        /// <summary>
        /// Set only when verification is on and the probe found no processor on the configured NIC.
        /// </summary>
        IPAddressOnMachineButNoProcessorAttached,
        IPAddressOnMachineAndProcessorAttached
    }

    /// <summary>
    /// Checks the local IP address for processor communications from the config file.
    /// Calls CheckConfigIPAddressForProcessorCommunications(true)
    /// </summary>
    /// <returns>one of the flags in SetNicAddressThatTalksToProcessorsReturnValue</returns>
    public static SetNicAddressThatTalksToProcessorsReturnValue CheckConfigIPAddressForProcessorCommunications()
    {
        // Passing true means processor presence on the configured NIC is verified and, if needed,
        // all NICs are searched.
        return CheckConfigIPAddressForProcessorCommunications(true);
    }

    /// <summary>
    /// One of the GUI shells calls this on startup. The following logic is used
    /// 1. Read the local IP address from the config file.
    ///    If it is valid, on this machine and (when verifying) has a processor on it, use it.
    /// 2. Otherwise, when verifying, look for a NIC on this PC that has a processor on it.
    ///    If one is found, use it and store it in the config file when the value there was missing, invalid or 0.0.0.0.
    /// 3. Otherwise fall back to the first IPv4 address of this machine.
    ///    If the value in the config file was missing or invalid, store the fallback (or 0.0.0.0) there.
    /// </summary>
    /// <param name="verifyProcOnNic">If True, the processors on the NICs are searched for, using the internal delegates
    /// AreThereAnyProcessorsOnNicMethod and FindNicWithProcessorsOnItMethod when given, otherwise the processor communicator.</param>
    /// <returns>one of the flags in SetNicAddressThatTalksToProcessorsReturnValue</returns>
    public static SetNicAddressThatTalksToProcessorsReturnValue CheckConfigIPAddressForProcessorCommunications(bool verifyProcOnNic)
    {
        //***********************************************************************
        // C H E C K    T H E    C O N F I G    F I L E ********
        //***********************************************************************
        ConfigIPAddressStatus statusOfConfigFile = ConfigIPAddressStatus.Unknown;
        // A single communicator serves both the probe of the configured NIC and the search of all
        // NICs.
        ProcessorCommunicator processorCommunicator = new ();
        string valueInFile = null;
        IPAddress ipAddressFromFile = null;

        //1. get from config file
        if (!GulliverConfiguration.Instance.GetConfigFileKeyValueDictionary().TryGetValue("LocalIPAddressForProcessorCommunications", out valueInFile))
        {
            // A missing key, an empty value and unparsable text are all classed as
            // SyntacticallyInvalidIPAddress, so all three get the config file rewritten later.
            statusOfConfigFile = ConfigIPAddressStatus.SyntacticallyInvalidIPAddress;
        }
        else if (string.IsNullOrEmpty(valueInFile))
        {
            statusOfConfigFile = ConfigIPAddressStatus.SyntacticallyInvalidIPAddress;
        }
        else if (!IPAddress.TryParse(valueInFile, out ipAddressFromFile))
        {
            statusOfConfigFile = ConfigIPAddressStatus.SyntacticallyInvalidIPAddress;
        }
        else if (IPAddress.Any.Equals(ipAddressFromFile))
        {
            statusOfConfigFile = ConfigIPAddressStatus.DefaultIPAddress;
        }
        else if (!LocalIPAddressInformation.IsIPAddressValidOnThisMachine(ipAddressFromFile))
        {
            // treat this as different from the Any IP Address and the Syntactically wrong case
            statusOfConfigFile = ConfigIPAddressStatus.IPAddressNotOnMachine;
        }
        else if (verifyProcOnNic && !AreThereAnyProcessorsOnNic(processorCommunicator, ipAddressFromFile))
        {
            // When verifyProcOnNic is false this probe is skipped, so any address that exists on
            // this machine is accepted as valid.
            statusOfConfigFile = ConfigIPAddressStatus.IPAddressOnMachineButNoProcessorAttached;
        }
        else
        {
            statusOfConfigFile = ConfigIPAddressStatus.IPAddressOnMachineAndProcessorAttached;
            // The only path that returns early with the file value; it becomes the in-memory
            // setting as it is.
            GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = ipAddressFromFile;

            // no need to go further
            return SetNicAddressThatTalksToProcessorsReturnValue.ValueInFileIsValid;
        }

        // Note: IPAddress.Any == '0.0.0.0'
        // we have no choice but to find an nic on our own...
        IPAddress ipAddress = null;

        // run processor discovery
        if (verifyProcOnNic)
        {
            // The internal delegate replaces the communicator's search when it is set. When
            // verifyProcOnNic is false no search runs and ipAddress stays null.
            if (FindNicWithProcessorsOnItMethod != null)
            {
                ipAddress = FindNicWithProcessorsOnItMethod();
            }
            else
            {
                ipAddress = processorCommunicator.FindNicWithProcessorsOnIt();
            }
        }

        if (ipAddress != null)
        {
            GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = ipAddress;

            // since we had to guess the local ip address, store it in the file - this way we won't have to guess next time.
            if (statusOfConfigFile == ConfigIPAddressStatus.DefaultIPAddress || statusOfConfigFile == ConfigIPAddressStatus.SyntacticallyInvalidIPAddress)
            {
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair("LocalIPAddressForProcessorCommunications", ipAddress.ToString());
                return SetNicAddressThatTalksToProcessorsReturnValue.AddressSetInFile;
            }
            else
            {
                // the config file is left unchanged.
                return SetNicAddressThatTalksToProcessorsReturnValue.AddressSet;
            }
        }
        else if (statusOfConfigFile == ConfigIPAddressStatus.IPAddressOnMachineButNoProcessorAttached)
        {
            // The configured NIC exists but had no processor, and the search found none either.
            // This returns without the first-NIC fallback, so the in-memory setting is not
            // changed.
            return SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
        }

        // Ok, no devices were found. Fall back to the first item in the NIC list
        // and set it. We still need to do this, because other code relies on this
        // value being non-zero even if it isn't valid.
        IPAddress localIPAddress = null;
        // The fallback is the first IPv4 address in the order LocalIPAddressInformation returns
        // them. If there is none, the in-memory setting is left unchanged.
        var nicIPs = LocalIPAddressInformation.GetAllIPV4AddressesOnThisMachine();
        if (nicIPs != null && nicIPs.Count > 0)
        {
            // just pick the first
            localIPAddress = nicIPs[0];
        }

        if (localIPAddress != null)
        {
            GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = localIPAddress;
        }

        if (statusOfConfigFile == ConfigIPAddressStatus.SyntacticallyInvalidIPAddress)
        {
            if (localIPAddress != null)
            {
                // store the fallback address in the config file
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair("LocalIPAddressForProcessorCommunications", localIPAddress.ToString());
            }
            else
            {
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair("LocalIPAddressForProcessorCommunications", IPAddress.Any.ToString());
            }

            return SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
        }
        else
        {
            return SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
        }
    }

    /// <summary>
    /// One of the GUI shells calls this on startup. The following logic is used
    /// 1. Read the local IP address from the config file.
    ///    If it is missing, invalid or 0.0.0.0, go to 2.
    ///    If it is not on this machine, or no processor is connected to it, report that and stop.
    ///    Otherwise the value in the file is valid.
    /// 2. Look for a NIC on this PC that has a processor on it.
    ///    If none was found and no valid address was set, use 0.0.0.0.
    ///    If one was found, store it in the config file when searching all NICs or when the file had no valid value,
    ///    otherwise set it as the address for processor communications.
    /// </summary>
    /// <param name="forceSearchOfAlNics">If True, then the entire search scheme is used.
    /// In this case, you may need to update the config file if processors are found at an address of a nic card so that the GUI knows where to look for the processors</param>
    /// <returns>one of the flags in SetNicAddressThatTalksToProcessorsReturnValue</returns>
    public static SetNicAddressThatTalksToProcessorsReturnValue SetNicAddressThatTalksToProcessors(bool forceSearchOfAlNics)
    {
        SetNicAddressThatTalksToProcessorsReturnValue retValue = SetNicAddressThatTalksToProcessorsReturnValue.Unknown;
        bool needToRunDiscovery = false;
        bool haveSetAValidNICAddress = false;
        ProcessorCommunicator processorCommunicator = new ();

        if (forceSearchOfAlNics)
        {
            // A forced search skips the config file entirely. Because the flag is set to true, a
            // failed search leaves the current setting as it is, and a found NIC is written to the
            // file.
            needToRunDiscovery = true;
            haveSetAValidNICAddress = true;
            retValue = SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
        }
        else
        {
            //1. get from config file
            string valueInFile = null;
            IPAddress ipAddress = null;

            if (!GulliverConfiguration.Instance.GetConfigFileKeyValueDictionary().TryGetValue("LocalIPAddressForProcessorCommunications", out valueInFile))
            {
                needToRunDiscovery = true;
                haveSetAValidNICAddress = false;
                retValue = SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
            }
            else if (string.IsNullOrEmpty(valueInFile))
            {
                needToRunDiscovery = true;
                haveSetAValidNICAddress = false;
                retValue = SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
            }
            else if (!IPAddress.TryParse(valueInFile, out ipAddress))
            {
                needToRunDiscovery = true;
                haveSetAValidNICAddress = false;
                retValue = SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
            }
            else if (IPAddress.Any.Equals(ipAddress))
            {
                needToRunDiscovery = true;
                haveSetAValidNICAddress = true;
                retValue = SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsWereFound;
            }
            else if (!LocalIPAddressInformation.IsIPAddressValidOnThisMachine(ipAddress))
            {
                // An address not on this machine is reported without searching, and neither memory
                // nor the file is changed.
                needToRunDiscovery = false;
                haveSetAValidNICAddress = true;
                retValue = SetNicAddressThatTalksToProcessorsReturnValue.ValueInFileIsNotValid;
            }
            else if (!processorCommunicator.DoesNicContainAnyProcessors(ipAddress))
            {
                needToRunDiscovery = false;
                haveSetAValidNICAddress = true;
                retValue = SetNicAddressThatTalksToProcessorsReturnValue.NoProcessorsFoundWithValueInFile;
            }
            else
            {
                needToRunDiscovery = false;
                haveSetAValidNICAddress = true;
                // Unlike CheckConfigIPAddressForProcessorCommunications, this path returns without
                // assigning the in-memory setting.
                retValue = SetNicAddressThatTalksToProcessorsReturnValue.ValueInFileIsValid;
            }
        }

        if (!needToRunDiscovery)
        {
            return retValue;
        }

        // Searches every IPv4 address of the machine using the discoverer path.
        IPAddress nicIPAddressWithProcessor = processorCommunicator.FindNicWithProcessorsOnIt();

        if (nicIPAddressWithProcessor == null)
        {
            // Ok, no devices were found. Fall back to the default address and set it. We still
            // need to do this, because other code relies on this value being set
            // even if it isn't valid.
            if (!haveSetAValidNICAddress)
            {
                GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = IPAddress.Any;
                haveSetAValidNICAddress = true;
            }

            return retValue;
        }
        else
        {
            if (forceSearchOfAlNics || !haveSetAValidNICAddress)
            {
                // This branch calls only UpdateAppSettingKeyValuePair, storing the found address
                // in the config file.
                GulliverConfiguration.Instance.UpdateAppSettingKeyValuePair("LocalIPAddressForProcessorCommunications", nicIPAddressWithProcessor.ToString());
                haveSetAValidNICAddress = true;
                return SetNicAddressThatTalksToProcessorsReturnValue.AddressSetInFile;
            }
            else
            {
                GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications = nicIPAddressWithProcessor;

                haveSetAValidNICAddress = true;

                return SetNicAddressThatTalksToProcessorsReturnValue.AddressSet;
            }
        }
    }
}

#pragma warning restore IDE1006 // Naming Styles
