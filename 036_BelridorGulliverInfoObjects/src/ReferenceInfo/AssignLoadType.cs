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
        IntensityLevel = 15,
        // named by 033, written here; numbers not in the first commit
        AutoELV = 16,
        BelridorAdaptivePhysicalZone = 17,
        BelridorPhysicalZone = 18,
        CONTACT_CLOSURE_MIXED = 19,
        CrestronIntegrationPulseOutputLED = 20,
        Dimmer = 21,
        DmxTrackWhiteZone = 22,
        ELV = 23,
        FAN_ONOFF = 24,
        FAN_SPEED = 25,
        FLUORESCENT = 26,
        Fan = 27,
        Fluorescent = 28,
        FourSpeedFan = 29,
        GrafikEyeSceneRecall = 30,
        INCANDESCENT_HALOGEN = 31,
        Incandescent = 32,
        KeypadLed = 33,
        LED = 34,
        LEDDRIVER1TO10V = 35,
        MAGNETIC_LOW_VOLTAGE = 36,
        Magnetic_low_voltage_BK = 37,
        Magnetic_low_voltage_EQ = 38,
        MotorRollerShade = 39,
        NON_DIMMING = 40,
        NOT_SET = 41,
        NeonCcfl = 42,
        NonDim = 43,
        None = 44,
        OnOff = 45,
        RELAYS = 46,
        Relay = 47,
        RelayOnOff = 48,
        Round_NoDetent = 49,
        Round_NoDetent_RhinoUp = 50,
        Round_RhinoUp = 51,
        Switching_device_type_1 = 52,
        ThreeSpeedFan = 53,
        Undetermined = 54,
        UnidimensionalElv = 55,
        UnidimensionalLed = 56,
        VCRXSceneRecall = 57,
        forwardPhase = 58,
        forwardPhase_BK = 59,
        magneticLV_ELV = 60,
        // members named by 047, written here; numbers not in the first commit
        ColorTuning = 61,
        DMXBulbDaliPlug = 62,
        DimmedOrSwitchedlvl = 63,
        DmxReceptacles = 64,
        Emergency = 65,
        Halogen = 66,
        LevelOrShadelvl = 67,
        Lighting = 68,
        MLV = 69,
        MotorShadelvl = 70,
        Neochroma = 71,
        Nolvl = 72,
        Shadelvl = 73,
        Switchedlvl = 74
    }
}
