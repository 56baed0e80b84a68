/*
 * Runs the program's SFTP and FTP clients against real servers that class fixtures start on
 * loopback. One is an sshd child process with its own host key and an ECDSA client key made in
 * memory. The other is an in-process FTP server on port 21 whose accepted password each test sets.
 * The SFTP tests point the transfer-log folder somewhere else by swapping
 * GulliverCoreConfiguration's resolver and restore the previous resolver in finally. The download
 * and FTP tests add settings to the in-memory configuration document. Upload status events from
 * the singleton sender are collected by a handler that is removed in finally, and each fixture
 * deletes its temp folder on dispose.
 */
using System.Buffers.Binary;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Network;
using Belridor.Gulliver.Infrastructure.Configuration;
using FluentFTP;
using FluentFTP.Exceptions;
using FubarDev.FtpServer;
using FubarDev.FtpServer.AccountManagement;
using FubarDev.FtpServer.FileSystem.DotNet;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Belridor.Gulliver.Infrastructure.Tests;

/// <summary>
/// The processor's SFTP endpoint: Debian's openssh-server, run on a loopback port of its own with its own
/// host key and one authorized key, serving SFTP for the user this test runs as.
/// </summary>
public sealed class LoopbackSshServer : IDisposable
{
    /// <summary>
    /// The constructor throws at once if this binary is absent, so the tests fail with an install
    /// hint instead of a connection error.
    /// </summary>
    private const string SshdPath = "/usr/sbin/sshd";
    /// <summary>
    /// Killed on Dispose if still running.
    /// </summary>
    private readonly Process sshd;
    /// <summary>
    /// sshd's stderr, collected under a lock and put into the message if startup fails.
    /// </summary>
    private readonly StringBuilder log = new();

    /// <summary>
    /// Holds the host key, authorized_keys, config and pid file, plus the files the tests upload to
    /// by absolute path.
    /// </summary>
    public string Folder { get; } = Directory.CreateTempSubdirectory("sftp-peer").FullName;
    /// <summary>
    /// The client key pair: its public half goes into authorized_keys, and tests export the private
    /// half as PKCS#8 or PEM.
    /// </summary>
    public ECDsa AuthorizedKey { get; } = ECDsa.Create(ECCurve.NamedCurves.nistP256);
    public int Port { get; }
    /// <summary>
    /// The account this process runs as, which sshd logs in.
    /// </summary>
    public string UserName { get; } = Environment.UserName;

    public LoopbackSshServer()
    {
        if (!File.Exists(SshdPath))
        {
            throw new InvalidOperationException($"{SshdPath} is missing: these tests need Debian's openssh-server (apt-get install -y openssh-server).");
        }
        // Only a privileged sshd needs /run/sshd, its privilege-separation directory.
        if (Environment.IsPrivilegedProcess)
        {
            Directory.CreateDirectory("/run/sshd");
        }
        // An ed25519 host key with an empty passphrase; ssh-keygen also writes host_key.pub, which
        // the fingerprint test reads.
        var keygen = Process.Start("ssh-keygen", new[] { "-q", "-t", "ed25519", "-N", "", "-f", Path.Combine(Folder, "host_key") });
        keygen.WaitForExit();
        File.WriteAllText(Path.Combine(Folder, "authorized_keys"), OpenSshPublicKey(AuthorizedKey) + "\n");
        // Port 0 lets the OS choose a free port; the listener is stopped so sshd can bind it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // Listens on loopback only and allows public-key login alone; StrictModes no skips
        // permission checks on the temp folder, and internal-sftp serves SFTP without a separate
        // binary.
        File.WriteAllText(Path.Combine(Folder, "sshd_config"), $"""
            Port {Port}
            ListenAddress 127.0.0.1
            HostKey {Path.Combine(Folder, "host_key")}
            PidFile {Path.Combine(Folder, "sshd.pid")}
            AuthorizedKeysFile {Path.Combine(Folder, "authorized_keys")}
            PubkeyAuthentication yes
            PasswordAuthentication no
            KbdInteractiveAuthentication no
            PermitRootLogin prohibit-password
            StrictModes no
            UsePAM no
            Subsystem sftp internal-sftp
            """);
        // -D keeps sshd in the foreground so this Process tracks it, -e sends its log to stderr,
        // and -f names the generated config.
        var start = new ProcessStartInfo(SshdPath, new[] { "-D", "-e", "-f", Path.Combine(Folder, "sshd_config") }) { RedirectStandardError = true };
        sshd = Process.Start(start);
        sshd.ErrorDataReceived += (_, e) => { lock (log) { log.AppendLine(e.Data); } };
        sshd.BeginErrorReadLine();
        // Polls every 100 ms until a TCP connect succeeds, which shows sshd is listening.
        for (var waited = Stopwatch.StartNew(); ; Thread.Sleep(100))
        {
            try
            {
                using var probe = new TcpClient();
                probe.Connect(IPAddress.Loopback, Port);
                return;
            }
            catch (SocketException) when (!sshd.HasExited && waited.Elapsed < TimeSpan.FromSeconds(10))
            {
            }
            catch (SocketException)
            {
                // Reached once sshd has exited or 10 s have passed; Dispose kills sshd and deletes
                // the folder before the throw.
                Dispose();
                // The log is locked while the message is built because the stderr handler can
                // still append.
                lock (log) { throw new InvalidOperationException("sshd did not start: " + log); }
            }
        }
    }

    /// <summary>The authorized_keys line of an ECDSA P-256 key.</summary>
    private static string OpenSshPublicKey(ECDsa key)
    {
        // false exports only the public point Q.
        ECParameters parameters = key.ExportParameters(false);
        var blob = new MemoryStream();
        // SSH wire format: each field is prefixed with its length as a big-endian 32-bit integer;
        // the point is uncompressed, 0x04 then X then Y, 65 bytes for P-256.
        foreach (byte[] field in new[] { "ecdsa-sha2-nistp256"u8.ToArray(), "nistp256"u8.ToArray(), [0x04, .. parameters.Q.X, .. parameters.Q.Y] })
        {
            var length = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(length, field.Length);
            blob.Write(length);
            blob.Write(field);
        }
        // An authorized_keys line: the algorithm name, a space, and the base64 blob.
        return "ecdsa-sha2-nistp256 " + Convert.ToBase64String(blob.ToArray());
    }

    public void Dispose()
    {
        // Also called from the constructor's failure path, where sshd may already have exited.
        if (!sshd.HasExited)
        {
            sshd.Kill();
            sshd.WaitForExit();
        }
        Directory.Delete(Folder, true);
    }
}

/// <summary>The program's core settings with the transfer-log folder in this run's folder, as the packaged configuration moves it.</summary>
internal sealed class TransferFolderConfiguration(string transferLogFileDirectory) : GulliverCoreConfiguration, IGulliverConfigurationResolver
{
    /// <summary>
    /// Moves the transfer-log folder into this run's folder.
    /// </summary>
    public override string TransferLogFileDirectory => transferLogFileDirectory;

    /// <summary>
    /// Returns itself, so assigning it as the resolver makes core code read the overridden folder.
    /// </summary>
    public IGulliverCoreConfiguration ResolveGulliverConfiguration() => this;
}

public class SftpFileTransferTests : IClassFixture<ConfiguredFolder>, IClassFixture<LoopbackSshServer>
{
    private const string ProcessorAddress = "127.0.0.1";
    private readonly ConfiguredFolder configured;
    private readonly LoopbackSshServer processor;

    public SftpFileTransferTests(ConfiguredFolder configured, LoopbackSshServer processor)
    {
        this.configured = configured;
        this.processor = processor;
    }

    /// <summary>
    /// Connection details for the loopback sshd; the key bytes differ per test, either PKCS#8 DER
    /// or PEM text.
    /// </summary>
    private SftpConnectionInfo Destination(string source, string target, byte[] privateKey) => new()
    {
        HostIPAddress = ProcessorAddress,
        PortNumber = processor.Port,
        UserName = processor.UserName,
        SourceFilePath = source,
        TargetFilePath = target,
        PrivateKey = privateKey
    };

    /// <summary>
    /// The handler comes back through out so the test can unsubscribe in finally; otherwise later
    /// tests' events would still land in this list.
    /// </summary>
    private static List<FileStatusEventArgs> RecordUploads(out SftpSenderManager.UploadStatusChangedEventHandler handler)
    {
        var statuses = new List<FileStatusEventArgs>();
        handler = (_, e) => statuses.Add(e);
        SftpSenderManager.Instance.FileUploadStatusEvent += handler;
        return statuses;
    }

    [Fact]
    public void TheTransferDatabaseIsCopiedForTheProcessorUploadedWithItsPkcs8KeyAndTheTransferFolderKept()
    {
        // The path ends with a separator, and the database must sit under Latest in it.
        string transferLog = Path.Combine(configured.Folder, "TransferOutput") + Path.DirectorySeparatorChar;
        Directory.CreateDirectory(Path.Combine(transferLog, "Latest"));
        byte[] database = RandomNumberGenerator.GetBytes(50_000);
        // The _42 in the name is what CopyFile(42, ...) picks up.
        File.WriteAllBytes(Path.Combine(transferLog, "Latest", "belridor-phoenix-processor-db_42.sqlite"), database);
        // Kept so finally can put the program's resolver back.
        IGulliverConfigurationResolver previous = GulliverCoreConfiguration.GulliverConfigurationResolver;
        GulliverCoreConfiguration.GulliverConfigurationResolver = new TransferFolderConfiguration(transferLog);
        var statuses = RecordUploads(out var handler);
        try
        {
            // As the system transfer does: a copy in the temp folder for the processor, sent to the path its session names.
            string copy = SftpFileManager.Instance.GetTempFilePath(ProcessorAddress);
            SftpFileManager.Instance.CopyFile(42, copy);
            string target = Path.Combine(processor.Folder, "transfer.sqlite");

            // SendFile reports success as true rather than throwing; the key is passed as PKCS#8.
            Assert.True(SftpSenderManager.Instance.SendFile(Destination(copy, target, processor.AuthorizedKey.ExportPkcs8PrivateKey())));

            Assert.Equal(database, File.ReadAllBytes(target));
            // One status event per send, naming the processor's address.
            var status = Assert.Single(statuses);
            Assert.Equal((ProcessorAddress, SFTPUploadStatus.Successful), (status.ProcessorIPAddress, status.UploadStatus));

            // The copy kept under a folder named after the argument appears asynchronously, so it
            // is polled for up to 5 s every 50 ms; the temp copy is gone afterwards.
            SftpFileManager.Instance.PostFileTransfer("Transfer 42");
            string kept = Path.Combine(transferLog, "Transfer 42", "belridor-phoenix-processor-db_42.sqlite");
            for (var waited = Stopwatch.StartNew(); !File.Exists(kept) && waited.Elapsed < TimeSpan.FromSeconds(5);)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(database, File.ReadAllBytes(kept));
            Assert.False(File.Exists(copy));
        }
        finally
        {
            SftpSenderManager.Instance.FileUploadStatusEvent -= handler;
            GulliverCoreConfiguration.GulliverConfigurationResolver = previous;
        }
    }

    [Fact]
    public void TheProcessorDatabaseIsDownloadedWithAPemKeyOnTheSupportFilePortIntoTheExtractionFolder()
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        var document = new XmlDocument();
        document.Load(Path.Combine(configured.Folder, ConfigAgent.MultipleInstanceConfigurationFileName));
        XmlElement ports = document.CreateElement("portNumbers");
        // The support-file port setting points at the loopback sshd.
        ports.InnerXml = $"<add key=\"SFTPPortForProcessorSupportFile\" value=\"{processor.Port}\" />";
        document.DocumentElement.AppendChild(ports);
        configuration.TestXmlDocument = document;
        configuration.UseTestXmlDocument = true;
        string transferLog = Path.Combine(configured.Folder, "DownloadOutput") + Path.DirectorySeparatorChar;
        IGulliverConfigurationResolver previous = GulliverCoreConfiguration.GulliverConfigurationResolver;
        GulliverCoreConfiguration.GulliverConfigurationResolver = new TransferFolderConfiguration(transferLog);
        try
        {
            byte[] database = RandomNumberGenerator.GetBytes(20_000);
            string source = Path.Combine(processor.Folder, "processor-db.sqlite");
            File.WriteAllBytes(source, database);
            // As the database downloader fills it: the port from the settings, the target in the extraction folder.
            SftpConnectionInfo info = Destination(source, SftpFileManager.Instance.GetExtractionFilePath(7), Encoding.UTF8.GetBytes(processor.AuthorizedKey.ExportECPrivateKeyPem()));
            // Overrides the fixture port with the one read from the settings; the values are the
            // same here.
            info.PortNumber = configuration.SFTPPortForProcessorSupportFile;

            // GetFile downloads SourceFilePath to TargetFilePath, here with the key as PEM text.
            Assert.True(SftpSenderManager.Instance.GetFile(info));

            // GetExtractionFilePath(7) resolves to
            // Extracted/belridor-phoenix-processor-db_7.sqlite under the transfer-log folder.
            Assert.Equal(database, File.ReadAllBytes(Path.Combine(transferLog, "Extracted", "belridor-phoenix-processor-db_7.sqlite")));
        }
        finally
        {
            GulliverCoreConfiguration.GulliverConfigurationResolver = previous;
            // Switches the configuration back to its file for later tests.
            configuration.UseTestXmlDocument = false;
        }
    }

    [Fact]
    public void AKeyTheProcessorDoesNotAuthorizeFailsTheUploadAndReportsItForThatProcessor()
    {
        string source = Path.Combine(configured.Folder, "unsent.sqlite");
        File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
        string target = Path.Combine(processor.Folder, "unsent.sqlite");
        // A key that is not in authorized_keys.
        using var strangerKey = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var statuses = RecordUploads(out var handler);
        try
        {
            // The refused login comes back as false, not as an exception.
            Assert.False(SftpSenderManager.Instance.SendFile(Destination(source, target, strangerKey.ExportPkcs8PrivateKey())));

            var status = Assert.Single(statuses);
            Assert.Equal((ProcessorAddress, SFTPUploadStatus.Failed), (status.ProcessorIPAddress, status.UploadStatus));
            // A refused login leaves no file behind.
            Assert.False(File.Exists(target));
        }
        finally
        {
            SftpSenderManager.Instance.FileUploadStatusEvent -= handler;
        }
    }

    [Fact]
    public void AHostKeyWhoseFingerprintIsNotTheGivenOneFailsTheUploadAndTheMatchingOneSends()
    {
        string source = Path.Combine(configured.Folder, "checked.sqlite");
        File.WriteAllBytes(source, new byte[] { 4, 5, 6 });
        string target = Path.Combine(processor.Folder, "checked.sqlite");
        // The second space-separated field of host_key.pub is the base64 key blob; its MD5 is the
        // fingerprint the client compares.
        byte[] hostKey = Convert.FromBase64String(File.ReadAllText(Path.Combine(processor.Folder, "host_key.pub")).Split(' ')[1]);
        SftpConnectionInfo info = Destination(source, target, processor.AuthorizedKey.ExportPkcs8PrivateKey());

        // A fingerprint of MD5's length that is not the host key's.
        info.PublicKeyFingerprint = new byte[16];
        Assert.False(SftpSenderManager.Instance.SendFile(info));
        Assert.False(File.Exists(target));

        info.PublicKeyFingerprint = MD5.HashData(hostKey);
        Assert.True(SftpSenderManager.Instance.SendFile(info));
        Assert.Equal(new byte[] { 4, 5, 6 }, File.ReadAllBytes(target));
    }
}

/// <summary>
/// The engraving-order FTP server: FubarDev's FTP server on 127.0.0.1, port 21 (the client names no other port),
/// serving a temp folder to one account whose password the test sets.
/// </summary>
public sealed class LoopbackFtpServer : IDisposable, IMembershipProvider
{
    /// <summary>
    /// Matched in ValidateUserAsync and written into the settings by FtpFileTransferTests.
    /// </summary>
    public const string UserName = "engraver";
    private readonly ServiceProvider services;
    private readonly IFtpServerHost host;

    public string Folder { get; } = Directory.CreateTempSubdirectory("ftp-peer").FullName;
    public string AcceptedPassword { get; set; }

    public LoopbackFtpServer()
    {
        var collection = new ServiceCollection();
        collection.Configure<DotNetFileSystemOptions>(options => options.RootPath = Folder);
        // Port 21 is privileged, so the fixture needs root.
        collection.Configure<FtpServerOptions>(options => { options.ServerAddress = "127.0.0.1"; options.Port = 21; });
        collection.AddFtpServer(builder => builder.UseDotNetFileSystem());
        // Registering this fixture as the membership provider makes ValidateUserAsync decide every
        // login.
        collection.AddSingleton<IMembershipProvider>(this);
        services = collection.BuildServiceProvider();
        host = services.GetRequiredService<IFtpServerHost>();
        try
        {
            // Blocks until listening; a failure surfaces here, the services and folder are cleaned
            // up, and it is rethrown with a hint.
            host.StartAsync(CancellationToken.None).Wait();
        }
        catch (Exception ex)
        {
            services.Dispose();
            Directory.Delete(Folder, true);
            throw new InvalidOperationException("the FTP server could not listen on 127.0.0.1:21 (it needs root and a free port 21)", ex);
        }
    }

    /// <summary>
    /// A login is accepted only for this user name and the password currently set.
    /// </summary>
    public Task<MemberValidationResult> ValidateUserAsync(string username, string password) =>
        Task.FromResult(username == UserName && password == AcceptedPassword
            ? new MemberValidationResult(MemberValidationStatus.AuthenticatedUser, new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, username) }, "ftp")))
            : new MemberValidationResult(MemberValidationStatus.InvalidLogin));

    public void Dispose()
    {
        // Stops the host before disposing the services it runs on, then removes the served folder.
        host.StopAsync(CancellationToken.None).Wait();
        services.Dispose();
        Directory.Delete(Folder, true);
    }
}

public class FtpFileTransferTests : IClassFixture<ConfiguredFolder>, IClassFixture<LoopbackFtpServer>
{
    private const string ConfiguredPassword = "order-desk";
    private readonly ConfiguredFolder configured;
    private readonly LoopbackFtpServer server;

    public FtpFileTransferTests(ConfiguredFolder configured, LoopbackFtpServer server)
    {
        this.configured = configured;
        this.server = server;
        // The engraving-order account as the settings name it.
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        var document = new XmlDocument();
        document.Load(Path.Combine(configured.Folder, ConfigAgent.MultipleInstanceConfigurationFileName));
        XmlNode appSettings = document.SelectSingleNode("/configuration/appSettings");
        foreach (var (key, value) in new[] { ("EngravingOrderFTPServerUserName", LoopbackFtpServer.UserName), ("EngravingOrderFTPServerPassword", ConfiguredPassword) })
        {
            XmlElement add = document.CreateElement("add");
            add.SetAttribute("key", key);
            add.SetAttribute("value", value);
            appSettings.AppendChild(add);
        }
        // Every test in this class reads this account from the in-memory document.
        configuration.TestXmlDocument = document;
        configuration.UseTestXmlDocument = true;
    }

    [Fact]
    public async Task AnEngravingOrderIsUploadedWithTheConfiguredAccountReportingItsProgress()
    {
        // The server accepts the password the settings supply.
        server.AcceptedPassword = ConfiguredPassword;
        string order = Path.Combine(configured.Folder, "order.xml");
        byte[] content = RandomNumberGenerator.GetBytes(100_000);
        File.WriteAllBytes(order, content);
        // The constructor already connects and logs in, as the refusal test shows.
        var client = new BelridorFTPClient("127.0.0.1", 5000, CancellationToken.None);
        var percentages = new List<double>();
        // Progress can arrive from another thread, so additions are locked.
        client.UploadPercentage += percentage => { lock (percentages) { percentages.Add(percentage); } };
        try
        {
            Assert.Equal(FtpStatus.Success, await client.UploadFileAsync(order, "/order-1.xml"));
        }
        finally
        {
            // Disposed before the served file is checked.
            client.Dispose();
        }

        Assert.Equal(content, File.ReadAllBytes(Path.Combine(server.Folder, "order-1.xml")));
        // Progress reports can trail the upload's completion, so 100% is polled for up to 2 s.
        for (var waited = Stopwatch.StartNew(); waited.Elapsed < TimeSpan.FromSeconds(2); await Task.Delay(20))
        {
            lock (percentages) { if (percentages.Contains(100)) { return; } }
        }
        Assert.Fail("no upload progress of 100% was reported");
    }

    [Fact]
    public void AnAccountTheServerRefusesFailsTheConnection()
    {
        // The settings still supply order-desk, so the server now refuses the login.
        server.AcceptedPassword = "another-password";

        // The constructor's connect is waited on synchronously, so the authentication failure
        // arrives wrapped in an AggregateException.
        var refused = Assert.Throws<AggregateException>(() => new BelridorFTPClient("127.0.0.1", 5000, CancellationToken.None));

        Assert.IsType<FtpAuthenticationException>(refused.InnerException);
    }
}
