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
        // members named by 007, written here; numbers not in the first commit
        TemperatureControl = 2048,
        AutoControlShade = 4096,
        // members named by 007, written here; numbers not in the first commit
        Scene = 262144,
        RaiseLower = 524288,
        Delay = 1048576,
        // named by 033, written here; numbers not in the first commit
        AutoShades = 2097152,
        AutoTemperature = 4194304,
        // members named by 047, written here; numbers not in the first commit
        Generic = 0x800000,
        QSAC = 0x1000000
    }
}
