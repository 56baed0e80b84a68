/*
 * Stand-in for a lighting-control processor in a UDP system, which cannot be had here. It owns one
 * loopback address (127.0.0.x stands for the processor's own address on the network), reports events
 * about its objects as version-1 Event messages that ask for acknowledgement, sent as one datagram to
 * its system's address and port, and keeps the message ids that the program acknowledges in the
 * datagrams sent to its address, with the framing of LoopbackProcessor.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

namespace LoopbackProcessor
{
    public sealed class UdpLoopbackProcessor : IDisposable
    {
        private const byte Acknowledgement = 0x01;
        private readonly UdpClient udpClient;
        private readonly byte processorId;
        private readonly ConcurrentDictionary<ushort, bool> acknowledged = new();
        private int lastMessageId;
        private volatile bool disposed;

        /// <summary>
        /// Binds the processor's address: port 0 when it only reports, its system's port when it also
        /// hears the program.
        /// </summary>
        public UdpLoopbackProcessor(byte processorId, IPEndPoint address)
        {
            this.processorId = processorId;
            udpClient = new UdpClient(address);
            Task.Run(ReceiveAsync);
        }

        public ushort ReportEvent(ushort eventId, uint objectId, ushort objectType, IPEndPoint system)
        {
            ushort messageId = (ushort)Interlocked.Increment(ref lastMessageId);
            byte[] message = LoopbackProcessor.EventMessage(processorId, messageId, eventId, objectId, objectType);
            udpClient.Send(message, message.Length, system);
            return messageId;
        }

        public bool WaitForAcknowledgement(ushort messageId, TimeSpan timeout)
        {
            return SpinWait.SpinUntil(() => acknowledged.ContainsKey(messageId), timeout);
        }

        private async Task ReceiveAsync()
        {
            while (!disposed)
            {
                byte[] message;
                try
                {
                    message = (await udpClient.ReceiveAsync()).Buffer;
                }
                catch (Exception) when (!disposed)
                {
                    // A port-unreachable answer to an earlier send.
                    continue;
                }
                catch (Exception)
                {
                    return;
                }

                if (message.Length >= 8 && message[0] == 0x4C && message[1] == 0x45 && message[2] == 0x49 && (message[3] & 0x07) == Acknowledgement)
                {
                    acknowledged[LoopbackProcessor.AcknowledgedMessageId(message)] = true;
                }
            }
        }

        public void Dispose()
        {
            disposed = true;
            udpClient.Dispose();
        }
    }
}
