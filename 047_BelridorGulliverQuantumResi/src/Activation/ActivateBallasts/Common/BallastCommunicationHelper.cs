/*
 * Reads a DALI device's processor firmware revision without blocking the caller. A task subscribes
 * to the device's PropertyChanged, asks it to refresh firmware status, and waits up to 5 seconds
 * on an event of its own that its handler sets when FirmwareRevStatus changes. It then returns
 * ProcessorFirmwareRev, or an empty string when no status is present, and always unsubscribes.
 */
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.Common
{
    public static class BallastCommunicationHelper
    {
        public static Task<string> FetchFirmwareRevOnDaliDevice(EnclosureDeviceModelView daliDevice)
        {
            return Task.Factory.StartNew(() =>
                {
                    string revision = string.Empty;
                    var fetchEvent = new ManualResetEventSlim(false);
                    System.ComponentModel.PropertyChangedEventHandler handler = (sender, e) =>
                    {
                        // Other property changes are ignored, so only this device's firmware
                        // status update ends this call's wait.
                        if (e.PropertyName == nameof(DeviceModelViewBase.FirmwareRevStatus))
                        {
                            fetchEvent.Set();
                        }
                    };
                    try
                    {
                        daliDevice.PropertyChanged += handler;
                        // Subscribing before the refresh means a notification raised during this
                        // call is not missed.
                        daliDevice.RefreshDeviceFirmwareStatus();

                        // Wait for response
                        fetchEvent.Wait(5000);

                        // Reached after a signal or after the 5000 ms timeout; on timeout,
                        // whatever status the device already held is read.
                        if (daliDevice.FirmwareRevStatus != null)
                        {
                            revision = daliDevice.FirmwareRevStatus.ProcessorFirmwareRev;
                        }
                    }
                    finally
                    {
                        // Unsubscribing in finally keeps the handler off the device even if the
                        // refresh throws.
                        daliDevice.PropertyChanged -= handler;
                    }

                    return revision;
                });
        }
    }
}
