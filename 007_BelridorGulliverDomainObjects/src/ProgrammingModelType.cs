/*
 * Programming models, each member keyed to display text and numbered by position from Unknown 0 to
 * AdvancedConditionalProgramModel 15. The trailing GHI tags are notes, not the values:
 * DualActionProgrammingModel is 4 though tagged V7.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum ProgrammingModelType
    {
        [I18NInformationAttribute(ResourceConstants.UNDEFINED)]
        Unknown,						// Unknown Model Type

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SINGLE_ACTION)]
        SingleActionProgrammingModel,	// GHI V0

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_TOGGLE_ON_OFF_CYCLE)]
        ToggleProgrammingModel,			// GHI V2

        /// <summary>
        /// Reuses the toggle display key, so it shows the same text as ToggleProgrammingModel while
        /// keeping its own value, 3.
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_TOGGLE_ON_OFF_CYCLE)]
        AdvancedToggleProgrammingModel,	// GHI V8

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_DUAL_ACTION)]
        DualActionProgrammingModel,	    // GHI V7

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_MASTER_RAISE)]
        MasterRaiseProgrammingModel,	// GHI V4

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_MASTER_LOWER)]
        MasterLowerProgrammingModel,	// GHI V5

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SINGLE_SCENE_RAISE_UP_DOWN)]
        SingleSceneRaiseProgrammingModel, // GHI V18

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SINGLE_SCENE_LOWER)]
        SingleSceneLowerProgrammingModel,	// GHI V19

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SIMPLE_DUAL_ACTION)]
        SimpleDualActionProgrammingModel, // GHI V26

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_RAISE)]
        JogRaiseProgrammingModel, // GHI V33

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_LOWER)]
        JogLowerProgrammingModel,  // GHI V34

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_TO_LATCH_RAISE)]
        JogToLatchRaiseProgrammingModel, // GHI V35

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_TO_LATCH_LOWER)]
        JogToLatchLowerProgrammingModel,  // GHI V36

        /// <summary>
        /// The two conditional models carry no tags and take values 14 and 15; inserting a member
        /// above them renumbers them and every model after the insertion point.
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SIMPLE_CONDITIONAL)]
        SimpleConditionalProgrammingModel,

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_ADVANCED_CONDITIONAL)]
        AdvancedConditionalProgramModel,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        BallFountainSchedule = 16,
        Basic = 17,
        BlindsJogRaiseLower = 18,
        Ccl = 19,
        CloseType = 20,
        CloverOpenCloseHoldType = 21,
        Countdown = 22,
        DaySceneCountdown = 23,
        Daylighting = 24,
        DaylightingLocalPriority = 25,
        DaylightingPrioritized = 26,
        Default = 27,
        DimCclRcScr = 28,
        DimRcScr = 29,
        FadeLower = 30,
        FadeRaise = 31,
        GradualOnOffScheduling = 32,
        HvacFanJogRaiseLower = 33,
        LowerGroupType = 34,
        LowerOn = 35,
        LowerPresetHigh = 36,
        LowerPresetLow = 37,
        LowerType = 38,
        MacroType = 39,
        MasterRaiseLower = 40,
        MultiAction = 41,
        None = 42,
        NoneType = 43,
        OnOff = 44,
        OpenType = 45,
        Preset = 46,
        PresetGroupType = 47,
        PresetType = 48,
        PressAndHold = 49,
        RaiseGroupType = 50,
        RaiseLower = 51,
        RaiseOn = 52,
        RaisePresetHigh = 53,
        RaisePresetLow = 54,
        RaiseType = 55,
        ReleaseAndHold = 56,
        RepeatLower = 57,
        RepeatLowerFadeStop = 58,
        RepeatMinimizeMotionStart = 59,
        RepeatMinimizeMotionStop = 60,
        RepeatRaise = 61,
        RepeatRaiseFadeStop = 62,
        ScenePushType = 63,
        SingleSceneRaiseLower = 64,
        SplitterType = 65,
        StopType = 66,
        SunnataHVACSetpointJogRaiseLower = 67,
        SunnataRaiseLowerHandheld = 68,
        SwitchedScheduling = 69,
        TemperatureJogRaiseLower = 70,
        Vole = 71,
        // members named by 047, written here; numbers not in the first commit
        Assignable = 75,
        ButtonsToggle = 76,
        ClassicRa3 = 77,
        Conditional = 78,
        Enclosure_Device = 79,
        FavoriteAndOff = 80,
        GroupCourtesy = 82,
        Intensity = 83,
        KeepOnAction = 84,
        LowerToLevel = 87,
        LowerToLevelAllInOne = 88,
        LowerToPresetOrOff = 89,
        LowerToPresetOrOffAllInOne = 90,
        MLV = 91,
        OnOffLowRaise = 95,
        OnOffRaiseLower = 96,
        PressHoldRelease = 97,
        PressOnly = 98,
        PressRelease = 99,
        RaiseAndLower = 100,
        RaiseAndToggle = 101,
        RaiseToLevel = 102,
        RaiseToLevelAllInOne = 103,
        RaiseToPresetOrOn = 104,
        RaiseToPresetOrOnAllInOne = 105,
        Scene = 106,
        SceneLowerRaise = 107,
        SceneRaiseLower = 108,
        SceneToggleJog = 109,
        SceneToggleJogLower = 110,
        SceneToggleJogRaise = 111,
        ShadeToggle = 112,
        ShowScene = 113,
        SimpleBinary = 114,
        SingleSceneJogLower = 117,
        SingleSceneJogRaise = 118,
        SingleZoneRaiseLower = 119,
        Slider = 120,
        StandardConditional = 121,
        Switch = 122,
        Undefined = 124,
        Variable = 125
    }
}
