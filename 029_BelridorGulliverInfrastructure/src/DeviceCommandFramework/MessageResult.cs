/*
 * Collects the outcome of sending a message to one or more processors: a failure flag, the
 * exceptions raised, and one response per processor id. Results from separate connections are
 * merged through AddResult. It carries the failure and exceptions over only from failed results
 * and adds responses so that the first response for a processor id wins. Later duplicates are
 * logged rather than replacing the earlier response. The failure flag starts as true, so a
 * successful outcome needs Failed set to false explicitly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{
    /// <summary>
    /// Holds the result of a message sent across a connection. This class is thread safe and all access methods should be synchronized
    /// as the result set is build up over parallel connections.
    /// </summary>
    [BelridorLogging]
    [Serializable]
    public class MessageResult
    {
        #region public members

        /// <summary>
        /// Determines if there was a failure in the operation.
        /// </summary>
        public bool Failed
        {
            get
            {
                return this.failed;
            }
            set
            {
                // AddResult only ever sets this to true, so false has to be assigned directly.
                this.failed = value;
            }
        }

        /// <summary>
        /// A list of all the transfer connection exceptions that occurred during execution
        /// </summary>
        public ReadOnlyCollection<Exception> MessageExceptions
        {
            get
            {
                // Each call creates a new read-only wrapper over the live list, so it reflects
                // later AddException calls.
                return this.exceptionCollection.AsReadOnly();
            }
        }

        /// <summary>
        /// A map of device to response for each device responding during communication
        /// </summary>
        public Dictionary<uint, object> Responses
        {
            get
            {
                // The live dictionary is returned, so code that adds through it skips the
                // duplicate check in AddResponse.
                return this.responses;
            }
        }

        /// <summary>
        /// Additional information for the result returned by message result.
        /// </summary>
        public Object State
        {
            // State holds free-form extra data, and AddResult does not copy it from merged
            // results.
            get;
            set;
        }

        /// <summary>
        /// Adds the exception thrown by the middle
        /// </summary>
        /// <param name="exception"> Exception returned returned by the middleware </param>
        public void AddException(Exception exception)
        {
            // Null is not rejected, entries keep their order of addition, and Failed is left
            // unchanged.
            this.exceptionCollection.Add(exception);
        }

        private void AddResponse(KeyValuePair<uint, object> response)
        {
            // AddResult uses this to send each merged entry through the same duplicate check.
            AddResponse(response.Key, response.Value);
        }

        /// <summary>
        /// Adds response for a given device if no response exists for a given deice, ignores the response if a response already exists
        /// </summary>
        /// <param name="processorId">Processor id for whom the response is being added</param>
        /// <param name="response">Response recieved</param>
        public void AddResponse(uint processorId, object response)
        {
            // The first response for a processor id wins, and later ones for the same id are
            // dropped.
            if (!this.responses.ContainsKey(processorId))
            {
                this.responses.Add(processorId, response);
            }
            else
            {
                // A duplicate is logged at information level, followed by a debug entry with the
                // current stack trace that shows which caller added it.
                Log.LogInformation("An entry with processor id {ProcessorId} already exists.", processorId);
                Log.LogDebug("Stack trace for processor id {ProcessorId} already exists:\r\n{StackTrace}", processorId, System.Environment.StackTrace);
            }
        }

        /// <summary>
        /// Adds the result of another message result to the current message result, ignores null message result.
        /// </summary>
        /// <param name="messageResult">Message result whose information is being copied</param>
        public void AddResult(MessageResult messageResult)
        {
            if (messageResult != null)
            {
                // Exceptions are merged only from failed results; exceptions held by a result
                // whose Failed is false are not copied.
                if (messageResult.Failed)
                {
                    // Example: merging a failed result with two exceptions into a result whose
                    // Failed was set to false makes it true and appends both exceptions.
                    this.Failed = true;

                    foreach (Exception messageException in messageResult.MessageExceptions)
                    {
                        AddException(messageException);
                    }
                }

                // Responses are merged from failed and successful results alike. For example,
                // merging {1: a, 2: b} into {2: c} gives {1: a, 2: c} and logs processor 2.
                foreach (KeyValuePair<uint, object> response in messageResult.Responses)
                {
                    AddResponse(response);
                }
            }
        }
        #endregion

        #region private types
        /// <summary>
        /// The result reports failure until something sets Failed to false.
        /// </summary>
        private bool failed = true;
        private List<Exception> exceptionCollection = new List<Exception>();
        private Dictionary<uint, object> responses = new Dictionary<uint, object>();
        #endregion

        /// <summary>
        /// This expression-bodied property fetches the logger for MessageResult from the shared
        /// logging helper on every read.
        /// </summary>
        private static ILogger<MessageResult> Log => BelridorLogging<MessageResult>.Log;
    }
}
