/*
 * Defines the zone vocabulary: the two CCO output levels, the electrical load a zone drives, the
 * kind of zone, and commands with their parameters for single zones and for groups of zones of one
 * type. A ZoneCommandType picks the action on one zone, and ZoneCommandParameterType names its
 * Fade and Level arguments. ZoneTypeGroupCommandType has one GoTo member for every ZoneType except
 * Shade, plus Raise, Lower and Stop. ShadeLimitAction and the shade limit members of
 * ZoneCommandType cover entering, adjusting, saving and leaving a shade's open and closed limits.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    using System;
    using System.Runtime.Serialization;

    #region CCOLevel
    public enum CCOLevel
    {
        /// <summary>
        /// CCOLevel has its own numbering, separate from ZoneType.CCO (5) and from
        /// ZoneTypeGroupCommandType.GoToCCOLevel (3).
        /// </summary>
        Unknown = 0,

        Open = 0x0001,

        /// <summary>
        /// Closed is 0x0001 &lt;&lt; 1 = 2 and Open is 1. The enum has no Flags, and 3 has no name.
        /// </summary>
        Closed = 0x0001 << 1,
    }
    #endregion

    #region LoadType
    /// <summary>
    /// Load codes are sparse and out of numeric order: 1 to 9, 11 to 16, 19 to 49, then 144 to 147,
    /// followed by 95, 96, 98, 99, 114, 122 and 125. Code handling these values cannot assume a
    /// dense range or index an array by them.
    /// </summary>
    [DataContract]
    public enum LoadType
    {
        /// <summary>
        /// Zero marks an unset load type. AutoDetect, at 19, is a separate code.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Incandescent (1), NeonColdCathode (3), ElectronicLowVoltage (5) and MagneticLowVoltage
        /// (9) each have a separate non-dimmed code, at 20, 22, 23 and 24 respectively.
        /// </summary>
        Incandescent = 1,

        FluorescentDimmingBallast = 2,

        NeonColdCathode = 3,
        
        /// <summary>
        /// NonDimmed (4) is distinct from the specific non-dimmed codes 20 to 24, 32, 33, 35, 39
        /// and 40. A check for every non-dimmed load has to name each of these values.
        /// </summary>
        NonDimmed = 4,
        
        ElectronicLowVoltage = 5,
        
        Screen = 6,
        
        /// <summary>
        /// Fan (7) and FullyVariableFan (46) are different codes.
        /// </summary>
        Fan = 7,

        Motor = 8,

        /// <summary>
        /// No member has the value 10. A received 10 casts to an unnamed LoadType, and
        /// Enum.IsDefined returns false for it.
        /// </summary>
        MagneticLowVoltage = 9,

        /// <summary>
        /// Tu wire LoadType Name
        /// </summary>
        TuWireFluorescent = 11,

        /// <summary>
        /// Zero To Ten Volt LoadType Name
        /// </summary>
        ZeroToTenVoltFluorescent = 12,

        /// <summary>
        /// Pulse Width Modulated LoadType Name
        /// </summary>
        PulseWidthModulatedFluorescent = 13,

        /// <summary>
        /// Tridonic1 LoadType Name
        /// </summary>
        Tridonic1Fluorescent = 14,

        /// <summary>
        /// Tridonic2 LoadType Name
        /// </summary>
        Tridonic2Fluorescent = 15,

        /// <summary>
        /// Dali LoadType Name
        /// </summary>
        DaliFluorescent = 16,

        // NOTE: There is no 17 or 18

        /// <summary>
        /// Auto detect
        /// </summary>
        AutoDetect = 19,

        /// <summary>
        /// Non dimmed incandescent
        /// </summary>
        NonDimmedIncandescent = 20,

        /// <summary>
        /// Non dimmed fluorescent
        /// </summary>
        NonDimmedFluorescent = 21,

        /// <summary>
        /// Non dimmed neon
        /// </summary>
        NonDimmedNeonColdCathode = 22,

        /// <summary>
        /// Non dimmed electronic low voltage
        /// </summary>
        NonDimmedElectronicLowVoltage = 23,

        /// <summary>
        /// Non dimmed magnetic low voltage
        /// </summary>
        NonDimmedMagneticLowVoltage = 24,

        /// <summary>
        /// CCO maintained integration
        /// </summary>
        CcoMaintainedIntegration = 25,

        /// <summary>
        /// CCO Pulsed
        /// </summary>
        CcoPulsed = 26,

        /// <summary>
        /// Eco System Fluorescent.  See US# 7,737,643; 7,812,550; 7,847,491; 7,499,227; 7,612,971
        /// </summary>
        EcoSystemFluorescent = 27,

        /// <summary>
        /// QED (See SW 5502)
        /// </summary>
        Qed = 28,

        /// <summary>
        /// Tridonic Fluorescent Logarithmic Scale
        /// </summary>
        TridonicFluorescentLogarithmicScale = 29,

        /// <summary>
        /// Dali Fluorescent Logarithmic Scale or PWM Fluorescent Logarithmic Scale
        /// </summary>
        DaliFluorescentLogarithmicScale = 30,

        /// <summary>
        /// 1-10V fluorescent ballasts
        /// </summary>
        TenToZeroVoltFluorescent = 31,

        /// <summary>
        /// Non dimmed 4060
        /// </summary>
        NonDimmed4060 = 32,

        /// <summary>
        /// Non dimmed LOFO
        /// </summary>
        NonDimmedLOFO = 33,

        /// <summary>
        /// eco ten
        /// </summary>
        Eco10 = 34,

        /// <summary>
        /// Eco System Non Dimmed.  See US# 7,737,643; 7,812,550; 7,847,491; 7,499,227; 7,612,971
        /// </summary>
        EcoSystemNonDimmed = 35,

        /// <summary>
        /// QSShade
        /// </summary>
        QSShade = 36,

        /// <summary>
        /// CCO Maintained Lighting
        /// </summary>
        CcoMaintainedLighting = 37,

        /// <summary>
        /// Eco System Ballast only For spot mapping
        /// </summary>
        EcoSystemBallastModule = 38,

        /// <summary>
        /// Non Dimmed HID.
        /// </summary>
        nonDimmedHighIntensityDischarge = 39,

        /// <summary>
        /// Non Dimmed Metal Halide.
        /// </summary>
        NonDimmedMetalHalide = 40,

        /// <summary>
        /// Dali dimmable emergency ballast
        /// </summary>
        DaliEmergency = 41,    
          
        /// <summary>
        /// Dali emergency ballast
        /// </summary>
        DaliEmergencyUnit = 42,

        /// <summary>
        /// This is a dimmed one channel lighting device zone on a DMX segment.
        /// </summary>
        DMX1ChannelLighting = 43,

        /// <summary>
        /// This is a dimmed three channel lighting device zone on a DMX segment.
        /// </summary>
        DMX3ChannelLighting = 44,

        /// <summary>
        /// This is a dimmed one channel integration device on a DMX segment.
        /// </summary>
        DMX1ChannelIntegration = 45,

        /// <summary>
        /// This is a full range fan speed controller.
        /// </summary>
        FullyVariableFan = 46,

        /// <summary>
        /// This is a Phillips CFL Dimmer.
        /// </summary>
        PhillipsCfl = 47,

        /// <summary>
        /// This is an HVAC as a zone on the system.
        /// </summary>
        HeatingVentilationAirConditioning = 48,

        /// <summary>
        /// VenetianBlind (49) ends the contiguous run. Some of the white tune codes after it are
        /// written as shift expressions, where &lt;&lt; binds tighter than |. For example, 0x0001
        /// &lt;&lt; 7 | 0x0001 &lt;&lt; 4 is 128 | 16 = 144, and LEDDALI is 64 | 32 | 16 | 2 = 114.
        /// </summary>
        VenetianBlind = 49,

        /// <summary>
        /// This is a 0-10 V EcoSystem white tune fixture
        /// </summary>
        LEDZeroToTenVoltWhiteTune = 0x0001 << 7 | 0x0001 << 4,        // 144

        /// <summary>
        /// This is a DMX1 white tune device
        /// </summary>
        DMX1ChannelLightingWhiteTune = 145,     // 145

        /// <summary>
        /// This is a 0-10 V EcoSystem white tune fixture
        /// </summary>
        LEDEcoSystemWhiteTune = 146, // 146

        /// <summary>
        /// This is a DALI white tune fixture
        /// </summary>
        LEDDALIWhiteTune = 147, // 147

        /// <summary>
        /// This is a 0-10 V LED in Perceived Spectrum
        /// </summary>
        LEDLinearPerceivedWhiteTune = 95, // 95

        /// <summary>
        /// This is a 0-10 V LED in Perceived Spectrum non-white tune
        /// </summary>
        LEDLinearPerceived = 96, // 96
        
        /// <summary>
        /// This is a DALI Linear Perceived Spectrume fixture
        /// </summary>
        LEDDALILinear = 98, // 98

        /// <summary>
        /// This is a DALI LED in Linear Perceived Spectrum White Tune
        /// </summary>
        LEDDALILinearWhiteTune = 99, // 99

        /// <summary>
        /// This is a DALI LED device
        /// </summary>
        LEDDALI = 0x0001 << 6 | 0x0001 << 5 | 0x0001 << 4 | 0x0001 << 1, // 114

        /// <summary>
        /// This is a DALI version of 10 percent Load Type
        /// </summary>
        DALITenPercent = 122, // 122

        /// <summary>
        /// This is a DALI Emergency version of 10 percent Load Type
        /// </summary>
        DALIEmergencyTenPercent = 125, // 125
    }
    #endregion

    #region ShadeLimitAction
    /// <summary>
    /// The shade limit action.
    /// </summary>
    [DataContract]
    public enum ShadeLimitAction
    {
        /// <summary>
        /// The unknown action.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The continue setting the limits.
        /// </summary>
        Continue = 1,

        /// <summary>
        /// The start.
        /// </summary>
        Start = 2,

        /// <summary>
        /// The numbers run Continue 1, Start 2, Stop 3, which does not match the start, continue,
        /// stop order of the names. Do not order actions by comparing their values.
        /// </summary>
        Stop = 3
    }
    #endregion

    #region ZoneCommandParameterType
    /// <summary>
    /// Zone command parameter type
    /// </summary>
    public enum ZoneCommandParameterType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Fade.
        /// </summary>
        Fade = 0x0001,

        /// <summary>
        /// Level
        /// </summary>
        Level = 0x0001 << 1,
    }
    #endregion

    #region ZoneCommandType
    /// <summary>
    /// The type of the zone command.
    /// </summary>
    public enum ZoneCommandType
    {
        /// <summary>
        /// The unknown command type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The goto level.
        /// </summary>
        GotoLevel = 1,

        /// <summary>
        /// Goto White Tuning Level
        /// </summary>
        GoToWhiteTuningLevel = 2,

        /// <summary>
        /// Goto Spectrum Tuning Level
        /// </summary>
        GoToSpectrumTuningLevel = 3,

        /// <summary>
        /// The jog down command.
        /// </summary>
        JogDown = 4,

        /// <summary>
        /// The jog up command.
        /// </summary>
        JogUp = 5,

        /// <summary>
        /// The lower command.
        /// </summary>
        Lower = 6,

        /// <summary>
        /// The raise command.
        /// </summary>
        Raise = 7,

        /// <summary>
        /// The start identify command.
        /// </summary>
        StartIdentify = 8,

        /// <summary>
        /// the stop command.
        /// </summary>
        Stop = 9,

        /// <summary>
        /// The stop identify command.
        /// </summary>
        StopIdentify = 10,

        /// <summary>
        /// The enter shade limit mode.
        /// </summary>
        EnterShadeLimitSetMode = 11,

        /// <summary>
        /// The exit shade limit mode.
        /// </summary>
        ExitShadeLimitSetMode = 12,        

        /// <summary>
        /// The shade limit lower command.
        /// </summary>
        ShadeLimitLower = 13,

        /// <summary>
        /// The shade limit raise command.
        /// </summary>
        ShadeLimitRaise = 14,

        /// <summary>
        /// Request to shade limit "save closed" command.
        /// </summary>
        ShadeLimitSaveClosed = 15,

        /// <summary>
        /// Request to shade limit "save open" command.
        /// </summary>
        ShadeLimitSaveOpen = 16,
    }
    #endregion

    #region ZoneType
    /// <summary>
    /// The typew of the zone
    /// </summary>
    [DataContract]
    public enum ZoneType
    {
        /// <summary>
        /// Zone types run 1 to 5 without gaps. The enum has no Flags, so combined values have no
        /// named member.
        /// </summary>
        Unknown = 0,

        Dimmed = 1,

        Switched = 2,

        /// <summary>
        /// Shade is the one zone type with no matching GoTo member in ZoneTypeGroupCommandType,
        /// whose other members are Raise, Lower and Stop.
        /// </summary>
        Shade = 3,

        Receptacle = 4,

        /// <summary>
        /// CCO is 5, while GoToCCOLevel is 3, and 5 in ZoneTypeGroupCommandType is Lower. Only
        /// Dimmed, Switched and Receptacle share numbers with their GoTo commands, so convert
        /// between zone types and group commands by name, never by casting.
        /// </summary>
        CCO = 5,
    }
    #endregion

    #region ZoneTypeGroupCommands
    /// <summary>
    /// The type of the zone type group command.
    /// </summary>
    public enum ZoneTypeGroupCommandType
    {
        /// <summary>
        /// The unknown command type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The goto dimmed.
        /// </summary>
        GoToDimmedLevel = 1,

        /// <summary>
        /// The goto switched.
        /// </summary>
        GoToSwitchedLevel = 2,

        /// <summary>
        /// The goto cco.
        /// </summary>
        GoToCCOLevel = 3,

        /// <summary>
        /// The goto receptacle.
        /// </summary>
        GoToReceptacleLevel = 4,

        /// <summary>
        /// The lower.
        /// </summary>
        Lower = 5,

        /// <summary>
        /// The raise.
        /// </summary>
        Raise = 6,

        /// <summary>
        /// The stop.
        /// </summary>
        Stop = 7,
    }
    #endregion

    /// <summary>
    /// The zone type group command parameter type.
    /// </summary>
    public enum ZoneTypeGroupParameterType
    {
        /// <summary>
        /// The unknown.
        /// </summary>
        Unknown = 0
    }

}
