/*
 * Reports media devices as they are plugged in or removed by comparing snapshots. The class keeps
 * the last list returned by GetAttachedDevice. When a USB event arrives, it copies that list,
 * takes a new snapshot and calls back with the difference. RegisterForDeviceEvents stores the
 * callbacks and starts a new watcher each time, first dropping the old one. OnDispose clears the
 * callbacks and the watcher.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using MediaDevices;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

/// <summary>
/// Class provides methods to work with MTP devices.
/// </summary>
[BelridorLogging]
public class MTPDeviceFinder : DeviceFinderBase
{
    #region Fields

    private Action<IDevice>? onDevicesAttached;
    private Action<IDevice>? onDevicesDetached;
    private Action<Exception>? exceptionHandler;
    /// <summary>
    /// The last snapshot. It is replaced on every GetAttachedDevice call, which the attach and
    /// detach handlers rely on to compute differences.
    /// </summary>
    private List<IDevice> connectedDevices = new List<IDevice>();
    private WindowsManagementWatcher? windowsManagementWatcher;

    #endregion

    #region Properties

    private static ILogger<MTPDeviceFinder> Log
    {
        get { return BelridorLogging<MTPDeviceFinder>.Log; }
    }

    #endregion

    public override ReadOnlyCollection<IDevice> GetAttachedDevice()
    {
        // Overwrites the stored snapshot. Calling this from outside also moves the baseline the
        // next event compares against.
        connectedDevices = base.GetAttachedDevice().ToList();
        if (connectedDevices.Count == 0)
        {
            Log.LogInformation("No MTP device found.");
        }

        return connectedDevices.AsReadOnly();
    }

    #region Public Methods

    /// <inheritdoc />
    public override void RegisterForDeviceEvents(Action<IDevice> DeviceAttachedNotifyCallback, Action<IDevice> DeviceDetachedNotifyCallback, Action<Exception> HandleExceptionCallback)
    {
        // Drops any earlier watcher so that repeated registration does not create duplicate
        // notifications.
        DisposeWatcher();
        onDevicesAttached = DeviceAttachedNotifyCallback;
        onDevicesDetached = DeviceDetachedNotifyCallback;
        exceptionHandler = HandleExceptionCallback;

        windowsManagementWatcher = new WindowsManagementWatcher();
        // DeviceAttached runs for each USB arrival event reported by the watcher.
        windowsManagementWatcher.AddUsbDeviceWatcher(DeviceAttached);
        // Despite the method name, this registers DeviceDetached as the handler for USB removal
        // events.
        windowsManagementWatcher.RemoveUsbDeviceWatcher(DeviceDetached);
    }

    #endregion

    #region Private Methods

    private void DeviceAttached()
    {
        try
        {
            // Copies the snapshot before GetAttachedDevice replaces it, so the two lists can be
            // compared.
            List<IDevice> previousConnectedDevices = connectedDevices.ToList();
            GetAttachedDevice();
            // Devices in the new snapshot but not the old one. For example, old {A} and new {A,B}
            // gives B.
            IEnumerable<IDevice> attachedDevices = connectedDevices.Except(previousConnectedDevices);
            foreach (var attachedDevice in attachedDevices)
            {
                onDevicesAttached?.Invoke(attachedDevice);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            // With no handler set the exception is rethrown to whatever raised the watcher event.
            if (exceptionHandler != null)
            {
                exceptionHandler.Invoke(ex);
            }
            else
            {
                throw;
            }
        }
    }

    private void DeviceDetached()
    {
        try
        {
            List<IDevice> previousConnectedDevices = connectedDevices.ToList();
            GetAttachedDevice();
            // ToList fixes the result before the loop, because the loop changes connectedDevices,
            // which the lazy Except would still be reading.
            IEnumerable<IDevice> detachedDevices = previousConnectedDevices.Except(connectedDevices).ToList();
            foreach (IDevice mTPDevice in detachedDevices)
            {
                connectedDevices.Remove(mTPDevice);
                onDevicesDetached?.Invoke(mTPDevice);
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex);
            if (exceptionHandler != null)
            {
                exceptionHandler.Invoke(ex);
            }
            else
            {
                throw;
            }
        }
    }

    private void DisposeWatcher()
    {
        if (windowsManagementWatcher != null)
        {
            // Stops the watcher's start and stop event watches before the reference is dropped.
            windowsManagementWatcher.RemoveStartWatcher();
            windowsManagementWatcher.RemoveStopWatcher();
            windowsManagementWatcher = null;
        }
    }

    /// <inheritdoc />
    protected override void OnDispose()
    {
        // Callbacks set to null make any late event from the watcher a no-op.
        onDevicesAttached = null;
        onDevicesDetached = null;
        DisposeWatcher();
    }

    #endregion
}
