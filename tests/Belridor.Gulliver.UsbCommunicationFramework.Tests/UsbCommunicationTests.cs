using System.Buffers.Binary;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.UsbCommunicationFramework;
using Netimobiledevice.Usbmuxd;
using Xunit;

/// <summary>
/// The configuration file the program looks for in the current directory, made once for all tests:
/// its temp folder, where MTPDevice keeps its temp files, is the test's own.
/// </summary>
public sealed class ConfiguredFolder : IDisposable
{
    public string Folder { get; } = Directory.CreateTempSubdirectory("gulliver-usb-").FullName;

    public ConfiguredFolder()
    {
        File.WriteAllText(Path.Combine(Folder, ConfigAgent.MultipleInstanceConfigurationFileName), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <configuration>
              <appSettings>
                <add key="ApplicationTempDirectory" value="{Path.Combine(Folder, "Temp")}" />
              </appSettings>
            </configuration>
            """);
        Environment.CurrentDirectory = Folder;
        ConfigAgent.SetConfigFileSearchOrder(new[] { ConfigFileSearchLocation.CurrentDirectory });
    }

    public void Dispose()
    {
        Environment.CurrentDirectory = Path.GetTempPath();
        Directory.Delete(Folder, true);
    }
}

/// <summary>
/// The app on a phone: it listens on loopback, where the usbmuxd stand-in connects a device's
/// port, and serves one connection.
/// </summary>
public sealed class PhoneApp : IDisposable
{
    private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

    public PhoneApp(Action<Socket> serve)
    {
        listener.Start();
        Served = Task.Run(() =>
        {
            using var socket = listener.AcceptSocket();
            serve(socket);
        });
    }

    public string Port => ((IPEndPoint)listener.LocalEndpoint).Port.ToString();

    public Task Served { get; }

    public void Dispose() => listener.Stop();

    /// <summary>One message: a 4-byte big-endian length, then that many bytes of UTF-8 text.</summary>
    public static string Read(Socket socket)
    {
        using var stream = new NetworkStream(socket);
        var length = new byte[4];
        stream.ReadExactly(length);
        var text = new byte[BinaryPrimitives.ReadInt32BigEndian(length)];
        stream.ReadExactly(text);
        return Encoding.UTF8.GetString(text);
    }

    public static void Write(Socket socket, string message)
    {
        var text = Encoding.UTF8.GetBytes(message);
        var length = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(length, text.Length);
        socket.Send(length);
        socket.Send(text);
    }
}

public sealed class UsbCommunicationTests : IClassFixture<ConfiguredFolder>, IDisposable
{
    private readonly string devicesFolder;

    public UsbCommunicationTests(ConfiguredFolder configured)
    {
        // Every subfolder is one phone attached over MTP, every subfolder of a phone one storage.
        devicesFolder = Directory.CreateDirectory(Path.Combine(configured.Folder, "Devices" + Guid.NewGuid().ToString("N"))).FullName;
        Environment.SetEnvironmentVariable("MTP_DEVICES_FOLDER", devicesFolder);
    }

    public void Dispose()
    {
        Usbmux.Unsubscribe();
        foreach (var device in Usbmux.GetDeviceList())
        {
            Usbmux.Detach(device.Serial);
        }

        Environment.SetEnvironmentVariable("MTP_DEVICES_FOLDER", null);
        Directory.Delete(devicesFolder, true);
    }

    /// <summary>The manager as the Bootstrapper registers it: the "iOS" finder, then the "MTP" one.</summary>
    private static UsbDeviceManager NewManager() => new UsbDeviceManager(new IDeviceFinder[] { new iOSDeviceFinder(), new MTPDeviceFinder() });

    private string MakeStorage(string device, string storage, params string[] folders)
    {
        var root = Path.Combine(devicesFolder, device, storage);
        foreach (var folder in folders)
        {
            Directory.CreateDirectory(Path.Combine(root, folder));
        }

        return root;
    }

    [Fact]
    public async Task ListsEachAttachedDeviceOnceTheIosDevicesAndTheAndroidDevicesHoldingTheFolder()
    {
        // The export folder stands on the second storage only, so every storage is searched.
        MakeStorage("Pixel", "Internal storage", "DCIM");
        MakeStorage("Pixel", "SD card", "Data/Export");
        MakeStorage("Camera", "Internal storage", "DCIM");
        // usbmuxd lists a phone once for each way it is connected.
        Usbmux.Attach("iPhone-1");
        Usbmux.Attach("iPhone-1");
        using var manager = NewManager();

        // Both finders list the portable devices; each stays once.
        Assert.Equal(new[] { "Camera", "Pixel" }, manager.GetUsbAttachedDevices().Select(device => device.GetName()).OrderBy(name => name));
        var iPhone = Assert.Single(manager.GetIosDevices());
        Assert.Equal(("iPhone-1", DeviceType.AppleiOS), (iPhone.GetName(), iPhone.DeviceType));
        var android = Assert.Single(await manager.GetValidAndroidDevices("Data/Export/sync.txt", 1000));
        Assert.Equal(("Pixel", DeviceType.AndroidOS), (android.GetName(), android.DeviceType));
    }

    [Fact]
    public void ReportsIosDevicesAsTheyAreAttachedAndDetachedUntilTheFinderIsDisposed()
    {
        var attached = new List<IDevice>();
        var detached = new List<IDevice>();
        var errors = new List<Exception>();
        var finder = new iOSDeviceFinder();
        // The MTP finder watches WMI, which runs on Windows only.
        using var manager = new UsbDeviceManager(new IDeviceFinder[] { finder });
        manager.StartListeningForDeviceAttachment(
            device =>
            {
                attached.Add(device);
                if (device.GetName() == "iPhone-broken")
                {
                    throw new InvalidOperationException("the screen failed");
                }
            },
            detached.Add,
            errors.Add);

        Usbmux.Attach("iPhone-2");
        Usbmux.Detach("iPhone-2");
        Usbmux.Attach("iPhone-broken");
        finder.Dispose();
        Usbmux.Attach("iPhone-late");

        Assert.Equal(new[] { "iPhone-2", "iPhone-broken" }, attached.Select(device => device.GetName()));
        Assert.Equal(attached[0], Assert.Single(detached));
        Assert.IsType<InvalidOperationException>(Assert.Single(errors));
    }

    [Fact]
    public async Task ExportsToAndImportsFromTheAppOnAnIosDevice()
    {
        // Over 81920 bytes and with two-byte characters, so the reply is read in two slices.
        string reply = string.Concat(Enumerable.Repeat("claimé;", 20000));
        string received = null;
        using var app = new PhoneApp(socket =>
        {
            received = PhoneApp.Read(socket);
            PhoneApp.Write(socket, reply);
        });
        Usbmux.Attach("iPhone-3");
        using var manager = NewManager();
        var device = Assert.Single(manager.GetIosDevices());

        Assert.True(await device.ExportData(app.Port, "project;é", 1000));
        Assert.Equal(reply, await device.ImportData(app.Port, 1000));
        device.Disconnect();
        await app.Served;
        Assert.Equal("project;é", received);
    }

    [Fact]
    public async Task AnIosConnectionThatEndsIsReportedAndOneThatCannotBeMadeIsDenied()
    {
        Usbmux.Attach("iPhone-4");
        using var manager = NewManager();
        var device = Assert.Single(manager.GetIosDevices());

        // The app closes before it sends the length: no data.
        using (var app = new PhoneApp(socket => { }))
        {
            await Assert.ThrowsAsync<NoDataFoundOnConnection>(() => device.ImportData(app.Port, 1000));
            device.Disconnect();
        }

        // The app drops the connection three bytes into ten: lost.
        using (var app = new PhoneApp(socket =>
        {
            socket.Send(new byte[] { 0, 0, 0, 10, 65, 66, 67 });
            socket.LingerState = new LingerOption(true, 0);
            socket.Close();
        }))
        {
            await Assert.ThrowsAsync<UsbConnectionLostException>(() => device.ImportData(app.Port, 1000));
            device.Disconnect();
        }

        // A port that is no number, and a port with no app on it.
        await Assert.ThrowsAsync<UsbConnectionDeniedException>(() => device.ImportData("sync", 1000));
        var closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port.ToString();
        closed.Stop();
        Assert.False(await device.ExportData(closedPort, "project", 1000));
    }

    [Fact]
    public async Task ExportsToAndImportsFromTheStorageOfAnAndroidDevice()
    {
        var storage = MakeStorage("Pixel", "Internal storage", "Data/Export", "Data/Import");
        File.WriteAllText(Path.Combine(storage, "Data/Export/sync.txt"), "last week's project");
        File.WriteAllText(Path.Combine(storage, "Data/Import/claims.txt"), "claimed;é");
        using var manager = NewManager();
        var device = Assert.Single(await manager.GetValidAndroidDevices("Data/Export/sync.txt", 1000));

        Assert.True(await device.ExportData("Data/Export/sync.txt", "project;é", 1000));
        Assert.Equal("project;é", File.ReadAllText(Path.Combine(storage, "Data/Export/sync.txt")));
        Assert.Equal("claimed;é", await device.ImportData("Data/Import/sync.txt", 1000));
    }

    [Fact]
    public async Task AnAndroidImportNeedsTheFolderAndOneFileWithTheExtension()
    {
        var storage = MakeStorage("Pixel", "Internal storage", "Data/Import");
        File.WriteAllText(Path.Combine(storage, "Data/Import/a.txt"), "a");
        File.WriteAllText(Path.Combine(storage, "Data/Import/b.txt"), "b");
        using var manager = NewManager();
        var device = Assert.Single(manager.GetUsbAttachedDevices());

        // Two files: which one is meant is unclear.
        Assert.Equal(string.Empty, await device.ImportData("Data/Import/sync.txt", 1000));
        Assert.False(await device.ExportData("Data/Import/", "project", 1000));
        await Assert.ThrowsAsync<UsbConnectionDeniedException>(() => device.ImportData("Data/Missing/sync.txt", 1000));

        // Unplugged: connecting fails, is tried once more, and is denied.
        Directory.Delete(Path.Combine(devicesFolder, "Pixel"), true);
        await Assert.ThrowsAsync<UsbConnectionDeniedException>(() => device.ImportData("Data/Import/sync.txt", 1000));
    }

    [Fact]
    public void AnIosDeviceNeedsItsSoftwareInstalledFirstThenItsProcessRunning()
    {
        // Here the Windows package query fails and no Apple process runs: both are missing.
        var missing = DependencyChecker.CheckForMissingDependencies(DeviceType.AppleiOS, new PrerequisiteChecker());
        Assert.Equal(new uint[] { 2, 1 }, missing[DeviceType.iOS].Select(dependency => dependency.DependencyType.GetPriority()));
        Assert.Equal("AppleInc.iTunes", missing[DeviceType.iOS][0].Name);
        Assert.Empty(DependencyChecker.CheckForMissingDependencies(DeviceType.AndroidOS, new PrerequisiteChecker()));

        var onlyTheProcess = DependencyChecker.CheckForMissingDependencies(DeviceType.iOS, new InstalledButStopped());
        Assert.Equal("AppleMobileDeviceProcess", Assert.Single(onlyTheProcess[DeviceType.iOS]).Name);
    }

    [Fact]
    public void FindsARunningProcessByName()
    {
        var checker = new PrerequisiteChecker();
        Assert.True(checker.IsProcessRunning(Process.GetCurrentProcess().ProcessName));
        Assert.False(checker.IsProcessRunning("AppleMobileDeviceProcess"));
    }

    private sealed class InstalledButStopped : IPrerequisiteChecker
    {
        public bool IsProcessRunning(string name) => false;

        public bool IsSoftwareInstalled(string name) => true;
    }
}
