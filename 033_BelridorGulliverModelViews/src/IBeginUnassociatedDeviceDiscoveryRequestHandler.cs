/*
 * Starts discovery of unassociated devices on a link by link id and raises an event as each
 * discovery session arrives. Because it is IDisposable, dispose it to end its use.
 */
using Belridor.Services.Core.LAPFramework;
using System;

namespace Belridor.Gulliver.ModelViews
{
    public interface IBeginUnassociatedDeviceDiscoveryRequestHandler : IDisposable
    {
        event Action<DeviceDiscoverySession> DeviceDiscoverySessionReceivedEvent;
        BeginUnassociatedDeviceDiscoveryResponse RequestBeginUnassociatedDeviceDiscovery(uint linkId, string PowerCycleDiscovery);
    }
}
