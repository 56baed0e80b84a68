/*
 * Starts a hub process that supports firmware updates and connects the shared tool to its port. It
 * waits for discovery, then flashes one small S19 file twice over the same connection and checks
 * that each run reports its completion only once.
 */
using Xunit;
using QS_Flash_Tool;
using FlashTool = QS_Flash_Tool.QSFlashTool;

namespace QSFlashTool.Tests;

public class RepeatedFlashTests
{
    // Static, as in QSFlashToolTests: finalizing an instance would close the shared port.
    static readonly FlashTool Tool = new FlashTool(true);

    [Fact]
    public void ASecondFlashOnTheSameConnectionReportsItsEndOnce()
    {
        using var hub = new NwkHubProcess("--fw-update-support", "0A1B2C3D:01021234:1.2:3.4");
        var discovered = new ManualResetEventSlim();
        var ends = new List<int>();
        var finished = new SemaphoreSlim(0);
        Tool.DiscoveryStatusChanged += (complete, _) => { if (complete) discovered.Set(); };
        Tool.SendToBootStatusChanged += _ => { };
        // Records each completed run's flashed value and releases one waiter; the lock guards the
        // list against callbacks on other threads.
        Tool.FwUpdateStatusChanged += (complete, flashed, _, _, _) => { if (complete) { lock (ends) ends.Add(flashed); finished.Release(); } };
        Tool.RequestUserFeedback += _ => true;
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s19");
        File.WriteAllLines(file, ["S1130400515344000102030405060708090A0B0CB2", "S9030400F8"]);

        Assert.True(Tool.Connect(hub.PortName, 115200));
        Assert.True(discovered.Wait(30000));
        for (int run = 0; run < 2; run++)
        {
            Tool.StartUpgrade(file, false, "0A1B2C3D", ENUM_UPGRADE_MODE.OLD_ALGO_BLOCK_COMM);
            Assert.True(finished.Wait(60000));
            // Leaves time for any repeated completion event to be recorded before the next run or
            // the final check.
            Thread.Sleep(500);
        }
        Tool.Disconnect();

        // Exactly two entries are expected, so a repeated end report from either run fails here.
        Assert.Equal([1, 1], ends);
    }
}
