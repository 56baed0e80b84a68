/*
 * Marks a cloud device whose product reference is missing or not configured; its text names the
 * area key and the device name.
 */
using Belridor.Gulliver.TelsaTra.Dto;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public class IncompleteCloudDeviceData(string areaKey, NdtLogicalDeviceDto device) : CloudDeviceData(areaKey, device)
    {
        public override string ToString()
        {
            return $"Configuration for {areaKey}: {device.Name} is incomplete";
        }
    }
}
