/*
 * Extends the cloud device contract with a string-to-string map of configured properties and a
 * method that chooses the Gulliver ObjectType for the device.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    /// <summary>
    /// Represents the configuration payload of a single cloud device entry.
    /// This interface exposes the device’s required configuration properties and
    /// identifies the Gulliver <see cref="ObjectType"/> that represents the device
    /// according to its declared DeviceMetaType.
    /// It serves as the contract between the cloud device model data
    /// and the system synchronization layer, enabling downstream syncers to
    /// understand both the device’s properties and its corresponding domain object type.
    /// </summary>
    public interface ICompleteDeviceData : ICloudDeviceData
    {
        /// <summary>
        /// Keys and values are both strings, so a syncer that needs a number or enum from this map
        /// has to parse the text itself.
        /// </summary>
        Dictionary<string, string> ConfiguredProperties { get; }

        ObjectType EvaluateObjectType();
    }
}
