/*
 * Two byte enums describe the state of Hyperion automation. HyperionEnableStateEnum is the one
 * shown to users: every member has a text id, and the members after Unknown take their values 1 to
 * 6 implicitly, in the order they are declared. HyperionValuesEnum gives explicit values 0 to 11
 * and has no display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    public enum HyperionEnableStateEnum : byte
    {
        /// <summary>
        /// Unknown (0) uses the text id for the off state, so a default-initialized value shows as
        /// off.
        /// </summary>
        [I18NInformation(I18NStrings.hyperionEnablement_HyperioOff )]
        Unknown = 0,

        /// <summary>
        /// These values are implicit, so inserting a member shifts every later number.
        /// HyperionAreaMaxSteadyState is 6 only because of where it sits.
        /// </summary>
        [I18NInformation(I18NStrings.hyperionEnablement_HyperioEnabled )]
        HyperionEnabled,

        [I18NInformation(I18NStrings.hyperionEnablement_HyperionDisabledUntilEndOfDay )]
        HyperionDisabledUntilEndOfDay,

        [I18NInformation(I18NStrings.hyperionEnablement_HyperionDisabledIndefinitely )]
        HyperionDisabledIndefinitely,

        [I18NInformation(I18NStrings.hyperionEnablement_HyperionOverriden )]
        HyperionOverriden,

        [I18NInformation( I18NStrings.hyperionEnablement_HyperionNotConfigured )]
        HyperionNotConfigured,

        [I18NInformation(I18NStrings.HyperionEnablement_HyperionAreaMaxSteadyState)]
        HyperionAreaMaxSteadyState,
        // members named by 047, written here; numbers not in the first commit
        DISABLE = 7,
        NA = 8
    }

    public enum HyperionValuesEnum : byte
    {
        Unknown = 0,
        HyperionEnabled = 1,
        HyperionDisabled = 2,
        Manual = 3,
        Dark = 4,
        Bright = 5,
        Sunny = 6,
        Inactive = 7,
        LowSun = 8,
        SunOnFacade = 9,
        SunOffFacade = 10,
        HoldVisor = 11
    }
}
