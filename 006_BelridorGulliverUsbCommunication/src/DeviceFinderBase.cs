/*
 * Base for classes that find USB devices. Subclasses must supply event registration and disposal.
 * The shared GetAttachedDevice lists the media devices currently visible through the MediaDevices
 * library and wraps each as an MTPDevice. Dispose simply forwards to the subclass's OnDispose, so
 * all cleanup lives in the subclasses.
 */
namespace Belridor.Gulliver.UsbCommunicationFramework;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using MediaDevices;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;

/// <summary>
/// This is the base class to identify the device(iOS, Android, BB) plugged in to machine.
/// </summary>
[BelridorLogging]
public abstract class DeviceFinderBase : IDeviceFinder, IDisposable
{
    #region Properties

    private static ILogger<DeviceFinderBase> Log
    {
        get { return BelridorLogging<DeviceFinderBase>.Log; }
    }

    #endregion

    #region Public Methods

    /// <inheritdoc />
    public abstract void RegisterForDeviceEvents(Action<IDevice> DeviceAttachedNotifyCallback, Action<IDevice> DeviceDetachedNotifyCallback, Action<Exception> HandleExceptionCallback);

    /// <inheritdoc />
    public virtual ReadOnlyCollection<IDevice> GetAttachedDevice()
    {
        List<IDevice> cameraList = new List<IDevice>();
        try
        {
            // Enumerates the media devices present at this moment. Each call gives a fresh
            // snapshot.
            var mtpdevices = MediaDevice.GetDevices();
            if (mtpdevices != null)
            {
                if (mtpdevices.Any())
                {
                    foreach (var mediaDevice in mtpdevices)
                    {
                        // Devices without an identifier are skipped, so they are never reported.
                        if (!String.IsNullOrWhiteSpace(mediaDevice.DeviceId))
                        {
                            if (!cameraList.Any(device => mediaDevice.Equals(device)))
                            {
                                // Each entry is typed as MTP, whichever subclass calls this
                                // method.
                                cameraList.Add(new MTPDevice(DeviceType.MTP, mediaDevice));
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // On failure the devices gathered so far are still returned, or an empty list if
            // nothing was gathered.
            Log.LogError(ex);
        }

        return cameraList.AsReadOnly();
    }

    /// <summary>Dispose.</summary>
    public void Dispose()
    {
        // Releases nothing itself. All cleanup is left to OnDispose in the subclass.
        OnDispose();
    }

    /// <summary>Dispose.</summary>
    protected abstract void OnDispose();

    #endregion
}
