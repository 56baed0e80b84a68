/*
 * Manager over all device finders: lists attached devices, lists iOS devices, lists MTP devices
 * that connect to a given path, and forwards attach, detach and error callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Belridor.Gulliver.UsbCommunicationFramework;

public interface IUsbDeviceManager : IDisposable
{
    IEnumerable<IDevice> GetIosDevices();

    IEnumerable<IDevice> GetUsbAttachedDevices();

    Task<IEnumerable<IDevice>> GetValidAndroidDevices(string connectionString, UInt32 connectionTimeOut);

    void StartListeningForDeviceAttachment(Action<IDevice> DeviceAttachedNotifyCallback, Action<IDevice> DeviceDetachedNotifyCallback, Action<Exception> HandleExceptionCallback);
}
