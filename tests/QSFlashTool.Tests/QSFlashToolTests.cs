/*
 * Tests the flash tool against the hub stub. Each test starts a hub with the devices it should
 * report, each given as serial:product id:OS version:boot version, with an optional ":boot" suffix
 * that puts the device in boot. Some tests go through the shared QSFlashTool, while others build
 * NwkSerialComm, DeviceManager and QsFirmwareUpdate directly. The hub prints what it was asked to
 * do, so flashing is checked by reading its output lines.
 */
using Xunit;
using AsyncLogging;
using NwkComm;
using QS_Flash_Tool;
using QsDeviceManager;
using FlashTool = QS_Flash_Tool.QSFlashTool;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QSFlashTool.Tests;

// The tool keeps its connection, device table and upgrade state in static fields, so these tests
// run one after another and share one QSFlashTool, as the program does.
public class QSFlashToolTests
{
    /// <summary>
    /// A single instance serves the whole run. Handlers added to its events stay attached
    /// afterwards.
    /// </summary>
    static readonly FlashTool Tool = new FlashTool(true);
    /// <summary>
    /// Log file in the temp folder, shared by every DeviceManager and QsFirmwareUpdate built here.
    /// </summary>
    static readonly SimpleAsyncLogger Logger = new SimpleAsyncLogger(Path.GetTempPath(), "QSFlashTool.Tests.log");

    const string ShadeSerial = "0A1B2C3D";
    /// <summary>
    /// Displayed as OS 01.02 and Boot 03.04, and as UID 000000000A1B2C3D.
    /// </summary>
    const string ShadeDevice = ShadeSerial + ":01021234:1.2:3.4";

    // Operate signature "QSD" at 0x0400, as the device table's shade row asks for.
    static readonly string[] GoodImage =
    {
        "S009000051535445535412",
        "S1130400515344000102030405060708090A0B0CB2",
        "S1130410101112131415161718191A1B1C1D1E1F60",
        "S10B04202021222324252627B4",
        "S9030400F8",
    };

    /// <summary>
    /// Each call writes to a new file name, so images never overwrite one another. The files are
    /// left in the temp folder.
    /// </summary>
    static string WriteS19(params string[] lines)
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".s19");
        File.WriteAllLines(path, lines);
        return path;
    }

    [Fact]
    public void CommandLineFlashRunsTheChecksAndFlashesTheDeviceWithBlockedCommunication()
    {
        using var hub = new NwkHubProcess("--fw-update-support", ShadeDevice);
        var discovered = new ManualResetEventSlim();
        var finished = new TaskCompletionSource<(int Flashed, List<string> Dropped)>();
        // Handlers are attached before Connect, because discovery follows the connection with no
        // separate call, and its completion arrives through DiscoveryStatusChanged.
        Tool.DiscoveryStatusChanged += (complete, _) => { if (complete) discovered.Set(); };
        Tool.SendToBootStatusChanged += _ => { };
        Tool.FwUpdateStatusChanged += (complete, flashed, _, _, dropped) => { if (complete) finished.TrySetResult((flashed, dropped)); };
        // Every question the tool asks is answered yes, so the upgrade never waits for a user.
        Tool.RequestUserFeedback += _ => true;

        Assert.True(Tool.Connect(hub.PortName, 115200));
        Assert.True(discovered.Wait(30000));
        Assert.True(Tool.DoesDeviceExist(ShadeSerial, false));
        // With the arguments true and false, the tool is expected to choose OLD_ALGO_BLOCK_COMM,
        // and that mode must also pass the compatibility check.
        ENUM_UPGRADE_MODE mode = Tool.GetUpgradeModeBasedOnUpgradeFeatures(true, false);
        Assert.Equal(ENUM_UPGRADE_MODE.OLD_ALGO_BLOCK_COMM, mode);
        Assert.True(Tool.CheckUpgradeCompatibility(mode));
        string file = WriteS19(GoodImage);
        Assert.True(Tool.ValidateS19OperateSignature(file, false, ShadeSerial));
        Assert.True(Tool.RunVersionChecks(file, false, ShadeSerial));

        Tool.StartUpgrade(file, false, ShadeSerial, mode);
        // StartUpgrade returns before flashing ends. Completion arrives through
        // FwUpdateStatusChanged with the flashed count and the list of dropped devices.
        Assert.True(finished.Task.Wait(60000));
        Tool.Disconnect();

        Assert.Equal(1, finished.Task.Result.Flashed);
        Assert.Empty(finished.Task.Result.Dropped);
        // The short wait lets the reader thread collect the hub's last line before Output is
        // searched.
        Thread.Sleep(200);
        lock (hub.Output) Assert.Contains("FLASHED 0A1B2C3D 40 00000400 00000427", hub.Output);
    }

    [Fact]
    public void DiscoveryListsKnownDevicesInOsAndBootAndGroupsThemByTableRow()
    {
        // Four devices: the shade in OS, a second shade in boot, an NWK, and product id 7F000001,
        // which is expected to be left out of the list.
        using var hub = new NwkHubProcess(ShadeDevice, "99AABBCC:01021299:0.0:3.5:boot", "11223344:06010000:8.60:1.0", "55667788:7F000001:1.0:1.0");
        var serial = new NwkSerialComm();
        serial.Connect(hub.PortName, 115200, NwkSerialComm.RECOMMENDED_PACKET_THROTTLE_TIME_MSEC, false, 500);
        var manager = new DeviceManager(serial, Logger, false);
        var discovered = new ManualResetEventSlim();
        manager.ProgressUpdate += (_, e) => { if (e.DiscoveryComplete) discovered.Set(); };

        manager.DiscoverDevices(true);
        Assert.True(discovered.Wait(30000));
        serial.Disconnect();

        var devices = manager.GetListOfDiscoveredDeviceInfoForDisplay(true);
        Assert.Equal(3, devices.Count);
        Assert.Contains("Serial: 0A1B2C3D  Product ID: 01021234  OS: 01.02  Boot: 03.04  Device: Shade  (In OS)  UID: 000000000A1B2C3D", devices);
        // A device in boot shows its OS as ??.?? and has no UID in its line.
        Assert.Contains("Serial: 99AABBCC  Product ID: 01021299  OS: ??.??  Boot: 03.05  Device: Shade  (In BOOT)", devices);
        Assert.Contains(devices, d => d.StartsWith("Serial: 11223344  Product ID: 06010000  OS: 08.60"));
        Assert.False(manager.DoesDeviceExist("55667788", false));
        var groups = manager.GetListOfDiscoveredDeviceGroupsForDisplay();
        // Both shades, 01021234 and 01021299, fall under the group 01021200, so that group counts
        // 2.
        Assert.Contains("--All Shades (Product Id: 01021200) [2 found]", groups);
        Assert.Contains("--All QSE-NWKs (Product Id: 06010000) [1 found]", groups);
    }

    [Fact]
    public void HubLinkReturnsMatchesInArrivalOrderAndANullForEachMissingReply()
    {
        using var hub = new NwkHubProcess(ShadeDevice, "11223344:06010000:8.60:1.0");
        var serial = new NwkSerialComm();
        serial.Connect(hub.PortName, 115200, 0, true);

        // Asks for up to three replies matching "011C" within 1000. Two devices answer, so replies
        // arrive in order and the third slot is null.
        var replies = serial.SendPacketAndGetMultipleResponses("#PETREL_PACKET,00FFFFFFFFFF011B", "011C", 3, 1000);
        // No device answers "0119", so the single-response call returns null once its wait ends.
        string missing = serial.SendPacketAndGetSingleResponse("#PETREL_PACKET,00FFFFFFFFFF0118", "0119", 300);
        serial.Disconnect();

        Assert.Equal(3, replies.Count);
        Assert.Contains(ShadeSerial, replies[0]);
        Assert.Contains("11223344", replies[1]);
        Assert.Null(replies[2]);
        Assert.Null(missing);
    }

    [Fact]
    public void ConnectRefusesABaudRateTheHubDoesNotAllow()
    {
        // 57600 is refused with an ArgumentException whose message names the rate.
        var error = Assert.Throws<ArgumentException>(() => new NwkSerialComm().Connect("/dev/null", 57600, 100, true));
        Assert.Contains("Baud rate 57600 is not allowable", error.Message);
    }

    [Fact]
    public void OperateSignatureCheckAcceptsTheGoodImageAndRefusesABrokenSignatureRecord()
    {
        // No Connect is made, because this check reads only the file.
        var update = new QsFirmwareUpdate(new DeviceManager(new NwkSerialComm(), Logger), new NwkSerialComm(), Logger);
        // The good image with its first data record swapped for one whose signature bytes differ.
        string broken = WriteS19(GoodImage[0], "S1130400515358000102030405060708090A0B0C9E", GoodImage[2], GoodImage[3], GoodImage[4]);

        Assert.True(update.ValidateS19OperateSignature(WriteS19(GoodImage), true, "01021200"));
        Assert.False(update.ValidateS19OperateSignature(broken, true, "01021200"));
    }

    [Fact]
    public void VersionChecksAskBeforeProgrammingNwkBootcodeAndStopWhenDeclined()
    {
        var update = new QsFirmwareUpdate(new DeviceManager(new NwkSerialComm(), Logger), new NwkSerialComm(), Logger);
        var questions = new List<string>();
        // Every question is declined, so the checks return false.
        update.RequestUserFeedback += question => { questions.Add(question); return false; };
        // No code revision block, but the NWK boot signature "NWB" at 0x040C: a bootcode image.
        string bootcode = WriteS19("S106040C4E574202", "S9030400F8");

        Assert.False(update.RunVersionChecks(bootcode, true, "06010000"));
        // Declining the first question does not end the checks. The second question is the
        // bootcode warning.
        Assert.Equal(2, questions.Count);
        Assert.StartsWith("This will program NWK Bootcode.", questions[1]);
    }

    [Fact]
    public void UpgradeRetriesARecordTheDeviceRefusesAndThenDropsTheDevice()
    {
        using var hub = new NwkHubProcess(ShadeDevice);
        var serial = new NwkSerialComm();
        serial.Connect(hub.PortName, 115200, NwkSerialComm.RECOMMENDED_PACKET_THROTTLE_TIME_MSEC, true, 500);
        var update = new QsFirmwareUpdate(new DeviceManager(serial, Logger), serial, Logger);
        var finished = new TaskCompletionSource<ProgressUpdateEventArgs>();
        update.ProgressUpdate += (_, e) => { if (e.UpgradeComplete) finished.TrySetResult(e); };
        // The second data record's checksum is wrong, so the device never acknowledges it.
        string file = WriteS19(GoodImage[0], GoodImage[1], "S1130410101112131415161718191A1B1C1D1E1F61", GoodImage[3], GoodImage[4]);

        // This hub was started without --fw-update-support, and NEW_ALGO is reported incompatible.
        Assert.False(update.CheckUpgradeCompatibility(ENUM_UPGRADE_MODE.NEW_ALGO));
        // OLD_ALGO still runs. The record with the bad checksum is retried and then the device is
        // dropped.
        update.UpgradeDevices(file, false, ShadeSerial, ENUM_UPGRADE_MODE.OLD_ALGO, false);
        Assert.True(finished.Task.Wait(90000));
        update.EndFirmwareUpgradeAndPerformCleanupBasedOnUpgradeType();
        serial.Disconnect();

        // No device remains being flashed, the shade is the only one dropped, and the hub never
        // prints a FLASHED line.
        Assert.Equal(0, finished.Task.Result.NumDevicesBeingFlashed);
        Assert.Equal(new[] { ShadeSerial }, finished.Task.Result.DroppedDevices);
        lock (hub.Output) Assert.DoesNotContain(hub.Output, line => line.StartsWith("FLASHED"));
    }
}
