/*
 * Selects how TCP data is received, either IPL or DeviceIP. Default is an alias of IPL rather than
 * a third mode, so two names share the value 1 and no member is 0.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Collections.Concurrent;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Network
{
    public enum TCPReceiveMode
    {
        IPL = 1,
		DeviceIP = 2,
        Default = IPL
    }
}
