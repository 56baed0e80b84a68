/*
 * Sends text commands to the hub over a serial port and turns its CR/LF-terminated replies into
 * strings that match expected regex patterns. Connect validates the baud rate and opens the port.
 * It then checks that the hub answers and sends it a fixed setup sequence, and only after that
 * does every received line reach PacketReceived. Each send records the expected patterns and match
 * counts under a lock shared with the receive thread, then writes the command, paced by a
 * stopwatch. The caller waits on a ManualResetEvent that the receive thread sets once every count
 * is met, or once per match when the timeout is refreshing. Matched lines come back in arrival
 * order, followed by one null for each expected reply that never arrived.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using System.Threading.Tasks;


namespace NwkComm
{
   /// <summary>
   /// One instance drives one port after Connect, and send-and-collect exchanges through
   /// SendPacketAndGetMultipleResponsesWithMultiplePatterns run one at a time under
   /// LockForSendingPackets.
   /// </summary>
   public class NwkSerialComm : INWK
    {
        public delegate void NewPacketReceived(string packet);
        public delegate void NewMessageToBeLogged(string message);
        public delegate void NewMatchedPacketReceived(string packet);

        /// <summary>
        /// Raised from the receive thread for every non-empty line, except while Connect is still
        /// running its handshake.
        /// </summary>
        public event NewPacketReceived PacketReceived;
        public event NewMessageToBeLogged WriteToLog;
        /// <summary>
        /// Raised after a line has been queued as a match, still on the receive thread and inside
        /// LockForExpectedResponsePacket.
        /// </summary>
        public event NewMatchedPacketReceived MatchedPacketReceived;

        public const int DEFAULT_RESPONSE_TIMEOUT_MSEC = 500;

        /// <summary>
        /// OutOfBoxNWK waits this long between its two reset commands and then waits
        /// OUT_OF_BOX_COMPLETION_DELAY before setting the hub up again.
        /// </summary>
        public static readonly int OUT_OF_BOX_COMMAND_DELAY = 500;
        public static readonly int RECOMMENDED_PACKET_THROTTLE_TIME_MSEC = 100;
        public static readonly int OUT_OF_BOX_COMPLETION_DELAY = 15 * 1000; //delay is in milliseconds
        /// <summary>
        /// Used as a match count, a negative value never counts down, so that pattern goes on
        /// collecting lines until the timeout ends the wait.
        /// </summary>
        public static readonly int INFINITE = -1;

        /// <summary>
        /// Connect checks only the keys; the values are suggested throttle times a caller may pass
        /// as packetThrottlingTimeMsec.
        /// </summary>
        public static readonly Dictionary<int, int> SERIAL_CONFIG_LIST_OF_ALLOWABLE_BAUD_RATES = new Dictionary<int, int>()
        {
            //second value in each key,value pair is the recommended packet throttle time (in msec) for the respective baud rate
            {9600, 1000 },
            {19200, 750 },
            {38400, 500 },  //seems to be a standard
            {115200, 500 },  //standard
        };

        //SERIAL SETTINGS
        static readonly int SERIAL_CONFIG_DATA_BITS = 8;
        static readonly StopBits SERIAL_CONFIG_STOP_BITS = StopBits.One;
        static readonly Parity SERIAL_CONFIG_PARITY = Parity.None;
        /// <summary>
        /// Ends every outgoing command through WriteLine and is the two-byte sequence the receive
        /// handler splits incoming lines on.
        /// </summary>
        static readonly String SERIAL_CONFIG_NEWLINE = "\r\n";
        static readonly int SERIAL_CONFIG_READ_TIMEOUT_MSEC = 500;
        static readonly int SERIAL_CONFIG_WRITE_TIMEOUT_MSEC = 500;
        static readonly string LOGGING_PREPEND_NWK = "[NwkSerialComm] ";

        //regex patterns to capture interesting packets
        static readonly string NWK_MODE_CHECK_REGEX = @"~DEBUG,0,0x[A-F0-9]{8},current mode is 0x([A-F0-9]{2})";
        static readonly string SKIP_DATA_SAVES_COMMAND = @"#debug,skipdatasaves,on";
        static readonly string SKIP_DATA_SAVES_REGEX = @"~DEBUG,0,0x[A-F0-9]{8},SKIPDATASAVES,ON";
        static readonly string BOOT_VERSION_REGEX = @"BOOTVERSION";

        static readonly string PC_PROGRAMMED_MODE = @"09";

        /// <summary>
        /// Sent twice by OutOfBoxNWK, without waiting for a reply.
        /// </summary>
        static readonly string OOB_COMMAND = @"#reset,1";

        private SerialPort Serial;

        /// <summary>
        /// Holds the bytes of the line being received until CR/LF arrives. It is touched only under
        /// LockForSerialPortDataHandling.
        /// </summary>
        private List<byte> ReceivedByteList = new List<byte>();
        private object LockForSerialPortDataHandling = new object();
        /// <summary>
        /// Makes sure that only one send-and-collect exchange owns the shared expectation state at
        /// a time.
        /// </summary>
        private object LockForSendingPackets = new object();

        /// <summary>
        /// Replaced with a new queue on each reset, so matches left over from an earlier exchange
        /// never show up in a later result.
        /// </summary>
        private ConcurrentQueue<String> ReceivedMatchingPacketStringQueue = new ConcurrentQueue<string>();

        /// <summary>
        /// Holds the caller's own ExpectedResponse objects, and the receive thread lowers their
        /// counts in place. The list stays set after an exchange ends, but
        /// SearchingForResponsePackets controls whether it is consulted.
        /// </summary>
        private List<ExpectedResponse> ExpectedResponsesList;

        public int responseTimeoutMsec { get; private set; }

        /// <summary>
        /// Stays true while Connect runs detection and setup, so those handshake replies are logged
        /// but not raised through PacketReceived.
        /// </summary>
        private bool InitializingNwkComm = true;

        //For specifically watching for a certain packet
        private Object LockForExpectedResponsePacket = new Object();
        /// <summary>
        /// Set by the receive thread when all counts are met, or on each match when the timeout is
        /// refreshing. The waiting caller resets it.
        /// </summary>
        private ManualResetEvent ExpectedResponsePacketsReceived = new ManualResetEvent(false);
        private bool SearchingForResponsePackets = false;
        /// <summary>
        /// When true, each match restarts the wait, so collection ends only after a full timeout
        /// passes with no new match.
        /// </summary>
        private bool RefreshingTimeout = false;

        //For  timing of packet transmit (if packets are send too quickly, they might pile up and seemingly eat other packets
        private Stopwatch PacketTransmitThrottlingTimer = null;
        /// <summary>
        /// Minimum gap in milliseconds between two writes, enforced by handlePacketThrottling.
        /// </summary>
        private int PacketThrottlingTimeMsec;


        public NwkSerialComm()
        {
            //reserve for future work
        }


        /// <summary>
        /// The order is: check the baud rate, configure and open the port, detect the hub, then run
        /// the setup sequence. Each failure logs, disposes the port and throws, so a half-open port
        /// is never left behind. responseTimeoutMsec is kept and used for the handshake commands.
        /// </summary>
        public void Connect(string comPortName, int baudRate, int packetThrottlingTimeMsec, bool saveData, int responseTimeoutMsec = 500)
        {
            Serial = new SerialPort();
            PacketThrottlingTimeMsec = packetThrottlingTimeMsec;
            this.responseTimeoutMsec = responseTimeoutMsec;

            // For example, a baudRate of 57600 is not a key, so the method throws
            // ArgumentException with a message listing 9600, 19200, 38400 and 115200, one per
            // line.
            if (!SERIAL_CONFIG_LIST_OF_ALLOWABLE_BAUD_RATES.ContainsKey(baudRate))
            {
                String configSetupErrorText = "Baud rate " + baudRate.ToString() + " is not allowable for NWK RS232.\n\nAllowable baud rates:\n";
                foreach (int bRate in SERIAL_CONFIG_LIST_OF_ALLOWABLE_BAUD_RATES.Keys)
                {
                    configSetupErrorText += bRate.ToString() + "\n";
                }
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + configSetupErrorText);
                Serial.Dispose();
                throw new ArgumentException(configSetupErrorText);
            }

            //now actually do the port initialization
            Serial.PortName = comPortName;
            Serial.BaudRate = baudRate;
            Serial.Parity = SERIAL_CONFIG_PARITY;
            Serial.DataBits = SERIAL_CONFIG_DATA_BITS;
            Serial.StopBits = SERIAL_CONFIG_STOP_BITS;
            Serial.ReadTimeout = SERIAL_CONFIG_READ_TIMEOUT_MSEC;
            Serial.WriteTimeout = SERIAL_CONFIG_WRITE_TIMEOUT_MSEC;
            Serial.NewLine = SERIAL_CONFIG_NEWLINE;

            // The handler is attached before Open so that no bytes that arrive right after opening
            // are missed.
            Serial.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(handlerForDataReceived);

            try
            {
                Serial.Open();
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Successfully connected to " + Serial.PortName + " at " + Serial.BaudRate.ToString() + " baud.");
            }
            catch
            {
                string errString = "Could not open serial port " + Serial.PortName;
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + errString);
                Serial.Dispose();
                throw new Exception(errString);
            }


            //####Confirm NWK is there and set it up for communication
            InitializingNwkComm = true;
            // Sends the probe command and needs a reply containing BOOTVERSION within
            // responseTimeoutMsec.
            if(!detectNwkOnSerial())
            {
                const string errorMsg = @"No NWK was detected on the serial port.";
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + errorMsg);
                Serial.Dispose();
                throw new Exception(errorMsg);
            }

            //We're going to set some parameters in the NWK. These must be sent out every time because NWK
            //might have been rebooted, etc
            if (!StartNwkCommunication(saveData))
            {
                String errString = "Could not set up NWK communication.";
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + errString);
                Serial.Dispose();
                throw new Exception(errString);
            }
            // PacketReceived is raised only from this point on.
            InitializingNwkComm = false;
        }

        ~NwkSerialComm()
        {
            //reserve for future work.
        }

        //Make this explicit as the consumer might not always know when we're done, and then the destructor
        // would not be called.
        public void Disconnect()
        {
            // Takes the same lock as the receive handler, so the port is never disposed in the
            // middle of a read. Connect must have run first, or Serial is null and nothing
            // happens.
            lock (LockForSerialPortDataHandling)
            {
                if (Serial != null)
                {
                    Serial.DataReceived -= new System.IO.Ports.SerialDataReceivedEventHandler(handlerForDataReceived);
                    Serial.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread. It appends the incoming bytes one at a time and,
        /// as soon as the last two buffered bytes are CR/LF, decodes the buffer as ASCII, strips
        /// the terminator and passes the line on.
        /// </summary>
        private void handlerForDataReceived(object sender, SerialDataReceivedEventArgs eventArgs)
        {
            lock (LockForSerialPortDataHandling)
            {
                // Reads everything available right now. A line may span several events or share
                // one event with the next line, so the byte-by-byte loop below handles both cases.
                byte[] responseBytes = new byte[Serial.BytesToRead];

                Serial.Read(responseBytes, 0, (responseBytes.Length));

                var inputBytes = responseBytes.ToList();

                foreach (var receivedByte in inputBytes)
                {
                    ReceivedByteList.Add(receivedByte);

                    int currSize = ReceivedByteList.Count;
                    int segmentSize = SERIAL_CONFIG_NEWLINE.Length;

                    if (currSize >= segmentSize)
                    {
                        int startRangeIndex = currSize - segmentSize;
                        byte[] receivedNewlineBytes = ReceivedByteList.GetRange(startRangeIndex, segmentSize).ToArray();
                        ASCIIEncoding encoder = new System.Text.ASCIIEncoding();

                        if (encoder.GetString(receivedNewlineBytes) == SERIAL_CONFIG_NEWLINE)
                        {
                            string receivedPacketString = encoder.GetString(ReceivedByteList.ToArray());

                            // For example, the bytes O K CR LF give currSize 4 and startRangeIndex
                            // 2, so "OK\r\n" becomes "OK".
                            receivedPacketString = receivedPacketString.Remove(startRangeIndex, segmentSize); //remove newline from packet string

                            // A bare CR/LF produces an empty string, which is dropped, but the
                            // buffer is still cleared.
                            if (receivedPacketString.Length > 0)
                            {
                                processNewPacket(receivedPacketString);
                            }

                            ReceivedByteList.Clear();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Called with both receive locks held. It logs every line, raises PacketReceived once
        /// Connect has finished, and, while a search is active, queues a line that matches a
        /// pattern with a remaining count and signals the waiter.
        /// </summary>
        private void processNewPacket(String newReceivedPacket) 
        {

            lock (LockForExpectedResponsePacket)
            {
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Received: " + newReceivedPacket);

                if (!InitializingNwkComm)
                {
                    PacketReceived?.Invoke(newReceivedPacket);
                }

                //handle expected packets
                if (SearchingForResponsePackets && packetMatchesExpectedPatterns(newReceivedPacket, ExpectedResponsesList))
                {
                    WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Found expected response: " + newReceivedPacket);

                    //add it to the received expected packet queue, and keep track of how many are still needed
                    ReceivedMatchingPacketStringQueue.Enqueue(newReceivedPacket);

                    //Now check if we have all the expected responses
                    if (checkIfAllPacketsReceived())
                    {
                        // Once the count is complete, clearing the flag before setting the event
                        // makes sure no later line is queued for this exchange.
                        SearchingForResponsePackets = false;
                        ExpectedResponsePacketsReceived.Set();
                    }
                    else if (RefreshingTimeout)
                    {
                        // In refreshing mode each match wakes the waiter so that it starts a new
                        // timeout window.
                        ExpectedResponsePacketsReceived.Set();
                    }

                    MatchedPacketReceived?.Invoke(newReceivedPacket);
                }
            }
        }

        /// <summary>
        /// Stops any search, gives matches a new empty queue and unsignals the event. It must run
        /// before new expectations are set.
        /// </summary>
        private void ResetLookingForPackets()
        {

            lock (LockForExpectedResponsePacket)
            {
                SearchingForResponsePackets = false;
                ReceivedMatchingPacketStringQueue = new ConcurrentQueue<string>();
                ExpectedResponsePacketsReceived.Reset();
            }
        }

        /// <summary>
        /// Checks the patterns in list order and counts a line against only the first pattern that
        /// still has a non-zero count and matches. With counts of 1 and 1 for patterns "A" and
        /// "A.*", a first line "AB" uses up the first pattern and a second "AB" uses up the second.
        /// </summary>
        private bool packetMatchesExpectedPatterns(string packet, List<ExpectedResponse> expectedResponsesForComparison)
        {
            //no expected responses to check --> all packets are relevant
            if (expectedResponsesForComparison == null || expectedResponsesForComparison.Count() == 0)
            {
                // With no patterns at all, every line counts as a match.
                return true;
            }

            //if we have any expectations left for this packet, handle it and return true, otherwise continue and return false
            foreach (ExpectedResponse expectedResponse in expectedResponsesForComparison)
            {
                // A count of zero means this pattern is satisfied, so any further matching lines
                // are ignored for it.
                if (expectedResponse.NumberOfResponses != 0)
                {
                    Regex responseRegex = new Regex(expectedResponse.RegexPattern);

                    if (responseRegex.Match(packet).Success)
                    {
                        if (expectedResponse.NumberOfResponses > 0)  //infinite responses are negative numbers
                        {
                            expectedResponse.NumberOfResponses--;
                        }
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if the probe gets any reply matching BOOTVERSION before the timeout.
        /// </summary>
        private bool detectNwkOnSerial()
        {
            bool nwkDetected = true;

            //See if we get a response to the #debug command
            string sendPacket = "#debug";
            string expectedARegex = BOOT_VERSION_REGEX;
            string retString = SendPacketAndGetSingleResponse(sendPacket, expectedARegex, responseTimeoutMsec);

            if(retString == null)
            {
                nwkDetected = false;
            }
            return nwkDetected;
        }

        /// <summary>
        /// Sets up the hub in a fixed order: optional skip-data-saves, raw mode, a mode query, then
        /// two monitoring commands. Only the skip-data-saves step returns at once on failure; a
        /// missing monitoring reply marks the result false but the remaining commands are still
        /// sent.
        /// </summary>
        private bool StartNwkCommunication(bool saveData)
        {
            string sendPacket;
            string retString;
            string expectedLord = @"00"; 
            string expectedRegexPattern;
            bool communicationStartCompleted = true;

            // When data is not being saved, the hub must echo the skip-data-saves command, or
            // setup fails at once.
            if (saveData == false)
            {
                //See if we get a response to the #debug,skipdatasaves,on command
                retString = SendPacketAndGetSingleResponse(SKIP_DATA_SAVES_COMMAND, SKIP_DATA_SAVES_REGEX, responseTimeoutMsec);

                if (retString == null)
                {
                    WriteToLog?.Invoke("Failed to get a response to command #debug,skipdatasaves,on");
                    return false;
                }
            }

            //Clear PETREL PACKET,RAW_QS_MODE_ON, do not rely on response
            sendPacket = @"#PETREL_PACKET,RAW_QS_MODE_ON";
            // Sent without waiting; any reply is only logged.
            SendPacketWithNoResponse(sendPacket);

            //Check NWK mode
            sendPacket = @"#DEBUG,MODE";
            expectedRegexPattern = NWK_MODE_CHECK_REGEX;
            retString = SendPacketAndGetSingleResponse(sendPacket, expectedRegexPattern, responseTimeoutMsec);
            // With no reply, the mode is taken as "00", which differs from PC_PROGRAMMED_MODE, so
            // the monitoring commands below then require replies.
            if (retString == null)  //no response, assume Lord mode
            {
                expectedLord = @"00";
            }
            else  //cut out the hex value for the given the mode
            {
                Regex modeRegex = new Regex(NWK_MODE_CHECK_REGEX);
                // Group 1 holds the two hex digits after "0x". For example, a reply ending
                // "current mode is 0x09" gives "09".
                expectedLord = modeRegex.Match(retString).Groups[1].Value;
            }

            //Set up monitoring for saves properly, with reset delay, castle programmed or debug programmed
            //Castle programmed version do not rely on response, lord non-PC-programmed modes do not respond
            sendPacket = @"#MONITORING,12,2";
            expectedRegexPattern = @"~MONITORING,12,2$";

            // In PC_PROGRAMMED_MODE the command is sent without waiting; in every other mode a
            // matching reply is required.
            if(expectedLord == PC_PROGRAMMED_MODE)
            {
                SendPacketWithNoResponse(sendPacket);
            }
            else
            {
                retString = SendPacketAndGetSingleResponse(sendPacket, expectedRegexPattern, responseTimeoutMsec);

                if (retString == null)
                {
                    communicationStartCompleted = false;
                }
            }

            //Disable streaming for any un-needed saves
            //Castle programmed version do not rely on response, lord non-PC-programmed modes do not respond
            sendPacket = @"#MONITORING,255,2";
            expectedRegexPattern = @"^~MONITORING,2,2$";

            if (expectedLord == PC_PROGRAMMED_MODE)
            {
                SendPacketWithNoResponse(sendPacket);
            }
            else
            {
                retString = SendPacketAndGetSingleResponse(sendPacket, expectedRegexPattern, responseTimeoutMsec);

                if (retString == null)
                {
                    communicationStartCompleted = false;
                }
            }

            return communicationStartCompleted;
        }


        /// <summary>
        /// Returns null when expectedResponses is null or empty. Otherwise it returns the matched
        /// lines in arrival order, not pattern order, followed by one null for each reply still
        /// missing from a positive count. The caller's ExpectedResponse counts are lowered as
        /// matches arrive, so a list that is reused starts with whatever remains.
        /// </summary>
        public List<String> SendPacketAndGetMultipleResponsesWithMultiplePatterns(string packetToSend, List<ExpectedResponse> expectedResponses, int responseTimeoutMsec, bool refreshingTimeout)
        {
            lock(LockForSendingPackets)
            {
                // Done before taking the expectation lock because ResetLookingForPackets takes
                // that lock itself.
                ResetLookingForPackets();
                List<String> returnStrings = new List<String>();
                string receivedResponsePacket;

                lock (LockForExpectedResponsePacket)
                {
                    // The expectations are set and the command is written inside one lock. Because
                    // processNewPacket needs the same lock, even a reply that arrives at once is
                    // checked only after the search is active.
                    if (expectedResponses != null && expectedResponses.Count() != 0)
                    {
                        ExpectedResponsePacketsReceived.Reset();
                        ExpectedResponsesList = expectedResponses;
                        SearchingForResponsePackets = true;
                        RefreshingTimeout = refreshingTimeout;
                    }

                    //self-throttling to not exceed allowed packet send rate
                    handlePacketThrottling();

                    Serial.WriteLine(packetToSend);
                    WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Sent: " + packetToSend);
                }

                if (expectedResponses == null || expectedResponses.Count() == 0)
                {
                    // With nothing expected, the method returns right after the write and never
                    // waits.
                    returnStrings = null;

                    WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "No response expected");
                }
                else
                {
                    foreach (var response in expectedResponses)
                    {
                        if (response.NumberOfResponses < 0)
                        {
                            WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Expecting unknown number of responses with regex pattern: " + response.RegexPattern);
                        }
                        else
                        {
                            WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Expecting " + response.NumberOfResponses + " response(s) with regex pattern: " + response.RegexPattern);
                        }
                    }

                    // On timeout the search is closed under the lock, so a late line cannot be
                    // queued while the results are being read out.
                    if (!waitForTimeoutOrSuccess(responseTimeoutMsec))
                    {
                        lock (LockForExpectedResponsePacket)
                        {
                            ExpectedResponsePacketsReceived.Set();
                            SearchingForResponsePackets = false;
                        }
                    }

                    // Empties the queue for this exchange; lines matched after this point belong
                    // to no result.
                    while ((receivedResponsePacket = getNextReceivedMatchingPacket()) != null)
                    {
                        returnStrings.Add(receivedResponsePacket);
                    }

                    //now insert nulls into returnStrings for all packets we did NOT receive
                    int packetsNotReceivedCount = getPacketsNotReceivedCount();
                    // For example, with counts of 1 and 3 where one line matched each pattern, the
                    // remaining counts are 0 and 2, so two nulls are appended.
                    for (int i = 0; i < packetsNotReceivedCount; i++)
                    {
                        returnStrings.Add(null);
                    }

                    //print out the strings--we're getting
                    foreach (var returnString in returnStrings)
                    {
                        WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Returning captured response: " + returnString);
                    }

                }


                return returnStrings;
            }        
        }

        /// <summary>
        /// Returns true only if the event was signalled within the timeout. With a refreshing
        /// timeout, the result is false whenever the wait ends on a quiet period, including with
        /// INFINITE counts, which never finish on their own.
        /// </summary>
        private bool waitForTimeoutOrSuccess(int responseTimeoutMsec)
        {
            bool retval = true;

            // Reads the flag set by the current exchange, so that flag must be set before this is
            // called.
            if (!RefreshingTimeout)
            {
                //message timeout is NOT a refreshable timeout
                retval = ExpectedResponsePacketsReceived.WaitOne(responseTimeoutMsec);
            }
            else  //we have a "refreshing" timeout, so the timeout is refreshed until we get no more responses rather than just time since sending the packet
            {
                // Each round clears the event and waits again, so a match restarts the window. The
                // loop stops on a full timeout, or when processNewPacket has marked every count
                // complete.
                do
                {
                    ExpectedResponsePacketsReceived.Reset();
                    retval = ExpectedResponsePacketsReceived.WaitOne(responseTimeoutMsec);

                } while (retval && SearchingForResponsePackets);   //while it DIDN'T time out
            }

            return retval;
        }

        /// <summary>
        /// Expects exactly one line matching the pattern and returns it, or returns null when the
        /// timeout passes, because the list then holds just one null.
        /// </summary>
        public string SendPacketAndGetSingleResponse(string packetToSend, string responsePatternRegex, int responseTimeoutMsec)
        {
            List<string> retStrings;

            ExpectedResponse expectedResponse = new ExpectedResponse(responsePatternRegex, 1);
            List<ExpectedResponse> expectedResponses = new List<ExpectedResponse>() { expectedResponse };

            retStrings = SendPacketAndGetMultipleResponsesWithMultiplePatterns(packetToSend, expectedResponses, responseTimeoutMsec, false);

            if (retStrings == null || retStrings.Count == 0)
            {
                return null;
            }
            else
            {
                return retStrings[0];
            }
        }

        /// <summary>
        /// Each pattern is expected once. The expectations are put in place before eventTask runs
        /// on the calling thread, so replies caused by the task are caught. The task must not have
        /// been started, since RunSynchronously cannot run a task that is already started. This
        /// path does not take LockForSendingPackets or call handlePacketThrottling. The result has
        /// the same shape as the send-and-collect method: matches, then nulls.
        /// </summary>
        public List<string> SetRegexesForExpectedResponsesAndDoTaskBeforeGettingResponses(List<string> responsePatternsRegex, int responseTimeoutMsec, Task eventTask, bool refreshingTimeout = true)
        {
            // Clears any earlier search and queue before the new patterns are set.
            ResetLookingForPackets();
            List<ExpectedResponse> expectedResponses = new List<ExpectedResponse>();

            foreach (string responsePatternRegex in responsePatternsRegex)
            {
                ExpectedResponse expectedResponse = new ExpectedResponse(responsePatternRegex, 1);
                expectedResponses.Add(expectedResponse);
            }

            lock(LockForExpectedResponsePacket)
            {
                if (expectedResponses != null && expectedResponses.Count() != 0)
                {
                    ExpectedResponsePacketsReceived.Reset();
                    ExpectedResponsesList = expectedResponses;
                    SearchingForResponsePackets = true;
                    RefreshingTimeout = refreshingTimeout;
                }
            }

            //now that we're set up to receive the expected responses, we can not issue the internal event
            //expected responses ARRIVING during the internal event's execution will be caught!
            eventTask.RunSynchronously();
            try
            {
                eventTask.Wait();
            }
            catch (AggregateException)
            {
                //a faulted task is handled below
            }

            if (eventTask.IsFaulted)
            {
                WriteToLog?.Invoke("Specified Task faulted, error: " + eventTask.Exception.ToString());

                lock (LockForExpectedResponsePacket)
                {
                    ExpectedResponsePacketsReceived.Set();
                    SearchingForResponsePackets = false;
                }
            }



            string receivedResponsePacket = string.Empty;
            List<String> returnStrings = new List<String>();

            if (!waitForTimeoutOrSuccess(responseTimeoutMsec))
            {
                lock (LockForExpectedResponsePacket)
                {
                    ExpectedResponsePacketsReceived.Set();
                    SearchingForResponsePackets = false;
                }
            }

            while ((receivedResponsePacket = getNextReceivedMatchingPacket()) != null)
            {
                returnStrings.Add(receivedResponsePacket);
            }

            //now insert nulls into returnStrings for all packets we did NOT receive
            int packetsNotReceivedCount = getPacketsNotReceivedCount();
            for (int i = 0; i < packetsNotReceivedCount; i++)
            {
                returnStrings.Add(null);
            }

            //print out the strings--we're getting
            foreach (var returnString in returnStrings)
            {
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + "Returning captured response: " + returnString);
            }

            return returnStrings;
        }

        /// <summary>
        /// Waits for numberOfResponses lines matching one pattern within a single fixed timeout; a
        /// negative count collects every match until the timeout.
        /// </summary>
        public List<String> SendPacketAndGetMultipleResponses(string packetToSend, string responsePatternRegex, int numberOfResponses, int responseTimeoutMsec)
        {
            ExpectedResponse expectedResponse = new ExpectedResponse(responsePatternRegex, numberOfResponses);
            List<ExpectedResponse> expectedResponses = new List<ExpectedResponse>() { expectedResponse };
            return SendPacketAndGetMultipleResponsesWithMultiplePatterns(packetToSend, expectedResponses, responseTimeoutMsec, false);
        }


        /// <summary>
        /// Still goes through throttling and the sending lock, but returns without waiting.
        /// </summary>
        public void SendPacketWithNoResponse(string packetToSend)
        {
            SendPacketAndGetMultipleResponsesWithMultiplePatterns(packetToSend, null, 0, false);
        }

        /// <summary>
        /// Every pattern is unbounded, so this always waits the full responseTimeoutMsec and
        /// returns every match seen in that time; missing replies add no nulls.
        /// </summary>
        public List<String> SendPacketAndGatherResponsesForSpecifiedTime(string packetToSend, List<string> responsePatternsRegex, int responseTimeoutMsec)
        {
            List<ExpectedResponse> expectedResponses = new List<ExpectedResponse>();

            foreach(string responsePatternRegex in responsePatternsRegex)
            {
                ExpectedResponse expectedResponse = new ExpectedResponse(responsePatternRegex, INFINITE);
                expectedResponses.Add(expectedResponse);
            }

            return SendPacketAndGetMultipleResponsesWithMultiplePatterns(packetToSend, expectedResponses, responseTimeoutMsec, false);
        }


        /// <summary>
        /// Like the fixed-time version, but the window restarts on each match, so collection ends
        /// after responseTimeoutMsec passes with no new match.
        /// </summary>
        public List<string> SendPacketAndGatherResponsesWithRefreshingTimeout(string packetToSend, List<string> responsePatternsRegex, int responseTimeoutMsec)
        {
            List<ExpectedResponse> expectedResponses = new List<ExpectedResponse>();

            foreach (string responsePatternRegex in responsePatternsRegex)
            {
                ExpectedResponse expectedResponse = new ExpectedResponse(responsePatternRegex, INFINITE);
                expectedResponses.Add(expectedResponse);
            }

            return SendPacketAndGetMultipleResponsesWithMultiplePatterns(packetToSend, expectedResponses, responseTimeoutMsec, true);
        }

        /// <summary>
        /// Sends the reset command twice, 500 ms apart, then blocks the caller for 15 s before
        /// running the setup sequence again. On failure it throws but leaves the port open.
        /// </summary>
        public void OutOfBoxNWK(bool saveData)
        {
            SendPacketWithNoResponse(OOB_COMMAND);

            Thread.Sleep(OUT_OF_BOX_COMMAND_DELAY);

            SendPacketWithNoResponse(OOB_COMMAND);

            Thread.Sleep(OUT_OF_BOX_COMPLETION_DELAY);

            if (!StartNwkCommunication(saveData))
            {
                String errString = "Could not set up NWK communication.";
                WriteToLog?.Invoke(LOGGING_PREPEND_NWK + errString);
                throw new Exception(errString);
            }

        }

        /// <summary>
        /// The first call only starts the stopwatch. Each later call sleeps off what remains of the
        /// gap since the previous write, then restarts the timer. This runs inside
        /// LockForExpectedResponsePacket, so line processing waits during the sleep.
        /// </summary>
        private void handlePacketThrottling()
        {
            if (PacketTransmitThrottlingTimer == null)
            {
                PacketTransmitThrottlingTimer = Stopwatch.StartNew();
            }
            else
            {
                long elapsedTimeMsec = PacketTransmitThrottlingTimer.ElapsedMilliseconds;
                if (elapsedTimeMsec < PacketThrottlingTimeMsec)
                {
                    // For example, with PacketThrottlingTimeMsec 100 and 30 ms elapsed, the call
                    // sleeps 70 ms.
                    Thread.Sleep(PacketThrottlingTimeMsec-(int)elapsedTimeMsec);
                }

                PacketTransmitThrottlingTimer.Restart();
            }
        }

        /// <summary>
        /// Returns null once the queue is empty; otherwise it retries TryDequeue until it gets an
        /// item.
        /// </summary>
        private string getNextReceivedMatchingPacket()
        {
            if (ReceivedMatchingPacketStringQueue.IsEmpty)
            {
                return null;
            }
            else
            {
                String returnValue;

                // The empty loop body is there on purpose: it just keeps calling TryDequeue until
                // it succeeds.
                do
                {

                } while (!ReceivedMatchingPacketStringQueue.TryDequeue(out returnValue));

                return returnValue;
            }
        }

        /// <summary>
        /// Negative counts are never zero, so a list that includes an INFINITE pattern is never
        /// complete.
        /// </summary>
        private bool checkIfAllPacketsReceived()
        {
            foreach (var expectedResponse in ExpectedResponsesList)
            {
                if (expectedResponse.NumberOfResponses != 0)
                {
                    return false;
                }
            }

            //if we're here, nothing has any outstanding responses to receive
            return true;
        }

        /// <summary>
        /// Only positive leftovers count as missing replies; INFINITE patterns never add nulls.
        /// </summary>
        private int getPacketsNotReceivedCount()
        {
            int packetsNotReceived = 0;

            foreach (var expectedResponse in ExpectedResponsesList)
            {
                if (expectedResponse.NumberOfResponses > 0) //positive numbers represent a known # of responses still pending
                {
                    packetsNotReceived += expectedResponse.NumberOfResponses;
                }
            }

            return packetsNotReceived;
        }

        //GETTERS and SETTERS
        public int GetCurrentSerialBaudRate()
        {
            // Connect must have been called first, or Serial is null and this throws
            // NullReferenceException.
            return Serial.BaudRate;
        }

        public string GetCurrentConnectedComPort()
        {
            return Serial.PortName;
        }
    }


}
