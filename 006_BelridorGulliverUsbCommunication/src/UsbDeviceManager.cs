/*
 * Combines the injected device finders behind one manager. It merges their attached-device lists,
 * hands event callbacks to each finder, and picks out the iOS or MTP finder for platform-specific
 * queries. After Dispose nulls the finder list, every query returns an empty list and listening
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Belridor.Gulliver.UsbCommunicationFramework;

public class UsbDeviceManager : IUsbDeviceManager
{
    private IEnumerable<IDeviceFinder> deviceFinders;

    public UsbDeviceManager(IEnumerable<IDeviceFinder> deviceFinders)
    {
        this.deviceFinders = deviceFinders;
    }

    public IEnumerable<IDevice> GetUsbAttachedDevices()
    {
        var lstDevices = new List<IDevice>();
        if (deviceFinders != null)
        {
            foreach (var finder in deviceFinders)
            {
                lstDevices.AddRange(finder.GetAttachedDevice());
            }
        }

        // Distinct uses the default equality comparer, so repeated devices are removed according
        // to each device's Equals and GetHashCode.
        return lstDevices.Distinct();
    }

    public void StartListeningForDeviceAttachment(Action<IDevice> DeviceAttachedNotifyCallback, Action<IDevice> DeviceDetachedNotifyCallback, Action<Exception> HandleExceptionCallback)
    {
        if (deviceFinders != null)
        {
            foreach (var finder in deviceFinders)
            {
                // Every finder receives the same three callbacks, so one handler sees the events
                // of all device kinds.
                finder.RegisterForDeviceEvents(DeviceAttachedNotifyCallback, DeviceDetachedNotifyCallback, HandleExceptionCallback);
            }
        }
    }

    public void Dispose()
    {
        if (deviceFinders != null)
        {
            deviceFinders.ToList().Clear();
            deviceFinders = null;
        }
    }

    public IEnumerable<IDevice> GetIosDevices()
    {
        var lstDevices = new List<IDevice>();
        if (deviceFinders != null)
        {
            // Only the first iOSDeviceFinder in the list is consulted.
            var iostDeviceFinder = deviceFinders.FirstOrDefault(finder => finder is iOSDeviceFinder) as iOSDeviceFinder;
            if (iostDeviceFinder != null)
            {
                var lstAttachedIosDevices = iostDeviceFinder.GetUsbDevices();
                if (lstAttachedIosDevices != null)
                {
                    lstDevices.AddRange(lstAttachedIosDevices.Distinct());
                }
            }
        }

        return lstDevices;
    }

    /// <summary>
    /// Keeps the attached MTP devices whose storage contains the folder of connectionString, and
    /// disconnects each one after its check succeeds. Devices are tried one after another, so the
    /// total wait can add up to every device's timeout plus its retry.
    /// </summary>
    public async Task<IEnumerable<IDevice>> GetValidAndroidDevices(string connectionString, UInt32 connectionTimeOut)
    {
        var devices = new List<IDevice>();
        if (deviceFinders != null)
        {
            var androidDeviceFinder = deviceFinders.FirstOrDefault(finder => finder is MTPDeviceFinder) as MTPDeviceFinder;
            if (androidDeviceFinder != null)
            {
                foreach (var lstAttachedAndroidDevice in androidDeviceFinder.GetAttachedDevice())
                {
                    var isvalidDevice = await lstAttachedAndroidDevice.TryToMakeConnection(connectionString, connectionTimeOut);
                    if (isvalidDevice)
                    {
                        lstAttachedAndroidDevice.Disconnect();
                        devices.Add(lstAttachedAndroidDevice);
                    }
                }
            }
        }

        return devices;
    }
}
