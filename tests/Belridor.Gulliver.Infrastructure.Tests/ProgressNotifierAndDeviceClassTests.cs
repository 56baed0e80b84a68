/*
 * Exercises several infrastructure pieces through their visible results: progress notifiers that
 * run one final update when stopped, device class lookup from a masked code, dimming curves per
 * load type, the lazy reference list's find and add, hash-set equality of runtime snapshot
 * records, and the project file lock held by the access provider. Each test builds its own objects
 * except the lock test, which works on the shared provider instance and therefore restores its
 * UI-thread hook in a finally block.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

public class ProgressNotifierAndDeviceClassTests
{
    /// <summary>
    /// Runs counts each TimerElapsedDo call, so a test can see exactly how many updates a notifier
    /// performed.
    /// </summary>
    private class CountingNotifier : ProgressNotifier.ProgressNotifier
    {
        public int Runs;
        public CountingNotifier() : base(60000) { }
        protected override void TimerElapsedDo() => Runs++;
    }

    [Fact]
    public void StoppingOneProgressNotifierLeavesTheOthersFinalUpdate()
    {
        var first = new CountingNotifier();
        var second = new CountingNotifier();

        // Both are stopped in turn to show that stopping the first neither cancels nor takes the
        // second's final update: each records exactly one run.
        first.StopCrawler();
        second.StopCrawler();

        Assert.Equal(1, first.Runs);
        Assert.Equal(1, second.Runs);
    }

    [Fact]
    public void AMaskedDeviceClassCodeWithItsTopBitSetNamesNoClass()
    {
        // The code must map to Unknown rather than to any defined class.
        Assert.Equal(DeviceClass.Unknown, DeviceClassUtility.GetMaskedDeviceClassType("0x80000000"));
    }

    [Fact]
    public void LoadTypesGetTheirDimmingCurve()
    {
        // A type no branch claims gets the documented default, linear power.
        Assert.Equal(DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_POWER, LoadType.Incandescent.GetDimmingCurve());
        // The perceived LED type gets the perceived curve, and its white-tune variant still counts
        // as a linear load.
        Assert.Equal(DimmingCurveType.DIMMING_CURVE__INTENSITY_LINEAR_PERCEIVED, LoadType.LEDLinearPerceived.GetDimmingCurve());
        Assert.True(LoadType.LEDLinearPerceivedWhiteTune.IsLinearLoad());
    }

    [Fact]
    public void AReferenceListFindsNothingWithoutThrowingAndAddsAtTheNewIndex()
    {
        // Items added directly are found by their ReferenceId, which the lookups below match
        // against the added item's Id of 9.
        var seasons = new ReferenceLazyLoadList<uint, ReferenceKind, SeasonInfo>();
        seasons.Add(new SeasonInfo { Id = 9, Name = "Monsoon" });

        // Find and FindLast return null rather than throwing when no reference has id 4.
        Assert.Null(seasons.Find(reference => reference.ReferenceId == 4));
        Assert.Null(seasons.FindLast(reference => reference.ReferenceId == 4));
        Assert.Equal("Monsoon", seasons.Find(reference => reference.ReferenceId == 9).Name);

        // Adding through the non-generic IList must return the new item's index: with one item
        // already present that is 1, and the item read back at that index comes out of
        // SeasonInfo.Fetch for id 1, named Spring.
        int index = ((System.Collections.IList)seasons).Add(new ReferenceLazyLoad<uint, ReferenceKind, SeasonInfo>(1, SeasonInfo.Fetch));
        Assert.Equal(1, index);
        Assert.Equal("Spring", seasons[index].Name);
    }

    [Fact]
    public void EqualRuntimeSnapshotsAreFoundInAHashSet()
    {
        var tested = new DateTime(2026, 3, 1, 10, 0, 0);
        // A copy built separately from the same values, including the null, must hash and compare
        // equal so that Contains finds it.
        var results = new HashSet<DaliEmergencyTestResult> { new(tested, null, DaliEmergencyTestResultType.BatteryFailure, DaliEmergencyTestResultType.Unknown) };
        Assert.Contains(new DaliEmergencyTestResult(tested, null, DaliEmergencyTestResultType.BatteryFailure, DaliEmergencyTestResultType.Unknown), results);

        var diagnostics = new HashSet<DeviceDiagInfo> { new(ProcessorResetCause.LossOfClockReset, 3, 600) };
        Assert.Contains(new DeviceDiagInfo(ProcessorResetCause.LossOfClockReset, 3, 600), diagnostics);
    }

    [Fact]
    public void ProbingAnotherProjectKeepsTheOpenProjectsLockUntilItCloses()
    {
        // Random names keep each run's mutexes apart from those of other runs and processes.
        string openProject = $"issue120-open-{Guid.NewGuid():N}.xyz";
        string otherProject = $"issue120-other-{Guid.NewGuid():N}.xyz";
        ProjectFileAccessProvider provider = ProjectFileAccessProvider.Instance;
        // UI-thread work runs inline, so the open and close calls finish before the assertions
        // that follow them.
        provider.RunOnUIThread = action => action();
        try
        {
            provider.OnProjectOpen(openProject);
            // Checking access to another project must not release the open project's mutex, so
            // another thread still can't take it.
            Assert.True(provider.CanAccessFile(otherProject));
            Assert.False(TakenOnAnotherThread(openProject));

            provider.OnProjectClose();
            // Once the project closes, its mutex is free and another thread can take it.
            Assert.True(TakenOnAnotherThread(openProject));
        }
        finally
        {
            // Closing again here releases the lock if an assertion failed before the first close,
            // and the hook is cleared because the provider instance is shared.
            provider.OnProjectClose();
            provider.RunOnUIThread = null;
        }
    }

    /// <summary>
    /// Tries the named mutex from a new thread because a Mutex belongs to the thread that owns it,
    /// and the test thread would simply re-enter a mutex it already holds. A mutex that is taken is
    /// released at once, so nothing stays locked. The result comes back through the array shared
    /// with the thread, and Join makes sure the value is written before it is read.
    /// </summary>
    private static bool TakenOnAnotherThread(string mutexName)
    {
        var thread = new Thread(state =>
        {
            using var mutex = new Mutex(false, mutexName);
            bool taken = mutex.WaitOne(1);
            if (taken)
            {
                mutex.ReleaseMutex();
            }
            ((bool[])state)[0] = taken;
        });
        var result = new bool[1];
        thread.Start(result);
        thread.Join();
        return result[0];
    }
}
