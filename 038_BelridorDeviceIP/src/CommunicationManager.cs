using Belridor.DeviceIP.Exceptions;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.NetworkFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Belridor.DeviceIP
{
    /// <summary>
    /// Basically the entry point for discovering and updating DeviceIP devices
    /// </summary>
    [BelridorLogging]
    public static partial class CommunicationManager
    {
        private class LogT { }

        #region Constants

        //<BELRIDOR=1>
        private const string discoveryCommand = "<BELRIDOR=1>";
        private const string discoveryCommandResponsePreamble = "<BELRIDOR=2>";
        private const int discoveryThreadSleepTime = 1;

        //<BELRIDOR=3>
        private const string updateDeviceCommandPreamble = "<BELRIDOR=3>";
        private const string updateDeviceCommandResponsePreamble = "<BELRIDOR=4>";
        private const int updateDeviceThreadSleepTime = 1;

        //About 500 milliseconds
        private const int DeviceIPQueueDequeueTimeoutInMilliseconds = 500;

        private const short defaultTimeToLive = 32;
        private const int messageTimeout = 3000;
        private const int messageTimeoutRemoteAccess = 3000;
        /// <summary>
        /// The multicast group and port that discovery and updates go to. A setting may point them at another group,
        /// for example one that only this machine's loopback interface joins.
        /// </summary>
        public static IPEndPoint MulticastEndPoint { get; set; } = new IPEndPoint(IPAddress.Parse("224.0.37.42"), 2647);
        private static string multicastIPAddress => MulticastEndPoint.Address.ToString();
        private static int multicastPort => MulticastEndPoint.Port;
        private const int sendCount = 1;
        private const int defaultReceiveBufferSize = Int32.MaxValue;//Get as much buffer as we can
        private const string DeviceIpCommandResponseEnd = "</BELRIDOR>";

        #endregion Constants

        #region Nested Types

        private class DiscoveryReceiveThreadData : ReceiveThreadData
        {
            #region Construction

            public DiscoveryReceiveThreadData(string responsePreamble, Socket socket, int timeout)
                : base(responsePreamble, socket, timeout)
            {
                discoveredDevices = new List<DiscoveredDevice>();
            }//The Constructor

            #endregion //Construction

            #region Properties

            public List<DiscoveredDevice> DiscoveredDevices
            {
                get { return discoveredDevices; }
            }//End of property DiscoveredDevices

            #endregion //Properties

            #region Data

            List<DiscoveredDevice> discoveredDevices;

            #endregion //Data
        }//End of DiscoveryReceiveThreadData

        private class DiscoveryReceiveThreadTcpData : ReceiveThreadData
        {
            #region Construction

            public DiscoveryReceiveThreadTcpData(string responsePreamble, int timeout, IPEndPoint localEndPoint, IDeviceIPMessageReadQueue readQueue)
                : base(responsePreamble, null, timeout)
            {
                discoveredDevices = new List<DiscoveredDevice>();
                this.localEndPoint = localEndPoint;
                ReadQueue = readQueue;
            }//The Constructor

            #endregion //Construction

            #region Properties

            public IDeviceIPMessageReadQueue ReadQueue { get; private set; }

            public IList<DiscoveredDevice> DiscoveredDevices
            {
                get { return discoveredDevices; }
            }//End of property DiscoveredDevices

            public Exception TcpException
            {
                get { return tcpException; }
                set { tcpException = value; }
            }

            public IPEndPoint LocalEndPoint
            {
                get { return localEndPoint; }
            }

            #endregion //Properties

            #region Data

            IList<DiscoveredDevice> discoveredDevices;
            Exception tcpException;
            IPEndPoint localEndPoint;
            #endregion //Data
        }//End of DiscoveryReceiveThreadData

        private class UpdateDeviceReceiveThreadData : ReceiveThreadData
        {
            #region Construction

            public UpdateDeviceReceiveThreadData(
                string macAddressOfDeviceMessageIntendedFor,
                string responsePreamble,
                Socket socket,
                int timeout,
                string updateDeviceReturnValue)
                : base(responsePreamble, socket, timeout)
            {
                this.macAddressOfDeviceMessageIntendedFor = macAddressOfDeviceMessageIntendedFor;
                this.updateDeviceReturnValue = updateDeviceReturnValue;
                responseReceivedEvent = new ManualResetEvent(false);
            }//The Constructor

            #endregion //Construction

            #region Methods

            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (disposing
                        && responseReceivedEvent != null)
                    {
                        responseReceivedEvent.Close();
                        responseReceivedEvent = null;
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }//End of Dispose

            #endregion //Methods

            #region Properties

            public string MacAddressOfDeviceMessageIntendedFor
            {
                get { return macAddressOfDeviceMessageIntendedFor; }
            }//End of property MacAddressOfDeviceMessageIntendedFor

            public ManualResetEvent ResponseReceivedEvent
            {
                get { return responseReceivedEvent; }
            }//End of property ResponseReceivedEvent

            public string UpdateDeviceReturnValue
            {
                get { return updateDeviceReturnValue; }
                set { updateDeviceReturnValue = value; }
            }//End of property UpdateDeviceReturnValue

            #endregion //Properties

            #region Data

            string macAddressOfDeviceMessageIntendedFor;
            ManualResetEvent responseReceivedEvent;
            string updateDeviceReturnValue;

            #endregion //Data
        }//End of UpdateDeviceReceiveThreadData

        private class UpdateDeviceReceiveTcpThreadData : ReceiveThreadData
        {
            #region Construction

            public UpdateDeviceReceiveTcpThreadData(
                string macAddressOfDeviceMessageIntendedFor,
                string responsePreamble,
                int timeout,
                string updateDeviceReturnValue,
                IDeviceIPMessageReadQueue readQueue)
                : base(responsePreamble, null, timeout)
            {
                this.macAddressOfDeviceMessageIntendedFor = macAddressOfDeviceMessageIntendedFor;
                this.updateDeviceReturnValue = updateDeviceReturnValue;
                responseReceivedEvent = new ManualResetEvent(false);
                ReadQueue = readQueue;
            }//The Constructor

            #endregion //Construction

            #region Methods

            protected override void Dispose(bool disposing)
            {
                try
                {
                    if (disposing
                        && responseReceivedEvent != null)
                    {
                        responseReceivedEvent.Close();
                        responseReceivedEvent = null;
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }//End of Dispose

            #endregion //Methods

            #region Properties

            public IDeviceIPMessageReadQueue ReadQueue { get; private set; }
            public string MacAddressOfDeviceMessageIntendedFor
            {
                get { return macAddressOfDeviceMessageIntendedFor; }
            }//End of property MacAddressOfDeviceMessageIntendedFor

            public ManualResetEvent ResponseReceivedEvent
            {
                get { return responseReceivedEvent; }
            }//End of property ResponseReceivedEvent

            public string UpdateDeviceReturnValue
            {
                get { return updateDeviceReturnValue; }
                set { updateDeviceReturnValue = value; }
            }//End of property UpdateDeviceReturnValue

            #endregion //Properties

            #region Data

            string macAddressOfDeviceMessageIntendedFor;
            ManualResetEvent responseReceivedEvent;
            string updateDeviceReturnValue;

            #endregion //Data
        }//End of UpdateDeviceReceiveThreadData

        private abstract class ReceiveThreadData : IDisposable
        {
            #region Construction

            public ReceiveThreadData(string responsePreamble, Socket socket, int timeout)
            {
                this.responsePreamble = responsePreamble;
                this.socket = socket;
                this.timeout = timeout;
                receiveCompleteEvent = new ManualResetEvent(false);
            }//The Constructor

            #endregion //Construction

            #region Methods

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }//End of Dispose

            protected virtual void Dispose(bool disposing)
            {
                if (disposing
                    && receiveCompleteEvent != null)
                {
                    receiveCompleteEvent.Close();
                    receiveCompleteEvent = null;
                }
            }//End of Dispose

            #endregion //Methods

            #region Properties

            public ManualResetEvent ReceiveCompleteEvent
            {
                get { return receiveCompleteEvent; }
            }//End of property ReceiveCompleteEvent

            public string ResponsePreamble
            {
                get { return responsePreamble; }
            }//End of property ResponsePreamble

            public Socket Socket
            {
                get { return socket; }
            }//End of property Socket

            public int Timeout
            {
                get { return timeout; }
            }//End of property Timeout

            #endregion //Properties

            #region Data

            ManualResetEvent receiveCompleteEvent;
            string responsePreamble;
            Socket socket;
            int timeout;

            #endregion //Data
        }//End of ReceiveThreadData

        private class ReceiveThreadBuffer
        {
            #region Construction

            public ReceiveThreadBuffer(int bufferSize, ReceiveThreadData receiveThreadData)
            {
                buffer = new byte[bufferSize];
                this.bufferSize = bufferSize;
                this.receiveThreadData = receiveThreadData;
            }//Construction

            #endregion

            #region Properties

            public byte[] Buffer
            {
                get { return buffer; }
            }//End of property Buffer

            public int BufferSize
            {
                get { return bufferSize; }
            }//End of property BufferSize

            public ReceiveThreadData ReceiveThreadData
            {
                get { return receiveThreadData; }
            }//End of property ReceiveThreadData

            #endregion//Properties

            #region Data

            byte[] buffer;
            int bufferSize;
            ReceiveThreadData receiveThreadData;

            #endregion//Data
        }//End of ReceiveThreadBuffer

        #endregion Nested Types

        #region Methods (private)

        static IList<DiscoveredDevice> InternalDiscover(IPAddress localAddressToUse, int timeout, short timeToLive)
        {
            return InternalDiscover(localAddressToUse, timeout, timeToLive, sendCount);
        }//End of InternalDiscover

        static IList<DiscoveredDevice> InternalDiscover(IPAddress localAddressToUse, int timeout, short timeToLive, int sendCount, uint multicastMembershipRetryCount = 0, string interfaceName = "")
        {
            Socket socket = BindToLocalPort(localAddressToUse, multicastPort, timeToLive);
            JoinMulticastGroup(socket, multicastIPAddress);

            if (!string.IsNullOrWhiteSpace(interfaceName))
            {
                WaitUntilMulticastSubscribed(interfaceName, multicastMembershipRetryCount);
            }

            DiscoveryReceiveThreadData discoveryReceiveThreadData =
                new DiscoveryReceiveThreadData(discoveryCommandResponsePreamble, socket, timeout);
            new Thread(new ParameterizedThreadStart(DiscoveryReceiveThreadRoutine)){IsBackground = true}.Start(discoveryReceiveThreadData);
            while (sendCount-- > 0)
            {
                Send(socket, discoveryCommand);
            }
            while (!discoveryReceiveThreadData.ReceiveCompleteEvent.WaitOne(0, false))
            {
                DoEvents();
            }
            LeaveMulticastGroup(socket, multicastIPAddress);
            socket.Close();
            return discoveryReceiveThreadData.DiscoveredDevices;
        }//End of InternalDiscover

        static IList<DiscoveredDevice> InternalDiscover(ITcpSender tcpSender, IDeviceIPMessageReadQueue readQueue, int timeout)
        {
            DiscoveryReceiveThreadTcpData discoveryReceiveThreadTcpData =
                new DiscoveryReceiveThreadTcpData(discoveryCommandResponsePreamble, timeout, tcpSender.LocalEndPoint, readQueue);
            Thread threadForDiscoveryReceive = new Thread(DiscoveryReceiveThreadRoutineForTcp);
            threadForDiscoveryReceive.IsBackground = true;
            lock (tcpSender)
            {
                threadForDiscoveryReceive.Start(discoveryReceiveThreadTcpData);
                Send(tcpSender, discoveryCommand);
                while (!discoveryReceiveThreadTcpData.ReceiveCompleteEvent.WaitOne(0, false))
                {
                    if (discoveryReceiveThreadTcpData.TcpException != null)
                    {
                        throw discoveryReceiveThreadTcpData.TcpException;
                    }
                    DoEvents();
                }
            }
            return discoveryReceiveThreadTcpData.DiscoveredDevices;
        }//End of InternalDiscover

        static void DiscoveryReceiveThreadRoutine(object data)
        {
            DiscoveryReceiveThreadData discoveryReceiveThreadData = (DiscoveryReceiveThreadData)data;

            //We want to queue up our bytes instead of printing/handling them here since this is a receive thread
            Queue<byte[]> queuedReceivedBytes = new Queue<byte[]>();

            DateTime timeToQuit = DateTime.Now.AddMilliseconds(discoveryReceiveThreadData.Timeout);
            while (DateTime.Compare(DateTime.Now, timeToQuit) <= 0)     //Did we not reach our timeout time yet?
            {
                if (discoveryReceiveThreadData.Socket.Available > 0)              //Is there data available to process?
                {
                    byte[] receivedDataBuffer = new byte[1024];
                    try
                    {
                        discoveryReceiveThreadData.Socket.Receive(receivedDataBuffer);
                        queuedReceivedBytes.Enqueue(receivedDataBuffer);
                    }
                    catch (SocketException)
                    {

                    }//Yeah we eat any off exceptions trying to receive data
                }
                Thread.Sleep(discoveryThreadSleepTime);
            }
            //Find out what local endpoint we are listening on the Multicast group

            IPAddress localNicAddress;
            try
            {
                if (discoveryReceiveThreadData.Socket != null
                    && discoveryReceiveThreadData.Socket.LocalEndPoint != null)
                {
                    localNicAddress = ((IPEndPoint)discoveryReceiveThreadData.Socket.LocalEndPoint).Address;
                }
                else
                {
                    localNicAddress = null;
                }
            }
            catch (Exception)
            {
                localNicAddress = null;
            }

            //We want to go through all the bytes we just collected trying to see if they create valid DiscoveredDevice(s)
            if (localNicAddress != null)
            {
                foreach (byte[] receivedDataBuffer in queuedReceivedBytes)
                {
                    string receivedString =
                        Encoding.UTF8.GetString(receivedDataBuffer).Trim('\0');
                    if (!string.IsNullOrEmpty(receivedString) && receivedString.StartsWith(discoveryReceiveThreadData.ResponsePreamble, StringComparison.Ordinal))
                    {
                        DiscoveredDevice discoveredDevice =
                            TryCreateDiscoverdDevice(receivedString, localNicAddress);
                        if (discoveredDevice != null && !discoveryReceiveThreadData.DiscoveredDevices.Contains(discoveredDevice))
                        {
                            discoveryReceiveThreadData.DiscoveredDevices.Add(discoveredDevice);
                        }//When we have a Valid DiscoveredDevice
                    }//When we have a valid string to convert into a DiscoverdDevice
                }//For each queued byte[] from this Receive thread
            }//When we have a valid local IP address to use to init the discoverd device
            discoveryReceiveThreadData.ReceiveCompleteEvent.Set();
        }//End of DiscoveryReceiveThreadRoutine

        static DiscoveredDevice TryCreateDiscoverdDevice(string deviceString, IPAddress localNicAddress)
        {
            DiscoveredDevice discoveredDevice = null;
            try
            {//Catch in the off chance something weird is running out data or if there is a bug in our code

                discoveredDevice = new DiscoveredDevice(deviceString, localNicAddress);
                DeviceInfo.Validate(ValidationType.Network, discoveredDevice);
            }
            catch (Exception e)
            {
                Log.LogError(e);
                discoveredDevice = null;
            }
            return discoveredDevice;
        }//End of TryCreateDiscoverdDevice
        static void DiscoveryReceiveThreadRoutineForTcp(object data)
        {
            DiscoveryReceiveThreadTcpData discoveryReceiveThreadTcpData = (DiscoveryReceiveThreadTcpData)data;
            //We want to queue up our bytes instead of printing/handling them here since this is a receive thread
            List<string> queuedReceivedStrings = new List<string>();
            IPAddress localNicAddress;
            try
            {

                Thread.Sleep(discoveryReceiveThreadTcpData.Timeout);
                while (true)
                    {
                    var response = discoveryReceiveThreadTcpData.ReadQueue.Dequeue(DeviceIPQueueDequeueTimeoutInMilliseconds);
                    if (response.Value == null)
                        break;
                    string response_string = Encoding.ASCII.GetString(response.Value);
                    queuedReceivedStrings.Add(response_string);
                }//End of while(true)
            }
            catch (Exception e)
            {
                discoveryReceiveThreadTcpData.TcpException = e;
                discoveryReceiveThreadTcpData.ReceiveCompleteEvent.Set();
                return;
            }
            //Find out what local endpoint the TCP connection uses


            try
            {
                if (discoveryReceiveThreadTcpData.LocalEndPoint != null)
                {
                    localNicAddress = discoveryReceiveThreadTcpData.LocalEndPoint.Address;
                }
                else
                {
                    localNicAddress = null;
                }
            }
            catch (Exception)
            {
                localNicAddress = null;
            }

            //We want to go through all the bytes we just collected trying to see if they create valid DiscoveredDevice(s)
            if (localNicAddress != null)
            {
                foreach (var receivedDataBuffer in queuedReceivedStrings)
                {
                    if (!String.IsNullOrEmpty(receivedDataBuffer) && receivedDataBuffer.StartsWith(discoveryReceiveThreadTcpData.ResponsePreamble, StringComparison.Ordinal))
                    {
                        DiscoveredDevice discoveredDevice =
                            TryCreateDiscoverdDevice(receivedDataBuffer, localNicAddress);
                        if (discoveredDevice != null && !discoveryReceiveThreadTcpData.DiscoveredDevices.Contains(discoveredDevice))
                        {
                            discoveryReceiveThreadTcpData.DiscoveredDevices.Add(discoveredDevice);
                        }//When we have a Valid DiscoveredDevice
                    }//When we have a valid string to convert into a DiscoverdDevice
                }//For each queued byte[] from this Receive thread
            }//When we have a valid local IP address to use to init the discoverd device

            discoveryReceiveThreadTcpData.ReceiveCompleteEvent.Set();
        }//End of DiscoveryReceiveThreadRoutine

        static void WaitUntilMulticastSubscribed(string networkInterfaceName, uint multicastMembershipRetryCount)
        {
            bool validCountOfMulticastMemberships = false;

            for (int i = 0; i <= multicastMembershipRetryCount && !validCountOfMulticastMemberships; ++i)
            {
                validCountOfMulticastMemberships = GetMulticastMembershipStatusForInterface(networkInterfaceName);

                if (!validCountOfMulticastMemberships)
                {
                    Thread.Sleep(DeviceIPQueueDequeueTimeoutInMilliseconds);
                }
            }
        }

        static bool GetMulticastMembershipStatusForInterface(string interfaceName)
        {
            bool validCountOfMulticastMemberships = false;

            try
            {
                using (Process process = new Process())
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    //Raw Info : Administrative
                    //128 multicast addresses currently in use
                    //Interface 00000010: 232.1.1.1
                    //no members
                    //   mode = exclude (0 Sources)
                    //Interface 00000010: 234.5.6.7
                    //no members
                    //   mode = exclude (0 Sources)
                    //Interface 00000010: 235.1.1.1
                    //no members
                    //   mode = exclude (0 Sources)
                    //Interface 00000010: 239.255.255.250
                    //no members
                    //   mode = exclude (0 Sources)
                    //Interface 00000010: 224.0.0.22
                    //   6 group memberships
                    //      mode = exclude (0 Sources)
                    //Interface 00000010: 224.0.0.251
                    //no members
                    //   mode = exclude (0 Sources)
                    //Interface 00000010: 224.0.37.42
                    //
                    //LINES
                    //     0 - Administrative
                    //     1 - 128 multicast addresses currently in use
                    //     2 - Interface 00000010: 232.1.1.1
                    //     3 - no members
                    //     4 -    mode = exclude(0 Sources)
                    //     5 - Interface 00000010: 234.5.6.7
                    //     6 - no members
                    //     7 -    mode = exclude(0 Sources)
                    //     8 - Interface 00000010: 235.1.1.1
                    //     9 - no members
                    //    10 -    mode = exclude(0 Sources)
                    //    11 - Interface 00000010: 239.255.255.250
                    //    12 - no members
                    //    13 -    mode = exclude(0 Sources)
                    //    14 - Interface 00000010: 224.0.0.22
                    //    15 -    6 group memberships
                    //    16 -       mode = exclude(0 Sources)
                    //    17 - Interface 00000010: 224.0.0.251
                    //    18 - no members
                    //    19 -    mode = exclude(0 Sources)
                    //    20 - Interface 00000010: 224.0.37.42    <-- 1 group member
                    //    21
                    //COMMAND ./netsh.exe interface ip show joins "ethernet1" "normal"
                    //netsh interface ip show joins eth0 normal
                    //--eth0=interfaceName
                    startInfo.Arguments = string.Format("interface ip show joins \"{0}\" \"normal\"", (interfaceName ?? string.Empty).Replace("\"", string.Empty));
                    startInfo.FileName = "netsh.exe";
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardInput = true;
                    startInfo.RedirectStandardError = true;
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    process.StartInfo = startInfo;
                    process.Start();
                    StreamReader outputStreamReader = process.StandardOutput;
                    StreamReader outputStreamError = process.StandardError;
                    {
                        string lines = outputStreamReader.ReadToEnd() + outputStreamError.ReadToEnd();  // read all
                        string[] segments = Regex.Split(lines, "\r\n");

                        foreach (string segment in segments)
                        {
                            string[] groupSegments = Regex.Split(segment, @"\s+");

                            if (groupSegments.Length == 4 && groupSegments[3] == multicastIPAddress)
                            {
                                int numGroupMembers = 0;

                                int.TryParse(groupSegments[1], out numGroupMembers);

                                validCountOfMulticastMemberships = numGroupMembers > 0;

                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogError(e);
                validCountOfMulticastMemberships = false;
            }

            return validCountOfMulticastMemberships;
        }

        static string InternalUpdateDevice(DiscoveredDevice discoveredDevice, IPAddress localAddressToUse, int timeout, short timeToLive)
        {
            Socket socket = BindToLocalPort(localAddressToUse, multicastPort, timeToLive);
            JoinMulticastGroup(socket, multicastIPAddress);
            DiscoveredDeviceTag macAddressDiscoveredDeviceTag = discoveredDevice.DiscoveredDeviceTags["MACADDR"];
            UpdateDeviceReceiveThreadData updateDeviceReceiveThreadData =
                new UpdateDeviceReceiveThreadData(
                    macAddressDiscoveredDeviceTag.Value,
                    updateDeviceCommandResponsePreamble,
                    socket,
                    timeout,
                    string.Format(CultureInfo.InvariantCulture, Resources.UpdateDeviceNoResponseReceived, macAddressDiscoveredDeviceTag.DisplayValue)
                );
            new Thread(new ParameterizedThreadStart(UpdateDeviceReceiveThreadRoutine)){IsBackground = true}.Start(updateDeviceReceiveThreadData);
            Send(socket, CreateUpdateCommandForDevice(discoveredDevice));
            while (!updateDeviceReceiveThreadData.ReceiveCompleteEvent.WaitOne(0, false))
            {
                DoEvents();
            }
            LeaveMulticastGroup(socket, multicastIPAddress);
            socket.Close();
            return updateDeviceReceiveThreadData.UpdateDeviceReturnValue;
        }//End of InternalUpdateDevice
        static string InternalUpdateDevice(DiscoveredDevice discoveredDevice, ITcpSender tcpSender, int timeout, IDeviceIPMessageReadQueue readQueue)
        {
            DiscoveredDeviceTag macAddressDiscoveredDeviceTag = discoveredDevice.DiscoveredDeviceTags["MACADDR"];
            UpdateDeviceReceiveTcpThreadData updateDeviceReceiveTcpThreadData =
                new UpdateDeviceReceiveTcpThreadData(
                    macAddressDiscoveredDeviceTag.Value,
                    updateDeviceCommandResponsePreamble,
                    timeout,
                    string.Format(CultureInfo.InvariantCulture, Resources.UpdateDeviceNoResponseReceived, macAddressDiscoveredDeviceTag.DisplayValue), readQueue
                );
            Thread threadForUpdateDeviceReceive = new Thread(UpdateDeviceReceiveTcpThreadRoutine);
            threadForUpdateDeviceReceive.IsBackground = true;
            lock (tcpSender)
            {
                threadForUpdateDeviceReceive.Start(updateDeviceReceiveTcpThreadData);
                Send(tcpSender, CreateUpdateCommandForDevice(discoveredDevice));
                while (!updateDeviceReceiveTcpThreadData.ReceiveCompleteEvent.WaitOne(0, false))
                {
                    DoEvents();
                }
            }
            return updateDeviceReceiveTcpThreadData.UpdateDeviceReturnValue;
        }//End of InternalUpdateDevice
        static void UpdateDeviceReceiveThreadRoutine(object data)
        {
            UpdateDeviceReceiveThreadData updateDeviceReceiveThreadData = (UpdateDeviceReceiveThreadData)data;
            List<WaitHandle> waitHandles = new List<WaitHandle>();
            DateTime timeToQuit = DateTime.Now.AddMilliseconds(updateDeviceReceiveThreadData.Timeout);
            while (DateTime.Compare(DateTime.Now, timeToQuit) <= 0
                && !updateDeviceReceiveThreadData.ResponseReceivedEvent.WaitOne(0, false))     //Did we not reach our timeout time yet or get a response?
            {
                if (updateDeviceReceiveThreadData.Socket.Available > 0)              //Is there data available to process?
                {
                    ReceiveThreadBuffer receiveThreadBuffer = new ReceiveThreadBuffer(1024, updateDeviceReceiveThreadData);
                    IAsyncResult asyncResult = updateDeviceReceiveThreadData.Socket.BeginReceive(receiveThreadBuffer.Buffer, 0, receiveThreadBuffer.BufferSize, SocketFlags.None, ProcessReceivedUpdateDeviceData, receiveThreadBuffer);
                    waitHandles.Add(asyncResult.AsyncWaitHandle);
                }
                Thread.Sleep(updateDeviceThreadSleepTime);
            }
            if (!updateDeviceReceiveThreadData.ResponseReceivedEvent.WaitOne(0, false)
                && waitHandles.Count > 0)
            {
                WaitHandle.WaitAll(waitHandles.ToArray());
            }
            updateDeviceReceiveThreadData.ReceiveCompleteEvent.Set();
        }//End of UpdateDeviceReceiveThreadRoutine

        static void UpdateDeviceReceiveTcpThreadRoutine(object data)
        {
            UpdateDeviceReceiveTcpThreadData updateDeviceReceiveTcpThreadData = (UpdateDeviceReceiveTcpThreadData)(data);
            DateTime timeToQuit = DateTime.Now.AddMilliseconds(updateDeviceReceiveTcpThreadData.Timeout);
            while (DateTime.Compare(DateTime.Now, timeToQuit) <= 0)     //Did we not reach our timeout time yet?
            {
                var message_pair = updateDeviceReceiveTcpThreadData.ReadQueue.Dequeue(DeviceIPQueueDequeueTimeoutInMilliseconds);
                if (message_pair.Value != null && message_pair.Value.Length != 0)
                {
                    string updated_string = Encoding.ASCII.GetString(message_pair.Value);
                    if (updated_string.StartsWith(updateDeviceReceiveTcpThreadData.ResponsePreamble, StringComparison.Ordinal))
                    {

                        DiscoveredDevice updateResponse = TryCreateDiscoverdDevice(updated_string);
                        if (updateResponse != null)
                        {
                            if (!string.IsNullOrEmpty(updateResponse.ValidationErrors))
                            {
                                updateDeviceReceiveTcpThreadData.UpdateDeviceReturnValue = updateResponse.ValidationErrors;
                                updateDeviceReceiveTcpThreadData.ResponseReceivedEvent.Set();
                            }
                            else if (updateDeviceReceiveTcpThreadData.MacAddressOfDeviceMessageIntendedFor == updateResponse.DiscoveredDeviceTags["MACADDR"].Value)
                            {
                                updateDeviceReceiveTcpThreadData.UpdateDeviceReturnValue = updateResponse.DiscoveredDeviceTags["RESULT"].Value;
                                updateDeviceReceiveTcpThreadData.ResponseReceivedEvent.Set();
                                break;
                            }
                        }
                    }
                }
                Thread.Sleep(0);
            }

            updateDeviceReceiveTcpThreadData.ReceiveCompleteEvent.Set();
        }

        static void ProcessReceivedUpdateDeviceData(IAsyncResult ar)
        {
            ReceiveThreadBuffer receiveThreadBuffer = (ReceiveThreadBuffer)ar.AsyncState;
            UpdateDeviceReceiveThreadData updateDeviceReceiveThreadData = (UpdateDeviceReceiveThreadData)(receiveThreadBuffer.ReceiveThreadData);
            try
            {
                if (updateDeviceReceiveThreadData.Socket.EndReceive(ar) > 0)
                {
                    string updated_string =
                        Encoding.ASCII.GetString(receiveThreadBuffer.Buffer).Trim('\0');
                    if (!string.IsNullOrEmpty(updated_string) && updated_string.StartsWith(updateDeviceReceiveThreadData.ResponsePreamble, StringComparison.Ordinal))
                    {

                        DiscoveredDevice updateResponse = TryCreateDiscoverdDevice(updated_string);
                        if (updateResponse != null)
                        {
                            if (!string.IsNullOrEmpty(updateResponse.ValidationErrors))
                            {
                                updateDeviceReceiveThreadData.UpdateDeviceReturnValue = updateResponse.ValidationErrors;
                                updateDeviceReceiveThreadData.ResponseReceivedEvent.Set();
                            }
                            else if (updateDeviceReceiveThreadData.MacAddressOfDeviceMessageIntendedFor == updateResponse.DiscoveredDeviceTags["MACADDR"].Value)
                            {
                                updateDeviceReceiveThreadData.UpdateDeviceReturnValue = updateResponse.DiscoveredDeviceTags["RESULT"].Value;
                                updateDeviceReceiveThreadData.ResponseReceivedEvent.Set();
                            }
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }//We eat exceptions while receiving data
        }//End of ProcessReceivedData

        static DiscoveredDevice TryCreateDiscoverdDevice(string deviceString)
        {
            DiscoveredDevice discoveredDevice = null;
            try
            {//Catch in the off chance something weird is running out data or if there is a bug in our code

                discoveredDevice = new DiscoveredDevice(deviceString);
                DeviceInfo.Validate(ValidationType.Network, discoveredDevice);
            }
            catch (Exception e)
            {
                Log.LogError(e);
                discoveredDevice = null;
            }
            return discoveredDevice;
        }//End of TryCreateDiscoverdDevice

        static string CreateUpdateCommandForDevice(DiscoveredDevice discoveredDevice)
        {
            StringBuilder updateCommand = new StringBuilder();
            updateCommand.Append(updateDeviceCommandPreamble);
            foreach (DiscoveredDeviceTag discoveredDeviceTag in discoveredDevice.DiscoveredDeviceTags.Values)
            {
                if (discoveredDeviceTag.IsDirty //Only add tags to our update command string if the tag is dirty OR..
                    || ((discoveredDeviceTag.DeviceTagInfo.MessagesThatRequireThisTag & MessageTypes.SetCommand) > MessageTypes.None //..only add the tag if we want to Return Ignored messages AND..
                    && discoveredDeviceTag.DeviceTagInfo.DevicesThatCanUseThisTag.Contains(discoveredDeviceTag.DiscoveredDevice.DeviceTypeInfo))) //..only include the tag if the devices say it should be included
                {
                    if (discoveredDeviceTag.DeviceTagInfo is NoValueDeviceTagInfo)
                    {
                        updateCommand.AppendFormat("<{0}>", discoveredDeviceTag.Name);    //NoValueDeviceTagInfo tags are just name
                    }
                    else
                    {
                        updateCommand.AppendFormat("<{0}={1}>", discoveredDeviceTag.Name, discoveredDeviceTag.Value);
                    }
                }
            }
            if (discoveredDevice.IsConnectBridge && discoveredDevice.IsSecureConnectionSupported
                && !string.IsNullOrEmpty(discoveredDevice.UserId)
                &&  !string.IsNullOrEmpty(discoveredDevice.Password))
            {//Device Telnet Login
                           
                updateCommand.Replace(DeviceIpCommandResponseEnd,"");
                updateCommand.AppendFormat("<{0}={1}>", "TELNETUSERNAME", discoveredDevice.UserId);
                updateCommand.AppendFormat("<{0}={1}>", "TELNETPASSWORD", discoveredDevice.Password);
                updateCommand.Append(DeviceIpCommandResponseEnd);

            }
            return updateCommand.ToString();
        }//End of CreateUpdateCommandForDevice

        #endregion //Methods (private)

        #region Methods (public)

        /// <summary>
        /// Discover any LIP device (not just the DeviceIP devices) on the network.
        /// </summary>
        /// <param name="localAddressToUse">The IPAddress of the Network Interface you would like to multicast the discovery message out.</param>
        /// <returns>a collection of DiscoveredDevice objects. An exception is thrown if we could not bind to any local port.</returns>
        public static IList<DiscoveredDevice> Discover(IPAddress localAddressToUse)
        {
            return Discover(localAddressToUse, defaultTimeToLive);
        }//End of Discover
        /// <summary>
        /// Discover any LIP device (not just the DeviceIP devices) on the network.
        /// </summary>
        /// <param name="tcpSender">The Intereface used for TCP communications</param>
                /// <returns>a collection of DiscoveredDevice objects. An exception is thrown if we could not bind to any local port.</returns>
        public static IList<DiscoveredDevice> Discover(ITcpSender tcpSender,IDeviceIPMessageReadQueue readQueue)
        {
            return InternalDiscover(tcpSender, readQueue, 3000);
        }//End of Discover
        /// <summary>
        /// Discover any LIP device (not just the DeviceIP devices) on the network.
        /// </summary>
        /// <param name="localAddressToUse">The IPAddress of the Network Interface you would like to multicast the discovery message out.</param>
        /// <param name="timeToLive">The number of hops a multicast message can go before expiring. A hop is considered a single route, through one router or
        ///  gateway. If this value is set to zero, the multicast message will not be sent past the NIC it went out on. Typically set to "32" for discovery on the same subnet.
        /// </param>
        /// <returns>a collection of DiscoveredDevice objects. An exception is thrown if we could not bind to any local port.</returns>
        public static IList<DiscoveredDevice> Discover(IPAddress localAddressToUse, short timeToLive)
        {
            return Discover(localAddressToUse, messageTimeout, timeToLive, sendCount);
        }//End of Discover
        /// <summary>
        /// Discover any LIP device (not just the DeviceIP devices) on the network.
        /// </summary>
        /// <param name="localAddressToUse">The IPAddress of the Network Interface you would like to multicast the discovery message out.</param>
        /// <param name="messageTimeout">The amount of time to listen for messages back from LIP devices once we send out our discovery requests. Should be a value of about
        /// 3000 milliseconds.
        /// </param>
        /// <param name="sendCount">Amount of times to send the discovery request.</param>
        /// <returns>a collection of DiscoveredDevice objects. An exception is thrown if we could not bind to any local port.</returns>
        public static IList<DiscoveredDevice> Discover(IPAddress localAddressToUse, int messageTimeout, int sendCount)
        {
            return Discover(localAddressToUse, messageTimeout, defaultTimeToLive, sendCount);
        }//End of Discover
        /// <summary>
        /// Discover any LIP device (not just the DeviceIP devices) on the network.
        /// </summary>
        /// <param name="localAddressToUse">The IPAddress of the Network Interface you would like to multicast the discovery message out.</param>
        /// <param name="messageTimeout">The amount of time to listen for messages back from LIP devices once we send out our discovery requests. Should be a value of about
        /// 3000 milliseconds.
        /// </param>
        /// <param name="timeToLive">The number of hops a multicast message can go before expiring. A hop is considered a single route, through one router or
        ///  gateway. If this value is set to zero, the multicast message will not be sent past the NIC it went out on. Typically set to "32" for discovery on the same subnet.
        /// </param>
        /// <param name="sendCount">Amount of times to send the discovery request.</param>
        /// <param name="multicastMembershipRetryCount">
        /// Time to wait until the multicast membership has been joined before discovery.
        /// </param>
        /// <param name="interfaceName">
        /// NIC name to validate the membership count
        /// </param>
        /// <returns>a collection of DiscoveredDevice objects. An exception is thrown if we could not bind to any local port.</returns>
        public static IList<DiscoveredDevice> Discover(IPAddress localAddressToUse, int messageTimeout, short timeToLive, int sendCount, uint multicastMembershipRetryCount = 0, string interfaceName = "")
        {
            return InternalDiscover(localAddressToUse, messageTimeout, timeToLive, sendCount, multicastMembershipRetryCount, interfaceName);
        }//End of Discover

        /// <summary>
        /// Update a DeviceIP device.
        /// </summary>
        /// <param name="discoveredDevice">The device to update.</param>
        /// <param name="localAddressToUse">The IPAddress of the Network Interface you would like to multicast the update message out.</param>
        /// <returns>Empty string if the device reported back with "<RESULT=OK>" else a message as to why the response was ignored or why the response
        /// was not "<RESULT=OK>".</returns>
        public static string UpdateDevice(DiscoveredDevice discoveredDevice, IPAddress localAddressToUse)
        {
            return UpdateDevice(discoveredDevice, localAddressToUse, defaultTimeToLive);
        }//End of UpdateDevice
        /// <summary>
        /// Update a DeviceIP device.
        /// </summary>
        /// <param name="discoveredDevice">The device to update.</param>
        /// <param name="tcpSender">The Intereface used for TCP communications</param>
        /// <returns>Empty string if the device reported back with "<RESULT=OK>" else a message as to why the response was ignored or why the response
        /// was not "<RESULT=OK>".</returns>
        public static string UpdateDevice(DiscoveredDevice discoveredDevice, ITcpSender tcpSender, IDeviceIPMessageReadQueue readQueue)
        {
            return InternalUpdateDevice(discoveredDevice, tcpSender, messageTimeout, readQueue);
        }//End of UpdateDevice
        /// <summary>
        /// Update a DeviceIP device.
        /// </summary>
        /// <param name="discoveredDevice">The device to update.</param>
        /// <param name="localAddressToUse">The IPAddress of the Network Interface you would like to multicast the update message out.</param>
        /// <param name="timeToLive">The number of hops a multicast message can go before expiring. A hop is considered a single route, through one router or
        ///  gateway. If this value is set to zero, the multicast message will not be sent past the NIC it went out on. Typically set to "32" for discovery on the same subnet.
        /// </param>
        /// <returns>Empty string if the device reported back with "<RESULT=OK>" else a message as to why the response was ignored or why the response
        /// was not "<RESULT=OK>".</returns>
        public static string UpdateDevice(DiscoveredDevice discoveredDevice, IPAddress localAddressToUse, short timeToLive)
        {
            return InternalUpdateDevice(discoveredDevice, localAddressToUse, messageTimeout, timeToLive);
        }//End of UpdateDevice



        /// <summary>
        /// Determines if the length and contents of the received buffer contains an
        /// AMP device response message.
        /// </summary>
        /// <param name="dataLength">The length of the message to examine. The length is 
        /// not typically known due to data in the buffer.</param>
        /// <param name="receivedDataBuffer">The byte array containing the data to examine.</param>
        /// <returns>Returns the length of the AMP comm message in the buffer if found, or
        /// 0 if it is not found.</returns>
        public static int ParseResponseMessage(int dataLength, byte[] receivedDataBuffer)
        {
            int len = 0;

            len = ParseResponseMessage(receivedDataBuffer, dataLength, discoveryCommandResponsePreamble, DeviceIpCommandResponseEnd);

            if (len <= 0)
            {
                len = ParseResponseMessage(receivedDataBuffer, dataLength,
                    updateDeviceCommandResponsePreamble, DeviceIpCommandResponseEnd);
            }

            return len;
        }

        #endregion //Methods (public)

        #region Helper Methods

        static Socket BindToLocalPort(IPAddress localAddressToUse, int portToAvoid, short timeToLive)
        {
            return BindToLocalPort(localAddressToUse, new int[] { portToAvoid }, timeToLive);
        }//End of BindToLocalPort

        static Socket BindToLocalPort(IPAddress localAddressToUse, ICollection<int> portsToAvoid, short timeToLive)
        {
            int portToUse = int.MinValue;

            if (portsToAvoid == null
                || portsToAvoid.Count == 0)
            {
                portToUse = 0;      //Use an ephemeral port
            }
            else
            {
                Random random = new Random();
                ReadOnlyCollection<int> portsInUse = GetAllUdpPortsInUseOnLocalAddress(localAddressToUse);
                int numPortsTested = 0;
                do
                {
                    //We do not care if more than one thread runs into this code and picks the same port, since when we do
                    //a bind to that port it will bind. It is okay if we use a port for multiple use audio control surface devices on the same
                    //app instance.
                    portToUse = random.Next(1024, 5000);
                    ++numPortsTested;
                    if (numPortsTested > 100)//The 100 is pretty arbitrary, so I did not make a Resource for the exception text
                    {
                        throw new NoLocalPortsToBindToException()
                        {
                            Data =
                                {
                                    {"LocalIPAddress", localAddressToUse},
                                    {"MaxNumberOfPortsToTest", 100},
                                    {"PortsToAvoid", portsToAvoid},
                                    {"PortsInUse", portsInUse}
                                }
                        };
                    }
                } while (portsToAvoid.Contains(portToUse) || portsInUse.Contains(portToUse));
            }
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            SetReceiveBufferSize(socket);
            socket.Bind(new IPEndPoint(localAddressToUse, portToUse));
            SetMulticastTimeToLive(socket, timeToLive);
            return socket;
        }//End of BindToLocalPort

        [return:System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public static ReadOnlyCollection<int> GetAllUdpPortsInUseOnLocalAddress(IPAddress localIPAddress)
        {
            List<int> portsInUse = new List<int>();
            foreach (IPEndPoint activeUdpEndPoint in Array.FindAll(IPGlobalProperties.GetIPGlobalProperties().GetActiveUdpListeners(), 
                delegate(IPEndPoint ipEndPoint)
                {//The Predicate clause to the FindAll search method
                    return ipEndPoint.Address.Equals(localIPAddress) || ipEndPoint.Address.Equals(IPAddress.Any);
                })
            )
            {
                portsInUse.Add(activeUdpEndPoint.Port);
            }
            return portsInUse.AsReadOnly();
        }//End of GetAllLocalPortsInUse

        static void JoinMulticastGroup(Socket socket, string multicastIPAddress)
        {
            JoinMulticastGroup(socket, IPAddress.Parse(multicastIPAddress));
        }//End of JoinMulticastGroup

        static void JoinMulticastGroup(Socket socket, IPAddress multicastIPAddress)
        {
            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(multicastIPAddress, ((IPEndPoint)socket.LocalEndPoint).Address));
        }//End of JoinMulticastGroup

        static void LeaveMulticastGroup(Socket socket, string multicastIPAddress)
        {
            LeaveMulticastGroup(socket, IPAddress.Parse(multicastIPAddress));
        }//End of JoinMulticastGroup

        static void LeaveMulticastGroup(Socket socket, IPAddress multicastIPAddress)
        {
            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.DropMembership, new MulticastOption(multicastIPAddress, ((IPEndPoint)socket.LocalEndPoint).Address));
        }//End of JoinMulticastGroup

        static void Send(Socket socket, string message)
        {
            socket.SendTo(Encoding.ASCII.GetBytes(message), new IPEndPoint(IPAddress.Parse(multicastIPAddress), multicastPort));
        }
        static void Send(ITcpSender tcpSender, string message)
        {
            
            byte[] bytes = Encoding.ASCII.GetBytes(message);
            CLBuffer clBuffer = new CLBuffer(bytes, 0, bytes.Length);
            tcpSender.SendMessage(clBuffer);
        }//End of Send

        static void SetMulticastTimeToLive(Socket socket, short timeToLive)
        {
            socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, timeToLive);
        }//End of SetMulticastTimeToLive

        static void SetReceiveBufferSize(Socket socket)
        {
            SetReceiveBufferSize(socket, defaultReceiveBufferSize);
        }//End of SetReceiveBufferSize

        static void SetReceiveBufferSize(Socket socket, int bufferSize)
        {
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, bufferSize);
        }//End of SetReceiveBufferSize

        /// <summary>
        /// Parse a response message
        /// </summary>
        /// <param name="receivedDataBuffer">A buffer containing an AMP proc response</param>
        /// <param name="dataLength">The length of the response data in the buffer</param>
        /// <param name="messagePreamble">The string value used to indentify response messages of a particular type or types</param>
        /// <param name="messageEnd">The string value used to indentify the end of the AMP comm response message</param>
        /// <returns></returns>
        private static int ParseResponseMessage(byte[] receivedDataBuffer, int dataLength, string messagePreamble, string messageEnd)
        {
            int messageLength = 0;

            string dataBuffer = Encoding.ASCII.GetString(receivedDataBuffer, 0, dataLength);

            if (dataBuffer.StartsWith(messagePreamble))
            {
                if (dataBuffer.IndexOf(messageEnd) > 0)
                {
                    messageLength = dataBuffer.IndexOf(messageEnd) + messageEnd.Length;
                }
            }

            return messageLength;
        }

        /// <summary>
        /// Lets the WinForms message loop run while a caller waits. WinForms is there only on Windows, so its
        /// call stays in a method that is compiled only when it runs.
        /// </summary>
        static void DoEvents()
        {
            if (OperatingSystem.IsWindows())
            {
                PumpWindowsFormsMessages();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void PumpWindowsFormsMessages()
        {
            Application.DoEvents();
        }

        private static ILogger<LogT> Log
        {
            get { return BelridorLogging<LogT>.Log; }
        }
        #endregion //Helper Methods
    }//End of CommunicationManager class
}
