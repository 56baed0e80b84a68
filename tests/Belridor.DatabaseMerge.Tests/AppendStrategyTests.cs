using System.IO;
using Belridor.DatabaseMerge.Merge;
using Belridor.DatabaseMerge.MergeStrategy;
using Xunit;

namespace Belridor.DatabaseMerge.Tests
{
    // The append strategy merging after its status updater was reset, as at the end of a first StartMerge.
    [Collection("Configured")]
    public class AppendStrategyTests
    {
        [Fact]
        public void AppendStrategyWithoutListenersStillTurnsAFailedMergeIntoFalse()
        {
            IMergeDbStrategy strategy = MergeStrategyFactory.BuildMergeStrategy();
            new StatusUpdater(strategy).Reset();
            string missing = Path.Combine(Path.GetTempPath(), "merge-missing", "a.lutx");

            Assert.False(strategy.Merge(missing, missing, missing + ".out"));
        }
    }
}
