/*
 * Builds one Rox flag object for each requested feature type when the container is constructed,
 * and makes it reachable in two ways: through a public property whose name equals the type's
 * ToString text, and through an internal lookup by type. The constructor walks the injected list
 * and sends each type through ReadFeatureFlagFromCollection in create mode. That method finds the
 * matching property by reflection, asks GetRoxClientFlag for a RoxFlag or RoxString built from the
 * type's default value, and writes the same object into both the property and the private
 * dictionary. Later lookups take the same path in read-only mode and only consult the dictionary.
 * No flag is created after the constructor returns.
 */
using System.Diagnostics;
using System.Reflection;
using Io.Braledex.Rox.Client.Flags;
using Io.Braledex.Rox.Core.Entities;

namespace Belridor.Gulliver.FeatureFlagServiceProvider;

/// <summary>
/// Implements the Rox client's container interface. The flag objects live in the public RoxString
/// properties at the bottom, which start as null and are filled by reflection during construction,
/// so a property stays null when no matching type was passed in.
/// </summary>
public class FlagsContainer : IRoxContainer
{
    // Collection of feature flag types injected through the constructor
    internal IList<FeatureFlagType> FeatureFlagTypes { get; private set; }

    /// <summary>
    /// Maps each created feature type to the exact object also stored in its property. Only types
    /// that found a matching property get an entry, so this dictionary, not FeatureFlagTypes,
    /// decides what GetRoxString can return.
    /// </summary>
    private readonly Dictionary<FeatureFlagType, RoxString> flagCollection = new();

    /// <summary>
    /// Every listed type is resolved before the constructor returns, so an exception from
    /// GetRoxClientFlag (a missing or unsupported default) aborts construction and no container is
    /// produced.
    /// </summary>
    public FlagsContainer(IList<FeatureFlagType> featureFlagTypes)
    {
        // A null list throws ArgumentNullException here, before any reflection runs.
        ArgumentNullException.ThrowIfNull(featureFlagTypes, nameof(featureFlagTypes));
        // The given list itself is kept. Since flags are created only in this constructor, types
        // added to the list later get no property value and no dictionary entry.
        FeatureFlagTypes = featureFlagTypes;

        // Create feature flags on injection, as RoxClient strings registration requires the settings to be loaded first
        foreach (var featureFlagType in FeatureFlagTypes)
        {
            // Types are processed in list order. A type listed twice is created twice, and the
            // second pass replaces both the property value and the dictionary entry with a new
            // object.
            CreateRoxString(featureFlagType);
        }
    }

    /// <summary>
    /// Create mode of the shared read path. The returned object is discarded because the side
    /// effects on the property and the dictionary are what matter.
    /// </summary>
    private void CreateRoxString(FeatureFlagType featureFlagType)
    {
        GetRoxString(featureFlagType, true);
    }

    /// <summary>
    /// Read-only lookup for other code in the assembly. It never creates a flag and returns null
    /// for a type that was not in the constructor list or whose name matched no property.
    /// </summary>
    internal RoxString GetRoxString(FeatureFlagType featureFlagType)
    {
        // Passing false means a miss is reported as null instead of triggering creation.
        return GetRoxString(featureFlagType, false);
    }
    /// <summary>
    /// Forwards the create switch unchanged, so both the constructor path and the lookup path end
    /// in ReadFeatureFlagFromCollection.
    /// </summary>
    private RoxString GetRoxString(FeatureFlagType featureFlagType, bool newRoxString)
    {
        return ReadFeatureFlagFromCollection(featureFlagType, newRoxString);
    }

    /// <summary>
    /// Serves both creation and lookup. With create true it first builds and stores the flag; then,
    /// in either mode, it returns whatever the dictionary holds for the type.
    /// </summary>
    private RoxString ReadFeatureFlagFromCollection(FeatureFlagType feature, bool create = false)
    {
        // Creation runs before the lookup below, so the same call can return the object it has
        // just stored.
        if (create)
        {
            // The property is found by the exact text of feature.ToString(), so its name must
            // match character for character. GetRuntimeProperty searches the public properties of
            // the runtime type, and the private setter is then invoked through the returned
            // PropertyInfo.
            PropertyInfo? flagProperty = GetType().GetRuntimeProperty(feature.ToString());
            // When no property carries that name, the type is skipped silently. GetRoxClientFlag
            // is never called for it, so even a missing or unsupported default raises no error,
            // and no entry is stored.
            if (flagProperty != null)
            {
                // For example, a type whose text is EnableWSS and whose default is true yields a
                // new RoxFlag(true). That object is then written to the EnableWSS property and to
                // the dictionary as one shared instance.
                RoxString flagValue = GetRoxClientFlag(feature);
                // Assigning through reflection fills the property that outside code reads. The
                // value must be a RoxString, which RoxFlag satisfies, as the switch in
                // GetRoxClientFlag already requires.
                flagProperty.SetValue(this, flagValue);
                // The indexer overwrites rather than throws, which lets a duplicate type in the
                // list replace its earlier entry.
                flagCollection[feature] = flagValue;
            }
        }

        // In lookup mode this is the only step. An absent key, including one skipped above, leads
        // to the null return.
        if (!flagCollection.TryGetValue(feature, out var storedFlag))
        {
            // The null-forgiving operator only silences the nullable check; callers still receive
            // null and must handle it.
            return null!;
        }

        // The returned object is the same instance held by the matching property, so a change made
        // through one is seen through the other.
        return storedFlag;
    }

    /// <summary>
    /// Turns the type's default value into the matching Rox object. A bool gives an on/off RoxFlag
    /// and a string gives a text RoxString, so every flag in this container is typed RoxString
    /// whatever its kind.
    /// </summary>
    private static RoxString GetRoxClientFlag(FeatureFlagType featureFlagType)
    {
        // Only the runtime type of this value, read by the switch below, decides what is built.
        var defaultValue = featureFlagType.GetDefaultValue();
        // Arms are tested in order. A default of false becomes new RoxFlag(false), and a string
        // becomes a RoxString carrying that text. A missing value throws
        // InvalidOperationException, and any other type, for example an int of 5, throws
        // UnreachableException naming Int32.
        return defaultValue switch
        {
            bool boolVal => new RoxFlag(boolVal),
            string stringVal => new RoxString(stringVal),
            null => throw new InvalidOperationException(
                $"Feature flag '{featureFlagType}' has no default value attribute. " +
                "Add [DefaultValueForProductType] with a bool or string."),
            _ => throw new UnreachableException(
                $"Feature flag '{featureFlagType}' has unsupported default value type '{defaultValue.GetType().Name}'. " +
                "Only bool and string are supported.")
        };
    }
    /// <summary>
    /// Each property below is filled only when a FeatureFlagType with the same name text is passed
    /// to the constructor; otherwise it keeps its null initializer despite the non-nullable type.
    /// The private setter blocks outside assignment, and reflection in
    /// ReadFeatureFlagFromCollection is the only writer.
    /// </summary>
    public RoxString AdvancedConditionalRoomProperties { get; private set; } = null!;
    public RoxString AirzoneWhiteLabelProducts { get; private set; } = null!;
    public RoxString AllowConfigurableDoorType { get; private set; } = null!;
    public RoxString AllowDeviceNameEditing { get; private set; } = null!;
    public RoxString AllowLiveEditForOfflineXC { get; private set; } = null!;
    public RoxString AllowProjectSyncWithWarning { get; private set; } = null!;
    public RoxString AvailableCountriesForAthenaDinRailPanel { get; private set; } = null!;
    public RoxString AvailableCountriesForQuoteViaDTDT { get; private set; } = null!;
    public RoxString BuildType { get; private set; } = null!;
    public RoxString ButtonProgrammingSunnataLoadControllers { get; private set; } = null!;
    public RoxString CanEnableDashboard { get; private set; } = null!;
    public RoxString CCASmartChannelSelectionForMyRoomXC { get; private set; } = null!;
    public RoxString CCXChannelChangeKnowledgeArticleUrl { get; private set; } = null!;
    public RoxString CpqQuoteProductsQuantityErrorThreshold { get; private set; } = null!;
    public RoxString CordMountPico { get; private set; } = null!;
    public RoxString CrashOnMissingI18NStringKeys { get; private set; } = null!;
    public RoxString CreateQuote { get; private set; } = null!;
    public RoxString CuratedContentLibrary { get; private set; } = null!;
    public RoxString CustomDeviceDescriptionInQuoteViaDTDT { get; private set; } = null!;
    public RoxString DaylightTransmitterPackageModel { get; private set; } = null!;
    public RoxString DeviceManagedContactNormalState { get; private set; } = null!;
    public RoxString DiagnoseLoadController { get; private set; } = null!;
    public RoxString DuplicateFloorWithAddShape { get; private set; } = null!;
    public RoxString EnableAdvancedDiagnostics { get; private set; } = null!;
    public RoxString EnableAlisseKeypad { get; private set; } = null!;
    public RoxString EnableAreaProgrammingInZoneLayers { get; private set; } = null!;
    public RoxString EnableAthenaCCXProcIndia { get; private set; } = null!;
    public RoxString EnableAuthenticatedBLE { get; private set; } = null!;
    public RoxString EnableAutomaticProcessorLogUpload { get; private set; } = null!;
    public RoxString EnableAuxRepeaterForRA3InBrazil { get; private set; } = null!;
    public RoxString EnableAWN { get; private set; } = null!;
    public RoxString EnableAWNInternational { get; private set; } = null!;
    public RoxString EnableAWNWithSensor { get; private set; } = null!;
    public RoxString EnableBrightWhiteTapeDomestic { get; private set; } = null!;
    public RoxString EnableBulkUploadInMyRoom { get; private set; } = null!;
    public RoxString EnableBulkQSFirmwareUpgradeInMyRoom { get; private set; } = null!;
    public RoxString EnableBrightWhiteTapeInternational { get; private set; } = null!;
    public RoxString EnableCadburyA20International { get; private set; } = null!;
    public RoxString EnableCadburyD2International { get; private set; } = null!;
    public RoxString EnableCadburyLS0X96International { get; private set; } = null!;
    public RoxString EnableCCAChannelSelectionForJanusProc { get; private set; } = null!;
    public RoxString EnableCCXChannelSelectionForJanusProc { get; private set; } = null!;
    public RoxString EnableCCXDeviceAutoFirmwareUpgradeConfiguration { get; private set; } = null!;
    public RoxString EnableCCXGatewayDomestic { get; private set; } = null!;
    public RoxString EnableCCXGatewayInternational { get; private set; } = null!;
    public RoxString EnableCCXProcInternational { get; private set; } = null!;
    public RoxString EnableDemoModeShortcut { get; private set; } = null!;
    public RoxString EnableDeviceForHWAsPartOfJapanExpansion { get; private set; } = null!;
    public RoxString EnableJapanFourButtonPico { get; private set; } = null!;
    public RoxString EnableDeviceSyncing { get; private set; } = null!;
    public RoxString EnableDeviceSyncWithNewFramework { get; private set; } = null!;
    public RoxString EnableDragonSync { get; private set; } = null!;
    public RoxString EnableDTwoRemodelerController { get; private set; } = null!;
    public RoxString EnabledVoltagesForDTwoRemodelerController { get; private set; } = null!;
    public RoxString EnableESNAdaptiveInternational { get; private set; } = null!;
    public RoxString EnableFeatureFlagOverride { get; private set; } = null!;
    public RoxString EnableFloorPlanSearchBoxImprovements { get; private set; } = null!;
    public RoxString EnableGreatHornedOwlKeypadGroupProgramming { get; private set; } = null!;
    public RoxString EnableGreatHornedOwlRaiseLower { get; private set; } = null!;
    public RoxString EnableGreatHornedOwlToggleOnlyKeypads { get; private set; } = null!;
    public RoxString EnableGreatHornedOwlKeypads { get; private set; } = null!;
    public RoxString EnableHomeworksDevicesInXC { get; private set; } = null!;
    /// <summary>
    /// Declaration order has no effect because properties are matched by name alone, so this entry
    /// sitting among the Enable names changes nothing.
    /// </summary>
    public RoxString SupportMyRoomPlusUpgradeInXC { get; private set; } = null!;
    public RoxString EnableImprovedProcessorActivationFlow { get; private set; } = null!;
    public RoxString EnableInlineDimmerAndSwitchInternational { get; private set; } = null!;
    public RoxString EnableInLineDimmerInRA3 { get; private set; } = null!;
    public RoxString EnableJanusProcessorAsia { get; private set; } = null!;
    public RoxString EnableJanusProcessorDomestic { get; private set; } = null!;
    public RoxString EnableJanusProcInternational { get; private set; } = null!;
    public RoxString EnableOblaniaD2RInternational { get; private set; } = null!;
    public RoxString EnableLightBarSlimFixtures { get; private set; } = null!;
    public RoxString EnableLiteTouchRetrofit { get; private set; } = null!;
    public RoxString EnableMSIXDatabaseTroubleshooting { get; private set; } = null!;
    public RoxString EnableMultiChannelControllerInAthena { get; private set; } = null!;
    public RoxString EnableMyRoomXCCCXProc { get; private set; } = null!;
    public RoxString EnableMyRoomXCCCXProcInternational { get; private set; } = null!;
    public RoxString EnableNetworkDiagnosticsTool { get; private set; } = null!;
    public RoxString EnablePowerbirdDimmer2ColumnRound { get; private set; } = null!;
    public RoxString EnablePowerbirdDimmerRound { get; private set; } = null!;
    public RoxString EnablePowerbirdKeypad2ColumnRound { get; private set; } = null!;
    public RoxString EnablePowerbirdKeypadRound { get; private set; } = null!;
    public RoxString EnablePowerbirdSwitch2ColumnRound { get; private set; } = null!;
    public RoxString EnablePowerbirdSwitchInternational { get; private set; } = null!;
    public RoxString EnablePowerbirdSwitchRound { get; private set; } = null!;
    public RoxString EnablePowerbirdTJAccessory { get; private set; } = null!;
    public RoxString EnableProgrammableBacklightIntensityOnCCXKeypads { get; private set; } = null!;
    public RoxString EnableOCCSensorInternational { get; private set; } = null!;
    public RoxString EnableOEMOutdoorCookie { get; private set; } = null!;
    public RoxString EnableOmnikeet { get; private set; } = null!;
    public RoxString EnableOrvisFixture { get; private set; } = null!;
    public RoxString EnablePeacock { get; private set; } = null!;
    public RoxString EnablePicoInternational { get; private set; } = null!;
    public RoxString EnablePowerbird2Column { get; private set; } = null!;
    public RoxString EnablePowerbird2ColumnHybridDimmer { get; private set; } = null!;
    public RoxString EnablePowerbird2ColumnHybridSwitch { get; private set; } = null!;
    public RoxString EnablePowerbird2GangMetalFaceplates { get; private set; } = null!;
    public RoxString EnablePowerbirdKeypadGanging { get; private set; } = null!;
    public RoxString EnableProcessorAutoFirmwareUpgradeConfiguration { get; private set; } = null!;
    public RoxString EnableProductConfigurationOnLoadScreen { get; private set; } = null!;
    public RoxString EnableProjectCountryChange { get; private set; } = null!;
    public RoxString EnableQERFInternational { get; private set; } = null!;
    public RoxString EnableQRFProcessor { get; private set; } = null!;
    public RoxString EnableQSGInJapan { get; private set; } = null!;
    public RoxString EnableRaDevicesInXC { get; private set; } = null!;
    public RoxString EnableRA2SelectDimmer { get; private set; } = null!;
    public RoxString EnableRaniaLamps { get; private set; } = null!;
    public RoxString EnableRaniaTapeDomestic { get; private set; } = null!;
    public RoxString EnableRaniaTapeLoadTypesInAthena { get; private set; } = null!;
    public RoxString EnableRaniaLowLumenTapeDomestic { get; private set; } = null!;
    public RoxString EnableRFDimmingAndRelayModuleInternational { get; private set; } = null!;
    public RoxString EnableSecureIPL { get; private set; } = null!;
    public RoxString EnableSOCKSProxyConfigurationSettings { get; private set; } = null!;
    public RoxString EnableSwitchingServiceConfig { get; private set; } = null!;
    public RoxString EnableTapeLightInternational { get; private set; } = null!;
    public RoxString EnableTemperatureForwardingOverBACnet { get; private set; } = null!;
    public RoxString EnableTJAccessoryChampagneGraphiteMetalFaceplates { get; private set; } = null!;
    public RoxString EnableUniversalESNDaliInternational { get; private set; } = null!;
    public RoxString EnableUSBCReceptaclesClaroSatin { get; private set; } = null!;
    public RoxString EnableUSBCReceptaclesPalladiom { get; private set; } = null!;
    public RoxString EnableVCRXForRA3InBrazil { get; private set; } = null!;
    public RoxString EnableWeatherProgramming { get; private set; } = null!;
    public RoxString EnableWillet { get; private set; } = null!;
    public RoxString EnableWiredDaylightTransmitter { get; private set; } = null!;
    public RoxString EnableWirelessRepeaterForRA3InBrazil { get; private set; } = null!;
    public RoxString EnableWirelessRepeaterInternational { get; private set; } = null!;
    public RoxString EnableWSS { get; private set; } = null!;
    public RoxString EnableWSSMigration { get; private set; } = null!;
    public RoxString ExportToMyProject { get; private set; } = null!;
    public RoxString ExportToMyProjectFromBOM { get; private set; } = null!;
    public RoxString ExtractDeviceLogs { get; private set; } = null!;
    public RoxString FashionHoneyCombShade { get; private set; } = null!;
    public RoxString FlashActivatedDeviceOnLeap { get; private set; } = null!;
    public RoxString FlashActivatedLoadOnLeap { get; private set; } = null!;
    public RoxString FlashEnabledOnActivateDevice { get; private set; } = null!;
    public RoxString FloorPlanSearchBox { get; private set; } = null!;
    public RoxString FocusLightingWarmDimCurve { get; private set; } = null!;
    public RoxString FocusLightingWarmDimCurveRania { get; private set; } = null!;
    public RoxString GenericCCISupport { get; private set; } = null!;
    public RoxString HerculesPowerOnLevel { get; private set; } = null!;
    public RoxString IdentifyUnaddressedDeviceOnLeap { get; private set; } = null!;
    public RoxString ImportPalladiomEngravings { get; private set; } = null!;
    public RoxString InFixtureDaylighting { get; private set; } = null!;
    public RoxString InFixtureSensorSettings { get; private set; } = null!;
    public RoxString IsCCAChannelChangeEnabled { get; private set; } = null!;
    public RoxString IsDaliEmergencyTestEnabled { get; private set; } = null!;
    public RoxString IsEditLiveSupported { get; private set; } = null!;
    public RoxString IsHVACZoneIntegrationSupported { get; private set; } = null!;
    public RoxString IsIdentifyLoadsEnabled { get; private set; } = null!;
    public RoxString IsLeapEnabledForCCAActivation { get; private set; } = null!;
    public RoxString IsMSIVersion { get; private set; } = null!;
    public RoxString IsMSIXVersion { get; private set; } = null!;
    public RoxString IsPhantomKeypadAvailable { get; private set; } = null!;
    public RoxString IsRemoteProcFirmwareUpgradeSupported { get; private set; } = null!;
    public RoxString IsServerModeAvailable { get; private set; } = null!;
    public RoxString IsTouchscreenSupportAvailableInAreaFunction { get; private set; } = null!;
    public RoxString IsUploadToOnPremServerMenuItemAvailable { get; private set; } = null!;
    public RoxString IsVCRXEnabled { get; private set; } = null!;
    public RoxString IsWarningIconVisibleForDesignOnlyBuild { get; private set; } = null!;
    /// <summary>
    /// Though the name mentions a time, this is still a RoxString whose default can only be a bool
    /// or a string, so any number it carries arrives as text.
    /// </summary>
    public RoxString ItemDebouncerDebounceTimeInMilliseconds { get; private set; } = null!;
    public RoxString KaleidoscopeEnabled { get; private set; } = null!;
    public RoxString LumarisKitSupportedLocations { get; private set; } = null!;
    public RoxString Lumaris230VA20 { get; private set; } = null!;
    public RoxString MaxDevicesSupportedInRA3Project { get; private set; } = null!;
    public RoxString MaxNumberOfProcessorsInProject { get; private set; } = null!;
    public RoxString MaxPowerbird2CGangSize { get; private set; } = null!;
    public RoxString MergeDatabase { get; private set; } = null!;
    public RoxString MergeSmartLampTabs { get; private set; } = null!;
    public RoxString MergeTweaksDuringXCBulkTransfer { get; private set; } = null!;
    public RoxString MoveSystemCluster { get; private set; } = null!;
    public RoxString MuleSoftBaseUrlOverride { get; private set; } = null!;
    public RoxString NaturalShowTemplates { get; private set; } = null!;
    public RoxString NewCcaCcxDeviceActivationScreen { get; private set; } = null!;
    public RoxString NLOEnableDisable { get; private set; } = null!;
    public RoxString NTPServerSettingsConfiguration { get; private set; } = null!;
    public RoxString OccupancyTestMode { get; private set; } = null!;
    public RoxString OccDaylightSensorColors { get; private set; } = null!;
    public RoxString OfflineDebouncerBufferTimeoutInMinutes { get; private set; } = null!;
    public RoxString OfflineFileCache { get; private set; } = null!;
    public RoxString OutdoorPlugInSwitch { get; private set; } = null!;
    public RoxString OverrideDeviceTypeOnActivation { get; private set; } = null!;
    public RoxString PalladiomMetalFinishes { get; private set; } = null!;
    public RoxString PerformDatabaseIntegrityCheck { get; private set; } = null!;
    public RoxString PleatedShade { get; private set; } = null!;
    public RoxString PresenceDetectionActivityIndication { get; private set; } = null!;
    public RoxString PresenceDetectionTimeProgramming { get; private set; } = null!;
    public RoxString ProcessorColors { get; private set; } = null!;
    public RoxString ProgrammingDefaults { get; private set; } = null!;
    public RoxString ProgramRoomProperties { get; private set; } = null!;
    public RoxString QSDeviceUpgradeBySerialNumber { get; private set; } = null!;
    public RoxString QSMColors { get; private set; } = null!;
    public RoxString RedAndGreyColorsForPicos { get; private set; } = null!;
    public RoxString ReportsUsePdfSubprocess { get; private set; } = null!;
    public RoxString RetainGangingInformationForMyProject { get; private set; } = null!;
    public RoxString RetrieveReleaseNotesFromCloud { get; private set; } = null!;
    public RoxString RFEIO { get; private set; } = null!;
    public RoxString RFIInlineResponse { get; private set; } = null!;
    public RoxString RFIO { get; private set; } = null!;
    public RoxString Robin { get; private set; } = null!;
    public RoxString SanctionedCountries { get; private set; } = null!;
    public RoxString ScreamingCowbirdPPDVBusinessRuleChanges { get; private set; } = null!;
    public RoxString SendConfiguredProductsToQuote { get; private set; } = null!;
    public RoxString SendUnorderedChangeOrderForQuote { get; private set; } = null!;
    public RoxString ShowDeviceToolboxLocationOverrideOption { get; private set; } = null!;
    public RoxString ShowKiwiSensorsWarning { get; private set; } = null!;
    public RoxString ShowLeadTimeInBOM { get; private set; } = null!;
    public RoxString ShowNLOinSOOreport { get; private set; } = null!;
    public RoxString ShowNotificationCenter { get; private set; } = null!;
    public RoxString ShowOneLineUnpoweredShadesWarning { get; private set; } = null!;
    public RoxString ShowOutdoorSensor { get; private set; } = null!;
    public RoxString ShowPricingInBOM { get; private set; } = null!;
    public RoxString ShowProjectNotificationForDevicesOnOldFirmware { get; private set; } = null!;
    public RoxString ShowRemoteServicesSupportInfo { get; private set; } = null!;
    public RoxString ShowSunnataHybridKeypad { get; private set; } = null!;
    public RoxString ShowTupperware { get; private set; } = null!;
    public RoxString ShowWLCU { get; private set; } = null!;
    public RoxString SingleRoomPresenceDetectionProgramming { get; private set; } = null!;
    public RoxString SivoiaQS30PNL { get; private set; } = null!;
    public RoxString SortAreasByName { get; private set; } = null!;
    public RoxString SplitEngravingOrder { get; private set; } = null!;
    public RoxString SupportAppbasedProcActivation { get; private set; } = null!;
    public RoxString SupportGen1ESNDali { get; private set; } = null!;
    public RoxString SupportMultiSubSystem { get; private set; } = null!;
    public RoxString SupportPowerbirdHybridDimmerSwitchKeypad { get; private set; } = null!;
    public RoxString SupportPowerbirdKeypad { get; private set; } = null!;
    public RoxString SupportPStoreEngravingDeprecation { get; private set; } = null!;
    public RoxString SuppressNotificationsForUnactivatedDevices { get; private set; } = null!;
    public RoxString SystemBuild { get; private set; } = null!;
    public RoxString TestEnumFlag { get; private set; } = null!;
    public RoxString ThemeSupportedForCanvasView { get; private set; } = null!;
    public RoxString UseAreaTypePrediction { get; private set; } = null!;
    public RoxString UseRelaxedValidationForName { get; private set; } = null!;
    public RoxString V0SupportforOrvisDriverAndOrlunaFixturesForLDPlus { get; private set; } = null!;
    public RoxString ViertiAdapterColorPicker { get; private set; } = null!;
    public RoxString ViertiBacklightColor { get; private set; } = null!;
    public RoxString ViertiButtonKitColorPicker { get; private set; } = null!;
    public RoxString ViveHubColors { get; private set; } = null!;
    /// <summary>
    /// The last property follows the same rule as all the others: it reads as null when its type
    /// was not in the constructor list.
    /// </summary>
    public RoxString WeatherAwareNaturalLightOptimization { get; private set; } = null!;

    // The flags that 029's load types and warm-dim curves name.
    public RoxString BusLineVoltage { get; private set; } = null!;
    public RoxString Cpi_Tempest_40T12 { get; private set; } = null!;
    public RoxString LowLumenTape { get; private set; } = null!;
    public RoxString Lumaris { get; private set; } = null!;
    public RoxString OrlunaFloorWash { get; private set; } = null!;
    public RoxString PowerMobile_Rania_Support { get; private set; } = null!;

    // The flags that 036's shade and room types name.
    public RoxString CoulisseXLPleat { get; private set; } = null!;
    public RoxString IsRentableSpaceRequired { get; private set; } = null!;
    public RoxString PeacockDraperyShade { get; private set; } = null!;
    public RoxString HOTFIX_62_HORIZON_DYNAMIC_RETINA_RF { get; private set; } = null!;
    public RoxString InternationalLocalizedLoadTypeSupport { get; private set; } = null!;
    public RoxString LocalizedLoadTypeSupportForSystemInputTABatten { get; private set; } = null!;
    public RoxString LocalizedLoadTypeSupportForSystemInputTACove { get; private set; } = null!;
    public RoxString StandAloneQSSupport { get; private set; } = null!;
    public RoxString SystemsInputAPIVCKOSupport { get; private set; } = null!;
    public RoxString ThirdPartShadeSupportIntl { get; private set; } = null!;
    public RoxString ThirdPartyShadesSupport { get; private set; } = null!;

    // The flags that 024's place-first message types name.
    public RoxString FTR_PWA_D2QResilience { get; private set; } = null!;
    public RoxString FTR_LCS_ACA_IP_REUSE { get; private set; } = null!;
    public RoxString FTR_LCS_LSAC_PWA_BULK_UPLOAD { get; private set; } = null!;
    public RoxString FTR_LCSNG_BACKEND_SCM_COMM { get; private set; } = null!;
    public RoxString FTR_LCS_LSAC_PWA_FIRMWARE_UPGRADE { get; private set; } = null!;
    public RoxString FTR_LCSNG_BACKEND_LSAC_LIVESERVER_COMM { get; private set; } = null!;
    public RoxString PartialFileUpload { get; private set; } = null!;
    public RoxString UI_ADAPTATION_QSYS_LZC { get; private set; } = null!;
    public RoxString EnvTarget { get; private set; } = null!;
    public RoxString HConnectRPS { get; private set; } = null!;

    // The flags that 007 names.
    public RoxString A20DimCuvePhase2 { get; private set; } = null!;
    public RoxString AppLimits { get; private set; } = null!;
    public RoxString BelridorPrecongigNondimmingControls { get; private set; } = null!;
    public RoxString CameraAPI { get; private set; } = null!;
    public RoxString CloudCoveragePhase2 { get; private set; } = null!;
    public RoxString ConnectLightSimLinkCapability { get; private set; } = null!;
    public RoxString DIMCAD276QS { get; private set; } = null!;
    public RoxString DTwoRemodelerSupport { get; private set; } = null!;
    public RoxString DaliEmergencyTesting { get; private set; } = null!;
    public RoxString DatabaseIntegirtyCheck { get; private set; } = null!;
    public RoxString EnableBACnetSupportDuringRoomReplacement_2B_96834 { get; private set; } = null!;
    public RoxString EnableKeypadDesiredStateHybrid { get; private set; } = null!;
    public RoxString EnableVertiMetalGanging { get; private set; } = null!;
    public RoxString EnhanceLowVoltageDimmerFunctionality { get; private set; } = null!;
    public RoxString FDMDelta7 { get; private set; } = null!;
    public RoxString FeatureHwel4509Enabled { get; private set; } = null!;
    public RoxString FixtureConfiguration { get; private set; } = null!;
    public RoxString GenericInputDevice { get; private set; } = null!;
    public RoxString KitKatDownlightSupport { get; private set; } = null!;
    public RoxString LightAndShadeFunction { get; private set; } = null!;
    public RoxString LumarisHallwayEntrywayWallFixture { get; private set; } = null!;
    public RoxString MaximumNumberOfIntegrationProcessorsPerProject { get; private set; } = null!;
    public RoxString MultiSystemSupport { get; private set; } = null!;
    public RoxString NaturalLightOptimizer { get; private set; } = null!;
    public RoxString NewInFixtureTimeout { get; private set; } = null!;
    public RoxString PlaceFirst { get; private set; } = null!;
    public RoxString ProductConfigurationFull { get; private set; } = null!;
    public RoxString ProductDescriptionOverrideUnifiedR99 { get; private set; } = null!;
    public RoxString RaniaA20SmartLampSupport { get; private set; } = null!;
    public RoxString RaniaMiniLed { get; private set; } = null!;
    public RoxString ReactorQ3 { get; private set; } = null!;
    public RoxString RelaxedNameValidationRules { get; private set; } = null!;
    public RoxString RentableSpaceOccupancyStateBasedAutoFirmwareUpdate { get; private set; } = null!;
    public RoxString RentableSpaceOccupancyStateBasedAutoFirmwareUpdateForMRXC { get; private set; } = null!;
    public RoxString SmartProgrammingDefaultTemplates { get; private set; } = null!;
    public RoxString SunnataLoadController { get; private set; } = null!;
    public RoxString SunnataViertiPersonalisedEngraving { get; private set; } = null!;
    public RoxString SurfacingSalesforceProductIdOnBom { get; private set; } = null!;
    public RoxString TouchscreenQuickControlTemplate { get; private set; } = null!;
    public RoxString VieartiKeypadTallOneColumn { get; private set; } = null!;
    public RoxString VieartiTallMaxGangSize { get; private set; } = null!;
    public RoxString ViertiKeypad2GangLogic { get; private set; } = null!;
    public RoxString VirtualRoom { get; private set; } = null!;
    public RoxString WirelessPicoRemoteControlDevices { get; private set; } = null!;

    // The flag that 066 names.
    public RoxString OFFLINE_CACHE_HANDLING_OF_RT { get; private set; } = null!;

    // The flags that 014 names.
    public RoxString ChromaZone { get; private set; } = null!;
    public RoxString VCRXReadOnlyDatabase { get; private set; } = null!;

    // The flag that 015 names.
    public RoxString OctopusInternalTestSupport { get; private set; } = null!;

    // The flags that 011 names.
    public RoxString CcaTransferlessActivation { get; private set; } = null!;
    public RoxString PPT142995_BacnetPromptForSwitchSeriesFix { get; private set; } = null!;

    // The flags that 009 names.
    public RoxString MyProjectsTabPanels { get; private set; } = null!;
    public RoxString MergeConfigSummaryScheduleTemplateImportExport { get; private set; } = null!;

    // The flags that 033, 016 and 020 name.
    public RoxString CertificatelessClaiming { get; private set; } = null!;
    public RoxString CreateOrCopyingPowerPackMixedFamilySensorBlock { get; private set; } = null!;
    public RoxString CreateQuoteEnabled { get; private set; } = null!;
    public RoxString EnableDeviceHealthV2 { get; private set; } = null!;
    public RoxString EnableEcosystemDashboard { get; private set; } = null!;
    public RoxString EnableGroupProgrammingForBasicPrograming { get; private set; } = null!;
    public RoxString FLAG_165 { get; private set; } = null!;
    public RoxString Feature26232IntroduceCuratedContentLibrary { get; private set; } = null!;
    public RoxString FeatureFlag_5000_2_18725 { get; private set; } = null!;
    public RoxString KaleidoDisplay { get; private set; } = null!;
    public RoxString OCELOT_INGTEGRATION_QA_BUILD { get; private set; } = null!;
    public RoxString Proxy { get; private set; } = null!;
    public RoxString QuickTestMePackage { get; private set; } = null!;
    public RoxString RemoteProcessorFirmwareUpgrade { get; private set; } = null!;
    public RoxString TSAgent { get; private set; } = null!;
    public RoxString AmbietiqTweakExport { get; private set; } = null!;
    public RoxString EnableAreaTemplates { get; private set; } = null!;
    public RoxString PegasusSohoJuno { get; private set; } = null!;
    public RoxString VITCONNECTUseSpin { get; private set; } = null!;
    public RoxString FeatureFlag_202099_EnableInFixtureDaylightingVisualization { get; private set; } = null!;
    public RoxString MFE_ML5_EngravingUpdates { get; private set; } = null!;
    public RoxString TeoLoadTwoAndGroupControlOnPadOn { get; private set; } = null!;
    public RoxString Visual_Studio_MFE_Calls_CORE_Flow { get; private set; } = null!;
    public RoxString Configuration { get; private set; } = null!;
    public RoxString CreateandUploadOnPremPackage { get; private set; } = null!;
    public RoxString LegacyExportMyProjects { get; private set; } = null!;
    public RoxString MSIXTroubleshooting { get; private set; } = null!;
    public RoxString MergeLatestProjectData { get; private set; } = null!;
    public RoxString Move_System_Cluster { get; private set; } = null!;
    public RoxString SwitchServiceconfig { get; private set; } = null!;
    public RoxString UploadServicesCloudPost { get; private set; } = null!;
    public RoxString DisableSecureChannel { get; private set; } = null!;
    public RoxString FF_GRAVITY_WIRELESS_HUB_COMPATIBLE { get; private set; } = null!;
    public RoxString AllowNonCcaActivationWithPegasus { get; private set; } = null!;
    public RoxString SupportCcxActivation { get; private set; } = null!;
    public RoxString APP_BASED_PROCESSOR_ACTIVATION { get; private set; } = null!;
    public RoxString LEAPCOMMUNICATION { get; private set; } = null!;
    public RoxString CACHINGFIX { get; private set; } = null!;
    public RoxString IPLSecureServiceMode { get; private set; } = null!;
    public RoxString UnassociatedDeviceDiscovery { get; private set; } = null!;
    public RoxString QUANTUM_ENABLE_NTP_SETTINGS { get; private set; } = null!;
    public RoxString QUANTUM_RESI_WSS_ENABLE { get; private set; } = null!;
    public RoxString FF_WSS_RESTORE { get; private set; } = null!;
    public RoxString CCS_ReleaseGate { get; private set; } = null!;
    public RoxString FlashEnabled_ActivatedDeviceOnLeap { get; private set; } = null!;
    public RoxString FlashOnLeap_Device { get; private set; } = null!;
    public RoxString FlashEnabled_ActivatedLoadOnLeap { get; private set; } = null!;
    public RoxString PlaceIntegration_ABPASync { get; private set; } = null!;
    public RoxString NewRefreshDevicesExperience { get; private set; } = null!;
    public RoxString QuantumResiDoors { get; private set; } = null!;
    public RoxString V26_0 { get; private set; } = null!;
    public RoxString Kaleidoscope_Support { get; private set; } = null!;
    public RoxString CuratedContent_Support { get; private set; } = null!;
    public RoxString TemplatedProjectUnifiedFlow { get; private set; } = null!;
    public RoxString NewReleaseNotesUrl { get; private set; } = null!;
    public RoxString TemplatedProjectEditLive { get; private set; } = null!;
    public RoxString RentableSpace { get; private set; } = null!;
    public RoxString RoomMiscellaneousLoad { get; private set; } = null!;
    public RoxString QRA943AreaEventMonitoringCchanges { get; private set; } = null!;
    public RoxString LightingLayers { get; private set; } = null!;
    public RoxString LSCCXFirmwareChangeUnreachableKBLink { get; private set; } = null!;
    public RoxString RadioRa3DeviceLimits { get; private set; } = null!;
    public RoxString CrashOnNullI18nKeys { get; private set; } = null!;
    public RoxString AthenaGroupProgrammingPhase2 { get; private set; } = null!;
    public RoxString DBTransferBetweenAthenaHelios { get; private set; } = null!;
    public RoxString RealTimeTransferBetweenHeliosQuantum { get; private set; } = null!;
    public RoxString IncrementalSyncEnabled { get; private set; } = null!;
    public RoxString FW_CSEL_473_WarmDimPresetWindow { get; private set; } = null!;
    public RoxString StandAloneQS { get; private set; } = null!;
    public RoxString OBLANIA_MDT_SA_CHANGE_LENS_COLOR { get; private set; } = null!;
    public RoxString EnableQuantumResiButtonColorCustomization { get; private set; } = null!;
    public RoxString EnableQuantumResiAdapterColorCustomization { get; private set; } = null!;
    public RoxString EnableMarketUSATJPalladiomComponentSelection { get; private set; } = null!;
    public RoxString ShowDoorSensorTypeForQsResidential { get; private set; } = null!;
    public RoxString TemperatureForwardingOverBACnet { get; private set; } = null!;
    public RoxString ShowAllDevices { get; private set; } = null!;
    public RoxString STX_132_F { get; private set; } = null!;
    public RoxString StatusDisplayEnabled { get; private set; } = null!;
    public RoxString EnableSonosAudioControl { get; private set; } = null!;
    public RoxString IsShadeConfigSettingsEnabled { get; private set; } = null!;
    public RoxString IsLocalPowerManagementEnabled { get; private set; } = null!;
    public RoxString NPIModels { get; private set; } = null!;
    public RoxString HWQS_XPUI_DeviceSensorContextMenu { get; private set; } = null!;
    public RoxString FR_XPUI_PowerOnLevel { get; private set; } = null!;
    public RoxString OBLANIAWhiteTune { get; private set; } = null!;
    public RoxString DimmingGEN3 { get; private set; } = null!;
    public RoxString HideSLOnlyLoadType { get; private set; } = null!;
    public RoxString EnableDynamicSH { get; private set; } = null!;
    public RoxString NetworkStrengthAndChannel { get; private set; } = null!;
    public RoxString FloorPlan { get; private set; } = null!;
    public RoxString OptimiseFirmwareUpdateTime { get; private set; } = null!;
    public RoxString ShowProcessorDetails { get; private set; } = null!;
    public RoxString LocalHttpServerReadysetAndV25PolarisEncapProtocol { get; private set; } = null!;
    public RoxString FlushMountedLoadDevicesFeatureFlag { get; private set; } = null!;
    public RoxString SplitOrder { get; private set; } = null!;
    public RoxString ConfigureCanvasSearchAdvancedFeatures { get; private set; } = null!;
    public RoxString GulliverFloorPlanCanvasViewSearchBoxResi { get; private set; } = null!;
    public RoxString AUP_133703_LIT_10476_DTRP_DTRP_8232 { get; private set; } = null!;
    public RoxString AquamarineVisualDesign { get; private set; } = null!;
    public RoxString DuplicateFloorWithAssociatedAreaShapes { get; private set; } = null!;
    public RoxString EliminationOfCopyPaintFromActionRequiredCommand { get; private set; } = null!;
    public RoxString QuantumDRDesignNotificationCenter { get; private set; } = null!;
    public RoxString None { get; private set; } = null!;
    public RoxString IS_PLACE_GENESIS_MIGRATION_ENABLED { get; private set; } = null!;
    public RoxString EarlyAccessFeature { get; private set; } = null!;
    public RoxString Is_Server_Mode_Enabled { get; private set; } = null!;
    public RoxString ESN { get; private set; } = null!;
    public RoxString EnableRemoteServicesSessionInfo { get; private set; } = null!;
    public RoxString RFFY_130_TAP_Extract_Device_Logs_Flag { get; private set; } = null!;
    public RoxString EnableDatabaseTroubleshooting { get; private set; } = null!;
    public RoxString PointOfContactMonitoring { get; private set; } = null!;
    public RoxString OfflineServerMode { get; private set; } = null!;
    public RoxString GLV60_TSP_Distributed_European_Digital_Lighting_Control__MU2 { get; private set; } = null!;
    public RoxString InFixtureSensorInOccupancy { get; private set; } = null!;
    public RoxString DoorSensorReadOnly { get; private set; } = null!;
    public RoxString QuantumResi_SunriseSunset { get; private set; } = null!;
    public RoxString FF_ENABLE_STATIC_NAT_SHOW_TEMPLATES { get; private set; } = null!;
    public RoxString PresenceDetectionAdditionalCriteria { get; private set; } = null!;
    public RoxString IFSDaylighting { get; private set; } = null!;
    public RoxString FlRd449839ShowGulliverPresenceDetection { get; private set; } = null!;
    public RoxString BridgeKaleidoscopeFlag { get; private set; } = null!;
    public RoxString DawnDuskInFixtureSensorConfig { get; private set; } = null!;
    public RoxString MotorizedFrontDoor { get; private set; } = null!;
    public RoxString BelridorCloudIntegrationTemporaryFeatureFlag { get; private set; } = null!;
    public RoxString HospitalityFeatureFlag { get; private set; } = null!;
    public RoxString belridorEG53738AutomatedEngraving { get; private set; } = null!;
    public RoxString UpdateProjectLocationSettings { get; private set; } = null!;
    public RoxString DisableAutoFirmwareUpgradeDuringBackup { get; private set; } = null!;
    public RoxString EnableRFChannelizationScheme { get; private set; } = null!;
    public RoxString EnableDemoProjectMode { get; private set; } = null!;
    public RoxString FullQuote { get; private set; } = null!;
    public RoxString ShowLeadTime { get; private set; } = null!;
    public RoxString LiaPricingUpdates { get; private set; } = null!;
    public RoxString LTR264621_Belridor_Prompt_Reports_BOM_Editable_Line_Items { get; private set; } = null!;
    public RoxString ShowReportsUIInPermitGeneration { get; private set; } = null!;
    public RoxString PowAwarenessPowSystemTypeSettings { get; private set; } = null!;
    public RoxString WHITEBOX_130_PROGRESS_ELEMENT { get; private set; } = null!;
    public RoxString RFIToolImprovement { get; private set; } = null!;
    public RoxString EnableRFIInlineResponseOption { get; private set; } = null!;
    public RoxString HideReportIfAllModelsHaveSpecsheets { get; private set; } = null!;
    public RoxString SubProcessToGeneratePDF { get; private set; } = null!;
    public RoxString CcsProfessionalEnableExportToMyProjects { get; private set; } = null!;
    public RoxString uiDed3899ConseqSwRev1dot5Ltraox0 { get; private set; } = null!;
    public RoxString IsColorualCanvasViewEnabled { get; private set; } = null!;
    public RoxString BLEUpgradeRestrictionPageNewMessageText { get; private set; } = null!;
    public RoxString IPLv8NStatusVerification { get; private set; } = null!;
    public RoxString OnPremProjectUploadToBelridorCloud { get; private set; } = null!;
}
