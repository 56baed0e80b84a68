/*
 * Starts firmware updates for a list of devices, by serial number or not, and reports failure and
 * progress through events. ProcessEvent takes runtime activity values, and
 * FirmwareUpdateInProgress flags a running update.
 */
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IFirmwareUpdater
    {
        bool FirmwareUpdateInProgress { get; set; }
        event FirmwareUpdateFailedEvent FirmwareUpdateFailed;
        event ProgressEventDelegate ProgressUpdate;
        event FirmwareUpdateProcessProgressUpdateEventDelegate OverallProgressUpdate;
        void ProcessEvent(ActivityValue activityValue);
        void UpdateDeviceFirmware(List<DomainDeviceBase> devices, bool updateBySerialNumber);
    }
}
