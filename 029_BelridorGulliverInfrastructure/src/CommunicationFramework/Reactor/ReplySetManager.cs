/*
 * Pairs each outgoing message id with the reply set that collects its replies and the waiter that
 * its sender blocks on. Absent from the first commit; written from ReactorManager, which adds a pair
 * when it prepares a message, hands every acknowledgement and response to ResponseArrival, and
 * removes the pair when the send completes or fails. ReplySet keeps no reference to its waiter, so
 * the waiter is released here once ResponseArrival reports the set complete.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor
{
    public class ReplySetManager : IDisposable
    {
        private readonly object dataLock = new object();
        private readonly Dictionary<ushort, (ReplySet ReplySet, ReplyWaiter Waiter)> entries = new Dictionary<ushort, (ReplySet, ReplyWaiter)>();

        /// <summary>
        /// A second message with the same id replaces the first one's pair.
        /// </summary>
        public ReplyWaiter Add(ushort messageId, ReplySet replySet, IReplyWaiterNotification notification)
        {
            var waiter = notification == null ? new ReplyWaiter(replySet) : new ReplyWaiter(replySet, notification);
            lock (dataLock)
            {
                entries[messageId] = (replySet, waiter);
            }
            return waiter;
        }

        public bool Contains(ushort messageId)
        {
            lock (dataLock)
            {
                return entries.ContainsKey(messageId);
            }
        }

        public ReplyWaiter GetReplyWaiter(ushort messageId)
        {
            lock (dataLock)
            {
                return entries.TryGetValue(messageId, out var entry) ? entry.Waiter : null;
            }
        }

        public void RemoveReplyWaiter(ushort messageId)
        {
            lock (dataLock)
            {
                entries.Remove(messageId);
            }
        }

        /// <summary>
        /// Files the reply under its message id; a reply for an id nobody waits on, or for a set that
        /// is already complete, is dropped, so the waiter is released once. It is released outside
        /// the lock, so its callback may send again.
        /// </summary>
        public void ResponseArrival(NetworkMessage msg)
        {
            ReplyWaiter completed = null;
            lock (dataLock)
            {
                if (entries.TryGetValue(msg.Header.MessageId, out var entry) && entry.ReplySet.Remaining != 0
                    && entry.ReplySet.ResponseArrival(msg.Header.SenderId, msg.Header.SystemId, msg))
                {
                    completed = entry.Waiter;
                }
            }
            completed?.ResponseReady();
        }

        public void Dispose()
        {
            lock (dataLock)
            {
                entries.Clear();
            }
        }
    }
}
