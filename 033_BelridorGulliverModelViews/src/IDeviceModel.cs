/*
 * Exposes a device's model information and its colours for the device, buttons, stripe, engraving
 * text and thermostat sensor, along with the finish; only ColorInfo is settable.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// This interface exposes all the device model related functionality.
    /// </summary>
    public interface IDeviceModel
    {
        /// <summary>
        /// Model Information of the device
        /// </summary>
        ModelInfo ModelInfo { get; }

        /// <summary>
        /// Color Information of the device
        /// </summary>
        ColorInfo ColorInfo { get; set; }

        /// <summary>
        /// Typed as Enum, so each device family can return its own appearance enumeration, and
        /// callers must cast to the concrete type.
        /// </summary>
        Enum ModelAppearance { get; }

        /// <summary>
        /// Returns the IList of IDeviceModel
        /// </summary>
        IList<IDeviceModel> AsList { get; }

        /// <summary>
        /// Color Information of the device
        /// </summary>
        ColorInfo ButtonColor { get; }

        /// <summary>
        /// Color Information of the device
        /// </summary>
        ColorInfo StripeColor { get; }

        /// <summary>
        /// Color Information of the device
        /// </summary>
        ColorInfo DeviceColor { get; }

        /// <summary>
        /// Color Information of the device
        /// </summary>
        ColorInfo ButtonEngravingTextColor { get; }

        /// <summary>
        /// Color Finish Information of the device
        /// </summary>
        ColorFinish ColorFinish { get; }
        
        /// <summary>
        /// Kept apart from DeviceColor, so a thermostat sensor's colour can be read on its own.
        /// </summary>
        ColorInfo ThermostatSensorColor { get; }
    }
}
