/*
 * Staged object for a cloud device, located by its area and device keys, that can produce its
 * CloudModification.
 */
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public interface ICloudDeviceData : IStagedObject
    {
        string AreaKey { get; }
        string DeviceKey { get; }

        CloudModification GetCloudModification();
    }
}
