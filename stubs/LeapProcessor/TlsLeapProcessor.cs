/*
 * Stand-in for a lighting-control processor's LEAP/LAP endpoint, which cannot be had here. It
 * listens on loopback with TLS (the certificate is handed in), asks for the client's certificate,
 * reads one JSON message per line (blank lines are skipped) and writes each answer from the
 * LeapResponder as one line ending in CR LF. Every connection shares the same responder.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace LeapProcessor
{
    public sealed class TlsLeapProcessor : IDisposable
    {
        private readonly TcpListener listener = new(IPAddress.Loopback, 0);
        private readonly X509Certificate2 certificate;
        private readonly CancellationTokenSource stopping = new();
        private readonly ConcurrentBag<TcpClient> connections = new();

        public TlsLeapProcessor(X509Certificate2 certificate, LeapResponder responder)
        {
            this.certificate = certificate;
            Responder = responder;
            listener.Start();
            Task.Run(AcceptAsync);
        }

        public LeapResponder Responder { get; }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>Connections accepted so far.</summary>
        public int ConnectionCount => connections.Count;

        /// <summary>Every request line received, in order.</summary>
        public ConcurrentQueue<string> Requests { get; } = new();

        /// <summary>Subject of the last client certificate presented.</summary>
        public string ClientSubject { get; private set; }

        private async Task AcceptAsync()
        {
            while (!stopping.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stopping.Token);
                }
                catch (Exception)
                {
                    return;
                }

                connections.Add(client);
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            try
            {
                using var ssl = new SslStream(client.GetStream(), false);
                await ssl.AuthenticateAsServerAsync(new SslServerAuthenticationOptions
                {
                    ServerCertificate = certificate,
                    ClientCertificateRequired = true,
                    RemoteCertificateValidationCallback = (_, clientCertificate, _, _) =>
                    {
                        ClientSubject = clientCertificate?.Subject;
                        return clientCertificate != null;
                    },
                }, stopping.Token);
                using var reader = new StreamReader(ssl, Encoding.UTF8);
                while (await reader.ReadLineAsync(stopping.Token) is string line)
                {
                    if (line.Trim().Length == 0)
                    {
                        continue;
                    }

                    Requests.Enqueue(line);
                    byte[] answer = Encoding.UTF8.GetBytes(Responder.Answer(line) + "\r\n");
                    await ssl.WriteAsync(answer, stopping.Token);
                }
            }
            catch (Exception)
            {
                // the client went away or the processor is stopping
            }
            finally
            {
                client.Dispose();
            }
        }

        public void Dispose()
        {
            stopping.Cancel();
            listener.Stop();
            foreach (TcpClient client in connections)
            {
                client.Dispose();
            }
        }
    }
}
