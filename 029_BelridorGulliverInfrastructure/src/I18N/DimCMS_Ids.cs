/*
 * String table DimCMS_Ids: the generated table is absent from the first commit, so it is written here in its
 * plainest working form: each member is a string key equal to its own name. Only the members that the
 * callers name are listed.
 */
namespace Belridor.Gulliver.Infrastructure.I18N
{
    /// <summary>
    /// Holds product-description string keys as compile-time constants, each equal to its own
    /// member name, so DimCMS_Ids.prodDscr_LedDimmer yields "prodDscr_LedDimmer". Because they are
    /// const, each value is copied into the calling assembly when it compiles, so a changed value
    /// reaches callers only after they are rebuilt. The class has no state or methods; callers pass
    /// these strings on as keys.
    /// </summary>
    public static class DimCMS_Ids
    {
        /// <summary>
        /// Members keep ordinal character-code order. An uppercase letter sorts before a lowercase
        /// one, so 2WireSwitch comes ahead of 2wireDimmer. Keep that order when adding keys.
        /// </summary>
        public const string prodDscr_HWQS2WireSwitch = "prodDscr_HWQS2WireSwitch";
        /// <summary>
        /// The lower-case 'wire' is part of the key. The value must match the name character for
        /// character, because the value, not the name, is what a caller receives.
        /// </summary>
        public const string prodDscr_HWQS2wireDimmer = "prodDscr_HWQS2wireDimmer";
        public const string prodDscr_HWQSELVDimmer = "prodDscr_HWQSELVDimmer";
        public const string prodDscr_HWQSFluorescent = "prodDscr_HWQSFluorescent";
        public const string prodDscr_HWQSNeutralDimmer = "prodDscr_HWQSNeutralDimmer";
        public const string prodDscr_HWQSNeutralSwitch = "prodDscr_HWQSNeutralSwitch";
        public const string prodDscr_HWQSTabletopDimmer = "prodDscr_HWQSTabletopDimmer";
        /// <summary>
        /// The underscore sorts after every uppercase letter in ordinal order, which is why the
        /// HWQS_ keys follow HWQSTabletopDimmer.
        /// </summary>
        public const string prodDscr_HWQS_PIDSwitch = "prodDscr_HWQS_PIDSwitch";
        public const string prodDscr_HWQS_PIDTriac = "prodDscr_HWQS_PIDTriac";
        public const string prodDscr_HWQS_UniversalEsnDali_Domestic = "prodDscr_HWQS_UniversalEsnDali_Domestic";
        public const string prodDscr_JamesELVDimmer = "prodDscr_JamesELVDimmer";
        public const string prodDscr_JamesFanSpeedControl = "prodDscr_JamesFanSpeedControl";
        public const string prodDscr_JamesLampDimmer = "prodDscr_JamesLampDimmer";
        public const string prodDscr_JamesPlugInCordDimmer = "prodDscr_JamesPlugInCordDimmer";
        public const string prodDscr_JamesPlugInCordSwitch = "prodDscr_JamesPlugInCordSwitch";
        public const string prodDscr_JamesSliderDimmer = "prodDscr_JamesSliderDimmer";
        public const string prodDscr_JamesTableTopLampDimmer = "prodDscr_JamesTableTopLampDimmer";
        public const string prodDscr_JamesTwoWireWallSwitch = "prodDscr_JamesTwoWireWallSwitch";
        public const string prodDscr_JamesWallDimmer = "prodDscr_JamesWallDimmer";
        public const string prodDscr_JamesWallPhaseAdaptiveDimmer = "prodDscr_JamesWallPhaseAdaptiveDimmer";
        public const string prodDscr_JamesWallSwitch = "prodDscr_JamesWallSwitch";
        public const string prodDscr_LedDimmer = "prodDscr_LedDimmer";
        public const string prodDscr_PhaseAdaptiveDimmer = "prodDscr_PhaseAdaptiveDimmer";
        public const string prodDscr_RadioRA2FanSpeedControl = "prodDscr_RadioRA2FanSpeedControl";
        public const string prodDscr_SunnataFanSpeedControl = "prodDscr_SunnataFanSpeedControl";
    }
}
