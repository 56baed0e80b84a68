namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// Specifies the hyperion parameter type.
    /// </summary>
    public enum HyperionParameterType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Hyperion Visor Position
        /// </summary>
        HyperionVisorPosition,

        /// <summary>
        /// Max Sunlight Penetration
        /// </summary>
        MaxSunlightPenetration,

        /// <summary>
        /// WorkSurface Height
        /// </summary>
        WorkSurfaceHeight,

        /// <summary>
        /// Manual Override Timeout
        /// </summary>
        ManualOverrideTimeout,

        /// <summary>
        /// Dark Override Threshhold
        /// </summary>
        DarkOverrideThreshold,

        /// <summary>
        /// Dark Override Position
        /// </summary>
        DarkOverridePosition,

        /// <summary>
        /// Dark Override Delay
        /// </summary>
        DarkOverrideDelay,

        /// <summary>
        /// Dark Override Hysterisis
        /// </summary>
        DarkOverrideHysteresis,

        /// <summary>
        /// Dark Override Ramp Slope
        /// </summary>
        DarkOverrideRampSlope,

        /// <summary>
        /// Direct Bright Override Threshhold
        /// </summary>
        DirectBrightOverrideThreshold,

        /// <summary>
        /// Direct Bright Override Hysterisis
        /// </summary>
        DirectBrightOverrideHysteresis,

        /// <summary>
        /// Indirect Bright Override Threshhold
        /// </summary>
        IndirectBrightOverrideThreshold,

        /// <summary>
        /// Indirect Bright Override Hysterisis
        /// </summary>
        IndirectBrightOverrideHysteresis,

        /// <summary>
        /// Bright Override Position
        /// </summary>
        BrightOverridePosition,

        /// <summary>
        /// Hyperion Reenable Delay
        /// </summary>
        HyperionReEnableDelay,

        /// <summary>
        /// Visor Override Threshold
        /// </summary>
        VisorOverrideThreshold,

        /// <summary>
        /// Visor Override Delay
        /// </summary>
        VisorOverrideDelay,

        /// <summary>
        /// Visor Override Hysteresis
        /// </summary>
        VisorOverrideHysteresis,
    }
}
