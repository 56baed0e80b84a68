using System;
using Belridor.Gulliver.Infrastructure;
namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Enumaration of all available Area Operation values
    /// </summary>
    [Flags]
    public enum AreaControlFunctionType
    {
        /// <summary>
        /// Default indicator of a Non Control Functionality.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Represents the Manual Light Control Functionality over the Area.
        /// </summary>
        ManualLightFunction = 1 << 0,

        /// <summary>
        /// Represents the Manual Shades Control Functionality over the Area.
        /// </summary>
        ManualShadeFunction = 1 << 1,

        /// <summary>
        /// Represents the Access Key or Security Control Functionality over the Area.
        /// </summary>
        SecuredAccessKeyFunction = 1 << 2,

        /// <summary>
        /// Represents the Automatic Shading Functionality over the Area.
        /// </summary>
        AutoShadeFunction = 1 << 3,

        /// <summary>
        /// Represents the Automatic Temperature Control Functionality over the Area.
        /// </summary>
        AutoTemperatureFunction = 1 << 4,

        /// <summary>
        /// Represents the Color Temperature Control Functionality over the Area.
        /// </summary>
        ColorTemperatureFunction = 1 << 5,
    }
}
