/*
 * Stand-in for a lighting-control processor, which cannot be had here. It listens for the program's
 * IPL connection on loopback, written from 029's message layer (MessageHeader, NetworkMessage): it
 * reports events about its objects as version-1 Event messages that ask for acknowledgement, and it
 * reads the program's messages with the same framing rules, keeping the message ids that the
 * program acknowledges.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

namespace LoopbackProcessor
{
    public sealed class LoopbackProcessor : IDisposable
    {
        private const byte Event = 0x03, Acknowledgement = 0x01, Response = 0x02, NormalProcessing = 0x10;
        private readonly TcpListener listener = new(IPAddress.Loopback, 0);
        private readonly byte processorId;
        private readonly TaskCompletionSource<NetworkStream> connected = new();
        private readonly ConcurrentDictionary<ushort, bool> acknowledged = new();
        private readonly List<byte> received = new();
        private int lastMessageId;

        public LoopbackProcessor(byte processorId)
        {
            this.processorId = processorId;
            listener.Start();
            Task.Run(ServeAsync);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>
        /// Reports an event about one of this processor's objects and returns the message id; the
        /// payload is the object id and object type that every event carries.
        /// </summary>
        public ushort ReportEvent(ushort eventId, uint objectId, ushort objectType, TimeSpan timeout)
        {
            NetworkStream stream = connected.Task.WaitAsync(timeout).Result;
            ushort messageId = (ushort)Interlocked.Increment(ref lastMessageId);
            stream.Write(EventMessage(processorId, messageId, eventId, objectId, objectType));
            return messageId;
        }

        /// <summary>
        /// A version-1 Event message asking for acknowledgement; its payload is the object id and type.
        /// </summary>
        internal static byte[] EventMessage(byte processorId, ushort messageId, ushort eventId, uint objectId, ushort objectType) =>
        [
            0x4C, 0x45, 0x49, NormalProcessing | Event, processorId, 0x00,
            (byte)(messageId >> 8), (byte)messageId, (byte)(eventId >> 8), (byte)eventId,
            0x00, 0x06,
            (byte)(objectId >> 24), (byte)(objectId >> 16), (byte)(objectId >> 8), (byte)objectId,
            (byte)(objectType >> 8), (byte)objectType,
        ];

        public bool WaitForAcknowledgement(ushort messageId, TimeSpan timeout)
        {
            return SpinWait.SpinUntil(() => acknowledged.ContainsKey(messageId), timeout);
        }

        private async Task ServeAsync()
        {
            try
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                NetworkStream stream = client.GetStream();
                connected.TrySetResult(stream);
                byte[] buffer = new byte[4096];
                int count;
                while ((count = await stream.ReadAsync(buffer)) > 0)
                {
                    received.AddRange(buffer.Take(count));
                    int length;
                    while ((length = CompleteMessageLength()) > 0)
                    {
                        Keep(received.Take(length).ToArray());
                        received.RemoveRange(0, length);
                    }
                }
            }
            catch (Exception) when (!listener.Server.IsBound)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The header as MessageHeader writes it (a two-byte system id after version 1), a resend's
        /// 16-byte acknowledgement set, then the operation id and length fields.
        /// </summary>
        private int CompleteMessageLength()
        {
            if (received.Count < 4 || received[0] != 0x4C || received[1] != 0x45 || received[2] != 0x49)
            {
                return 0;
            }

            int type = received[3] & 0x07;
            int length = 8 + SystemIdBytes(received[3]) + ((received[3] & 0x08) != 0 ? 16 : 0);
            if (type == Acknowledgement)
            {
                return received.Count >= length ? length : 0;
            }

            length += type == Response ? 0 : 2;
            if (received.Count < length + 2)
            {
                return 0;
            }

            length += 2 + (received[length] << 8) + received[length + 1];
            return received.Count >= length ? length : 0;
        }

        private static int SystemIdBytes(byte networkByte) => (networkByte & 0xE0) == 0 ? 0 : 2;

        private void Keep(byte[] message)
        {
            if ((message[3] & 0x07) == Acknowledgement)
            {
                acknowledged[AcknowledgedMessageId(message)] = true;
            }
        }

        /// <summary>
        /// The message id that an Acknowledgement message acknowledges.
        /// </summary>
        internal static ushort AcknowledgedMessageId(byte[] message)
        {
            int at = 6 + SystemIdBytes(message[3]);
            return (ushort)((message[at] << 8) + message[at + 1]);
        }

        public void Dispose()
        {
            listener.Stop();
            if (connected.Task.IsCompletedSuccessfully)
            {
                connected.Task.Result.Dispose();
            }
        }
    }
}
