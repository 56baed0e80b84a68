/*
 * Holds the area key and the self-URL ID of one cloud device, exposed through ICloudDeviceData.
 */
using Belridor.PCDesigner.SystemSync.CloudKey;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.TelsaTra.Dto;


namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public class CloudDeviceData : ICloudDeviceData
    {
        public CloudDeviceData(string areaKey, NdtLogicalDeviceDto device)
        {
            AreaKey = areaKey;
            // If the self URL yields no key or no ID, the constructor throws ArgumentException, so
            // every instance has a non-null DeviceKey and ExtendedObjectId, both set to that ID.
            var cloudPrimaryKey = CloudPrimaryKey.CreateFromUrl(device.Self);

            string? key = cloudPrimaryKey?.ID;
            if (key == null)
            {
                throw new System.ArgumentException("Device has no valid self key");
            }
            ExtendedObjectId = key;
            DeviceKey = ExtendedObjectId;
        }

        public string AreaKey { get; }
        public string DeviceKey { get; }
        /// <summary>
        /// The constructor does not set this, so it stays zero until it is assigned.
        /// </summary>
        public uint ObjectId { get; set; }
        public string ExtendedObjectId { get; set; }
        public EntityModificationType ModificationType => EntityModificationType.Update;

        public uint? GetParentId() => null;

        /// <summary>
        /// Always null here; a derived class may override it to supply a modification.
        /// </summary>
        public virtual CloudModification? GetCloudModification()
        {
            return null;
        }
    }
}
