/*
 * Collects user-facing status messages in an observable list that the UI can bind to, putting each
 * new message at the top. Messages come from direct UpdateStatus calls in the merge classes and
 * from the merge strategy's StatusUpdateEvent. The constructor subscribes to that event and Reset
 * unsubscribes.
 */
using Belridor.DatabaseMerge.Merge;
using Belridor.DatabaseMerge.MergeStatus;
using Belridor.DatabaseMerge.MergeStrategy;
using System.Collections.ObjectModel;

namespace Belridor.DatabaseMerge.Merge
{
    /// <summary>
    /// This class exposes methods to trigger status update messages across different scenarios in the application.
    /// This class acts as the notifier for any information or alerts that needs to be presented to the user.
    /// It is initialized with delegates to all the place where message update should happen.
    /// </summary>
    internal class StatusUpdater
    {
        /// <summary>
        /// Observable collection to push if merge related statuses to the UI
        /// </summary>
        internal ObservableCollection<StatusMessage> MergeStatusMessages { get; private set; }

        readonly IMergeDbStrategy mergeDbStrategy;

        internal StatusUpdater(IMergeDbStrategy mergeStrategy)
        {
            this.MergeStatusMessages = new ObservableCollection<StatusMessage>();
            this.mergeDbStrategy = mergeStrategy;
            // The subscription is made only here, so an updater that has been Reset no longer
            // receives the strategy's messages.
            this.ListenToMergeMessages();
        }

        internal void UpdateStatus(string p)
        {
            StatusMessage msg = new StatusMessage(p);
            // Inserting at index 0 keeps the newest first: after "A" and then "B", the list reads
            // B, A.
            this.MergeStatusMessages.Insert(0, msg);
        }

        void ListenToMergeMessages()
        {
            this.mergeDbStrategy.StatusUpdateEvent += this.UpdateStatus;
        }

        void StopListeningToMergeMessages()
        {
            this.mergeDbStrategy.StatusUpdateEvent -= this.UpdateStatus;
        }

        /// <summary>
        /// Only detaches from the strategy; the messages stay in the list until StartMerge clears
        /// them.
        /// </summary>
        internal void Reset()
        {
            this.StopListeningToMergeMessages();
        }
    }
}
