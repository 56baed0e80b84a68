namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Contains the types of of the default values that can be associated with a Load.
    /// </summary>
    public enum DefaultValueTypesForLoad
    {
        /// <summary>
        /// Editable Hight End And Low End.
        /// </summary>
        EditableHighEndAndLowEnd,

        /// <summary>
        /// Hight End default value type.
        /// </summary>
        HighEnd,

        /// <summary>
        /// Minimum allowable hight end default value type.
        /// </summary>
        MinAllowableHighEnd,

        /// <summary>
        /// Maximum allowable hight end default value type.
        /// </summary>
        MaxAllowableHighEnd,

        /// <summary>
        /// Low End default value type.
        /// </summary>
        LowEnd,

        /// <summary>
        /// Minimum allowable low end default value type.
        /// </summary>
        MinAllowableLowEnd,

        /// <summary>
        /// Maximum allowable low end default value type.
        /// </summary>
        MaxAllowableLowEnd,

        /// <summary>
        /// Absolute minimum Level default value type.
        /// </summary>
        AbsoluteMinimumLevel,

        /// <summary>
        /// Minimum allowable Absolute minimum Level default value type.
        /// </summary>
        MinAllowableAbsoluteMinimumLevel,

        /// <summary>
        /// Maximum allowable Absolute minimum Level default value type.
        /// </summary>
        MaxAllowableAbsoluteMinimumLevel,

        /// <summary>
        /// Boost Percentage default value type.
        /// </summary>
        BoostPercentageType,

        /// <summary>
        /// Editable Manual Override default value type.
        /// </summary>
        EditableManualOverride,

        /// <summary>
        /// Minimum length default value type.
        /// </summary>
        MinimumLength,

        /// <summary>
        /// Maximum length default value type.
        /// </summary>
        MaximumLength
    }
}
