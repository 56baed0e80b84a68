/*
 * Reads a DALI device's processor firmware revision without blocking the caller. A task subscribes
 * to the device's PropertyChanged, asks it to refresh firmware status, and waits up to 5 seconds
 * on a shared AutoResetEvent that the handler sets when FirmwareRevStatus changes. It then returns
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
        /// <summary>
        /// Auto-reset, so each Set releases one wait and the event closes again; it is static and
        /// shared by every call.
        /// </summary>
        private static AutoResetEvent resetEvent = new AutoResetEvent(false);
        public static Task<string> FetchFirmwareRevOnDaliDevice(EnclosureDeviceModelView daliDevice)
        {
            return Task.Factory.StartNew(() =>
                {
                    string revision = string.Empty;
                    try
                    {
                        daliDevice.PropertyChanged += EsnDevice_PropertyChanged;
                        // Subscribing before the refresh means a notification raised during this
                        // call is not missed.
                        daliDevice.RefreshDeviceFirmwareStatus();

                        // Wait for response
                        resetEvent.WaitOne(5000);

                        // Reached after a signal or after the 5000 ms timeout; on timeout,
                        // whatever status the device already held is read.
                        if (daliDevice.FirmwareRevStatus != null)
                        {
                            revision = daliDevice.FirmwareRevStatus.ProcessorFirmwareRev;
                        }
                    }
                    finally
                    {
                        // Unsubscribing in finally keeps the static handler off the device even if
                        // the refresh throws.
                        daliDevice.PropertyChanged -= EsnDevice_PropertyChanged;
                    }

                    return revision;
                });
        }

        private static void EsnDevice_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, so only the firmware status update ends the
            // wait.
            if (e.PropertyName == nameof(DeviceModelViewBase.FirmwareRevStatus))
            {
                resetEvent.Set();
            }
        }
    }
}
