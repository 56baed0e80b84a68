/*
 * Application-wide constants for processor addressing, command sets, tape light limits, downlight
 * model naming and sensor counts, grouped so that other code refers to them by name.
 */
#region Using Directives


using Belridor.Gulliver.Infrastructure.Types;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A sealed class that contains application-wide constant values.
    /// </summary>
    public static class ApplicationConstants
    {
        /// <summary>
        /// Zero-based and inclusive, so a processor system has addresses 0 through 15, which is 16
        /// processors.
        /// </summary>
        public const int MaxAddressOfProcessorInSystemZeroBased = 15;
        public const int MinAddressOfProcessorInSystemZeroBased = 0;



        public const string DefaultTelnetPortUserName = @"sampleuser";

        /// <summary>
        /// UInt16 composed of bitflags ChangeOrder|Areas|Keypads|OutputGroups|Sensors, which are all allowed.  Possible future bitflags are 
        /// ReoderKeypads|ReorderZones|EditLoadGroups|EditLocalZones.
        /// </summary>
        public const ushort DefaultTweakBuildPermissions = 1799;

        /// <summary>
        /// The maximum number of commands in a command set. 
        /// </summary>
        public const int MaxNumberOfCommandsInCommandSet = 1500;

        public const string GUID = @"a6979113-730a-4c51-b5b0-401e5156ca9f";

        public const int UnableToDropProjectDatabase = 10047;

        /// <summary>
        /// Stated in feet here and in meters below. 5.0 m is about 16.4 ft.
        /// </summary>
        public static readonly Feet MaximumTapeLength = (Feet)16.4;

        public const int MaximumTapeReelsSupportedinTLA = 3;

        public static readonly double MaximumTapeLengthInMeters = 5.0;

        public const string LumarisWhiteTunableDownlightHWQSModelPrefix = "HWL";
        public const string LumarisWhiteTunableDownlightCommercialModelPrefix = "CM";
        /// <summary>
        /// A composite format whose two placeholders are filled in order when the model number is
        /// built.
        /// </summary>
        public const string LumarisWhiteTunableDownlightRA3Model = "RRL-{0}{1}-TW";

        /// <summary>
        /// The per-input limit below is stricter than the per-device limit that follows.
        /// </summary>
        public const int MaxLOS2CDTSensorsPerInputWithoutPowerSupply = 2;

        public const int MaxLOS2CDTSensorsPerDeviceWithoutPowerSupply = 7;
    }
}
