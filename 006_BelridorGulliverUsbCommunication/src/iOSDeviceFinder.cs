/*
 * Reports iOS devices through the usbmuxd client in Netimobiledevice. RegisterForDeviceEvents
 * subscribes once to connection events and wraps every added or removed device in a new iOSDevice
 * before calling the matching callback. GetUsbDevices lists the currently attached devices the
 * same way. OnDispose ends the subscription.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

/// <summary>
/// Class provides methods to work with iOS devices.
/// </summary>
[BelridorLogging]
public class iOSDeviceFinder : DeviceFinderBase
{
    #region Properties

    private static ILogger<iOSDeviceFinder> Log
    {
        get { return BelridorLogging<iOSDeviceFinder>.Log; }
    }

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public override void RegisterForDeviceEvents(Action<IDevice> DeviceAttachedNotifyCallback, Action<IDevice> DeviceDetachedNotifyCallback, Action<Exception> HandleExceptionCallback)
    {
        // Runs the lambda for each usbmuxd connection event, with no logger passed to the library.
        Netimobiledevice.Usbmuxd.Usbmux.Subscribe(
            (device, connectionEvent) =>
        {
            try
            {
                switch (connectionEvent)
                {
                    case Netimobiledevice.Usbmuxd.UsbmuxdConnectionEventType.DEVICE_ADD:
                        // A new wrapper is made per event, so callers should compare devices with
                        // Equals, which matches by serial, not by reference.
                        var attachedIOSDevice = new iOSDevice(DeviceType.iOS, device);
                        DeviceAttachedNotifyCallback?.Invoke(attachedIOSDevice);
                        break;
                    case Netimobiledevice.Usbmuxd.UsbmuxdConnectionEventType.DEVICE_REMOVE:
                        // The removed device is a different object from the one reported on
                        // attach, but equal to it by serial.
                        var detachedIOSDevice = new iOSDevice(DeviceType.iOS, device);
                        DeviceDetachedNotifyCallback?.Invoke(detachedIOSDevice);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                // With no handler the exception is rethrown into the subscription's event
                // dispatch.
                if (HandleExceptionCallback != null)
                {
                    HandleExceptionCallback?.Invoke(ex);
                }
                else
                {
                    throw;
                }
            }
        }, logger: null);
    }

    /// <summary>
    /// Builds a fresh iOSDevice for each device usbmuxd currently lists. On error it returns
    /// whatever was collected before the failure.
    /// </summary>
    internal ReadOnlyCollection<IDevice> GetUsbDevices()
    {
        List<IDevice> deviceList = new List<IDevice>();
        try
        {
            var devices = Netimobiledevice.Usbmuxd.Usbmux.GetDeviceList();
            foreach (var device in devices)
            {
                deviceList.Add(new iOSDevice(DeviceType.iOS, device));
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
        }

        return deviceList.AsReadOnly();
    }

    #endregion

    #region Private Methods

    /// <inheritdoc />
    protected override void OnDispose()
    {
        // Ends the event subscription started in RegisterForDeviceEvents.
        Netimobiledevice.Usbmuxd.Usbmux.Unsubscribe();
    }

    #endregion
}
