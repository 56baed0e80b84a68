/*
 * Gathers the string keys that identify preference groups and individual preferences, together
 * with helpers that resolve the product mode and the device ordering choice. ProductMode is parsed
 * once from the application configuration and kept in a private singleton. The ordering helpers
 * choose between Kit and Carte. The broad overload applies fixed rules by product type and load
 * type. Where those rules leave the choice open, it falls back to the project's DevicesOrdering
 * preference, which defaults to Kit when no such preference is found.
 */
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    /// <summary>
    /// Holds only constants and static members; the private constructor and the single private
    /// instance exist only to store the cached product mode.
    /// </summary>
    public class PreferenceHelper
    {
        /// <summary>
        /// Because these are const, their values are copied into every compiled caller, so changing
        /// one takes effect in other assemblies only after those assemblies are rebuilt.
        /// </summary>
        public const string ProjectOptionsGroupName = "ProjectOptions";

        /// <summary>
        /// Group for tabs visibility preferences
        /// </summary>
        public const string TabsVisiblityPreferencesGroupName = "TabVisiblityPreferences";

        /// <summary>
        /// Group for visibility preferences
        /// </summary>
        public const string VisibilityPreferencesGroupName = "VisibilityPreferences";

        /// <summary>
        /// Group for functionality preferences
        /// </summary>
        public const string FunctionalityPreferencesGroupName = "FunctionalityPreferences";

        /// <summary>
        /// This group is for defining general preferences that are neither related to visibility nor functionality
        /// </summary>
        public const string General = "General";

        /// <summary>
        /// Design Page preferences
        /// </summary>
        public const string GroupName_Design = "Design";

        /// <summary>
        /// Aesthetic Preferences 
        /// </summary>
        public const string AestheticGroupName = "Aesthetic";

        /// <summary>
        /// Locale Preferences 
        /// </summary>
        public const string LocaleGroupName = "Locale";

        /// <summary>
        /// Product Preferences 
        /// </summary>
        public const string Product = "Product";

        public const string ProgrammingPreferencesGroupName = "ProgrammingPreferences";

        public const string AddConnectBridgeGroupName = "AddConnectBridge";

        public const string ApplicationOnBoardingPopUpsGroupName = "ApplicationOnBoardingPopUps";

        public const string ClientInformationGroupName = "ClientInformation";

        public const string InstallerInformationGroupName = "InstallerInformation";

        /// <summary>
        /// Several constant names differ from their values: this one holds "EngravingInformation"
        /// and ShippingInformationGroupName holds "ShipingInformation". When tracing where a key is
        /// stored, search by its value.
        /// </summary>
        public const string EngravingContactInformationGroupName = "EngravingInformation";

        public const string ShippingInformationGroupName = "ShipingInformation";

        public const string DeviceAdvancedSettingsGroupName = "DeviceAdvancedSettings";

        public const string QResiDeviceAdvancedSettingsGroupName = "QResiDeviceAdvancedSettings";

        //Constants for Protected preset and delayed fade off preferences for Dimmer-type Control Devices
        public const string DartDimmerAdvancedSettingsGroupName = "RFDarterDimmers";
        /// <summary>
        /// A preference key that pairs with the RFDarterDimmers group name above; the Sunnata group
        /// name and key below follow the same group-then-key pattern.
        /// </summary>
        public const string ProtectedPresetEnabledForDartDimmer = "ProtectedPresetEnabledForDartDimmer";

        //Constants for Protected preset and delayed fade off preferences for Fan Dimmer-type Control Devices
        public const string SunnataFanControlAdvancedSettingsGroupName = "SunnataFanControls";
        public const string ProtectedPresetEnabledForSunnataFanControl = "ProtectedPresetEnabledForSunnataFanControl";

        public const string ReportsGroupName = "Reports";

        public const string ProductTypesPreferenceName = "BOMProductTypes";

        public const string BOMReportColumnsOptionPreferenceName = "ShowBOMReportColumnsOptions";

        public const string SpecSheetsReportOptionPreferenceName = "ShowSpecSheetsReportOptions";

        /// <summary>
        /// Unlike its neighbours, this constant and PrintCoverPagePreferenceGroup are group names,
        /// and each has a matching preference-name constant beside it.
        /// </summary>
        public const string PricingOptionPreferenceGroup = "ShowPricingOptionsInBOM";

        public const string PricingOptionPreferenceName = "ShowPricingOptions";

        public const string ShowHWILegacyDevicesOptionsPreferenceName = "ShowHWILegacyDevicesOptions";

        public const string BomNotesPreferenceName = "BOMCustomNotes";

        public const string FixtureAssumptionsCustomNotes = "FixtureAssumptionsCustomNotes";

        public const string PrintCoverPagePreferenceGroup = "PrintCoverPageUserOptions";

        public const string PrintCoverPagePreferenceName = "PrintCoverPageOptions";

        public const string MainToolBarTabsPrefName = "MainToolBarsTabs";

        public const string DesignTabsPrefName = "DesignTabs";

        public const string SetupAreasTabsPrefName = "SetupAreaTabs";

        public const string ShowNavigationDropDown = "ShowNavigationDropDown";

        public const string ShowNavigationTree = "ShowNavigationTree";

        public const string DeviceDisplayMode = "DeviceDisplayMode";

        public const string DeviceColor = "DeviceColor";

        public const string LocationCity = "LocationCity";

        public const string UseSwitchLegEndsInDefiningLoadSchedule = "UseSwitchLegEndsInDefiningLoadSchedule";

        public const string KeypadBacklightBrightness = "KeypadBacklightBrightness";

        public const string ShowFadeTimeForShades = "ShowFadeTimeForShades";

        public const string AutoCreateLoads = "AutoCreateLoads";

        public const string AutoCreateLoadsForStandAloneAndQuantum = "AutoCreateLoadsForStandAloneAndQuantum";

        public const string ScalingFactor = "ScalingFactor";

        public const string CurrencyType = "CurrencyType";

        public const string CultureInfo = "CultureInfo";

        public const string ShowFaceplatesInBillOfMaterialReport = "ShowFaceplatesInBillOfMaterialReport";

        public const string GrafikEyeSceneSaveModeType = "GrafikEyeSceneSaveModeType";

        public const string EnableVisorControlReceiverCCOProgramming = "EnableVisorControlReceiverCCOProgramming";

        public const string ShowDelayTime = "ShowDelayTime";

        public const string RA2ProductMode = "RA2ProductMode";

        public const string ShowDeveloperRFChannels = "ShowDeveloperRFChannels";

        public const string LinkRoomToDeviceLocation = "LinkRoomToDeviceLocation";

        public const string BOMPriceFilter = "BOMPriceFilter";

        public const string ShowObsoleteBallast = "ShowObsoleteBallast";

        public const string SelectedRentaTiawareLicenses = "SelectedRentaTiawareLicenses";

        public const string IsDoorLockLicenseEnabled = "IsDoorLockLicenseEnabled";

        /// <summary>
        /// Number of Physical User licenses.
        /// </summary>
        public const string PersonnaPCUserLicenses = "PersonnaPCUserLicenses";

        /// <summary>
        /// Number of Mobile User licenses.
        /// </summary>
        public const string MobileControlUserLicenses = "MobileControlUserLicenses";

        /// <summary>
        ///  The Maintenance duration license set by the user
        /// </summary>
        public const string SoftwareMaintenanceDuration = "SoftwareMaintenanceDuration";

        public const string VingCardFeatureEnabled = "VingCardFeatureEnabled";

        public const string CurrencyCode = "CurrencyCode";

        public const string Fade = "Fade";

        /// <summary>
        /// Each of these level, timing and state keys has a value equal to its constant's name.
        /// </summary>
        public const string Delay = "Delay";
        public const string Level = "Level";
        public const string FlashRate = "FlashRate";
        public const string MaxLevel = "MaxLevel";
        public const string MinLevel = "MinLevel";
        public const string SceneNumber = "SceneNumber";
        public const string PulseTime = "PulseTime";
        public const string SwitchedLevel = "SwitchedLevel";
        public const string FanSpeed = "FanSpeed";
        public const string MotorLimit = "MotorLimit";
        public const string QEDPosition = "QEDPosition";
        public const string WallState = "WallState";
        public const string DaylightingState = "DaylightingState";
        public const string TimeClockState = "TimeClockState";
        public const string AfterHoursState = "AfterHoursState";
        public const string ShadeLevel = "ShadeLevel";
        public const string MaintainedClosureLevel = "MaintainedClosureLevel";
        public const string HideZonesOnPico = "HideZonesOnPico";

        public const string AutomaticallyAddConnectBridge = "AutomaticallyAddConnectBridge";

        public const string ShowApplicationOnBoardingPopUps = "ShowApplicationOnBoardingPopUps";

        /// <summary>
        /// Product.
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// Client Information.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// Client Information.
        /// </summary>
        public const string CompanyName = "CompanyName";

        public const string PostalAddress = "PostalAddress";

        public const string TelephoneNumber = "TelephoneNumber";

        public const string EmergencyPhoneNumber = "EmergencyPhoneNumber";

        public const string CellphoneNumber = "CellphoneNumber";

        public const string EmailAddress = "EmailAddress";

        public const string EmergencyEmailDetails = "EmergencyEmailDetails";

        public const string Address1 = "Address1";

        public const string Address2 = "Address2";

        public const string Zip = "Zip";

        public const string State = "State";

        public const string City = "City";

        public const string SpecialInstruction = "SpecialInstruction";

        public const string ShippingName = "ShippingName";

        /// <summary>
        /// Installer Information
        /// </summary>
        public const string URL = "URL";

        public const string ProjectName = "ProjectName";

        public const string Notes = "Notes";

        public const string CompanyContactName = "CompanyContactName";

        public const string CompanyContactJobTitle = "CompanyContactJobTitle";

        //Constants for Dart Dimmer Advanced Properties
        public const string LowEndTrim = "LowEndTrim";
        public const string HighEndTrim = "HighEndTrim";
        public const string ProtectedPresetLevel = "ProtectedPresetLevel";

        //Constants for D20-Fan Dimmer Advanced Properties
        public const string ProtectedPresetLevelForFanDimmer = "ProtectedPresetLevelForFanDimmer";
        public const string ProtectedPresetForFansEnabled = "ProtectedPresetForFansEnabled";

        public const string ProtectedPresetEnabled = "ProtectedPresetEnabled";
        public const string FadeOffRate = "FadeOffRate";
        public const string FadeOnRate = "FadeOnRate";
        public const string DelayedLongFadeToOff = "DelayedLongFadeToOff";
        public const string DelayedLongFadeToOffForDartDimmer = "DelayedLongFadeToOffForDartDimmer";
        public const string DelayedLongFadeToOffForDartSwitch = "DelayedLongFadeToOffForDartSwitch";
        public const string TrimLevelPercentage = "TrimLevelPercentage";
        public const string SceneSaveEnabled = "SceneSaveEnabled";
        public const string GreenOffset = "GreenOffset";
        public const string SwitchRaiseLowerConfiguration = "SwitchRaiseLowerConfiguration";

        //Constants for Dart Dimmer-type Control device Advanced Properties
        public const string ProtectedPresetLevelForDartDimmer = "ProtectedPresetLevelForDartDimmer";

        //Constants for Sunnata Fan Control Advanced Properties
        public const string ProtectedPresetLevelForSunnataFanControl = "ProtectedPresetLevelForSunnataFanControl";

        public const string OccupancyDisableLevel = "OccupancyDisableLevel";

        /// <summary>
        /// Created when the type is first used; it serves only to hold productMode between calls.
        /// </summary>
        private static PreferenceHelper instance = new PreferenceHelper();

        /// <summary>
        /// Null until ProductMode is first read; after that it holds the parsed value for the rest
        /// of the process.
        /// </summary>
        private PreferenceEnumerations.ProductMode? productMode;

        private PreferenceHelper()
        {
        }

        /// <summary>
        /// On first read, parses the configured string by enum member name. Enum.Parse here is
        /// case-sensitive and throws if the string matches no member. In that case nothing is
        /// cached, and the next read tries again. Once a value is cached, later configuration
        /// changes are not seen.
        /// </summary>
        public static PreferenceEnumerations.ProductMode ProductMode
        {
            get
            {
                if (Instance.productMode == null)
                {
                    Instance.productMode = (PreferenceEnumerations.ProductMode)System.Enum.Parse(typeof(PreferenceEnumerations.ProductMode), GulliverConfiguration.Instance.ProductMode);
                }

                return Instance.productMode.Value;
            }
        }

        private static PreferenceHelper Instance
        {
            get
            {
                return PreferenceHelper.instance;
            }
        }

        /// <summary>
        /// Reads the project-level DevicesOrdering preference and casts its value to the ordering
        /// enum. When the manager returns nothing, or returns an object that is not a
        /// PreferenceDomainObjectBase, the result is Kit.
        /// </summary>
        public static PreferenceEnumerations.DeviceOrderingPreference GetOrderingPreference(IPreferenceManager preferences)
        {
            var orderingPreferences = preferences.GetPreference(PreferenceInfoType.DevicesOrdering, PreferenceTypes.Project) as PreferenceDomainObjectBase;

            if (orderingPreferences != null)
            {
                return (PreferenceEnumerations.DeviceOrderingPreference)orderingPreferences.PreferenceValue;
            }

            return PreferenceEnumerations.DeviceOrderingPreference.Kit;
        }

        /// <summary>
        /// Applies fixed rules first and consults the project preference only where the load type
        /// leaves the choice open. For example, a SMART_LAMP_FIXTURE whose type is not
        /// OmnikeetRGBWW, outside the product types checked at the top, with no DevicesOrdering
        /// preference, reaches the one-argument overload and returns Kit.
        /// </summary>
        public static PreferenceEnumerations.DeviceOrderingPreference GetOrderingPreference(LoadType loadType, SmartLampFixtureType smartLampProductType, IPreferenceManager preferences)
        {
            // This check comes before the switch, so for these product types every load type,
            // keypads included, is ordered Carte.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                return PreferenceEnumerations.DeviceOrderingPreference.Carte;
            }

            switch (loadType)
            {
                // Keypad and WCS loads are always Kit, whatever the project preference says.
                case LoadType.WI_KEYPAD:
                case LoadType.WI_WCS:
                    return PreferenceEnumerations.DeviceOrderingPreference.Kit;
                case LoadType.NONDIM_SWITCH:
                case LoadType.WIRELESS_PICO:
                    return PreferenceEnumerations.DeviceOrderingPreference.Carte;
                case LoadType.SMART_LAMP_FIXTURE:
                    // Only the OmnikeetRGBWW fixture type is forced to Carte; every other smart
                    // lamp type follows the project preference.
                    var hasRgbww = smartLampProductType == SmartLampFixtureType.OmnikeetRGBWW;
                    return hasRgbww ? PreferenceEnumerations.DeviceOrderingPreference.Carte : GetOrderingPreference(preferences);
                case LoadType.WIRELESSXIP_DEVICE:
                    // The feature flag is checked for the country of the project's location,
                    // reached through its city and state. When the flag is on, the project
                    // preference decides; otherwise the result is Carte.
                    if (Project.Instance.LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsFeatureFlagEnabledForLocation(Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagType.WirelessPicoRemoteControlDevices))
                    {
                        return GetOrderingPreference(preferences);
                    }
                    else
                    {
                        return PreferenceEnumerations.DeviceOrderingPreference.Carte;
                    }
                default:
                    // Any load type not listed above follows the project preference, which
                    // defaults to Kit.
                    return GetOrderingPreference(preferences);
            }
        }
    }
}
