/*
 * Defines the contract for model views of devices that can be activated on a processor. It covers
 * support and activation flags, the serial number and its state, the last observed connection
 * state and the activation status. It also supplies operations to activate and deactivate the
 * device. ActivatableDevice gives the activatable domain object behind the view.
 */
using Belridor.Gulliver.DomainObjects;
using System;

namespace Belridor.Gulliver.ModelViews
{
    public interface IActivatableObjectModelView
    {
        bool IsActivationSupported { get; }

        /// <summary>
        /// Read-only here: activation changes go through ActivateDevice and DeactivateDevice, while
        /// DeviceStatus can also be set directly.
        /// </summary>
        bool IsActivated { get; }

        /// <summary>
        /// Sets or get the serial number
        /// </summary>
        uint SerialNumber { get; set; }

        /// <summary>
        /// Returns the state of the serial number
        /// </summary>
        SerialNumberState SerialNumberState { get; }

        /// <summary>
        /// Sets or returns the state of the device. This state is capture while controller is talking
        /// to name all the devices when they were last observed
        /// </summary>
        DeviceConnectionStates ConnectionState { get; set; }

        /// <summary>
        /// Set or get the status of the device (whether the device is activated or less activated)
        /// </summary>
        DeviceActivationStates DeviceStatus { get; set; }

        /// <summary>
        /// Adds the device with serial number 'SerialNumber', to the processor. If the device is already exist in the processor then simply activates it.
        /// After activation, 'DeviceStatus' of the device will be 'DeviceActivationStates.Activated'.
        /// </summary>
        void ActivateDevice();

        /// <summary>
        /// Removes the device from the processor. The device will be unactivated after deactivation and the 'DeviceStatus' of the device will be 'DeviceActivationStates.Unactivated'.
        /// </summary>
        void DeactivateDevice(DateTime? timeOfDeactivation = null);

        /// <summary>
        /// Kept separate from DeactivateDevice and takes no time argument; it applies when the
        /// serial number is unassigned.
        /// </summary>
        void DeactivateSerialNumberOnUnassignment();

        IActivatableObject ActivatableDevice { get; }
    }
}
