/*
 * Subscribes to device heard status, raising one event for each response and another when the
 * processor reconnects; dispose it to end the subscription.
 */
using Belridor.Services.Core.LAPFramework;
using System;

namespace Belridor.Gulliver.ModelViews
{
    public interface ISubscribeDeviceHeardStatusRequestHandler : IDisposable
    {
        DeviceHeardResponse SubscribeDeviceHeard();

        event Action<DeviceHeardResponse> DeviceHeardReceived;

        event Action ProcReconnectEvent;
    }
}
