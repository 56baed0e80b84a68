/*
 * Shade communication kinds stored in one byte, each with a display-text identifier.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum ShadeCommunicationType : byte
{
    [I18NInformation(7884)] Unknown = 0,
    [I18NInformation(29196)] QS = 1,
    /// <summary>
    /// RF is the only member that also carries a Channel attribute, which combines the Fhd2, Pri
    /// and rF channel flags.
    /// </summary>
    [I18NInformation(12664)] [Channel(ChannelTypes.Fhd2 | ChannelTypes.Pri | ChannelTypes.rF)] RF = 2,
    [I18NInformation(29620)] Qed = 3,
    [I18NInformation(12831)] Manual = 4,

    // The members that the catalogue (036) names.
    Animation = 5,
    QedLv = 6,
    Wired = 7,
    // members named by 007, written here; numbers not in the first commit
    None = 8,
    ETHERNET = 9,
    POE = 10,
    FCJ = 11,
    eInvalid = 12,
    Motor1LWired = 13,
    NotSpecified = 14,
    AnyShade = 15,
    FQSS = 16,
    Standard = 17,
    Wireless = 18,
    WiredHigh = 19,
    NotApplicable = 20,
    Dry = 21,
    GrafikeEye = 22,
    DIN = 23,
    // named by 033, written here; numbers not in the first commit
    CentraLINQ = 24,
    DigitalSerialInterface = 25,
    SerialNotSpecified = 26,
    SerialPulsedControl = 27,
    WiredWireless = 28,
    // members named by 047, written here; numbers not in the first commit
    GHOST = 29,
    HardWired = 30,
    Q96 = 31,
    QedQ96 = 32,
    QedWired = 33,
    Quantum = 34,
    Serial = 35,
    ShadeCommunicationType_Omni = 36,
    Undefined = 37,
    WaveRF = 38,
    // named by 047's design screens, written here; numbers not in the first commit
    Centralized = 39
}
