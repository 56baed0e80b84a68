/*
 * Provides an internal, sealed singleton through which command execution reports its progress.
 * Each method forwards to the shared DeviceCommandActivityManager: BeforeExecute to Attempted,
 * AfterExecute to Completed, and HandleException to Failed. Separate overloads for IDeviceCommand
 * and IDataTransferCommand keep the two kinds on their own paths. By the method summaries, a
 * caller reports BeforeExecute before running a command and then AfterExecute or HandleException.
 * Nothing here enforces that order or keeps state between calls.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.DeviceCommandFramework
{
    /// <summary>
    /// This class observes the execution of commands so that statistics can be calculated against Network Writer and the devices.
    /// </summary>
    internal sealed class DeviceCommandManager
    {
        #region Constructor
        /// <summary>
        /// Initializes the class.
        /// </summary>
        private DeviceCommandManager()
        {
        }
        #endregion

        #region public members

        /// <summary>
        /// Used to retrieve the shared instance of the DeviceCommandManager.
        /// </summary>
        public static DeviceCommandManager GetInstance
        {
            // This is a property named GetInstance, read without parentheses.
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Handles the exception on behalf of the deviceCommand object.
        /// </summary>
        /// <param name="deviceCommand">The device command that threw an exception.</param>
        public void HandleException(IDeviceCommand deviceCommand, Exception err)
        {
            // The exception is passed on unchanged and nothing is rethrown, so the caller decides
            // whether the error propagates.
            DeviceCommandActivityManager.GetInstance.Failed(deviceCommand, err);
        }

        /// <summary>
        /// Handles the exception on behalf of the dataTransferCommand object.
        /// </summary>
        /// <param name="dataTransferCommand">The data download or upload command that threw an exception.</param>
        public void HandleException(IDataTransferCommand dataTransferCommand, Exception err)
        {
            // This works like the device-command overload but goes to the data-transfer Failed
            // overload.
            DeviceCommandActivityManager.GetInstance.Failed(dataTransferCommand, err);
        }

        /// <summary>
        /// Notify the manager that a device command is about to execute.
        /// </summary>
        /// <param name="deviceCommand">The device command that will be executed.</param>
        public void BeforeExecute(IDeviceCommand deviceCommand)
        {
            // The static type of the argument selects the overload, so an IDeviceCommand reference
            // reaches the device-command Attempted.
            DeviceCommandActivityManager.GetInstance.Attempted(deviceCommand);
        }

        /// <summary>
        /// Notify the manager that a data download/upload command is about to execute.
        /// </summary>
        /// <param name="dataTransferCommand">The data download or upload command that will be executed.</param>
        public void BeforeExecute(IDataTransferCommand dataTransferCommand)
        {
            // Data-transfer commands are reported through their own Attempted overload.
            DeviceCommandActivityManager.GetInstance.Attempted(dataTransferCommand);
        }

        /// <summary>
        /// Notify the manager that a device command has completed executing.
        /// </summary>
        /// <param name="deviceCommand">The device command that will be executed.</param>
        public void AfterExecute(IDeviceCommand deviceCommand)
        {
            // There is no check that BeforeExecute was called earlier for this command.
            DeviceCommandActivityManager.GetInstance.Completed(deviceCommand);
        }

        /// <summary>
        /// Notify the manager that a data download or upload command has completed executing.
        /// </summary>
        /// <param name="dataTransferCommand">The data download or upload command that completed executing.</param>
        public void AfterExecute(IDataTransferCommand dataTransferCommand)
        {
            DeviceCommandActivityManager.GetInstance.Completed(dataTransferCommand);
        }
        #endregion

        #region private members and types

        /// <summary>
        /// The instance is created eagerly, and the private constructor keeps it the only one.
        /// </summary>
        private static DeviceCommandManager instance = new DeviceCommandManager();
        #endregion
    }
}
