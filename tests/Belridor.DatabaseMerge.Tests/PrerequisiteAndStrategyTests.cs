using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belridor.DatabaseMerge.DatabaseFile;
using Belridor.DatabaseMerge.Merge;
using Belridor.DatabaseMerge.Merge.Cancel;
using Belridor.DatabaseMerge.MergeStrategy;
using Belridor.Gulliver.DomainObjects;
using Xunit;

namespace Belridor.DatabaseMerge.Tests
{
    // SafeCanceler and MergeHelper are process-wide: these tests run in the one collection, one at a time, beside MergeTests.
    [Collection("Configured")]
    public class PrerequisiteAndStrategyTests
    {
        [Fact]
        public void CancelledMergeStopsBeforeTheFirstFileIsImported()
        {
            var files = new List<BelridorDatabaseFile>
            {
                new BelridorDatabaseFile("/tmp/merge/base.lutx"),
                new BelridorDatabaseFile("/tmp/merge/second.lutx"),
            };
            var processor = new MergeProcessor(files, new BelridorDatabaseFile("/tmp/merge/result.lutx"), false);
            SafeCanceler.Cancel = true;
            try
            {
                // The prerequisite pass sees the cancel before it imports the first file, so no project is opened.
                Assert.Equal(MergeProcessResult.TaskAborted, processor.StartMerge());
            }
            finally
            {
                SafeCanceler.Cancel = false;
            }

            // The pass posted "checking" and then "cancelled", newest first; CleanUpMerge rewound the cursor.
            var messages = processor.MergeStatusMessages.Select(m => m.ToString()).ToList();
            Assert.Equal(2, messages.Count);
            Assert.Contains("PreereqChecker_MergeOperationCanceled", messages[0]);
            Assert.Contains("PrereqChecker_PrereqCheckingInProgress", messages[1]);
            Assert.Equal("base.lutx", MergeHelper.GetNextFile().FileName);
            MergeHelper.Reset();
            Assert.Null(processor.IncompatibleVersionFiles);
        }

        [Fact]
        public void AppendStrategyTurnsAFailedMergeIntoFalseAndAStatusMessage()
        {
            IMergeDbStrategy strategy = MergeStrategyFactory.BuildMergeStrategy();
            var messages = new List<string>();
            strategy.StatusUpdateEvent += messages.Add;
            string missing = Path.Combine(Path.GetTempPath(), "merge-missing", "a.lutx");

            // 007's merge processor announces the first file (forwarded through the strategy while it runs), then
            // fails to import it (no project database server here); the strategy reports the failure, not throws.
            Assert.False(strategy.Merge(missing, missing, missing + ".out"));
            Assert.Equal(2, messages.Count);
            Assert.Contains("LOADING_DATABASE", messages[0]);
            Assert.Contains(missing, messages[0]);
            Assert.StartsWith("Merge error: ", messages[1]);
        }
    }
}
