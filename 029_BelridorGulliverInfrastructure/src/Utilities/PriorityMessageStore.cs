/*
 * Stores message texts grouped by numeric priority and gives each distinct text within a priority
 * a Guid. Adding returns the ids, and a repeated text gets its existing id back. GetMessageInfos
 * turns ids back into texts with indexes that number the messages continuously from the highest
 * priority down. ClearMessages drops every priority at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.Utilities
{
    //This will not work well for concurrent add and get.
    //Redundant messages are filtered out at the time of insertion. 
    internal class PriorityMessageStore
    {
        /// <summary>
        /// Maps each priority to its messages in insertion order; the indexes are computed from
        /// that order.
        /// </summary>
        Dictionary<uint, IList<MessageContainer>> messageStore = new Dictionary<uint, IList<MessageContainer>>();

        /// <summary>
        /// Ids come back in input order, one per input string, so duplicate texts yield the same
        /// Guid more than once.
        /// </summary>
        internal IList<Guid> Add(uint priority, IEnumerable<string> messagesToAdd)
        {
            List<Guid> addedIds = new List<Guid>();
            foreach (string msg in messagesToAdd)
            {
                addedIds.Add(Add(priority, msg));
            }
            return addedIds;
        }

        internal IList<MessageInfo> GetMessageInfos(uint priority, IEnumerable<Guid> messagesIds)
        {
            return GetMessageInfosInternal(priority, messagesIds);
        }

        #region Private helper methods

        private struct MessageContainer
        {
            public Guid Id { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// The same text under two priorities gets two different ids, because duplicates are
        /// checked only within one priority's list.
        /// </summary>
        internal Guid Add(uint priority, string messageToAdd)
        {
            if (!messageStore.ContainsKey(priority))
            {
                messageStore.Add(priority, new List<MessageContainer>());
            }
            if (!messageStore[priority].Any(messageContainer => messageContainer.Message == messageToAdd))
            {
                messageStore[priority].Add(new MessageContainer() { Id = Guid.NewGuid(), Message = messageToAdd });
            }
            // Looking the text up again returns the id of the stored entry, whether it was just
            // added or already present.
            var existingMessageContainer = messageStore[priority].First(messageContainer => messageContainer.Message == messageToAdd);
            return existingMessageContainer.Id;
        }

        internal void ClearMessages()
        {
            messageStore.Clear();
        }

        /// <summary>
        /// Returns the messages of the given priority, optionally filtered by their ids.
        /// The index of each message is shifted by the number of messages stored for all higher priorities,
        /// so that indexes start at 1 after the messages of the higher priorities.
        /// </summary>
        private IList<MessageInfo> GetMessageInfosInternal(uint priority, IEnumerable<Guid> messagesIds)
        {
            List<MessageInfo> messageInfos = new List<MessageInfo>();
            // priorities higher than the requested one
            var higherPriorities = messageStore.Keys.Where(key => key > priority);
            // For example, with two messages at priority 3, three at 2 and one at 1, asking for
            // priority 2 gives a shift of 2 + 1 = 3, so its messages get indexes 3, 4 and 5 and
            // priority 1 starts at 6.
            var indexShift = messageStore
                //which has all the messages w higher priority
                .Where(store => higherPriorities.Contains(store.Key))
                //count all messages w higher priority
                .Sum(store => store.Value.Count)
                // and add 1 for the index shift
                + 1;
            if (messageStore.ContainsKey(priority))
            {
                foreach (var idMessageContainer in messageStore[priority])
                {
                    // A null id list selects every message. Filtering does not renumber, so a
                    // message keeps the index of its stored position even when earlier ones are
                    // skipped.
                    if (messagesIds is null || messagesIds.Contains(idMessageContainer.Id))
                    {
                        messageInfos.Add
                            (
                                new MessageInfo
                                {
                                    Index = messageStore[priority].IndexOf(idMessageContainer) + indexShift,
                                    Message = idMessageContainer.Message
                                }
                            );
                    }
                }
            }
            return messageInfos;
        }

        #endregion Private helper methods
    }
}
