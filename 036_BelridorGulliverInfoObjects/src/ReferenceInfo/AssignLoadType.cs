namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Controller command types
    /// </summary>
    public enum AssignLoadType
    {
        /// <summary>
        /// Assign with a specific dimmer level
        /// </summary>
        DimmerLevel = 1,

        /// <summary>
        /// Toggle the switch on the load
        /// </summary>
        SwitchLevel = 2,

        /// <summary>
        /// Loads are of different types
        /// </summary>
        Mixed = 3,

        /// <summary>
        /// Toggle action controller from a load device
        /// </summary>
        PulsedIntegration = 4,

        /// <summary>
        /// Lock action controller from a load device
        /// </summary>
        MaintainedIntegration = 5,

        /// <summary>
        /// Contact closure presets are of different types
        /// </summary>
        CCMixed = 6,

        /// <summary>
        /// Load fan speed
        /// </summary>
        Speed = 7,

        /// <summary>
        /// Exhaust load
        /// </summary>
        Exhaust = 8,

        /// <summary>
        /// Fan loads are of different types
        /// </summary>
        FanMixed = 9,

        /// <summary>
        /// DMX 3 Channel Lighting Mode
        /// </summary>
        DMX3ChannelLighting = 10,

        /// <summary>
        /// DMX 1 Channel Lighting Mode
        /// </summary>
        DMX1ChannelIntegration = 11,

        /// <summary>
        /// Assign with a specific level to unknown load type
        /// </summary>
        Unknown = 13,

        /// <summary>
        /// Level from 0 - 100
        /// </summary>
        WhiteTune = 14,

        /// <summary>
        /// Intensity Level from 0 - 100
        /// </summary>
        IntensityLevel = 15
    }
}
