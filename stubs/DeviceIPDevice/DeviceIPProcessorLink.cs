/*
 * Stand-in for the program's link to a processor: the TCP sender that writes DeviceIP commands to the
 * processor, and the queue that its receiver fills with the processor's DeviceIP messages. The bytes that
 * arrive are cut into messages by the validator registered for BelridorProtocol.DeviceIP, as the
 * program's receiver does; each message is queued under the DeviceIP protocol's number.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.DeviceIP.StandIns
{
    public sealed class DeviceIPProcessorLink : ITcpSender, IDeviceIPMessageReadQueue
    {
        private readonly TcpClient client = new TcpClient();
        private readonly BlockingCollection<KeyValuePair<ushort, byte[]>> messages = new BlockingCollection<KeyValuePair<ushort, byte[]>>();
        private readonly Thread receiveThread;

        public DeviceIPProcessorLink(IPEndPoint processor)
        {
            client.Connect(processor);
            receiveThread = new Thread(ReceiveRoutine) { IsBackground = true };
            receiveThread.Start();
        }

        public IPEndPoint LocalEndPoint
        {
            get { return (IPEndPoint)client.Client.LocalEndPoint; }
        }

        public IPEndPoint RemoteEndPoint
        {
            get { return (IPEndPoint)client.Client.RemoteEndPoint; }
        }

        public void SendMessage(CLBuffer buffer, CancellationToken cancellationToken = default(CancellationToken))
        {
            client.GetStream().Write(buffer.Buffer, buffer.First, buffer.LastPlusOne - buffer.First);
        }

        public KeyValuePair<ushort, byte[]> Dequeue(int timeout)
        {
            KeyValuePair<ushort, byte[]> message;
            return messages.TryTake(out message, timeout) ? message : default(KeyValuePair<ushort, byte[]>);
        }

        public void Reset()
        {
            KeyValuePair<ushort, byte[]> message;
            while (messages.TryTake(out message))
            {
            }
        }

        private void ReceiveRoutine()
        {
            ValidateReceivedMessage validator = BelridorProtocol.DeviceIP.GetValidator();
            List<byte> pending = new List<byte>();
            byte[] buffer = new byte[4096];
            int count;
            try
            {
                while ((count = client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.AddRange(buffer.Take(count));
                    int length;
                    while (pending.Count > 0 && (length = validator(pending.Count, pending.ToArray())) > 0)
                    {
                        messages.Add(new KeyValuePair<ushort, byte[]>((ushort)BelridorProtocol.DeviceIP, pending.GetRange(0, length).ToArray()));
                        pending.RemoveRange(0, length);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            client.Close();
            receiveThread.Join(1000);
        }
    }
}
