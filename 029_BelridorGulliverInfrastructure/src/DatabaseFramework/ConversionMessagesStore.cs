/*
 * Collects conversion messages grouped first by ConversionMessageType and then by a string key,
 * each key holding one object. Adding under an existing key replaces that key's value, and a type
 * that has only an empty inner dictionary is treated as having no messages. The getters return
 * copies for the message lists, string.Empty for a missing single message, and a newline-joined
 * string of all types for display.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// A class that stores messages from conversion
    /// </summary>
    public class ConversionMessagesStore
    {
        /// <summary>
        /// Outer key is the message type and inner key the message key; inner dictionaries are
        /// created on demand by AddMessage.
        /// </summary>
        private Dictionary<ConversionMessageType, Dictionary<string, object>> conversionMessages = new Dictionary<ConversionMessageType, Dictionary<string, object>>();

        #region Public Methods

        /// <summary>
        /// Determine whether store is empty of not
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            return this.conversionMessages.Count == 0;
        }

        /// <summary>
        /// Add a conversion message to the messages store
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="messageKey"> this is a globally unique key that will be used to identify
        /// the message </param>
        /// <param name="messageData"></param>
        public void AddMessage(ConversionMessageType messageType, string messageKey, Object messageData)
        {
            if (!this.conversionMessages.ContainsKey(messageType))
            {
                this.conversionMessages.Add(messageType, new Dictionary<string, object>());
            }

            // The indexer assignment overwrites, so the last value added for a key wins and
            // duplicates are never stored.
            this.conversionMessages[messageType][messageKey] = messageData;
        }

        /// <summary>
        /// Add conversion messages
        /// </summary>
        /// <param name="conversionMessages"></param>
        internal void AddMessages(Dictionary<ConversionMessageType, Dictionary<string, object>> conversionMessages)
        {
            // A null outer dictionary is ignored, but the per-type overload iterates messages
            // directly, so a null inner dictionary throws there.
            if (conversionMessages != null)
            {
                foreach (ConversionMessageType conversionMessageType in conversionMessages.Keys)
                {
                    this.AddMessages(conversionMessageType, conversionMessages[conversionMessageType]);
                }
            }
        }

        /// <summary>
        /// Add multiple messages for a single messageType
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="messages"></param>
        public void AddMessages(ConversionMessageType messageType, Dictionary<string, object> messages)
        {
            foreach (KeyValuePair<string, object> keyName in messages)
            {
                this.AddMessage(messageType, keyName.Key, keyName.Value);
            }
        }

        /// <summary>
        /// Clear the messages from the store
        /// </summary>
        public void Clear()
        {
            this.conversionMessages.Clear();
        }

        /// <summary>
        /// Returns true if messages are available for the message type
        /// </summary>
        /// <param name="messageType"></param>
        /// <returns></returns>
        public bool Contains(ConversionMessageType messageType)
        {
            // A type that is present with an empty inner dictionary still counts as having no
            // messages.
            return this.conversionMessages.ContainsKey(messageType) && this.conversionMessages[messageType].Count > 0;
        }

        /// <summary>
        /// Returns true if messages are available for the message type
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="messageKey"></param>
        /// <returns></returns>
        public bool Contains(ConversionMessageType messageType, string messageKey)
        {
            return this.Contains(messageType) && this.conversionMessages[messageType].ContainsKey(messageKey);
        }

        /// <summary>
        /// Returns the first available message of a given type
        /// </summary>
        /// <param name="messageType"></param>
        /// <returns></returns>
        public object GetFirstAvailableMessage(ConversionMessageType messageType)
        {
            object conversionMessageObject = null;

            if (this.Contains(messageType))
            {
                // Returns the first entry the inner dictionary enumerates; null when the type has
                // no messages.
                conversionMessageObject = this.conversionMessages[messageType].First().Value;
            }

            return conversionMessageObject;
        }

        /// <summary>
        /// Get all conversion messages
        /// returns Collection<object>
        /// throws -
        /// </summary>
        public ReadOnlyCollection<object> GetAllAvailableMessages(ConversionMessageType messageType)
        {
            ICollection<object> conversionMessagesCollection = new Collection<Object>();

            if (this.Contains(messageType))
            {
                conversionMessagesCollection = this.conversionMessages[messageType].Values;
            }

            // ToList copies the values, so later changes to the store do not alter the returned
            // collection.
            return conversionMessagesCollection.ToList().AsReadOnly();
        }

        /// <summary>
        /// Get all conversion messages as a string for display
        /// returns String
        /// throws -
        /// </summary>
        public string GeAllMessagesForDisplay()
        {
            string messageToDisplay = string.Empty;
            // Types are visited in the order Enum.GetValues returns them, sorted by underlying
            // value; null messages are skipped and the rest are joined with "\n". Example: "A" and
            // "B" give "A\nB".
            Enum.GetValues(typeof(ConversionMessageType)).OfType<ConversionMessageType>().ToList()
                .ForEach(conversionType =>
                {
                    foreach (object value in this.GetAllAvailableMessages(conversionType))
                    {
                        if (value != null)
                        {
                            if (string.IsNullOrEmpty(messageToDisplay))
                            {
                                messageToDisplay += value.ToString();
                            }
                            else
                            {
                                messageToDisplay = messageToDisplay + "\n" + value.ToString();
                            }
                        }

                    }
                });
            return messageToDisplay;
        }

        internal Dictionary<ConversionMessageType, Dictionary<string, object>> GetAllConversionMessages()
        {
            // Returns the live inner dictionary, not a copy, so changes made by the caller change
            // the store.
            return this.conversionMessages;
        }

        /// <summary>
        /// Get the message by messageKey and return it. If the key is not found return a empty string
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="messageKey"></param>
        /// <returns></returns>
        public object GetMessage(ConversionMessageType messageType, string messageKey)
        {
            // string.Empty rather than null marks a missing type or key.
            object conversionMessageObject = string.Empty;

            if (this.Contains(messageType, messageKey))
            {
                conversionMessageObject = this.conversionMessages[messageType][messageKey];
            }

            return conversionMessageObject;
        }

        #endregion
    }
}
