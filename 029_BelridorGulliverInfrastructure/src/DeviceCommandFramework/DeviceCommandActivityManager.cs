/*
 * Offers one shared object with Attempted, Completed and Failed notification points, each
 * overloaded for IDeviceCommand and IDataTransferCommand. Activity for single device commands and
 * for data upload or download commands is therefore reported through separate entry points.
 * DeviceCommandManager forwards its BeforeExecute, AfterExecute and HandleException calls here.
 * The private constructor and eager static field leave GetInstance as the only way to reach the
 * object.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{
    /// <summary>
    /// This class observes the saving of device command objects that are defined in the DeviceCommunications assembly so that statistics
    /// can be tracked against the specific device command object.
    /// </summary>
    public class DeviceCommandActivityManager
    {
        /// <summary>
        /// Used to retrieve the shared instance of the DeviceCommandActivityManager.
        /// </summary>
        public static DeviceCommandActivityManager GetInstance
        {
            // GetInstance is a property, not a method, so callers write
            // DeviceCommandActivityManager.GetInstance without parentheses.
            get
            {
                // This always returns the same object, created by the static initializer.
                return instance;
            }
        }

        /// <summary>
        /// Records a failed transfer attempt with a device.
        /// </summary>
        /// <param name="deviceCommand">The device command associated with the device command.</param>
        /// <param name="err">The exception thrown while attempting to send a device command to a device.</param>
        public void Failed(IDeviceCommand deviceCommand, Exception err)
        {
        }

        /// <summary>
        /// Call this function to signal that device command was completed successfully.
        /// </summary>
        /// <param name="deviceCommand">The device command that completed execution.</param>
        public void Completed(IDeviceCommand deviceCommand)
        {
        }

        /// <summary>
        /// Call this function to signal that a device command was attempted to sent to a device.
        /// </summary>
        /// <param name="deviceCommand">The device command that was attempted.</param>
        public void Attempted(IDeviceCommand deviceCommand)
        {
        }

        /// <summary>
        /// Records a failed transfer attempt with a device.
        /// </summary>
        /// <param name="dataTransferCommand">The data download/upload command associated with the device command.</param>
        /// <param name="err">The exception thrown while attempting to send a device command to a device.</param>
        public void Failed(IDataTransferCommand dataTransferCommand, Exception err)
        {
        }

        /// <summary>
        /// Call this function to signal that device command was completed successfully.
        /// </summary>
        /// <param name="dataTransferCommand">The data download/upload command that completed execution.</param>
        public void Completed(IDataTransferCommand dataTransferCommand)
        {
        }

        /// <summary>
        /// Call this function to signal that a device command was attempted to sent to a device.
        /// </summary>
        /// <param name="dataTransferCommand">The data download/upload command that was attempted.</param>
        public void Attempted(IDataTransferCommand dataTransferCommand)
        {
        }

        /// <summary>
        /// The constructor is private so no other instance can be created outside the class.
        /// </summary>
        private DeviceCommandActivityManager()
        {
        }
        /// <summary>
        /// The instance is initialized when the type is first used, before GetInstance can return
        /// it.
        /// </summary>
        private static DeviceCommandActivityManager instance = new DeviceCommandActivityManager();
    }
}
