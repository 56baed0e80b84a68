/*
 * Tests process-wide merge state: SafeCanceler's static Cancel flag set from another thread,
 * MergeHelper's static cursor over the file list given to Initialize, and StatusUpdater collecting
 * messages from a strategy's StatusUpdateEvent. Because this state is static, each test puts back
 * what it changes: Cancel is reset to false and the cursor is rewound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Belridor.DatabaseMerge.DatabaseFile;
using Belridor.DatabaseMerge.Merge;
using Belridor.DatabaseMerge.Merge.Cancel;
using Belridor.DatabaseMerge.MergeStrategy;
using Xunit;

namespace Belridor.DatabaseMerge.Tests
{
    // SafeCanceler and MergeHelper are process-wide, so their tests share one class and run one at a time.
    [Collection("Configured")]
    public class MergeTests
    {
        [Fact]
        public async Task CancelSetOnAnotherThreadIsSeenByTheMergeLoop()
        {
            try
            {
                // The flag is written on a thread-pool thread and read back on the test thread.
                await Task.Run(() => SafeCanceler.Cancel = true);
                Assert.True(SafeCanceler.Cancel);
            }
            finally
            {
                // finally clears the flag even if the assert fails, so other merge tests don't
                // start cancelled.
                SafeCanceler.Cancel = false;
            }
            Assert.False(SafeCanceler.Cancel);
        }

        [Fact]
        public void CursorHandsOutEachFileOnceThenNullAndRewinds()
        {
            var files = new List<BelridorDatabaseFile>
            {
                new BelridorDatabaseFile("/tmp/merge/base.lutx"),
                new BelridorDatabaseFile("/tmp/merge/second.lutx"),
            };
            MergeHelper.Initialize(files);
            // Reset moves the cursor to the first file.
            MergeHelper.Reset();

            Assert.Equal("base.lutx", MergeHelper.GetNextFile().FileName);
            // IsFirstFile is true after the first GetNextFile and false after the second.
            Assert.True(MergeHelper.IsFirstFile());
            Assert.Equal("second.lutx", MergeHelper.GetNextFile().FileName);
            Assert.False(MergeHelper.IsFirstFile());
            // past the end: null, which ends the prerequisite and merge loops
            Assert.Null(MergeHelper.GetNextFile());
            // a file added after Initialize is never handed out
            files.Add(new BelridorDatabaseFile("/tmp/merge/late.lutx"));
            // A file added to the list after Initialize does not extend the cursor.
            Assert.Null(MergeHelper.GetNextFile());

            MergeHelper.Reset();
            Assert.Equal("/tmp/merge/base.lutx", MergeHelper.GetNextFile().AbsoluteFileName);
            // The final Reset leaves the cursor at the start for other tests in the collection.
            MergeHelper.Reset();
        }

        [Fact]
        public void StrategyMessagesListNewestFirstUntilReset()
        {
            var strategy = new MessagingStrategy();
            var updater = new StatusUpdater(strategy);

            updater.UpdateStatus("checking");
            strategy.Raise("Merge error: disk full");
            // Messages are listed newest first, whether they come from UpdateStatus or from the
            // strategy's event.
            Assert.Equal(new[] { "Merge error: disk full", "checking" }, updater.MergeStatusMessages.Select(m => m.ToString()));

            updater.Reset();
            strategy.Raise("after reset");
            // After Reset, the new message is not added, but the earlier two are kept.
            Assert.Equal(2, updater.MergeStatusMessages.Count);
        }

        /// <summary>
        /// Stub strategy: only its event is used, so Merge throws, and Raise fires the event
        /// directly.
        /// </summary>
        class MessagingStrategy : IMergeDbStrategy
        {
            public bool PreserveRootArea { get; set; }
            public bool Merge(string databaseAFileName, string databaseBFileName, string outputFileName) => throw new NotSupportedException();
            public event Action<string> StatusUpdateEvent;
            public void Raise(string message) => StatusUpdateEvent?.Invoke(message);
        }
    }
}
