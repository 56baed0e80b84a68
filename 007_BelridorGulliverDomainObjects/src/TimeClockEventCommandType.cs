/*
 * Commands a time clock event can issue, each tagged with display text. Values follow position,
 * None 0 through LowerColorTemperatureSchedule 12, so inserting a member renumbers every later
 * one. Most commands come in begin and end, or enable and disable, pairs.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum TimeClockEventCommandType
    {
        [I18NInformationAttribute(ResourceConstants.NONE)]
        None,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_ENABLE_OCCUPANCY)]
        EnableOccupancy,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_DISABLE_OCCUPANCY)]
        DisableOccupancy,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_GO_TO_BEGIN_AFTERHOURS_STATE)]
        GoToBeginAfterHoursState,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_GO_TO_END_AFTERHOURS_STATE)]
        GoToEndAfterHoursState,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_SET_LIGHTS_ON_LEVEL)]
        SetLightsOnLevel,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_SET_LIGHTS_OFF_LEVEL)]
        SetLightsOffLevel,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_BEGIN_DAYLIGHTING)]
        BeginDaylighting,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_END_DAYLIGHTING)]
        EndDaylighting,
        /// <summary>
        /// The two Hyperion schedule commands sit at 9 and 10, and the raise and lower colour
        /// temperature schedule commands at 11 and 12.
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_START_HYPERION_SCHEDULE)]
        StartHyperionSchedule,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_END_HYPERION_SCHEDULE)]
        EndHyperionSchedule,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_RAISE_CCT_SCHEDULE)]
        RaiseColorTemperatureSchedule,
        [I18NInformationAttribute(ResourceConstants.EVENT_COMMAND_TYPE_LOWER_CCT_SCHEDULE)]
        LowerColorTemperatureSchedule,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        FixedColorTemperatureLevel = 13,
        LightOnExDaylight = 14,
        LightOnInDaylight = 15,
        Lower = 16,
        Off = 17,
        On = 18,
        Raise = 19,
        RelativeColorTemperatureLevel = 20,
        ShadeEventEvening = 21,
        ShadeEventMorning = 22,
        WlwdTimeClockAutoOffBehavior = 23,
        WlwdTimeClockOnBehavior = 24
    }
}
