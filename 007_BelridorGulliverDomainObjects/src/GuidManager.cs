/*
 * Keeps the project guid tied to whether any device still has a usable serial number, but only
 * when the product type supports guid reset on deactivating all devices. Load fills a
 * device-to-serial-state map and a previous guid from the project database. The device add, update
 * and delete handlers keep the map current and clear the project guid when the last valid serial
 * disappears. HandleTransfer creates a guid before sending to devices and deletes the stored
 * previous guid once a transfer follows. The network helpers swap an empty guid with
 * GuidGenerator.OneGuid() in both directions, and IsRuntimeGuidMatching also accepts the previous
 * guid.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    internal class GuidManager : IGuidManager
    {
        /// <summary>
        /// Maps device id to its serial number state. It stays null when the product type lacks the
        /// guid reset feature, which is why every handler tests that feature before touching it.
        /// </summary>
        private Dictionary<uint, SerialNumberState> deviceToSerialNumberStateMap;

        /// <summary>
        /// Read from the stored PreviousGuid row at load. While it is set, IsRuntimeGuidMatching
        /// also accepts it; HandleTransfer deletes the stored row and clears the field.
        /// </summary>
        private Guid? previousGuid;

        /// <summary>
        /// Gets the guid manager.
        /// </summary>
        /// <returns>Guid manager</returns>
        public static IGuidManager GetManager()
        {
            // Each call is delegated to the current resolver rather than cached, so Instance
            // follows whatever resolver is installed.
            return GuidManagerResolver.ResolveGuidManager();
        }

        /// <summary>
        /// Gets the singleton instance of the guid manager.
        /// </summary>
        public static IGuidManager Instance => GetManager();

        internal GuidManager()
        {
            // Load is the only place the map and previous guid are filled.
            Load();
        }

        /// <summary>
        /// Drops the map and previous guid. Load runs only from the constructor, so this instance
        /// does not refill them afterwards.
        /// </summary>
        public void Reset()
        {
            deviceToSerialNumberStateMap?.Clear();
            deviceToSerialNumberStateMap = null;
            previousGuid = null;
        }

        /// <summary>
        /// Handles project create.
        /// </summary>
        public void HandleProjectCreate()
        {
            Project.Fetch().GenerateNewGuid();
        }

        /// <summary>
        /// Handles transfer.
        /// </summary>
        /// <param name="sendToDevices">if set to <c>true</c> [send to devices].</param>
        public void HandleTransfer(bool sendToDevices)
        {
            if (GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices())
            {
                // Create a guid if not present
                if (sendToDevices && Project.Fetch().Guid == Guid.Empty)
                {
                    Project.Fetch().GenerateNewGuid();
                }

                // Was there a change in guid during the last transfer ? 
                if (previousGuid != null)
                {
                    // The stored row is deleted, the field cleared and the project marked dirty so
                    // the change is saved with the project.
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("del_GuidManager"))
                    {
                        provider.ExecuteNonQuery();
                    }

                    previousGuid = null;
                    ProjectStatusFlags.GetInstance.MarkDirty();
                }
            }
        }

        /// <summary>
        /// Handles device add.
        /// </summary>
        /// <param name="device">The device.</param>
        public void HandleDeviceAdd(DomainDeviceBase device)
        {
            // Adding a device never changes the guid. A device id already present keeps its
            // recorded state, so a repeated add is ignored.
            if (GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices() && !deviceToSerialNumberStateMap.ContainsKey(device.Id))
            {
                deviceToSerialNumberStateMap.Add(device.Id, device.SerialNumberState);
            }
        }

        /// <summary>
        /// Handles the device serial number state update.
        /// </summary>
        /// <param name="device">The device.</param>
        public void HandleDeviceSerialNumberStateUpdate(DomainDeviceBase device)
        {
            // Devices never added to the map are ignored, so their updates cannot clear the guid.
            if (GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices() && deviceToSerialNumberStateMap.ContainsKey(device.Id))
            {
                // The state is taken before the change so only a true-to-false transition clears
                // the guid. Example: the map holds only device 5 as Verified; updating 5 to a
                // state other than Verified or EnteredButNotVerified turns the check false and the
                // guid is cleared, while a second Verified device would keep it.
                var currentState = IsValidDeviceSerialAvailable();
                deviceToSerialNumberStateMap[device.Id] = device.SerialNumberState;
                if (currentState && !IsValidDeviceSerialAvailable())
                {
                    Project.Fetch().ClearGuid();
                }
            }
        }

        /// <summary>
        /// Handles device delete.
        /// </summary>
        /// <param name="device">The device.</param>
        public void HandleDeviceDelete(DomainDeviceBase device)
        {
            if (GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices() && deviceToSerialNumberStateMap.ContainsKey(device.Id))
            {
                // Uses the same before-and-after check as the update handler. Removing the last
                // device with a Verified or EnteredButNotVerified serial clears the project guid;
                // removing any other device leaves it.
                var currentState = IsValidDeviceSerialAvailable();
                deviceToSerialNumberStateMap.Remove(device.Id);
                if (currentState && !IsValidDeviceSerialAvailable())
                {
                    Project.Fetch().ClearGuid();
                }
            }
        }

        /// <summary>
        /// Gets the guid for network.
        /// </summary>
        /// <param name="guid">The guid.</param>
        /// <returns>Gets guid for network</returns>
        public Guid GetGuidForNetowrk(Guid guid)
        {
            // An empty guid is sent as GuidGenerator.OneGuid(), and GetGuidFromNetowrk turns that
            // value back into empty, so an empty project guid survives the round trip. Without the
            // feature, both helpers return the input unchanged.
            if (GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices() && guid == Guid.Empty)
            {
                return GuidGenerator.OneGuid();
            }

            return guid;
        }

        /// <summary>
        /// Gets the guid from network.
        /// </summary>
        /// <param name="guid">The guid.</param>
        /// <returns>Guids from network</returns>
        public Guid GetGuidFromNetowrk(Guid guid)
        {
            if (GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices() && guid == GuidGenerator.OneGuid())
            {
                return Guid.Empty;
            }

            return guid;
        }

        /// <summary>
        /// Determines whether This instance is runtime guid matching.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if true; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRuntimeGuidMatching()
        {
            // Requires the project's runtime object to be a ProjectRuntimeDomainObject; otherwise
            // the as cast yields null and reading CurrentGuid throws.
            var runtimeGuid = (Project.Fetch().RuntimeDomainObject as ProjectRuntimeDomainObject).CurrentGuid;
            var isMatch = Project.Fetch().Guid.Equals(runtimeGuid);
            // A mismatch still counts as a match when the runtime holds the stored previous guid.
            // That fallback ends once HandleTransfer clears the field.
            if (!isMatch && GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices() && previousGuid != null)
            {
                return previousGuid.Value.Equals(runtimeGuid);
            }

            return isMatch;
        }

        /// <summary>
        /// Defaults to a SingletonGuidManagerResolver and can be replaced, which redirects both
        /// GetManager and Instance.
        /// </summary>
        public static IGuidManagerResolver GuidManagerResolver { get; set; } = new SingletonGuidManagerResolver();

        /// <summary>
        /// Loads this instance.
        /// </summary>
        private void Load()
        {
            if (GulliverConfiguration.Instance.ProductType.SupportsGuidResetOnDeactivatingAllDevices())
            {
                deviceToSerialNumberStateMap = new Dictionary<uint, SerialNumberState>();
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_SerialNumberState"))
                {
                    var reader = provider.ExecuteReader();
                    while (reader.Read())
                    {
                        // A repeated DeviceID in the result would make Add throw. The stored byte
                        // is cast straight to SerialNumberState.
                        var deviceId = reader.GetNotNullUInt32("DeviceID");
                        var serialNumberState = (SerialNumberState)reader.GetByte("SerialNumberState");
                        deviceToSerialNumberStateMap.Add(deviceId, serialNumberState);
                    }
                }

                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GuidManager"))
                {
                    var reader = provider.ExecuteReader();
                    // Only the first row is read; with no row, previousGuid stays null.
                    if (reader.Read())
                    {
                        previousGuid = reader.GetGuid("PreviousGuid");
                    }
                }
            }
        }

        /// <summary>
        /// Is an valid device serial available in the project
        /// </summary>
        /// <returns>True if available, else false</returns>
        private bool IsValidDeviceSerialAvailable()
        {
            // True when at least one tracked device is Verified or EnteredButNotVerified. An empty
            // map gives false, so deleting the only such device clears the guid.
            return deviceToSerialNumberStateMap.ContainsValue(SerialNumberState.Verified) || deviceToSerialNumberStateMap.ContainsValue(SerialNumberState.EnteredButNotVerified);
        }
    }
}
