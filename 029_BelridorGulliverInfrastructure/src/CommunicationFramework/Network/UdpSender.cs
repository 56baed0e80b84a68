/*
 * Sends datagrams from a socket bound to the configured local processor-communication address, on
 * a port the system chooses. Most sends go to one fixed destination endpoint, and
 * SendMessageToEndPoint can target another one. In multicast mode the socket joins the destination
 * group on construction and leaves it on Dispose. All the overloads reduce to a half-open range
 * [first, lastPlusOne) of a byte array.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    public class UdpSender : Belridor.Gulliver.NetworkFramework.ISender, IDisposable
    {
        private readonly UdpClient udpClient;
        private readonly IPEndPoint endPoint;
        private bool disposed;

        public UdpClient UdpClient => udpClient;
        public IPEndPoint RemoteEndPoint => endPoint;

        public UdpSender(IPAddress destinationIp, int port)
        {
            endPoint = new IPEndPoint(destinationIp, port);
            udpClient = new UdpClient();
            try
            {
                // Must be set before Bind to take effect. It lets other sockets share the local
                // address.
                udpClient.ExclusiveAddressUse = false;
                udpClient.Client.Bind(new IPEndPoint(GulliverConfiguration.Instance.LocalIPAddressForProcessorCommunications, 0));
                if (GulliverConfiguration.Instance.UseMulticast)
                {
                    // Joins the destination group with a time-to-live of 32.
                    udpClient.JoinMulticastGroup(destinationIp, 32);
                }
            }
            catch
            {
                // A failed bind or join closes the client before rethrowing, so the constructor
                // leaves no socket open.
                udpClient.Close();
                throw;
            }
        }

        public void SendMessage(NetworkFramework.CLBuffer buffer, CancellationToken cancellationToken = default)
        {
            if (buffer == null)
            {
                throw new BelridorInvalidArgumentException(
                    (I18NStringKey)1013,
                    "buffer");
            }

            // Passes the buffer's half-open range [First, LastPlusOne) to the array overload.
            SendMessage(buffer.Buffer, buffer.First, buffer.LastPlusOne);
        }

        public void SendMessage(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new BelridorInvalidArgumentException(
                    (I18NStringKey)1013,
                    "buffer");
            }

            SendMessage(buffer, 0, buffer.Length);
        }

        public void SendMessage(byte[] buffer, int first, int lastPlusOne)
        {
            if (buffer == null)
            {
                throw new BelridorInvalidArgumentException(
                    (I18NStringKey)1013,
                    "buffer");
            }

            // A range starting at 0 is sent directly with length lastPlusOne, so no copy is
            // needed.
            if (first == 0)
            {
                Send(buffer, lastPlusOne);
                return;
            }

            // Copies the range into a new array. For example, first 4 and lastPlusOne 10 copy
            // indices 4 to 9 into a 6-byte array.
            byte[] temporaryBuffer = new byte[lastPlusOne - first];
            int currentIndex = 0;

            // slow but sure
            for (int i = first; i < lastPlusOne; i++)
            {
                temporaryBuffer[currentIndex] = buffer[i];
                currentIndex++;
            }

            Send(temporaryBuffer, lastPlusOne - first);
        }

        public void SendMessageToEndPoint(NetworkFramework.CLBuffer buffer, IPEndPoint endPointToSendTo)
        {
            if (buffer == null)
            {
                throw new BelridorInvalidArgumentException(
                    (I18NStringKey)1013,
                    "buffer");
            }

            // Sends the buffer range directly to the given endpoint instead of the fixed one. The
            // count is LastPlusOne minus First.
            udpClient.Client.SendTo(buffer.Buffer, buffer.First, buffer.LastPlusOne - buffer.First, SocketFlags.None, endPointToSendTo);
        }

        private void Send(byte[] buf, int length)
        {
            udpClient.Send(buf, length, endPoint);
        }

        private void SendToEndPoint(byte[] buf, int length, IPEndPoint endPointToSendTo)
        {
            udpClient.Send(buf, length, endPointToSendTo);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing && udpClient != null)
                {
                    try
                    {
                        if (GulliverConfiguration.Instance.UseMulticast)
                        {
                            udpClient.DropMulticastGroup(endPoint.Address);
                        }
                    }
                    catch (SocketException socketException)
                    {
                        // AddressNotAvailable while leaving the group is only reported. Any other
                        // socket error is rethrown after finally closes the client.
                        if (socketException.SocketErrorCode == SocketError.AddressNotAvailable)
                        {
                            ExceptionProcessor.ProcessException(socketException, ExceptionSeverity.Information);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        udpClient.Close();
                    }
                }
            }

            disposed = true;
        }
    }
}
