/*
 * Enumerates the wiring and control methods a load can use, each with an explicit number. Every
 * member except CL is tagged through I18NInformation with the resource that supplies its display
 * text. Because the numbers are explicit, reordering members leaves stored values intact, but
 * renumbering a member changes what saved data means. Several members take their text from a
 * resource whose name differs from the member name, so the resource, not the member name, decides
 * what the user sees.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum WiringControlType
    {
        /// <summary>
        /// Zero is the enum default, so an unset or uninitialized field reads as Unknown.
        /// </summary>
        [I18NInformation(ResourceIndex.UnknownString)]
        Unknown = 0,
        [I18NInformation(ResourceIndex.WiringControlTypeCCOMaintained)]
        CCOMaintainedIntegration = 1,
        [I18NInformation(ResourceIndex.WiringControlTypeCCOMaintainedLighting)]
        CCOMaintainedLighting = 2,
        /// <summary>
        /// The pulsed CCO type is displayed with the momentary CCO resource text.
        /// </summary>
        [I18NInformation(ResourceIndex.WiringControlTypeCCOMomentary)]
        CCOPulsed = 3,
        /// <summary>
        /// The single-channel DMX integration type takes its text from the custom-load
        /// integration-mode resource.
        /// </summary>
        [I18NInformation(ResourceIndex.WiringControlTypeDMX_sYCustomLoadIntegrationMode)]
        DMX1ChannelIntegration = 4,
        [I18NInformation(ResourceIndex.WiringControlTypeDMX_sYLED1LampLighting)]
        DMX1ChannelLighting = 5,
        [I18NInformation(ResourceIndex.WiringControlTypeDMX_sYLED3LampLighting)]
        DMX3ChannelLighting = 6,
        /// <summary>
        /// ReversePhase and Switched take their text from low-voltage resources rather than from
        /// resources named after the members.
        /// </summary>
        [I18NInformation(ResourceIndex.WiringControlTypeELVWhenLoadHILScaleReversePhaseDimming)]
        ReversePhase = 7,
        [I18NInformation(ResourceIndex.WiringControlTypeElectronicLowVoltageDigitalLVswitchNoHIL)]
        Switched = 8,
        [I18NInformation(ResourceIndex.WiringControlTypeFanSwitched)]
        FanSwitched = 9,
        [I18NInformation(ResourceIndex.WiringControlTypeFanFourSpeed)]
        FanFourSpeed = 10,
        [I18NInformation(ResourceIndex.WiringControlTypeFluorescent0_10V)]
        FluorescentZeroToTenVolt = 11,
        [I18NInformation(ResourceIndex.WiringControlTypeThreeWireDigitalPhaseCutDimming)]
        ThreeWire = 12,
        [I18NInformation(ResourceIndex.WiringControlTypeIncandescent10_0V)]
        TenToZeroVolt = 13,
        [I18NInformation(ResourceIndex.WiringControlTypeLEDDALIPhaseCutDimming)]
        DALI = 14,
        [I18NInformation(ResourceIndex.WiringControlTypeLEDEcoSystemLoadControl)]
        EcoSystem = 15,
        [I18NInformation(ResourceIndex.WiringControlTypeDMX_sYPWMLEDLighting)]
        PWM = 16,
        /// <summary>
        /// TuWire is displayed with the two-wire phase-cut resource text.
        /// </summary>
        [I18NInformation(ResourceIndex.WiringControlTypeTwoWirePhaseCut)]
        TuWire = 17,
        [I18NInformation(ResourceIndex.WiringControlTypeForwardPhase2Wire)]
        ForwardPhase = 18,
        [I18NInformation(ResourceIndex.WiringControlTypeLeadingEdgeLEDForwardPhaseDimming)]
        LEDForwardPhase = 19,
        [I18NInformation(ResourceIndex.WiringControlTypeTrailingEdgeLEDReversePhaseDimming)]
        LEDReversePhase = 20,
        [I18NInformation(ResourceIndex.WiringControlTypeHighIntensityDischargedHIDSwitched)]
        HighIntensityDischargedSwitched = 21,
        [I18NInformation(ResourceIndex.WiringControlTypeMotor3Wire)]
        MotorThreeWire = 22,
        [I18NInformation(ResourceIndex.WiringControlTypeMotor120V_AACRelay)]
        MotorSwitched = 23,
        [I18NInformation(ResourceIndex.WiringControlTypeNCC)]
        ForwardPhaseNCC = 24,
        [I18NInformation(ResourceIndex.WiringControlTypePowerswitchreceptacle120V_ACrelay)]
        ReceptacleSwitched = 25,
        // NO locko
        CL = 26,
        /// <summary>
        /// CL, the value 26 just before this entry, has no I18NInformation attribute, so it has no
        /// resource-backed display text.
        /// </summary>
        [I18NInformation(ResourceIndex.WiringControlTypeLEDSink0_10V)]
        LEDZeroToTenVolt = 27,
        [I18NInformation(ResourceIndex.WiringControlTypeQSRA)]
        QSShade = 28,
        [I18NInformation(ResourceIndex.WiringControlTypeLEDSinkThreeWireDigital)]
        LEDThreeWire = 29,
        [I18NInformation(ResourceIndex.WiringControlTypeMagneticLowVoltage)]
        MagneticLowVoltage = 30,
        [I18NInformation(ResourceIndex.WiringControlTypeLEDConstantVoltage)]
        LEDConstantVoltage = 31,
        [I18NInformation(ResourceIndex.WiringControlTypeOblaniaLinear)]
        OblaniaLinear = 32,
        [I18NInformation(ResourceIndex.WiringControlTypeOblania)]
        Oblania = 33,
        [I18NInformation(ResourceIndex.WiringControlTypeKNET)]
        KNET = 34,
        /// <summary>
        /// DaliType8 uses a resource without the WiringControlType prefix that its neighbours use,
        /// and so does Lumaris below.
        /// </summary>
        [I18NInformation(ResourceIndex.DALIType8)]
        DaliType8 = 35,
        /// <summary>
        /// This enum has no Flags attribute, so AutoDetect is a single value of its own and is not
        /// combined with the others.
        /// </summary>
        [I18NInformation(ResourceIndex.WiringControlTypeAutoDetect)]
        AutoDetect = 36,
        [I18NInformation(ResourceIndex.WiringControlTypeFluorescentDSI)]
        FluorescentDSI = 37,
        [I18NInformation(ResourceIndex.WiringControlTypeRelay)]
        Relay = 38,
        [I18NInformation(ResourceIndex.WiringControlTypeLEDHiLume)]
        LEDHiLume = 39,
        [I18NInformation(ResourceIndex.WiringControlTypeLEDBelridorASeries)]
        LEDBelridorASeries = 40,
        [I18NInformation(ResourceIndex.LumarisWiringControlType)]
        Lumaris = 41,
        [I18NInformation(ResourceIndex.WiringControlTypeHomeWorksDigital)]
        HomeWorksDigital = 42,
        /// <summary>
        /// HVAC is listed as a wiring type alongside the lighting, fan, motor and shade types.
        /// </summary>
        [I18NInformation(ResourceIndex.WiringControlTypeHVAC)]
        HVAC = 43,
        [I18NInformation(ResourceIndex.WiringControlTypeRania)]
        Rania = 44,
        [I18NInformation(ResourceIndex.WiringControlTypeRobinBulb)]
        RobinBulb = 45,
        [I18NInformation(ResourceIndex.WiringControlTypeOrvis)]
        Orvis = 46,
        // members named by 007, written here; numbers not in the first commit
        Invalid = 47,
        NotConnectable = 48,
        RecepTacleLoad = 49,
        ContactClosureOutput = 50,
        Undefined = 51,
        // named by 058, written here; numbers not in the first commit
        None = 52
    }
}
