/*
 * Records which controllers, grouped by system id, still owe a reply to one message, and stores
 * each reply's payload as it arrives. The constructor seeds the outstanding table from the
 * caller's dictionary. ResponseArrival then moves a controller from that table into the responses
 * table, and Remaining sums what is still outstanding. Both tables are handed out live through
 * NoResponseSystems and Responses, so a holder of either sees later arrivals too.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Utilities;
using Belridor.Gulliver.NetworkFramework;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework
{
    /// <summary>
    /// class ReplySet - Keeps track of all the reply messages.
    /// </summary>

    [Serializable]
    [BelridorLogging]
    public class ReplySet
    {
        #region Private Members

        private ushort messageId;
        /// <summary>
        /// Keyed by system id, then controller id; a system appears here only after at least one of
        /// its controllers has answered.
        /// </summary>
        private Dictionary<ushort, Dictionary<byte, CLBuffer>> responses;
        /// <summary>
        /// Keyed by system id. ResponseArrival removes a system's key once its last controller
        /// answers. A system passed in with an empty list keeps its key but adds nothing to
        /// Remaining.
        /// </summary>
        private Dictionary<ushort, List<byte>> remainingExpectedResponses;

        private static ILogger<ReplySet> Log
        {
            get { return BelridorLogging<ReplySet>.Log; }
        }

        #endregion

        #region Init

        /// <summary>
        /// Constructor function to create the ReplySet.
        /// </summary>
        /// <param name="messageId">Message id for which we want to wait for the response.</param>
        /// <param name="initialExpectedResponses">A dictionary of System id and controller ids for which we expect a response.</param>
        public ReplySet(ushort messageId, Dictionary<ushort, List<byte>> initialExpectedResponses)
        {
            this.messageId = messageId;
            responses = new Dictionary<ushort, Dictionary<byte, CLBuffer>>();
            remainingExpectedResponses = new Dictionary<ushort, List<byte>>();

            // The outer dictionary is new, so adding or removing system keys later never changes
            // the caller's dictionary. A null argument throws NullReferenceException at Keys.
            foreach (ushort systemId in initialExpectedResponses.Keys)
            {
                remainingExpectedResponses.Add(systemId, (List<byte>)ListCopier<byte>.CopyList(initialExpectedResponses[systemId]));
            }

            // X4 formats the id as four uppercase hex digits, so an id of 26 logs as 001A.
            Log.LogInformation("Count of remainingExpectedResponses for Messageid: {MessageId} is: {Remaining}", messageId.ToString("X4"), Remaining);
        }

        #endregion


        #region properties

        /// <summary>
        /// Total no of responses available in the ReplySet.
        /// </summary>
        public int Count
        {
            // Counts systems with at least one reply, not individual replies: two controllers of
            // one system answering give 1.
            get { return responses.Count; }
        }

        /// <summary>
        /// Unique message id for which the responses are collected.
        /// </summary>
        public ushort MessageId
        {
            get { return messageId; }
        }

        /// <summary>
        /// Total no of responses remaining for all the systems.
        /// </summary>
        public int Remaining
        {
            get
            {
                int remainingResponses = 0;

                foreach (ushort systemId in remainingExpectedResponses.Keys)
                {
                    // Example: {1: [3, 5], 2: [7]} gives 3.
                    remainingResponses += remainingExpectedResponses[systemId].Count;
                }

                return remainingResponses;
            }
        }

        /// <summary>
        /// Dictionary of SystemIDs and listy of ControllerIds for which no response has been recieved yet.
        /// </summary>
        public Dictionary<ushort, List<byte>> NoResponseSystems
        {
            get { return remainingExpectedResponses; }
        }

        /// <summary>
        /// All the responses collected by this ReplySet
        /// Nested dictionary with SystemId, ControllerId and Response.
        /// </summary>
        public Dictionary<ushort, Dictionary<byte, CLBuffer>> Responses
        {
            get { return responses; }
        }
        #endregion


        #region methods

        /// <summary>
        /// This method is called to notify the ReplySet that a response has arrived.
        /// This method removes the entry from the remainingExpectedResponses list and add to the responses Set.
        /// </summary>
        /// <param name="sourceId">Id of the controller sending the response.</param>
        /// <param name="systemId">Id of the system of the controller sending the response.</param>
        /// <param name="response">Response message</param>
        /// <returns>True if the complete responses have arrived.</returns>
        public bool ResponseArrival(byte sourceId, ushort systemId, NetworkMessage response)
        {
            // A reply from a controller that is not listed, or that was already removed by an
            // earlier reply, changes nothing. Duplicates and strays are therefore dropped, and
            // only the return value is computed.
            if (remainingExpectedResponses.ContainsKey(systemId) && remainingExpectedResponses[systemId].Contains(sourceId))
            {
                remainingExpectedResponses[systemId].Remove(sourceId);
                Log.LogInformation("Removed entry for MessageId: {MessageId} and SourceId: {SourceId} from remainingExpectedResponses.", messageId.ToString("X4"), sourceId);

                // Dropping the emptied system keeps NoResponseSystems listing only systems that
                // are still waiting.
                if (remainingExpectedResponses[systemId].Count == 0)
                {
                    remainingExpectedResponses.Remove(systemId);
                    Log.LogInformation("Removed entry for MessageId: {MessageId} and SystemID: {SystemId} from remainingExpectedResponses.", messageId.ToString("X4"), systemId);
                }

                if (!responses.ContainsKey(systemId))
                {
                    responses.Add(systemId, new Dictionary<byte, CLBuffer>());
                    Log.LogInformation("Added entry for MessageID: {MessageId}, SystemId: {SystemId} and SourceID: {SourceId} to response.", messageId.ToString("X4"), systemId, sourceId);
                }
                // Only the payload buffer is kept; the reply's header is not stored.
                responses[systemId].Add(sourceId, response.PayloadBuffer);
            }

            // Trace with {1: [3, 5]}: a reply from 3 leaves Remaining at 1 and returns false. A
            // reply from 5 removes system 1 and returns true. A further reply from 3 is ignored
            // and still returns true.
            return Remaining == 0;
        }
        #endregion
    }
}
