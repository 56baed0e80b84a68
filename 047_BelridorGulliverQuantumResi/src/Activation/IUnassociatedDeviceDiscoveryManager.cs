/*
 * Discovers devices not yet associated on a link. Discovery starts with a completion callback and
 * the required power cycles passed as a string. It can be cancelled per link, raises
 * UnassociatedDeviceDiscoveryFinishedEvent, and releases its handlers on DisposeHandlers.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework;
using System;

namespace Belridor.Gulliver.QuantumResi.Activation
{
    public interface IUnassociatedDeviceDiscoveryManager : IDisposable
    {
        void BeginUnassociatedDeviceDiscovery(LinkNodeModelView link, ILeapCommandReceiver callingDisplay, Action onCommandExecuted, string powerCyclesRequired);

        event Action UnassociatedDeviceDiscoveryFinishedEvent;

        bool CancelUnassociatedDeviceDiscovery(LinkNodeModelView link);

        void DisposeHandlers();
    }
}
