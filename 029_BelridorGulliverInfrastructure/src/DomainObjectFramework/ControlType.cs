/*
 * Numbers the control types of outputs and controls with explicit values. Members shown to users
 * carry an I18NInformation attribute holding a LocalizedStrings id. Members without one, such as
 * AreaState or Qed, have no localized name attached here.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
/// <summary>
/// Represents the type of link that stimulates output.
/// Note that these values should never be renumbered, as other
/// Gulliver components (namely DataTransferManager) identify controls
/// based on this numbering scheme.
/// </summary>
public enum ControlType 
{
    Unknown = 0,
    [I18NInformation((int)LocalizedStrings.Load_Dimmed)]
    Dimmed = 1,
    [I18NInformation((int)LocalizedStrings.Load_Switched)]
    Switched = 2,
    AreaState = 3,
    Qed = 4,
    [I18NInformation((int)LocalizedStrings.Shade_OpenCloseStop)]
    OpenCloseStop = 5,
    [I18NInformation((int)LocalizedStrings.Load_FanSpeed)]
    FanSpeed = 6,
    [I18NInformation((int)LocalizedStrings.Device_ContactClosureMaintainedLabel)]
    ContactClosureMaintained = 7,
    [I18NInformation((int)LocalizedStrings.Device_ContactClosurePulsedLabel)]
    ContactClosurePulsed = 8,
    PartitionWall = 9,
    TimeClockState = 10,
    ShadeGroupState = 11,
    [I18NInformation((int)LocalizedStrings.Shade_QSLabel)]
    QSShade = 12,
    QSGrafikEye = 13,
    OccupancyGroup = 14,
    Hyperion = 15,
    AutomaticSequence = 16,
    ManualSequence = 17,
    /// <summary>
    /// Set to 19, so 18 has no member; casting a stored 18 to ControlType gives an unnamed value.
    /// </summary>
    KeyPad = 19,
    ContactClosureInterface = 20,
    DaliEmergencyTestGroup = 21,
    [I18NInformation((int)LocalizedStrings.Load_DMX3ChannelLighting)]
    DMX3ChannelLighting = 22,
    /// <summary>
    /// In prior versions this control type accidently got 
    /// a new enum value rather than making the last one obsolete.
    /// To make matters worse each product group defined their
    /// own version of the ControlType enum.  Most are similar but
    /// the Enterprise side has some differences.
    /// </summary>
    [I18NInformation((int)LocalizedStrings.Load_Dimmer1ChannelExtended)]
    DMX1ChannelIntegration = 23,
    DaylightingGroup = 24,
    Variable = 25,
    [I18NInformation((int)LocalizedStrings.Load_HeatingVentilationAirConditioning )]
    HeatingVentilationAirConditioning = 26,
    [I18NInformation((int)LocalizedStrings.Load_FanExhaust )]
    FanExhaust = 27,
    [I18NInformation((int)LocalizedStrings.Shade_VenetianBlindLabel)]
    VenetianBlind = 28,
    VenetianShadeGroupState = 29,
    ThirdPartyDevice = 30,
    /// <summary>
    /// Dimmer (31) and Switch (32) are separate values from Dimmed (1) and Switched (2), so a check
    /// for one does not match the other.
    /// </summary>
    Dimmer = 31,
    Switch = 32,
    VCRX = 33,
    DKP = 34,
    QSSlider = 35,
    SoftSheerShadeGroupState = 36,
    HWIContactClosureInput = 37,
    ReceptacleSwitch = 38,
    GrafikTSlider = 39,
    Door = 40,
    [I18NInformation((int)LocalizedStrings.Load_WhiteTune)]
    WhiteTune = 41,
    TemperatureSensors = 42,
    IntegraleQSGrafikEye = 43,
    /// <summary>
    /// Set to 45, so 44 likewise has no member.
    /// </summary>
    Oblania = 45,
    SawDust = 46,
    TiltOnlyShadeGroupState = 47,
    AlisseKeypad = 48,
    [I18NInformation((int)LocalizedStrings.Load_DALICCTOnly)]
    DALICCTOnly = 49,
    SoftSheer = 50,
    NaturalLightOptimizer=51,
    [I18NInformation((int)LocalizedStrings.Load_WhiteTuneSmartLamp)]
    WhiteTuneSmartLamp = 52,
    RentableSpace = 53,
    /// <summary>
    /// At 54 this is the highest value; any new member needs a number that no member uses, above 54
    /// or in a gap.
    /// </summary>
    ColorSmartLamp = 54
}
}
