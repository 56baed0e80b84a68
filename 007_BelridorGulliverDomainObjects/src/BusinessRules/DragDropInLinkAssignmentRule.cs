namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// BR 969 Drag-drop in the Link assignment tool in the Power Supply View
    /// </summary>
    public enum DragDropInLinkAssignmentRule
    {
        /// <summary>
        /// A power supplying device cannot be dropped within its power supplying group. The T-tap creation and the information popup should check this constraint.
        /// </summary>
        PowerSupplyingDeviceCannotBeDroppedWithinItsPowerSupplyingGroup,
        /// <summary>
        /// A T-Tap cannot be dropped within its power supply group. The T-tap creation and the information popup should check this constraint.
        /// </summary>
        TTapCannotBeDroppedWithinItsGroup,
        /// <summary>
        /// A power supplying device cannot be dropped on the Power Supply Output. The T-tap creation and the information popup should check this constraint. 
        /// </summary>
        PowerSupplyingDeviceCannotBeDroppedOnPowerSupplyOutput,
        /// <summary>
        /// If power is not available on the Power Supply Output (i.e. already assigned to a device and capacity has been reached), then no Power Drawing device can be dropped on the power supply output. The T-tap creation and the information popup should check this constraint.
        /// </summary>
        PowerDrawingCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable,
        /// <summary>
        /// If power is not available on any of the devices in Power Supply Output (i.e. all devices are already connected to some device and the capacities for each have been reached individually), then no Power Drawing device can be dropped on any of the devices in power supply output. The T-tap creation and the information popup should check this constraint.
        /// </summary>
        PowerDrawingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutputIfPowerNotAvailable,
        /// <summary>
        /// If power is not available on the Power supplying link connection (i.e. already assigned to a device and capacity has been reached), then no Power Drawing device can be dropped on the device. The T-tap creation and the information popup should check this constraint.
        /// </summary>
        PowerDrawingDeviceCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable,
        /// <summary>
        /// If power is not available on the Power supplying device (i.e. already assigned to T-tap and capacity has been reached), then T-tap cannot be dropped on the device. The T-tap creation and the information popup should check this constraint.
        /// </summary>
        TTapCannotBeDroppedOnPowerSupplyingIfPowerNotAvailable,
        /// <summary>
        /// If power is not available on the Power Supply Output connection, (i.e. already assigned to T-tap and capacity has been reached), then T-tap cannot be dropped on power supply output.
        /// </summary>
        TTapCannotBeDroppedOnPowerSupplyOutputIfPowerNotAvailable,
        /// <summary>
        /// A power supplying device cannot be dropped on the device connected to the Power Supply Output. The T-tap creation and the information popup should check this constraint.
        /// </summary>
        PowerSupplyingDeviceCannotBeDroppedOnAnyDeviceInPowerSupplyOutput
    }
}
