/*
 * Written for the build: the property numbers under which the processor's database reports a
 * mock object's properties, declared nowhere in the first commit. Each mock object's SetProperty
 * (or MergeValueTweak) switches on its own table; only the members the mock objects name are
 * listed, numbered in the order the mock objects read them. The tables the mock objects compare
 * with a uint property number directly (case X:) are constants; the others are enums they cast.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>A preset assignment's properties (PresetAssignmentMockObject.SetProperty).</summary>
    internal enum PresetAssignmentProperty : uint
    {
        AssignableObjectId = 1,
        AssignableObjectType = 2,
        AssignmentCommandGroup = 3,
        AssignmentCommandType = 4,
        AssignableLevel = 5,
        SwitchOnOrFadeIn = 6,
        SwitchOffOrFadeOut = 7,
        Delay = 8,
        AssignableIntensity = 9,
        TimeSwitchedOfOrDelay = 10,
        TimeDelayOrMaintain = 11,
        SceneNumber = 12,
        ColorDoubleCIEx = 13,
        ColorDoubleCIEy = 14,
        ExtendedObjectId = 15
    }

    /// <summary>
    /// The position of a preset assignment's parameter in its command type's parameter list (036's
    /// AssignmentCommandParameterInfo: the level, scene or intensity first, then the fade or the
    /// switched-off time, then the delay, then the colour).
    /// </summary>
    internal enum PresetAssignmentCommandParameter
    {
        Level = 0,
        SceneNumber = 0,
        AssignableIntensity = 0,
        SwitchOnOrFadeIn = 1,
        TimeSwitchedOfOrDelay = 1,
        SwitchOffOrFadeOut = 2,
        Delay = 2,
        TimeDelayOrMaintain = 2,
        ColorDoubleCIEx = 3,
        ColorDoubleCIEy = 4
    }

    /// <summary>An LED controller's properties (LedControllerMockObject.SetProperty).</summary>
    internal static class LedControllerMOProperties
    {
        internal const uint Xid = 1;
        internal const uint SortOrder = 2;
        internal const uint DefaultNightLightLevel = 3;
        internal const uint DefaultStatusOnLevel = 4;
        internal const uint FakeFeedbackTime = 5;
        internal const uint FlashOne_OffTime = 6;
        internal const uint FlashOne_OnTime = 7;
        internal const uint FlashTwo_OffTime = 8;
        internal const uint FlashTwo_OnTime = 9;
        internal const uint LedMode = 10;
    }

    /// <summary>A keypad controller's properties (KeypadControllerMockObject.SetProperty).</summary>
    internal static class KeypadControllerMOProperties
    {
        internal const uint Xid = 1;
        internal const uint SortOrder = 2;
        internal const uint MultiTapTime = 3;
    }

    /// <summary>A keypad button's properties (KeypadButtonMockObject.SetProperty).</summary>
    internal static class KeypadButtonMOProperties
    {
        internal const uint BacklightLevel = 1;
        internal const uint ExtendedObjectID = 2;
        internal const uint ButtonInfo = 3;
        internal const uint Comment = 4;
    }

    /// <summary>A button group's properties (ButtonGroupMockObject.SetProperty).</summary>
    internal enum ButtonGroupPropertyNumberEnum : uint
    {
        ExtendedObjectId = 1,
        SortOrder = 2,
        Notes = 3,
        ButtonGroupProgrammingType = 4,
        ButtonGroupType = 5,
        LastButtonPressRaiseLowerEvent = 6,
        ButtonGroupInfoId = 7,
        StandAloneButtonGroupInfoId = 8
    }

    /// <summary>An advanced toggle programming model's properties.</summary>
    internal enum AdvancedToggleProgrammingModelPropertyNumberEnum : uint
    {
        ExtendedObjectId = 1,
        AdvToggleOnLevelPresetId = 2,
        AdvToggleOffLevelPresetId = 3,
        AdvToggleDoubleTapPresetId = 4
    }

    /// <summary>A master raise/lower programming model's properties.</summary>
    internal enum PropertyName : uint
    {
        XID = 1,
        LedLogic = 2,
        UseReverseLedLogic = 3,
        LightingControlType = 4,
        RaiseLowerDirection = 5,
        BaistZone17 = 6,
        BaistZone50 = 7
    }

    /// <summary>A schedule date list's properties (ScheduleDateListMockObject.SetProperty).</summary>
    internal enum ScheduleDateListPropertyType
    {
        RecurrenceOverrideSetting = 1,
        DateListType = 2,
        Dates = 3
    }

    /// <summary>An exception schedule's properties (ExceptionScheduleMockObject.SetProperty).</summary>
    internal enum ExceptionScheduleField : uint
    {
        AstronomicMonth = 1,
        AstronomicDayOfMonth = 2,
        ReusableRoutine = 3,
        Year = 4
    }

    /// <summary>An engraving position's properties (EngravingPositionMockObject.SetProperty).</summary>
    internal enum EngravingPositionField : uint
    {
        XId = 1
    }

    /// <summary>A Pegasus link node's properties (PegasusLinkNodeMockObject.SetProperty).</summary>
    internal enum PropertyNumbers : uint
    {
        LinkNodeAddressOnLink = 1,
        LinkNodeLink = 2,
        IpV6Address = 3
    }

    /// <summary>
    /// The name tweak of an engraving position (EngravingPositionMockObject.MergeValueTweak reads a
    /// value tweak's property number as this): its text is the button engraving.
    /// </summary>
    internal enum NameDomain : ushort
    {
        Text = (ushort)ConfigurationPropertyNumberEnum.ButtonEngraving
    }
}
