/*
 * Declares the contracts of the network layer: senders that push a CLBuffer out, and receivers
 * that are started and stopped and hand incoming byte arrays to registered handlers. A handler can
 * receive all messages or be tied to one BelridorProtocol. Plain messages are raw byte arrays,
 * while system messages pair a ushort key with a payload. The TCP receiver also exposes its socket
 * endpoints and a pair of reconnect calls, and ValidateReceivedMessage is the signature stored per
 * protocol by BelridorProtocolExtensions.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace Belridor.Gulliver.NetworkFramework
{
    public interface ISender: IDisposable
    {
        /// <summary>
        /// The token defaults to none, so callers may omit it.
        /// </summary>
        void SendMessage(CLBuffer buffer, CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface ITcpSocket
    {
        /// <summary>
        /// Local endpoint for the socket.
        /// </summary>
        IPEndPoint LocalEndPoint { get; }

        /// <summary>
        /// Remote endpoint for the socket.
        /// </summary>
        IPEndPoint RemoteEndPoint { get; }
    }

    /// <summary>
    /// A sender on one TCP connection; callers read its LocalEndPoint.
    /// </summary>
    public interface ITcpSender : ISender, ITcpSocket
    {
    }

    public interface IByteArrayMessageHandler
    {
        /// <summary>
        /// Handle a message
        /// </summary>
        void HandleMessage(byte[] msg);
    }

    public interface IByteArraySystemMessageHandler
    {
        /// <summary>
        /// Handle a message
        /// </summary>
        void HandleMessage(KeyValuePair<ushort, byte[]> systemMsg);
    }

    public interface IByteArrayMessageDispatcher
    {
        void AddHandler(IByteArrayMessageHandler handler);
        void AddHandler(BelridorProtocol protocol, IByteArrayMessageHandler handler);
        void RemoveHandler(IByteArrayMessageHandler handler);
        void DispatchMessage(byte[] msg);
    }

    public interface IByteArraySystemMessageDispatcher
    {
        void AddHandler(IByteArraySystemMessageHandler handler);
        void AddHandler(BelridorProtocol protocol, IByteArraySystemMessageHandler handler);
        void RemoveHandler(IByteArraySystemMessageHandler handler);
        void DispatchMessage(KeyValuePair<ushort, byte[]> systemMessage);
    }

    /// <summary>
    /// Takes a start index and the receive buffer and returns an int.
    /// </summary>
    public delegate int ValidateReceivedMessage(int receiveIndex, byte[] receiveBuffer);

    public enum BelridorProtocol
    {
        IPL, DeviceIP,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Belridor = 2
    }

    public interface IReceiver : IByteArrayMessageDispatcher, IDisposable
    {
        void Start();

        void Stop();
    }

    public interface ISystemMessageReceiver : IByteArraySystemMessageDispatcher, IDisposable
    {
        void Start();

        void Stop();
    }

    /// <summary>
    /// Inherits IByteArraySystemMessageDispatcher both directly and through ISystemMessageReceiver;
    /// either way the members are declared only once.
    /// </summary>
    public interface ITcpReceiver : IByteArraySystemMessageDispatcher, ISystemMessageReceiver, ITcpSocket
    {
        void BeginReconnect();

        void EndReconnect();
    }
}
