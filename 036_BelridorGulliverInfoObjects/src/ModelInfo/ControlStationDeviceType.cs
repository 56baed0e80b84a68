/*
 * Lists every kind of control station device the design tool can place, and the attribute on each
 * member ties it to a localized text id. Most members take their number implicitly as one more
 * than the member before, so the values run up from 0 with a few explicit resets. Inserting a
 * member partway down renumbers every member after it, up to the next explicit value. Several
 * members share one text id and so show the same localized text, while members with no attribute
 * have no text id at all.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum ControlStationDeviceType
    {
        /// <summary>
        /// Unknown is first and has no assigned value, so it is 0, and a default value of this type
        /// reads as Unknown.
        /// </summary>
        Unknown,
        [I18NInformation(9372)]
        Maestro,

        [I18NInformation(9373)]
        MaestroTableTop,

        [I18NInformation(9374)]
        MaestroRemote,

        [I18NInformation(9375)]
        SeeTouch,

        [I18NInformation(9376)]
        SeeTouchTableTop,

        [I18NInformation(9377)]
        HybridSeeTouch,

        [I18NInformation(9378)]
        LightsPICO,

        [I18NInformation(9579)]
        VisorControlTransmitter,

        [I18NInformation(9380)]
        StandaloneSwitch,

        [I18NInformation(9381)]
        GrafikEyeQS,

        [I18NInformation(9382)]
        SivoiaQSShade,

        [I18NInformation(9383)]
        VacancySensor,

        [I18NInformation(9384)]
        Receptacle,

        [I18NInformation(9385)]
        DimmableReceptacle,

        [I18NInformation(9386)]
        DimmableLampPlug,

        [I18NInformation(9387)]
        PortFrame,

        [I18NInformation(9388)]
        Connector,

        [I18NInformation(9389)]
        Repeater,

        [I18NInformation(9578)]
        VisorControlReceiver,

        /// <summary>
        /// Uses the same text id as the member numbered 7, so both show the same localized text;
        /// the member numbered 85 further down reuses it too.
        /// </summary>
        [I18NInformation(9378)]
        ShadesPICO,

        [I18NInformation(9383)]
        OccupancySensor,

        [I18NInformation(9374)]
        MaestroRemoteDimmer,

        [I18NInformation(9374)]
        MaestroRemoteSwitch,

        [I18NInformation(11372)]
        BlankDevice,

        [I18NInformation(12594)]
        PlugInDimmer,

        [I18NInformation(12595)]
        PlugInSwitch,

        [I18NInformation(3059)]
        EcoSystemKeypad,

        [I18NInformation(12155)]
        QSIREye,
        
        [I18NInformation(12683)]
        PowerPack,

        [I18NInformation(13285)]
        TemperatureSensor,

        [I18NInformation(13138)]
        HeatingVentilationAirConditioningController,
        [I18NInformation(13338)]
        PhantomKeypad,

        [I18NInformation(13268)]
        SeeTempFahrenheit,

        [I18NInformation(13496)]
        DynamicKeypad,

        [I18NInformation(15548)]
        VenetianBlind,

        [I18NInformation(16399)]
        StandaloneDimmer,

        [I18NInformation(16511)]
        StandaloneDualControl,

        [I18NInformation(16512)]
        StandaloneRemoteDimmer,

        [I18NInformation(16513)]
        StandaloneRemoteSwitch,

        [I18NInformation(16514)]
        StandaloneDualRemoteControl,

        [I18NInformation(16711)]
        HoneywellThermostat,

        [I18NInformation(16919)]
        SeeTempCelsius,

        [I18NInformation(17780)]
        CellularShade,

        [I18NInformation(18527)]
        QSTimeclock,

        [I18NInformation(19854)]
        MaestroOccupancyDimmer,

        [I18NInformation(19855)]
        MaestroVacancyDimmer,

        [I18NInformation(19856)]
        MaestroOccupancySwitch,

        [I18NInformation(19857)]
        MaestroVacancySwitch,

        [I18NInformation(20600)]
        WallboxClosureInterface,

        [I18NInformation(12377)]
        QSKeyswitch,

        [I18NInformation(13375)]
        SignatureSeries,

        [I18NInformation(20872)]
        Architrave,

        [I18NInformation(20873)]
        LargeButtonArchitrave,

        [I18NInformation(20919)]
        StairwellFixture,

        [I18NInformation(21060)]
        StandAloneTimer,

        [I18NInformation(21061)]
        DualDimmerTimerControl,

        [I18NInformation(20160)]
        RFShadowSensor,

        [I18NInformation(21931)]
        StandAloneWirelessDimmer,

        [I18NInformation(21941)]
        StandAloneWirelessSwitch,

        [I18NInformation(22298)]
        HWIKeyPad,

        [I18NInformation(22569)]
        QSSlider,

        [I18NInformation(22573)]
        HWIGrafikEye,

        /// <summary>
        /// Set explicitly to 65 but declared ahead of the 63 below, so declaration order here does
        /// not follow numeric order, and code that walks the members in order sees 65 before 63.
        /// </summary>
        [I18NInformation(14637)]
        GrafikEyeEco = 65,

        /// <summary>
        /// Set explicitly to 63, so the member after it takes 64. If this value were changed to 64,
        /// the next member would become 65 and duplicate the value above, and C# accepts that
        /// without error.
        /// </summary>
        [I18NInformation(14652)]
        GrafikEyeDali = 63,

        [I18NInformation(15614)]
        WallboxPowerModule,

        /// <summary>
        /// Set explicitly to 66, so the numbering resumes after the 65 above; the members after it
        /// run from 67 to 78.
        /// </summary>
        [I18NInformation(23039)]
        WPMDALI = 66,

        [I18NInformation(23519)]
        RFRelayModule,

        [I18NInformation(23072)]
        WPMEco,

        [I18NInformation(15548)]
        KilldeerShade,

        [I18NInformation(15548)]
        SoftSheerBlind,

        [I18NInformation(23697)]
        GodwitShade,

        [I18NInformation(24050)]
        RFCCOModule,
        [I18NInformation(24081)]
        RFZeroToTenVoltModule,


        [I18NInformation(15548)]
        TriathlonSoftSheer,

        [I18NInformation(25046)]
        HWIPhantomKeypad,

        [I18NInformation(24911)]
        DMXInputDevice,

        [I18NInformation(24960)]
        TwoBSwitch,

        [I18NInformation(15567)]
        Shade4Button,

        /// <summary>
        /// Its value is 80, set by the "= 80" on a later line; the member before it is 78, so 79
        /// has no member.
        /// </summary>
        [I18NInformation(24836)]
        HomeownerKeypad

        = 80,
        /// <summary>
        /// Takes 81 implicitly, and the numbering then goes up by one per member to 139 with no
        /// further resets.
        /// </summary>
        [I18NInformation(25328)]
        GrafikTDimmer,
        [I18NInformation(25328)]
        GrafikTSwitch,
        [I18NInformation(27559)]
        GrafikTRemoteDimmerSwitch,

        [I18NInformation(25433)]
        GrafikTSlider,
        /// <summary>
        /// Reuses the text id of the members numbered 7 and 20.
        /// </summary>
        [I18NInformation(9378)]
        LightShadePico,

        [I18NInformation(26676)]
        PalladiomThermostat,
        [I18NInformation(19856)]
        MaestroOccupancyDualCircuitSwitch,

        [I18NInformation(26970)]
        PalladiomKeypad,
        [I18NInformation(19856)]
        MaestroOccupancyDualCircuitPartialSwitch,
        [I18NInformation(18169)]
        ThirdPartyThermostat,


        [I18NInformation(9384)]
        ArchitecturalReceptacle,

        [I18NInformation(27836)]
        GrafikTHybridKeypad,

        [I18NInformation(9377)]
        CLHybridSeeTouch,
        /// <summary>
        /// Has no attribute, so this member (value 94) has no text id, unlike its neighbours; most
        /// members from 96 to 108 have none either.
        /// </summary>
        ThirdPartyReceptacle,
        [I18NInformation(28794)]
        CustomDevice,

        WallboxMaestroSensor,
        VoiceCommandKeypad,
        MomentarySwitch,
        PowerPackWithManualSwitch,
        ViveReceptacle,

        ThirdPartyDownStreamReceptacleGroup,
        ThirdPartyDownStreamReceptacle,

        [I18NInformation(29311)]
        HWQSPalladiomThermostat,

        NovaWallBoxDimmer,
        NovaWallBoxSwitch,

        DivaWallBoxDimmer,
        DivaWallBoxZeroToTenVoltDimmer,
        DivaWallBoxZeroToTenVoltDimmerWithPowerPack,

        [I18NInformation(9389)]
        AuxWirelessRepeater,
        [I18NInformation(30437)]
        GRXGrafikEye,
        [I18NInformation(30489)]
        GXIGrafikEye,

        [I18NInformation(30515)]
        InLineDimmer,
        [I18NInformation(30522)]
        InLineSwitch,


        /// <summary>
        /// This member and the next three reuse, in turn, the text ids of the members numbered 58
        /// and 59, so each shows the same text as one of those two.
        /// </summary>
        [I18NInformation(21931)]
        StandAloneWirelessDimmerSensor,

        [I18NInformation(21941)]
        StandAloneWirelessSwitchSensor,

        [I18NInformation(21931)]
        StandAloneWirelessVacancyDimmer,

        [I18NInformation(21941)]
        StandAloneWirelessVacancySwitch,
        [I18NInformation(31520)]
        OblaniaX2Keypad,

        [I18NInformation(32647)]
        MaestroCLProDimmer,
        AlisseKeypad,
        EuropeanPlugInDimmer,
        DartDimmer,
        DartSwitch,
        DartKeypad,
        ScarletMacawTouchScreenKeypad,
        DartAccessoryDimmer,
        DartAccessorySwitch,
        FanPico,
        DartHybridkeypad,
        RFDaylightingSensor,
        WLCU,
        SunnataFanControl,

        [I18NInformation(36833)]
        InLineFanControl,
        ViertiKeypad,
        ViertiHybridKeypad,
        Aviena,
        OccupancyTransmitter,
        ViertiHybridSwitch,
        DaylightTransmitter,
        /// <summary>
        /// Set explicitly to 145 after 139, which leaves 140 to 144 unused; the two members after
        /// it are 146 and 147.
        /// </summary>
        ViertiKeypad2C=145,
        ViertiHybridKeypad2C,
        ViertiHybridSwitch2C
    }
}
