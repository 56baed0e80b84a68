/*
 * Lists the kinds of control a device or group can expose, as a serializable enum. The
 * DataContract and EnumMember attributes make DataContractSerializer write each value by its
 * member name, so renaming a member changes what is sent, while the explicit numbers matter to
 * code that casts integers. Unknown is 0 and is the default.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// Only members marked EnumMember can be serialized; an undecorated member added here would
    /// make DataContractSerializer throw when that value is written.
    /// </summary>
    [DataContract]
    public enum ControlType
    {
        [EnumMember]
        Unknown = 0,

        [EnumMember]
        Dimmed = 1,

        [EnumMember]
        Switched = 2,

        [EnumMember]
        AreaState = 3,

        [EnumMember]
        Qed = 4,

        [EnumMember]
        OpenCloseStop = 5,

        [EnumMember]
        FanSpeed = 6,

        [EnumMember]
        ContactClosureMaintained = 7,

        [EnumMember]
        ContactClosurePulsed = 8,

        [EnumMember]
        PartitionWall = 9,

        [EnumMember]
        TimeClockState = 10,

        [EnumMember]
        ShadeGroupState = 11,

        [EnumMember]
        QSShade = 12,

        [EnumMember]
        QSGrafikEye = 13,

        [EnumMember]
        OccupancyGroup = 14,

        [EnumMember]
        Hyperion = 15,

        [EnumMember]
        AutomaticSequence = 16,

        [EnumMember]
        ManualSequence = 17,

        /// <summary>
        /// No member has value 18; KeyPad jumps from 17 to 19.
        /// </summary>
        [EnumMember]
        KeyPad = 19,

        [EnumMember]
        QSIO = 20,

        [EnumMember]
        DaliEmergencyTestGroup = 21,

        [EnumMember]
        DMX3ChannelLighting = 22,

        [EnumMember]
        DMX1ChannelIntegration = 23,

        [EnumMember]
        DaylightingGroup = 24,

        [EnumMember]
        Variable = 25,

        [EnumMember]
        HeatingVentilationAirConditioning = 26,

        [EnumMember]
        FanExhaust = 27,

        [EnumMember]
        VenetianBlind = 28,

        [EnumMember]
        VenetianShadeGroupState = 29,

        [EnumMember]
        ThirdPartyDevice = 30,

        /// <summary>
        /// Dimmer (31) and Switch (32) are separate from Dimmed (1) and Switched (2); each pair has
        /// distinct names and values.
        /// </summary>
        [EnumMember]
        Dimmer = 31,

        [EnumMember]
        Switch = 32,

        [EnumMember]
        VCRX = 33,

        [EnumMember]
        DKP = 34,

        [EnumMember]
        QSSlider = 35,

        [EnumMember]
        SoftSheerShadeGroupState = 36,

        [EnumMember]
        HWIContactClosureInput = 37,

        [EnumMember]
        ReceptacleSwitch = 38,

        [EnumMember]
        GrafikTSlider = 39,

        [EnumMember]
        Door = 40,

        ///<summary>WhiteTune</summary>
        [EnumMember]
        WhiteTune = 41,

        ///<summary>TemperatureSensors</summary>
        [EnumMember]
        TemperatureSensors = 42,
        ///<summary>Integrale QSGrafikEye</summary>
        [EnumMember]
        IntegraleQSGrafikEye = 43,

        ///<summary>Spectrum</summary>
        [EnumMember]
        Spectrum = 44,

        // Oblania
        [EnumMember]
        Oblania = 45,
    }
}
