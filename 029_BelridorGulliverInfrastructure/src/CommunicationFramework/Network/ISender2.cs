/*
 * Sends a CLBuffer. Because a sender is IDisposable, it should be disposed once it is no longer
 * used.
 */
using System;
using System.Net.Sockets;

using Belridor.Gulliver.NetworkFramework;


namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    public interface ISender2 : IDisposable
    {
        void SendMessage(CLBuffer buffer);
    }
}
