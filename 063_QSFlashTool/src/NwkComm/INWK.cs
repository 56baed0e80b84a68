/*
 * Defines the contract a caller uses with the hub link: connect and disconnect, sending with no
 * reply, with one reply, with counted replies, or for a fixed or refreshing window, and running a
 * task while replies are watched for. The events report log messages, matched lines and all
 * received lines.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace NwkComm
{
    public interface INWK
    {
        void SendPacketWithNoResponse(string packetToSend);
        string SendPacketAndGetSingleResponse(string packetToSend, string responsePatternRegex, int responseTimeoutMsec);
        List<String> SendPacketAndGetMultipleResponses(string packetToSend, string responsePatternRegex, int numberOfResponses, int responseTimeoutMsec);
        List<String> SendPacketAndGatherResponsesForSpecifiedTime(string packetToSend, List<string> responsePatternsRegex, int responseTimeoutMsec);
        List<String> SendPacketAndGatherResponsesWithRefreshingTimeout(string packetToSend, List<string> responsePatternsRegex, int responseTimeoutMsec);
        List<String> SendPacketAndGetMultipleResponsesWithMultiplePatterns(string packetToSend, List<ExpectedResponse> expectedResponses, int responseTimeoutMsec, bool refreshingTimeout);
        /// <summary>
        /// When called through this interface, refreshingTimeout defaults to true, because C# takes
        /// default values from the declared type of the reference.
        /// </summary>
        List<String> SetRegexesForExpectedResponsesAndDoTaskBeforeGettingResponses(List<string> responsePatternsRegex, int responseTimeoutMsec, Task eventTask, bool refreshingTimeout = true);
        void OutOfBoxNWK(bool saveData);
        /// <summary>
        /// Unlike the class, the interface gives responseTimeoutMsec no default, so callers using
        /// INWK must pass one.
        /// </summary>
        void Connect(string comPortName, int baudRate, int packetThrottlingTimeMsec, bool saveData, int responseTimeoutMsec);

        //Expecting these packets, even if just once
        event NwkSerialComm.NewMessageToBeLogged WriteToLog;

        /// <summary>
        /// Raised for each line that matched an active expectation.
        /// </summary>
        event NwkSerialComm.NewMatchedPacketReceived MatchedPacketReceived;

        //All packets, used for target (Bondi) connection monitoring
        event NwkSerialComm.NewPacketReceived PacketReceived;

        /// <summary>
        /// Unhooks the receive handler and disposes the port.
        /// </summary>
        void Disconnect();

      
    }


}
