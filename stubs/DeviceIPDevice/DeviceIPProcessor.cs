/*
 * Stand-in for a processor that relays the DeviceIP protocol to the devices on its links. It listens for
 * one TCP connection at a time on this machine's loopback address, cuts the incoming bytes into commands
 * (a discovery command is <BELRIDOR=1>, any other runs to </BELRIDOR>), hands each command to every
 * device it holds and writes each device's answer back on the connection.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Belridor.DeviceIP.StandIns
{
    public sealed class DeviceIPProcessor : IDisposable
    {
        private const string DiscoveryCommand = "<BELRIDOR=1>";
        private const string MessageEnd = "</BELRIDOR>";
        private readonly IReadOnlyList<DeviceIPDevice> devices;
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Thread acceptThread;

        public DeviceIPProcessor(params DeviceIPDevice[] devices)
        {
            this.devices = devices;
            listener.Start();
            acceptThread = new Thread(AcceptRoutine) { IsBackground = true };
            acceptThread.Start();
        }

        public IPEndPoint EndPoint
        {
            get { return (IPEndPoint)listener.LocalEndpoint; }
        }

        private void AcceptRoutine()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        Serve(client.GetStream());
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // Stopped before or while waiting for a connection: the listener is gone.
            }
        }

        private void Serve(NetworkStream stream)
        {
            StringBuilder pending = new StringBuilder();
            byte[] buffer = new byte[4096];
            int count;
            try
            {
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.Append(Encoding.ASCII.GetString(buffer, 0, count));
                    string command;
                    while ((command = TakeCommand(pending)) != null)
                    {
                        foreach (DeviceIPDevice device in devices)
                        {
                            string reply = device.Answer(command);
                            if (reply != null)
                            {
                                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                                stream.Write(bytes, 0, bytes.Length);
                            }
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        private static string TakeCommand(StringBuilder pending)
        {
            string text = pending.ToString();
            int length = 0;
            if (text.StartsWith(DiscoveryCommand, StringComparison.Ordinal))
            {
                length = DiscoveryCommand.Length;
            }
            else if (text.IndexOf(MessageEnd, StringComparison.Ordinal) >= 0)
            {
                length = text.IndexOf(MessageEnd, StringComparison.Ordinal) + MessageEnd.Length;
            }
            if (length == 0)
            {
                return null;
            }
            pending.Remove(0, length);
            return text.Substring(0, length);
        }

        public void Dispose()
        {
            listener.Stop();
            acceptThread.Join(1000);
        }
    }
}
