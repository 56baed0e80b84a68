// Test helper: starts Debian's mosquitto on free loopback ports with a TCP, a WebSocket, a TLS
// (certificate made here) and a password-protected TCP listener, and stops it afterwards.
using System.Diagnostics;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Belridor.Mqtt.Tests;

/// <summary>
/// The constructor returns only after all four listeners accept connections. Dispose stops the
/// broker and deletes the folder that holds the configuration, certificate, key and password file.
/// </summary>
public sealed class MosquittoBroker : IDisposable
{
    public const string UserName = "commissioner";
    public const string Password = "lumens42";

    /// <summary>
    /// A fresh GUID in the folder name keeps each broker's files apart from those of any other
    /// instance.
    /// </summary>
    private readonly string folder = Path.Combine(Path.GetTempPath(), "mosquitto-" + Guid.NewGuid().ToString("N"));
    private readonly Process process;
    private readonly X509Certificate2 certificate;

    public MosquittoBroker()
    {
        Directory.CreateDirectory(folder);
        // Each port comes from FreePort, which lets the operating system choose an unused loopback
        // port and then releases it for mosquitto to bind.
        TcpPort = FreePort();
        WebSocketPort = FreePort();
        TlsPort = FreePort();
        PasswordPort = FreePort();

        using RSA rsa = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var subjectAlternativeName = new SubjectAlternativeNameBuilder();
        subjectAlternativeName.AddDnsName("localhost");
        request.CertificateExtensions.Add(subjectAlternativeName.Build());
        // The validity window runs from one day back to one day ahead, so the certificate is
        // already valid when the broker starts.
        certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        File.WriteAllText(Path.Combine(folder, "cert.pem"), certificate.ExportCertificatePem());
        File.WriteAllText(Path.Combine(folder, "key.pem"), rsa.ExportPkcs8PrivateKeyPem());
        // The -c flag creates the password file and -b takes the password from the command line.
        // Run throws if the tool exits with a non-zero code, so a broker never starts without its
        // password file.
        Run("mosquitto_passwd", $"-c -b {Path.Combine(folder, "passwd")} {UserName} {Password}");

        // With per_listener_settings true, allow_anonymous and password_file apply to each
        // listener separately, so only the last listener demands the user name and password.
        File.WriteAllText(Path.Combine(folder, "mosquitto.conf"), $"""
            per_listener_settings true
            user root
            listener {TcpPort} 127.0.0.1
            allow_anonymous true
            listener {WebSocketPort} 127.0.0.1
            protocol websockets
            allow_anonymous true
            listener {TlsPort} 127.0.0.1
            certfile {Path.Combine(folder, "cert.pem")}
            keyfile {Path.Combine(folder, "key.pem")}
            allow_anonymous true
            listener {PasswordPort} 127.0.0.1
            allow_anonymous false
            password_file {Path.Combine(folder, "passwd")}
            """);
        // The tool is started from /usr/sbin when it is there; otherwise the name is looked up on
        // the PATH.
        process = Process.Start(new ProcessStartInfo(File.Exists("/usr/sbin/mosquitto") ? "/usr/sbin/mosquitto" : "mosquitto", $"-c {Path.Combine(folder, "mosquitto.conf")}")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        })!;
        // The empty handlers, together with BeginOutputReadLine and BeginErrorReadLine, keep
        // reading the redirected output, so the broker is not held up by a full pipe.
        process.OutputDataReceived += (_, _) => { };
        process.ErrorDataReceived += (_, _) => { };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        foreach (int port in new[] { TcpPort, WebSocketPort, TlsPort, PasswordPort })
        {
            WaitForPort(port);
        }
    }

    public int TcpPort { get; }
    public int WebSocketPort { get; }
    public int TlsPort { get; }
    public int PasswordPort { get; }
    public Uri WebSocketUri => new($"ws://localhost:{WebSocketPort}/mqtt");

    /// <summary>
    /// The callback accepts the server certificate only when its hash matches the one made in the
    /// constructor, so TLS succeeds without any trust store.
    /// </summary>
    public SslClientAuthenticationOptions CreateSslClientAuthenticationOptions() => new()
    {
        TargetHost = "localhost",
        RemoteCertificateValidationCallback = (_, serverCertificate, _, _) => serverCertificate?.GetCertHashString() == certificate.GetCertHashString(),
    };

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.Kill();
            // Waiting for the exit keeps the folder from being deleted while the broker still
            // runs.
            process.WaitForExit();
        }

        process.Dispose();
        certificate.Dispose();
        Directory.Delete(folder, true);
    }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static void Run(string fileName, string arguments)
    {
        using Process run = Process.Start(new ProcessStartInfo(fileName, arguments) { RedirectStandardOutput = true, RedirectStandardError = true })!;
        run.WaitForExit();
        if (run.ExitCode != 0)
        {
            throw new InvalidOperationException($"{fileName} failed: {run.StandardError.ReadToEnd()}");
        }
    }

    /// <summary>
    /// Polls the port every 50 ms. The exception filter stops catching once 10 seconds have passed
    /// or the broker has exited, so a failed start surfaces as a SocketException from the
    /// constructor.
    /// </summary>
    private void WaitForPort(int port)
    {
        Stopwatch stopwatch = Stopwatch.StartNew();
        while (true)
        {
            try
            {
                using var tcpClient = new TcpClient();
                tcpClient.Connect(IPAddress.Loopback, port);
                return;
            }
            catch (SocketException) when (stopwatch.Elapsed < TimeSpan.FromSeconds(10) && !process.HasExited)
            {
                Thread.Sleep(50);
            }
        }
    }
}
