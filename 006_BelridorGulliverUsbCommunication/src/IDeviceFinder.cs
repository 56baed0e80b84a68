/*
 * Finds devices of one kind: lists those attached now and registers callbacks for attach, detach
 * and error events.
 */
using System;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.UsbCommunicationFramework;

public interface IDeviceFinder : IDisposable
{
    ReadOnlyCollection<IDevice> GetAttachedDevice();

    void RegisterForDeviceEvents(Action<IDevice> DeviceAttachedNotifyCallback, Action<IDevice> DeviceDetachedNotifyCallback, Action<Exception> HandleExceptionCallback);
}
