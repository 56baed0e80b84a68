/*
 * Physical button and terminal styles, each with a fixed value from Unknown = 0 to
 * SunnataLoadControllerOffButton = 47, and for values 1 to 39 a text key for the label. Values are
 * written out, so the comments and blank lines between groups do not affect numbering.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PhysicalButtonType
    {
        /// <summary>
        /// Unknown is 0, the default, and has no text key.
        /// </summary>
        Unknown = 0,

        [I18NInformation(232)]
        seeTouch = 1,
        [I18NInformation(233)]
        seeTouchRaise = 2,
        [I18NInformation(234)]
        seeTouchLower = 3,
        [I18NInformation(235)]
        Slim = 4,
        [I18NInformation(236)]
        ScrewTerminal = 5,

        [I18NInformation(2937)]
        MaestroLargeButton = 6,

        [I18NInformation(3057)]
        seeTouchWithIRWindow = 7,
        [I18NInformation(3058)]
        SpacerSystemLargeButton = 8,

        [I18NInformation(3556)]
        QSseeTouchButton = 9,

        // GRX-8IT International Keypad
        [I18NInformation(4123)]
        Grx8ITRound = 10,

        [I18NInformation(4124)]
        Grx8ITRaise = 11,

        [I18NInformation(4125)]
        Grx8ITLower = 12,

        // IRT 1-Gang Rocker Plate
        // interim solution
        [I18NInformation(4126)]
        IRTransmitterHalfHeight = 13,

        [I18NInformation(4127)]
        IRTransmitterRaiseLower = 14,

        // CFLRC
        // item 1 --> Favorite
        [I18NInformation(4128)]
        CFlrcFavorite = 15,

        //MIRITFS Favorite
        [I18NInformation(4129)]
        MirItfsFavorite = 16,

        // Wiring BOM -> SeeTouch keypad faceplate sub-assembly
        // faceplate
        [I18NInformation(4158)]
        StanzaKeypad = 17,
        [I18NInformation(4159)]
        StanzaWallDimmer = 18,
        [I18NInformation(4160)]
        StanzaWallSwitch = 19,
        [I18NInformation(4161)]
        StanzaSocketDimmer = 20,

        /// <summary>
        /// The seeTouch styles do not form one value range: they sit at 1 to 3, 7, 9, 21 and 22.
        /// </summary>
        [I18NInformation(7024)]
        seeTouchOn = 21,
        [I18NInformation(7025)]
        seeTouchOff = 22,

        [I18NInformation(7031)]
        RepeaterButton = 23,

        [I18NInformation(8413)]
        PICOseeTouchOn = 24,
        [I18NInformation(9208)]
        PICOseeTouchOff = 25,
        [I18NInformation(8414)]
        PICOseeTouchRaise = 26,
        [I18NInformation(8415)]
        PICOseeTouchLower = 27,
        [I18NInformation(8416)]
        PICOseeTouchFavorite = 28,

        [I18NInformation(10073)]
        MaestroRaiseLowerButton = 29,

        // Key Switch
        [I18NInformation(12375)]
        KeySwitch = 30,

        // Pico v2
        [I18NInformation(18274)]
        Pico2BOn = 31,
        [I18NInformation(18275)]
        Pico2BOff = 32,

        // PicoseeTouch Favorite button for pico3B
        [I18NInformation(18276)]
        Pico3BFavorite = 33,

        /// <summary>
        /// VingCard (34), PICOseeTouchFavorite2 (35) and PICOseeTouchToggle (36) all use key 20644,
        /// so they show the same label and must be told apart by value.
        /// </summary>
        [I18NInformation(20644)]
        VingCard = 34,
       
        [I18NInformation(20644)]
        PICOseeTouchFavorite2 = 35,

        //For Radionra 2 Quantum radio ras
        [I18NInformation(20644)]
        PICOseeTouchToggle = 36,

        [I18NInformation(25360)]
        GrafikTLightBar = 37,

        [I18NInformation(17130)]
        PalladiomseeTouchRaise = 38,

        [I18NInformation(15511)]
        PalladiomseeTouchLower = 39,

        /// <summary>
        /// From DummyButton (40) to the end, no member carries a text key; a new style would take
        /// 48.
        /// </summary>
        DummyButton = 40,
        
        AlisseKeypadButton = 41,
        
        PuckButton = 42,

        AvienaNormalButton = 43,

        AvienaToggleUpButton = 44,

        AvienaToggleDownButton = 45,

        SunnataLoadControllerOnButton=46,

        SunnataLoadControllerOffButton = 47,
        // members named by 007, written here; numbers not in the first commit
        Default = 48,
        FusionInactiveButton = 49,
        Raise = 50,
        Lower = 51,
        CircuitBreaker = 52,
        CircularLedRaise40mm = 53,
        CircularLedLower40mm = 54,
        KeypadButtonWideRectangle26mm = 55,
        AcaIlluminatedIcon2Button = 56,
        KeypadButtonRaifurMainRepeaterScene1 = 57,
        RC3Scene1 = 58,
        KeypadButtonRaifurMainRepeaterScene2 = 59,
        RC3Scene2 = 60,
        AcaGangAdapterVertical30mm = 61,
        PalladiomSliderTrackMount = 62,
        None = 63,
        GreatHToggle = 64,
        PhysicalSeeLuxButton = 65,
        // named by 021's control-station display; numbers not in the first commit
        DeviceMotorizedRoller = 66,
        DeviceMotorizedTilt = 67,
        DimmerSwitchButton1 = 68,
        DimmerSwitchButton2 = 69,
        GraphicMLButton = 70,
        HawkeyeTempAction = 71,
        IRReceiver = 72,
        PICO2BOnOff = 73,
        PicoButton1 = 74,
        PicoButton2BUpperHalf = 75,
        PicoRaiseButton = 76,
        PicoSeeTouchButton = 77,
        PrimaryRepresentativeButton = 78,
        QSMaestroKeypadUserDefined = 79,
        RepresentativeButton = 80,
        SEETOUCH_1_COLUMN = 81,
        SEETOUCH_2_COLUMN_LEFT = 82,
        SEETOUCH_2_COLUMN_RIGHT = 83,
        SLIM_LED = 84,
        SLIM_SEETOUCH = 85,
        STANZA = 86,
        SecondaryRepresentativeButton = 87,
        SeeTouchFavoriteButton = 88,
        SeeTouchOnOffButton = 89,
        SeeTouchRaiseLower = 90,
        Sliding = 91,
        SmartKeypad = 92,
        Stanza1InternalDimmer = 93,
        Stanza1InternalSlider = 94,
        Switch = 95,
        // named by 033, written here; numbers not in the first commit
        GrafikTHybridHybridActionButton = 96,
        GrafikTHybridZoneButton = 97,
        HWIPicoIRButton = 98,
        HWIPicoIRButtonLower = 99,
        HoloKeypadButton = 100,
        ListSeTouchLower = 101,
        ListSeTouchRaise = 102,
        LowerButton = 103,
        PicoControl = 104,
        PicoFavorite1 = 105,
        PicoFavorite2 = 106,
        PicoLowerOnly = 107,
        PicoRaiseLower = 108,
        PicoRaiseOnly = 109,
        Puck = 110,
        RaiseButton = 111,
        // named by 018, written here; numbers not in the first commit
        AvienaMercury = 112,
        // members named by 047, written here; numbers not in the first commit
        Control = 113,
        FavoritePresetA = 114,
        FavoritePresetB = 115,
        GHOShownAsSceneLowerButton = 116,
        GHOShownAsSceneRaiseButton = 117,
        HiBeam = 118,
        KeypadStandaloneSaveButton = 119,
        LargeSwitchBottom = 120,
        LargeSwitchTop = 121,
        LowBeam = 122,
        NonMappedOtherButton = 123,
        RemotePushbutton = 124,
        ShadesLower = 125,
        TClickShownAsSceneLowerButton = 126,
        TClickShownAsSceneRaiseButton = 127
    }
}
