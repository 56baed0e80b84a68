/*
 * Decides whether a product model may be offered in the current project, and builds filtered
 * model, lamp, load-type and line-item lists from that decision. IsModelFiltered is the central
 * gate. It checks the model's feature flag, the flag for the project location, per-country
 * override flags, device family, voltage, certificates, plug type, temperature unit, and a
 * per-device-kind RF frequency and ballast rule, in that order, and stops at the first failure.
 * The collection helpers take lists from the ProductInfo singleton and keep the models that pass
 * this gate. Many of them also require the model id to be in the product's id list, or require the
 * user's channel to allow the model. Several results are cached in static fields and persist until
 * ClearCachedData or OnProductTypeChanged resets them, so callers must clear the caches after the
 * project or its settings change.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public static partial class ProductInfoHelper
    {
        private class LogT { }
        /// <summary>
        /// Filled lazily from the first category of the product master list by
        /// AllModelInfoIdsForProductMasterList. Only OnProductTypeChanged resets it;
        /// ClearCachedData does not.
        /// </summary>
        private static IList<uint> allModelInfoIdsForProductMasterList;
        /// <summary>
        /// Cache behind AvailableQP2ModelCollection. QP2Processors and QP2EcosystemLoops are
        /// derived from it, which is why ClearCachedData resets all three together.
        /// </summary>
        private static List<ModelInfo> availableQP2ModelCollection;
        /// <summary>
        /// Sorted, distinct counts of processor units held by the available QP2 enclosures. Null
        /// means not yet computed.
        /// </summary>
        private static List<int>? processors;
        /// <summary>
        /// Sorted, distinct counts of ecosystem loop devices held by the available QP2 enclosures.
        /// Null means not yet computed.
        /// </summary>
        private static List<int>? ecosystemLoops;
        /// <summary>
        /// Cache behind FilteredSmartLampInfos. It is built against the project and preference
        /// values present at the first read.
        /// </summary>
        private static List<SmartLampInfo>? filteredSmartLampInfos;

        public static List<ModelInfo> AvailableQP2ModelCollection
        {
            get
            {
                // Built once, against the project's filter parameters at the time of the first
                // read. Later project changes are not reflected until ClearCachedData sets the
                // field back to null.
                if (availableQP2ModelCollection == null)
                {
                    // GetEnclosureModelInfoCollection already applies IsModelFiltered and requires
                    // EnclosureInfo to be non-null, so the null-forgiving access is covered. The
                    // extra channel check runs on the model reached through that enclosure info.
                    availableQP2ModelCollection = GetEnclosureModelInfoCollection(EnclosureType.QP2, Project.Fetch().GetModelFilterParameters())
                        .Where(s => IsModelInfoAllowedForUserChannel(s.EnclosureInfo!.ModelInfo)).ToList();
                }
                return availableQP2ModelCollection;
            }
        }

        public static ReadOnlyCollection<int> QP2Processors
        {
            get
            {
                // Adds one entry per available QP2 model: the number of its contained models whose
                // held device is a processor unit. For example, models holding 1, 2, 1 and 0
                // processors give 1, 2, 1, 0, which becomes [0, 1, 2] after Distinct and Sort.
                if (processors == null)
                {
                    processors = new List<int>();
                    AvailableQP2ModelCollection.ForEach(modelInfo =>
                    {
                        // Every held model in these enclosures must carry EnclosureDeviceInfo,
                        // because the count dereferences it directly.
                        processors.Add(modelInfo.ContainedModelInfoList.Count(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo!.EnclosureDeviceType == EnclosureDeviceType.QS_Processor_Unit));
                    });
                    // Duplicates are dropped before sorting so that each possible count appears
                    // once.
                    processors = processors.Distinct().ToList();
                    processors.Sort();
                }
                // Callers get a read-only view of the cached list and cannot alter the cache
                // through it.
                return processors.AsReadOnly();
            }
        }

        public static ReadOnlyCollection<int> QP2EcosystemLoops
        {
            get
            {
                // Works the same way as QP2Processors but counts ecosystem loop devices. For
                // example, enclosures holding 2, 2 and 4 loops give [2, 4].
                if (ecosystemLoops == null)
                {
                    ecosystemLoops = new List<int>();
                    AvailableQP2ModelCollection.ForEach(modelInfo =>
                    {
                        ecosystemLoops.Add(modelInfo.ContainedModelInfoList.Count(containedModelInfo => containedModelInfo.HeldModelInfo.EnclosureDeviceInfo!.EnclosureDeviceType == EnclosureDeviceType.QS_Processor_EcosystemLoop));
                    });
                    // Distinct, then Sort, leaves each loop count once, in ascending order.
                    ecosystemLoops = ecosystemLoops.Distinct().ToList();
                    ecosystemLoops.Sort();
                }
                return ecosystemLoops.AsReadOnly();
            }
        }

        public static ReadOnlyCollection<SmartLampInfo> FilteredSmartLampInfos
        {
            get
            {
                // The project, its country and the override preference are read only when the
                // cache is built. A new project or preference value takes effect only after
                // ClearCachedData.
                if (filteredSmartLampInfos == null)
                {
                    var project = Project.Fetch();
                    var productInfo = ProductInfo.Instance;
                    var location = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;

                    // Convert.ToBoolean turns the stored preference value into a flag. A null
                    // value converts to false, so a missing preference means no override.
                    var locationOverrideEnabledPreferenceValue =
                        Convert.ToBoolean(PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsLocationOverrideEnabled,
                            PreferenceTypes.GoToJobProject));

                    // A lamp is kept when its load type is offered in the project's country, or
                    // when that country check is bypassed by a demo project or the override
                    // preference. The lamp's model must also be in the product's id list and pass
                    // the project's model filter. Finally, at least one project voltage must be
                    // compatible with the lamp's fixture type.
                    filteredSmartLampInfos = SmartLampInfo.SmartLampInfoList
                        .Where(smartLampInfo => (productInfo.GetLoadTypesForCurrentLocation(location).Contains(smartLampInfo.SupportedLoadType) ||
                                                 project.IsDemoProject ||
                                                 locationOverrideEnabledPreferenceValue) &&
                                                 productInfo.AllModelInfoIds.Contains(smartLampInfo.ModelInfo.Id) &&
                                                 project.IsModelFiltered(smartLampInfo.ModelInfo) &&
                                                 GetProjectVoltagesCompatibleWithSmartLamp(smartLampInfo.FixtureProductType).Any())
                        .ToList();
                }

                // Returns a read-only view, so callers share the cached list without being able to
                // change it.
                return filteredSmartLampInfos.AsReadOnly();
            }
        }

        /// <summary>
        /// A load type counts as compatible when either a filtered smart lamp or a filtered linear
        /// lamp of that fixture type supports it. Both sources respect the project filter. The
        /// smart-lamp side reads the cache, while the linear side is recomputed on every call.
        /// </summary>
        public static bool IsLoadTypeCompatibleWithProductType(LoadType loadType, SmartLampFixtureType productType)
        {
            return FilteredSmartLampInfos.Any(info => info.FixtureProductType == productType && info.SupportedLoadType == loadType) ||
                   GetFilteredLinearLampInfos().Any(info => info.FixtureProductType == productType && info.LoadType == loadType);
        }

        /// <summary>
        /// The checks run in a fixed order and the first failing one decides. A model disabled by
        /// its own feature flag is therefore rejected before any location, voltage or device rule
        /// is consulted. Only the two feature-flag rejections write a debug log entry.
        /// </summary>
        public static bool IsModelFiltered(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            if (!modelInfo.IsFeatureFlagEnabled)
            {
                Log.LogDebug("Model: {ModelId} is disabled by FeatureFlag", modelInfo.Id);
                return false;
            }

            // With location override on, the flag may be enabled for any location; otherwise it
            // must be enabled for the project's country. See IsLocationBasedFeatureFlagEnabled.
            if (!IsLocationBasedFeatureFlagEnabled(modelInfo, modelFilterParameters))
            {
                Log.LogDebug("Model: {ModelId} is disabled by FeatureFlag for location: {LocationId}", modelInfo.Id,
                             modelFilterParameters.LocationCityInfo.Id);
                return false;
            }

            // Demo projects skip the per-country override flags entirely.
            if (!modelFilterParameters.IsDemoProject)
            {
                // The override flag depends on the project's country, the model id and the current
                // user's channels. It is looked up across all product list categories.
                var overrideFlagType =
                    GetOverrideFlagTypeForLocation(modelFilterParameters.LocationCityInfo.LocationStateInfo.LocationCountryInfo.Id, modelInfo.Id);
                // AlwaysIncluded falls through to the remaining checks. So does
                // ExcludedWhenOverridden when location override is on; with the override off, that
                // flag rejects the model.
                switch (overrideFlagType)
                {
                    case OverrideFlagType.AlwaysExcluded:
                        return true;
                    case OverrideFlagType.ExcludedWhenOverridden when !modelFilterParameters.IsLocationOverrideEnabled:
                        return false;
                }
            }

            // Models whose first family entry is one of the two relay control zone family types
            // are never offered. A model with no family entries passes this check.
            if (IsUnsupportedDeviceFamily(modelInfo))
            {
                return false;
            }

            // The voltage check comes before the certificate and device checks, so a model with an
            // incompatible voltage never reaches them.
            if (!IsVoltageCompatible(modelInfo, modelFilterParameters))
            {
                return false;
            }

            // Certificates, plug type, temperature unit and the device-kind rules are decided by
            // MeetsAdditionalRequirements.
            return MeetsAdditionalRequirements(modelInfo, modelFilterParameters);
        }

        /// <summary>
        /// Location override widens the check to any location, except for models whose feature flag
        /// type is CameraAPI. Those models still need the flag enabled for the project's own
        /// country.
        /// </summary>
        private static bool IsLocationBasedFeatureFlagEnabled(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            // isUnkCamApi holds whether this model's flag type is CameraAPI. That is the only type
            // exempt from the override widening below.
            var isUnkCamApi = modelInfo.GetFeatureFlagType == FeatureFlagType.CameraAPI;

            if (modelFilterParameters.IsLocationOverrideEnabled && !isUnkCamApi)
            {
                return LocationCountryInfo.IsFeatureFlagEnabledForAnyLocation(modelInfo.GetFeatureFlagType);
            }

            return modelFilterParameters.LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsFeatureFlagEnabledForLocation(modelInfo.GetFeatureFlagType);
        }

        /// <summary>
        /// Reads the country from the currently fetched project, not from filter parameters, so the
        /// result follows whichever project is open.
        /// </summary>
        public static bool IsFeatureFlagEnabledForProjectLocation(FeatureFlagType featureFlagType)
        {
            return Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsFeatureFlagEnabledForLocation(featureFlagType);
        }

        /// <summary>
        /// Starts from the project's available voltages and keeps those compatible with at least
        /// one voltage of the fixture type. If the fixture type has an enabled-voltage list without
        /// VOLTAGESALL, the result is narrowed again to voltages compatible with some entry of that
        /// list. An empty result makes FilteredSmartLampInfos drop lamps of that fixture type.
        /// </summary>
        public static IEnumerable<VoltageTypes> GetProjectVoltagesCompatibleWithSmartLamp(SmartLampFixtureType smartLampFixtureType)
        {
            IEnumerable<VoltageTypes> enabledVoltageTypes;
            // The project is fetched now, but the Where is deferred. Without the narrowing branch
            // below, the filtering runs only when the caller enumerates the result.
            var projectVoltages = Project.Fetch().GetAvailableVoltages()
                .Where(av => smartLampFixtureType.GetFixtureVoltageTypes().Any(fv => fv.IsCompatibleWithVoltage(av)));
            // An enabled list containing VOLTAGESALL leaves the first filter as the only
            // restriction.
            if (smartLampFixtureType.TryGetEnabledVoltageTypeList(out enabledVoltageTypes) && !enabledVoltageTypes.Contains(VoltageTypes.All))
            {
                List<VoltageTypes> result = new List<VoltageTypes>();
                result.AddRange(projectVoltages.Where(e => enabledVoltageTypes.Any(s => s.IsCompatibleWithVoltage(e))));
                // AddRange has already enumerated the narrowed query; the collection expression
                // stores those voltages as the sequence to return.
                projectVoltages = [.. result];
            }

            return projectVoltages;
        }

        /// <summary>
        /// Reads the location override preference on every call, unlike the smart lamp cache. It
        /// passes the project's country, the demo flag and that preference to ProductInfo, which
        /// builds the displayed list.
        /// </summary>
        public static IList<KeyValuePair<String, LoadType>> GetLoadTypesWithDisplayString()
        {
            var project = Project.Fetch();
            var locationOverrideEnabledPreferenceValue =
                Convert.ToBoolean(PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsLocationOverrideEnabled, PreferenceTypes.GoToJobProject));

            return ProductInfo.Instance.GetLoadTypesWithDisplayString(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo,
                                                                       project.IsDemoProject, locationOverrideEnabledPreferenceValue);
        }

        /// <summary>
        /// Takes the same inputs as GetLoadTypesWithDisplayString, but returns ProductInfo's list
        /// of color load types.
        /// </summary>
        public static IList<KeyValuePair<String, LoadType>> GetColorLoadTypesWithDisplayString()
        {
            var project = Project.Fetch();
            var locationOverrideEnabledPreferenceValue =
                Convert.ToBoolean(PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsLocationOverrideEnabled, PreferenceTypes.GoToJobProject));

            return ProductInfo.Instance.GetColorLoadTypesWithDisplayString(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo,
                                                                            project.IsDemoProject, locationOverrideEnabledPreferenceValue);
        }

        /// <summary>
        /// Takes the same inputs as GetLoadTypesWithDisplayString, but returns ProductInfo's list
        /// of intensity load types.
        /// </summary>
        public static IList<KeyValuePair<String, LoadType>> GetIntensityLoadTypesWithDisplayString()
        {
            var project = Project.Fetch();
            var locationOverrideEnabledPreferenceValue =
                Convert.ToBoolean(PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.IsLocationOverrideEnabled, PreferenceTypes.GoToJobProject));

            return ProductInfo.Instance.GetIntensityLoadTypesWithDisplayString(project.LocationCityInfo.LocationStateInfo.LocationCountryInfo,
                                                                                project.IsDemoProject, locationOverrideEnabledPreferenceValue);
        }

        /// <summary>
        /// Load types that support smart lamps are kept only if some filtered smart lamp offers
        /// them; other load types pass through untouched. The list from ProductInfo is modified in
        /// place and then returned.
        /// </summary>
        public static IList<KeyValuePair<string, LoadType>> GetFilteredLoadTypesWithDisplayString()
        {
            var loadTypesWithDisplayStrings = GetLoadTypesWithDisplayString();
            RemoveUnsupportedSmartLampLoads(loadTypesWithDisplayStrings);
            return loadTypesWithDisplayStrings;
        }

        /// <summary>
        /// After the smart-lamp pruning, load types whose legacy check returns true are left out of
        /// a new list. The pruned source list itself still contains them.
        /// </summary>
        public static IList<KeyValuePair<string, LoadType>> GetFilteredIntensityLoadTypesWithDisplayString()
        {
            var loadTypesWithDisplayStrings = GetIntensityLoadTypesWithDisplayString();
            RemoveUnsupportedSmartLampLoads(loadTypesWithDisplayStrings);
            return loadTypesWithDisplayStrings.Where(x => !x.Value.IsLegacyOblania()).ToList();
        }

        /// <summary>
        /// Mutates the given list. For example, if the list holds three smart-lamp load types and
        /// the filtered lamps support only one of them, the other two are removed and every
        /// non-smart-lamp entry stays.
        /// </summary>
        private static void RemoveUnsupportedSmartLampLoads(IList<KeyValuePair<string, LoadType>> loadTypesWithDisplayString)
        {
            // This query is deferred and runs again for each candidate. It reads the cached
            // FilteredSmartLampInfos, so the project is not queried again.
            var validSmartLampLoads = FilteredSmartLampInfos.Where(smartLampInfo => smartLampInfo.SupportedLoadType.SupportsSmartLamp());

            // ToList takes a snapshot of the candidates first, because removing items from the
            // list while enumerating it directly would throw.
            foreach (var item in loadTypesWithDisplayString.Where(x => x.Value.SupportsSmartLamp()).ToList())
            {
                if (!validSmartLampLoads.Any(x => x.SupportedLoadType == item.Value))
                {
                    loadTypesWithDisplayString.Remove(item);
                }
            }
        }

        /// <summary>
        /// Only the first family entry is inspected. The Any call guards the index against an empty
        /// list.
        /// </summary>
        private static bool IsUnsupportedDeviceFamily(ModelInfo modelInfo)
        {
            return modelInfo.FamilyCategoryInfoList.Any() &&
                   (modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.MRF2LatchingRelayControlZone ||
                    modelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.MRF2MaintainedRelayControlZone);
        }

        /// <summary>
        /// A model passes if it supports the project's common or alternate voltage, is
        /// non-configurable, or declares VOLTAGESNONE. A demo project whose common voltage is
        /// VOLTAGESALL accepts every model. Because &amp;&amp; binds tighter than ||, that last
        /// pair forms one clause.
        /// </summary>
        private static bool IsVoltageCompatible(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            return modelInfo.VoltageTypeList.Contains(modelFilterParameters.CommonVoltage) ||
                   modelInfo.VoltageTypeList.Contains(modelFilterParameters.AlternateVoltage) ||
                   modelInfo.VoltageTypeList.Contains(VoltageTypes.NonConfigurable) ||
                   modelInfo.VoltageTypeList.Contains(VoltageTypes.VOLTAGESNONE) ||
                   modelFilterParameters.IsDemoProject && modelFilterParameters.CommonVoltage == VoltageTypes.All;
        }

        /// <summary>
        /// For real projects, certificates must be met and, unless location override is on, the
        /// plug type must be compatible. Demo projects skip both checks. A demo project on
        /// US_FCC_916915_MHz accepts the model outright and skips the temperature and device checks
        /// as well.
        /// </summary>
        private static bool MeetsAdditionalRequirements(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            if (!modelFilterParameters.IsDemoProject)
            {
                if (!ModelMeetsCertificatesRequirementsForLocationCity(modelInfo, modelFilterParameters.LocationCityInfo))
                {
                    return false;
                }

                // The plug test applies only to the models that
                // ShouldCheckTransformerPlugCompatibility selects, and only when location override
                // is off.
                if (!modelFilterParameters.IsLocationOverrideEnabled && ShouldCheckTransformerPlugCompatibility(modelInfo) &&
                    !IsTransformerPlugCompatible(modelInfo, modelFilterParameters))
                {
                    return false;
                }
            }
            else if (modelFilterParameters.RfFrequency == RFFrequencyType.US_FCC_916915_MHz)
            {
                return true;
            }

            // Reached by real projects that passed the checks above, and by demo projects on any
            // other RF frequency.
            if (!IsTemperatureUnitCompatible(modelInfo, modelFilterParameters))
            {
                return false;
            }

            return MeetsDeviceSpecificRequirements(modelInfo, modelFilterParameters);
        }

        /// <summary>
        /// True only for models with a plug type that are either an enclosure device other than
        /// PowerPak_PI, or a control station device other than PowPakPluginSeetloRelayReceptacle.
        /// PowerPak_PI devices are instead matched against the location's plugs in
        /// MeetsEnclosureDeviceRequirements.
        /// </summary>
        private static bool ShouldCheckTransformerPlugCompatibility(ModelInfo modelInfo)
        {
            return modelInfo.PlugTypeInfo != null &&
                   (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.PowerPak_PI ||
                    modelInfo.ControlStationDeviceInfo != null &&
                   !(modelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.PowPakPluginSeetloRelayReceptacle));
        }

        private static bool IsTransformerPlugCompatible(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            // The location's plug list must contain the model's plug type. The caller has already
            // required PlugTypeInfo to be non-null.
            return modelFilterParameters.LocationCityInfo.TransformerPlugs.Exists(p => p.TransformerType == modelInfo.PlugTypeInfo!.TransformerPlugType);
        }

        private static bool IsTemperatureUnitCompatible(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            // Models with no temperature unit always pass. Otherwise the model's unit must equal
            // the project's unit.
            return modelInfo.TemperatureUnitInfo == null ||
                   modelInfo.TemperatureUnitInfo.TemperatureUnit == modelFilterParameters.TemperatureUnitType;
        }

        /// <summary>
        /// Only the first device kind the model has is checked, in this order: control station,
        /// enclosure device, ceiling device, sensor, sensor group, enclosure. A model with none of
        /// these passes.
        /// </summary>
        private static bool MeetsDeviceSpecificRequirements(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            if (modelInfo.ControlStationDeviceInfo != null)
            {
                return MeetsControlStationRequirements(modelInfo.ControlStationDeviceInfo, modelFilterParameters);
            }

            if (modelInfo.EnclosureDeviceInfo != null)
            {
                return MeetsEnclosureDeviceRequirements(modelInfo.EnclosureDeviceInfo, modelInfo, modelFilterParameters);
            }

            if (modelInfo.CeilingDeviceInfo != null)
            {
                return MeetsCeilingDeviceRequirements(modelInfo.CeilingDeviceInfo, modelFilterParameters);
            }

            if (modelInfo.FirstSensorInfo != null)
            {
                return MeetsSensorRequirements(modelInfo.FirstSensorInfo, modelFilterParameters);
            }

            if (modelInfo.SensorGroupInfo != null)
            {
                return MeetsSensorGroupRequirements(modelInfo.SensorGroupInfo, modelFilterParameters);
            }

            return modelInfo.EnclosureInfo == null || MeetsEnclosureRequirements(modelInfo.EnclosureInfo);
        }

        /// <summary>
        /// The device's RF frequency must be allowed in the project. After that, demo projects and
        /// devices that need no smart load ballast pass. Otherwise every ballast bit the device
        /// requires must be set in the location's ballast value: bits 0110 against a location value
        /// of 0111 give 0110 and pass, while against 0100 they give 0100 and fail.
        /// </summary>
        private static bool MeetsControlStationRequirements(ControlStationDeviceInfo info, ModelFilterParameters parameters)
        {
            return ISRFFrequencySupportedInProject(info.RFFrequency, parameters.RfFrequency) &&
                   (parameters.IsDemoProject || info.SmartLoadBallast == SmartLoadBallast.NotRequired ||
                    (info.SmartLoadBallast & parameters.LocationCityInfo.SmartLoadBallast) == info.SmartLoadBallast);
        }

        /// <summary>
        /// PowerPak_PI devices are accepted only if the model is among the plug-in power supplies
        /// for the location's transformer plugs. Other enclosure devices use the same frequency and
        /// ballast rule as control stations.
        /// </summary>
        private static bool MeetsEnclosureDeviceRequirements(EnclosureDeviceInfo info, ModelInfo modelInfo, ModelFilterParameters parameters)
        {
            if (info.EnclosureDeviceType == EnclosureDeviceType.PowerPak_PI)
            {
                // Collects the plug types of all the location's transformer plugs, so a supply
                // matching any of them qualifies.
                var plugPowerSupplies = GetPluginPowerSupplies(parameters.LocationCityInfo.TransformerPlugs.Select(i => i.TransformerType).ToList());
                return plugPowerSupplies.Contains(modelInfo);
            }
            return ISRFFrequencySupportedInProject(info.RFFrequency, parameters.RfFrequency) &&
                      (parameters.IsDemoProject || info.SmartLoadBallast == SmartLoadBallast.NotRequired ||
                       (info.SmartLoadBallast & parameters.LocationCityInfo.SmartLoadBallast) == info.SmartLoadBallast);

        }
        /// <summary>
        /// Uses the same RF frequency and smart load ballast rule as control station devices, with
        /// demo projects bypassing the ballast part.
        /// </summary>
        private static bool MeetsCeilingDeviceRequirements(CeilingDeviceInfo info, ModelFilterParameters parameters)
        {
            return ISRFFrequencySupportedInProject(info.RFFrequency, parameters.RfFrequency) &&
                   (parameters.IsDemoProject || info.SmartLoadBallast == SmartLoadBallast.NotRequired ||
                    (info.SmartLoadBallast & parameters.LocationCityInfo.SmartLoadBallast) == info.SmartLoadBallast);
        }

        /// <summary>
        /// Sensors are checked only for RF frequency; ballast does not apply to them.
        /// </summary>
        private static bool MeetsSensorRequirements(SensorInfo info, ModelFilterParameters parameters)
        {
            return ISRFFrequencySupportedInProject(info.RFFrequency, parameters.RfFrequency);
        }

        /// <summary>
        /// Sensor groups are checked only for RF frequency, taken from their RFFrequencyType value.
        /// </summary>
        private static bool MeetsSensorGroupRequirements(SensorGroupInfo info, ModelFilterParameters parameters)
        {
            return ISRFFrequencySupportedInProject(info.RFFrequencyType, parameters.RfFrequency);
        }

        /// <summary>
        /// The two mechanical power panel types pass only if PowerPanelCalculator supports them. QS
        /// DIN rail panels pass only if QSPanelSolutionCalculator supports them. Every other
        /// enclosure passes.
        /// </summary>
        private static bool MeetsEnclosureRequirements(EnclosureInfo info)
        {
            if (info.EnclosureType == EnclosureType.MechanicalZCPowerPanel || info.EnclosureType == EnclosureType.MechanicalPowerPanel)
            {
                return PowerPanelCalculator.Instance.IsPanelSupported(info.EnclosureType);
            }

            return !info.EnclosureType.IsQSDinRailPanel() || QSPanelSolutionCalculator.Instance.IsPanelSupported(info.EnclosureType);
        }

        /// <summary>
        /// Devices with frequency NONE work in any project. Otherwise the project's frequency, used
        /// as a flag set, must contain every bit of the device's frequency. For example, a project
        /// combining two frequency flags accepts devices on either one of them.
        /// </summary>
        public static bool ISRFFrequencySupportedInProject(RFFrequencyType deviceFrequency, RFFrequencyType projectFrequency)
        {
            var found = false;
            if (deviceFrequency == RFFrequencyType.None || projectFrequency.HasFlag(deviceFrequency))
            {
                found = true;
            }

            return found;
        }

        /// <summary>
        /// Starts from AlwaysIncluded and scans every category of every product list type that has
        /// categories. Each category that holds an override for the model recomputes the flag, so
        /// when several categories hold the model, the last one visited wins.
        /// </summary>
        public static OverrideFlagType GetOverrideFlagTypeForLocation(uint countryId, uint modelInfoId)
        {
            var overrideFlagType = OverrideFlagType.AlwaysIncluded;
            foreach (ProductInfoModelInfoListType productInfoModelInfoListType in Enum.GetValues(typeof(ProductInfoModelInfoListType)))
            {
                var productInfoModelInfoList = ProductInfo.Instance.GetModelInfoList(productInfoModelInfoListType);
                // List types with no list, or with no categories, are skipped.
                if (productInfoModelInfoList != null && productInfoModelInfoList.GetModelInfoListCategories().Count > 0)
                {
                    foreach (var productInfoModelInfoListCategoryId in GetAllProductInfoModelInfoCategories(productInfoModelInfoListType))
                    {
                        var productInfoModelInfoListCategory =
                            ProductInfoModelInfoListCategory.Fetch(productInfoModelInfoListCategoryId);
                        if (productInfoModelInfoListCategory.OverrideFilterInfoList.ContainsKey(modelInfoId))
                        {
                            var overrideFilterInfo = productInfoModelInfoListCategory.OverrideFilterInfoList[modelInfoId].Value;
                            // The user's channels are converted to platform types, then
                            // intersected with the model's own platform types before the override
                            // is evaluated for the country.
                            var userChannelType = ToolboxPlatformTypesExtenstionMethods.GetSupportedToolboxPlatformTypesForChannelType(
                                UserManager.Instance.GetCurrentUser().ChannelTypes);
                            userChannelType &= ModelInfoController.GetController().GetModelInfo(modelInfoId).ToolboxPlatformTypes;
                            overrideFlagType = overrideFilterInfo.GetOverrideFlagType(countryId, userChannelType);
                        }
                    }
                }
            }
            return overrideFlagType;
        }

        /// <summary>
        /// A model fails if any certificate required by the project's country is listed as
        /// unavailable for it. A country with no required certificates accepts every model.
        /// </summary>
        private static bool ModelMeetsCertificatesRequirementsForLocationCity(ModelInfo modelInfo, LocationCityInfo locationCityInfo)
        {
            foreach (var certificationInfo in locationCityInfo.LocationStateInfo.LocationCountryInfo.RequiredCertificateInfos)
            {
                if (modelInfo.UnavailableCertificateInfos.Contains(certificationInfo))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Wraps the single plug type in a list and delegates to the private list overload.
        /// </summary>
        public static List<ModelInfo> GetPluginPowerSupplies(TransformerType transformerType)
        {
            return GetPluginPowerSupplies(new List<TransformerType> { transformerType });
        }

        /// <summary>
        /// Not cached. The Where is deferred, so every enumeration re-evaluates against the project
        /// fetched at call time and against the product id list.
        /// </summary>
        public static IEnumerable<LinearLampInfo> GetFilteredLinearLampInfos()
        {
            var project = Project.Fetch();
            return LinearLampInfo.LinearLampInfoList.Where(fpi =>
                ProductInfo.Instance.AllModelInfoIds.Contains(fpi.ModelInfo.Id) && project.IsModelFiltered(fpi.ModelInfo));
        }

        /// <summary>
        /// Uses the country-specific platform types for the model, or the model's own types when
        /// the country defines none. It then clears every type marked not available in the
        /// project's country. For example, own types A|B with B unavailable in the country give A.
        /// </summary>
        public static ToolboxPlatformTypes GetLocationBasedToolboxPlatformTypesForModel(ModelInfo modelInfo)
        {
            var locationCountryInfo = Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo;

            var locationBasedToolboxPlatformTypes =
                ProductInfo.Instance.GetLocationBasedToolboxPlatformTypesForModel(locationCountryInfo.Id, modelInfo.Id);

            // None means the country has no specific entry for this model, so the model's own
            // platform types are used.
            if (locationBasedToolboxPlatformTypes == ToolboxPlatformTypes.None)
            {
                locationBasedToolboxPlatformTypes = modelInfo.ToolboxPlatformTypes;
            }

            // The country's unavailable types are removed even when the model's own types were
            // used.
            locationBasedToolboxPlatformTypes &= ~GetNotAvailableToolboxPlatformTypesForLocation();

            return locationBasedToolboxPlatformTypes;
        }

        /// <summary>
        /// A plug-in power unit qualifies when its plug type is in the list, when the list contains
        /// NotApplicable, or when its enclosure is a simple or standard plug-in power supply. In
        /// every case it must also be assignable to all devices.
        /// </summary>
        private static List<ModelInfo> GetPluginPowerSupplies(List<TransformerType> transformerTypes)
        {
            var pluginPowerSupplies = new List<ModelInfo>();

            foreach (var modelInfo in ProductInfo.Instance.GetModelInfoList(ModelInfoListType.PlugInPowerSupply))
            {
                // Because || short-circuits, a NotApplicable list or a simple plug-in supply
                // matches before PlugTypeInfo is read. Any other model that reaches the third test
                // must have PlugTypeInfo.
                if (transformerTypes.Contains(TransformerType.NotApplicable) ||
                    modelInfo.EnclosureInfo.EnclosureType == EnclosureType.SimplePlugInPowerSupply ||
                    transformerTypes.Contains(modelInfo.PlugTypeInfo!.TransformerPlugType) ||
                    modelInfo.EnclosureInfo.EnclosureType == EnclosureType.PlugInPowerSupply)
                {
                    // Every candidate must carry PowerSupplyInfo, because it is dereferenced
                    // directly. Supplies that cannot be assigned to all devices are left out.
                    if (modelInfo.PowerSupplyInfo!.CanBeAssignedToAllDevices)
                    {
                        pluginPowerSupplies.Add(modelInfo);
                    }
                }
            }

            return pluginPowerSupplies;
        }

        /// <summary>
        /// Starts from the plug-in supplies for one plug type, then appends every mechanical power
        /// panel model without any filtering.
        /// </summary>
        public static List<ModelInfo> GetPluginPowerSuppliesPowerAndPanels(TransformerType transformerType)
        {
            var pluginPowerSupplies = GetPluginPowerSupplies(new List<TransformerType> { transformerType });

            //Add all Panels to PowerSupplies
            foreach (var modelInfo in ProductInfo.Instance.GetModelInfoList(ModelInfoListType.PowerSupplyPanel))
            {
                pluginPowerSupplies.Add(modelInfo);
            }

            return pluginPowerSupplies;
        }

        /// <summary>
        /// Collects QSM enclosures that pass IsModelFiltered and have at least one family entry
        /// with a nonzero family type. When the selected model is a junction-box enclosure device,
        /// each result that has an alternate mount model is replaced in place by that alternate,
        /// keeping its position.
        /// </summary>
        public static IEnumerable<ModelInfo> GetQSMModelInfoCollection(ModelInfo selectedModelInfo, ModelFilterParameters modelFilterParameters)
        {
            var modelCollection = ProductInfo.Instance.GetModelInfoList(ModelInfoListType.Equipment);
            IList<ModelInfo> typeFilteredCollection = new List<ModelInfo>();
            typeFilteredCollection = modelCollection
                .Where(s => s.EnclosureInfo != null && s.EnclosureInfo.EnclosureType == EnclosureType.QSM && IsModelFiltered(s, modelFilterParameters))
                .ToList();
            // Family entries whose type casts to zero do not count, so models with only such
            // entries are dropped.
            typeFilteredCollection = typeFilteredCollection.Where(q => q.FamilyCategoryInfoList.FirstOrDefault(f => (uint)f.FamilyType != 0) != null)
                .ToList();

            if (selectedModelInfo.EnclosureDeviceInfo != null && selectedModelInfo.EnclosureDeviceInfo.IsJBoxModel)
            {
                // Replacing at the same index keeps the count unchanged. Each original entry is
                // visited once, and an inserted alternate is not revisited.
                for (int i = 0; i < typeFilteredCollection.Count; i++)
                {
                    ModelInfo modelInfo = typeFilteredCollection[i];
                    // In this branch every QSM result must carry EnclosureDeviceInfo, because it
                    // is dereferenced directly.
                    if (modelInfo.EnclosureDeviceInfo!.AlternateMountModel != null)
                    {
                        var index = typeFilteredCollection.IndexOf(modelInfo);
                        typeFilteredCollection.Remove(modelInfo);
                        typeFilteredCollection.Insert(index, modelInfo.EnclosureDeviceInfo.AlternateMountModel);
                    }
                }

                typeFilteredCollection = typeFilteredCollection as List<ModelInfo>;
            }

            return typeFilteredCollection;
        }

        /// <summary>
        /// Returns control station devices of the given type that pass IsModelFiltered. The query
        /// is deferred, so the filter runs each time the result is enumerated.
        /// </summary>
        public static IEnumerable<ModelInfo> GetPluginPowPakModelInfoCollection(ControlStationDeviceType csdType,
            ModelFilterParameters modelFilterParameters)
        {
            var modelCollection = ProductInfo.Instance.GetModelInfoList(ModelInfoListType.ControlStationDevices);
            return modelCollection.Where(s => s.ControlStationDeviceInfo != null && s.ControlStationDeviceInfo.ControlStationDeviceType == csdType &&
                                               IsModelFiltered(s, modelFilterParameters));
        }

        /// <summary>
        /// Narrows by the first family entry only. Every matching model must have at least one
        /// family entry, or the index throws.
        /// </summary>
        public static IEnumerable<ModelInfo> GetPlugInPowPakModelInfoCollection(ControlStationDeviceType csdType, FamilyType familyType,
            ModelFilterParameters modelFilterParameters)
        {
            var modelCollection = GetPluginPowPakModelInfoCollection(csdType, modelFilterParameters);
            return modelCollection.Where(model => model.FamilyCategoryInfoList[0].FamilyType == familyType);
        }

        /// <summary>
        /// Every PowPakDeviceInfo must carry a control station device, because the type test
        /// dereferences it before the filter runs. The result is materialised into a list.
        /// </summary>
        public static IEnumerable<PowPakDeviceInfo> GetRFRelayModuleModelInfoCollection(ControlStationDeviceType csdType,
            ModelFilterParameters modelFilterParameters)
        {
            var filterModels = new List<PowPakDeviceInfo>();
            var powPakDeviceInfos = PowPakDeviceInfo.GetAllPowPakDeviceInfos();
            filterModels = powPakDeviceInfos.Where(s => s.ModelInfo.ControlStationDeviceInfo!.ControlStationDeviceType == csdType &&
                                                        IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();
            return filterModels;
        }

        /// <summary>
        /// Requires the accessory's model id to be among the ids from
        /// GetAllModelInfoIdsForProductMode, its control station type to match, and IsModelFiltered
        /// to pass. The result is materialised.
        /// </summary>
        public static IEnumerable<AccessoryInfo> GetAccessoryInfoCollection(ControlStationDeviceType csdType,
            ModelFilterParameters modelFilterParameters)
        {
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProductMode();
            var filterModels = ModelInfoController.GetController().Instance.AllAccessoryInfos;
            return filterModels.Where(s => prodcutModelIdsList.Contains(s.ModelInfo.Id) &&
                                           s.ModelInfo.ControlStationDeviceInfo!.ControlStationDeviceType == csdType &&
                                           IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();
        }

        /// <summary>
        /// Requires both a non-international project and the matching flag in the current user's
        /// channels.
        /// </summary>
        public static bool IsOblaniaSystemAvailable()
        {
            return !Project.Fetch().IsInternationalLocation && UserManager.Instance.GetCurrentUser().ChannelTypes.HasFlag(ChannelTypes.OblaniaSystemChannel);
        }

        /// <summary>
        /// Returns third-party downstream receptacle control stations that pass the filter. The
        /// query is deferred, so it runs when enumerated.
        /// </summary>
        public static IEnumerable<ModelInfo> GetTPViveReceptacleCollection(ModelFilterParameters modelFilterParameters)
        {
            var modelCollection = ProductInfo.Instance.GetModelInfoList(ModelInfoListType.ControlStationDevices);
            var tpViveGroupTypeCollection = modelCollection.Where(s => s.ControlStationDeviceInfo != null &&
                                                                        s.ControlStationDeviceInfo.ControlStationDeviceType.IsThirdPartyDownStreamReceptacle() &&
                                                                        IsModelFiltered(s, modelFilterParameters));

            return tpViveGroupTypeCollection;
        }

        /// <summary>
        /// Keeps QS_ESN enclosure devices that pass the filter and give the same ESN2 check result
        /// as the selected model, so the two kinds never appear together.
        /// </summary>
        public static IEnumerable<ModelInfo> GetESNEcoModelInfoCollection(ModelInfo selectedModelInfo, ModelFilterParameters modelFilterParameters)
        {
            return ProductInfo.Instance.GetModelInfoList(ModelInfoListType.Equipment).Where(s => s.EnclosureDeviceInfo != null &&
                                                                s.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QS_ESN &&
                                                                s.EnclosureDeviceInfo.ModelInfo.IsAthenaESN2() == selectedModelInfo.IsAthenaESN2() &&
                                                                IsModelFiltered(s, modelFilterParameters));
        }

        /// <summary>
        /// Base query for enclosure lists of one type, including AvailableQP2ModelCollection. It is
        /// deferred and filters on each enumeration.
        /// </summary>
        public static IEnumerable<ModelInfo> GetEnclosureModelInfoCollection(EnclosureType encType, ModelFilterParameters modelFilterParameters)
        {
            return ProductInfo.Instance.GetModelInfoList(ModelInfoListType.Equipment).Where(s => s.EnclosureInfo != null &&
                                                                                                  s.EnclosureInfo.EnclosureType == encType &&
                                                                                                  IsModelFiltered(s, modelFilterParameters));
        }


        /// <summary>
        /// Returns enclosure-list models whose enclosure device matches the given type and which
        /// pass the filter.
        /// </summary>
        public static IEnumerable<ModelInfo> GetModelInfoCollectionForEnclosureDeviceType(EnclosureDeviceType enclosureDeviceType,
            ModelFilterParameters modelFilterParameters)
        {
            return ProductInfo.Instance.GetModelInfoList(ModelInfoListType.Equipment).Where(s => s.EnclosureDeviceInfo != null &&
                                                                                s.EnclosureDeviceInfo.EnclosureDeviceType == enclosureDeviceType &&
                                                                                IsModelFiltered(s, modelFilterParameters));
        }

        /// <summary>
        /// Narrows the device-type query by the first family entry only. Matching models must have
        /// at least one family entry.
        /// </summary>
        public static IEnumerable<ModelInfo> GetModelInfoCollectionForEnclosureDeviceType(EnclosureDeviceType enclosureDeviceType,
            FamilyType familyType, ModelFilterParameters modelFilterParameters)
        {
            var filteredCollection = GetModelInfoCollectionForEnclosureDeviceType(enclosureDeviceType, modelFilterParameters);
            return filteredCollection.Where(model => model.FamilyCategoryInfoList[0].FamilyType == familyType);
        }

        /// <summary>
        /// Only the first family entry's category type is compared. Every enclosure passing the
        /// filter must have at least one family entry.
        /// </summary>
        public static IEnumerable<ModelInfo> GetEnclosureModelsForFamilyCategoryType(FamilyCategoryType familyCategoryType,
            ModelFilterParameters modelFilterParameters)
        {
            var filteredCollection = ProductInfo.Instance.GetModelInfoList(ModelInfoListType.Equipment)
                                                     .Where(s => s.EnclosureInfo != null && IsModelFiltered(s, modelFilterParameters));

            return filteredCollection.Where(model => model.FamilyCategoryInfoList[0].FamilyCategoryType == familyCategoryType);
        }

        /// <summary>
        /// Returns the platform types that ProductInfo marks as not available in the project's
        /// country. GetLocationBasedToolboxPlatformTypesForModel removes them.
        /// </summary>
        public static ToolboxPlatformTypes GetNotAvailableToolboxPlatformTypesForLocation()
        {
            var locationCountryInfo = Project.Fetch().LocationCityInfo.LocationStateInfo.LocationCountryInfo;

            return ProductInfo.Instance.GetLocationBasedNotAvailableToolboxPlatformTypes(locationCountryInfo.Id);
        }

        /// <summary>
        /// Keeps sensor filter entries in the family group that are in the product's id list,
        /// allowed for the user's channel, and pass the filter. If none survive, the entry for the
        /// requested id is returned unfiltered when it exists, so the caller still sees the current
        /// model; otherwise the result is empty.
        /// </summary>
        public static IEnumerable<SensorFilterInfo> GetSensorFilterInfosForFamilyGroup(uint modelInfoID, ModelFilterParameters modelFilterParameters)
        {
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
            var modelInfoList = SensorFilterInfo.GetSensorFilterInfosForFamilyGroup(modelInfoID)
                                                .Where(s => prodcutModelIdsList.Contains(s.Id) && IsModelInfoAllowedForUserChannel(s.ModelInfo) &&
                                                            IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();
            if (modelInfoList.Count == 0)
            {
                var filterInfo = SensorFilterInfo.Fetch(modelInfoID);
                if (filterInfo != null)
                {
                    modelInfoList.Add(filterInfo);
                }
            }

            return modelInfoList;
        }

        /// <summary>
        /// Applies the same checks and fallback as the sensor filter list, and also orders by
        /// SortOrder. The fallback entry is added after the ordering.
        /// </summary>
        public static IEnumerable<InWallSensorFilterInfo> GetInWallSensorFilterInfosForFamilyGroup(uint modelInfoID, ModelFilterParameters modelFilterParameters)
        {
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
            var modelInfoList = InWallSensorFilterInfo.GetInWallSensorFilterInfosForFamilyGroup(modelInfoID)
                                                      .Where(s => prodcutModelIdsList.Contains(s.Id) && IsModelInfoAllowedForUserChannel(s.ModelInfo) &&
                                                                  IsModelFiltered(s.ModelInfo, modelFilterParameters))
                                                      .OrderBy(model => model.SortOrder).ToList();
            if (modelInfoList.Count == 0)
            {
                var filterInfo = InWallSensorFilterInfo.Fetch(modelInfoID);
                if (filterInfo != null)
                {
                    modelInfoList.Add(filterInfo);
                }
            }

            return modelInfoList;
        }

        /// <summary>
        /// Only IsModelFiltered is applied here, with no product-id or channel check. The same
        /// single-entry fallback applies when nothing passes.
        /// </summary>
        public static IEnumerable<KeypadFilterInfo> GetKeypadFilterInfosForFamily(uint modelInfoID, ModelFilterParameters modelFilterParameters)
        {
            var modelInfoList = KeypadFilterInfo.GetKeypadFilterInfosForFamily(modelInfoID)
                                                .Where(s => IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();

            if (modelInfoList.Count == 0)
            {
                var filterInfo = KeypadFilterInfo.Fetch(modelInfoID);
                if (filterInfo != null)
                {
                    modelInfoList.Add(filterInfo);
                }
            }
            return modelInfoList;
        }

        public static IEnumerable<KeypadFilterInfo> GetKeypadFilterInfoInSameFamilyGroup(uint modelInfoId)
        {
            return KeypadFilterInfo.GetKeypadFilterInfoInSameFamilyGroup(modelInfoId);
        }

        /// <summary>
        /// Unlike the enclosure family queries, this matches the family type against any family
        /// entry, not just the first.
        /// </summary>
        public static IEnumerable<ModelInfo> GetControlStationDeviceModelsForFamily(FamilyType familyType, ModelFilterParameters modelFilterParameters)
        {
            var modelCollection = ProductInfo.Instance.GetModelInfoList(ModelInfoListType.ControlStationDevices);

            return modelCollection.Where(s => s.FamilyCategoryInfoList.Any(fci => fci.FamilyType.Equals(familyType)) &&
                                              IsModelFiltered(s, modelFilterParameters));
        }

        /// <summary>
        /// Applies the product-id and filter checks but no channel check. The requested entry is
        /// used as the fallback when nothing passes.
        /// </summary>
        public static IEnumerable<PalladiomFilterInfo> GetPalladiumFilterInfosForFamily(uint modelInfoID, ModelFilterParameters modelFilterParameters)
        {
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProduct();

            var modelInfoList = PalladiomFilterInfo.GetPalladiumFilterInfosForFamily(modelInfoID).Where(s => prodcutModelIdsList.Contains(s.Id) &&
                                                                                         IsModelFiltered(s.ModelInfo, modelFilterParameters))
                                                                                     .ToList();
            if (modelInfoList.Count == 0)
            {
                var filterInfo = PalladiomFilterInfo.Fetch(modelInfoID);
                if (filterInfo != null)
                {
                    modelInfoList.Add(filterInfo);
                }
            }

            return modelInfoList;
        }

        /// <summary>
        /// Applies only the project filter, with the same single-entry fallback for the requested
        /// id.
        /// </summary>
        public static IEnumerable<GrafikEyeFilterInfo> GetGrafikEyeFilterInfosForFamilyGroup(uint modelInfoID,
            ModelFilterParameters modelFilterParameters)
        {
            var modelInfoList = GrafikEyeFilterInfo.GetGrafikEyeFilterInfosForFamilyGroup(modelInfoID)
                                                   .Where(s => IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();

            if (modelInfoList.Count == 0)
            {
                var filterInfo = GrafikEyeFilterInfo.Fetch(modelInfoID);
                if (filterInfo != null)
                {
                    modelInfoList.Add(filterInfo);
                }
            }

            return modelInfoList;
        }

        /// <summary>
        /// Applies only the project filter, with the same single-entry fallback for the requested
        /// id.
        /// </summary>
        public static IEnumerable<QSSliderFilterInfo> GetQSSliderFilterInfosForFamilyGroup(uint modelInfoID,
            ModelFilterParameters modelFilterParameters)
        {
            var modelInfoList = QSSliderFilterInfo.GetQSSliderFilterInfosForFamilyGroup(modelInfoID).ToList()
                                                  .Where(s => IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();

            if (modelInfoList.Count == 0)
            {
                var filterInfo = QSSliderFilterInfo.Fetch(modelInfoID);
                if (filterInfo != null)
                {
                    modelInfoList.Add(filterInfo);
                }
            }

            return modelInfoList;
        }

        /// <summary>
        /// Only membership in the product's id list is checked. There is no project filter and no
        /// fallback entry.
        /// </summary>
        public static IEnumerable<ViertiFilterInfo> GetViertiFilterInfosForFamilyGroup(uint modelInfoID)
        {
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
            return ViertiFilterInfo.GetViertiFilterInfosForFamilyGroup(modelInfoID)
                                   .Where(s => prodcutModelIdsList.Contains(s.Id));
        }

        /// <summary>
        /// Applies only the project filter, with no fallback, so an empty list is possible.
        /// GetTableTopFilterInfo fetches a single entry instead.
        /// </summary>
        public static IEnumerable<TableTopFilterInfo> GetTableTopFilterInfosForFamilyGroup(uint modelInfoID,
            ModelFilterParameters modelFilterParameters)
        {
            return TableTopFilterInfo.GetTableTopFilterInfosForFamilyGroup(modelInfoID).ToList()
                                     .Where(s => IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();
        }

        public static TableTopFilterInfo? GetTableTopFilterInfo(uint modelInfoID)
        {
            return TableTopFilterInfo.Fetch(modelInfoID);
        }

        /// <summary>
        /// Returns the shade communication types that ProductInfo holds, read-only and unfiltered.
        /// </summary>
        public static ReadOnlyCollection<ShadeCommunicationType> GetAvailableShadeCommunicationTypes()
        {
            return ProductInfo.Instance.ShadeCommunicationTypes;
        }

        /// <summary>
        /// A user with no channel types is treated as having shade models available. Otherwise, the
        /// shades whose enclosure platform types map to at least one of the user's channels must
        /// cover at least one of the product's shade types, and at least one of its communication
        /// types.
        /// </summary>
        public static bool AreShadeModelsAvailable()
        {
            bool found = true;
            if (UserManager.Instance.GetCurrentUser().ChannelTypes != ChannelTypes.NONE)
            {
                // This query is deferred, so each projection and intersection below runs the
                // channel filter again.
                var modelCollection = ModelInfoController.GetController().Instance.AllShadeInfos.Where(
                    shade => (shade.ShadeEnclosureModelInfo.ToolboxPlatformTypes.GetSupportedChannelTypes() &
                              UserManager.Instance.GetCurrentUser().ChannelTypes) != 0);

                var availableShadeTypes = modelCollection.Select(f => f.ShadeType);
                var availableShadeCommunicationType = modelCollection.Select(f => f.ShadeCommunicationType);

                if (availableShadeTypes.Intersect(ProductInfo.Instance.ShadeTypes).Count() == 0 ||
                    availableShadeCommunicationType.Intersect(ProductInfo.Instance.ShadeCommunicationTypes).Count() == 0)
                {
                    found = false;
                }
            }

            return found;
        }

        /// <summary>
        /// True when any shade detail known to ShadeTypeCalculator belongs to the AlenaDrapery shade
        /// group.
        /// </summary>
        public static bool IsAlenaDraperyShadeAllowed()
        {
            return ShadeTypeCalculator.Instance.ShadeDetailInfos.Any(info => info.ShadeType.GetShadeGroupTypeForShadeType() == ShadeGroupType.AlenaDrapery);
        }

        /// <summary>
        /// Starts from the model's own channel check. When that passes and a project is loaded, the
        /// location-based platform types must also map to at least one of the user's channels. A
        /// user with channel NONE is not restricted by this location step.
        /// </summary>
        public static bool IsModelInfoAllowedForUserChannel(ModelInfo modelInfo)
        {
            var isModelInfoAllowed = modelInfo.IsModelInfoAllowedForUserChannel();
            if (isModelInfoAllowed && Project.Fetch() != null)
            {
                var platformTypes = GetLocationBasedToolboxPlatformTypesForModel(modelInfo);
                var channelType = UserManager.Instance.GetCurrentUser().ChannelTypes;

                if (channelType != ChannelTypes.NONE && (platformTypes.GetSupportedChannelTypes() & channelType) == ChannelTypes.NONE)
                {
                    isModelInfoAllowed = false;
                }
            }

            return isModelInfoAllowed;
        }

        /// <summary>
        /// Only membership in the product's id list is checked. There is no project filter, channel
        /// check or fallback.
        /// </summary>
        public static IEnumerable<EcoSystemControlsFilterInfo> GetEcoSystemControlsFilterInfosForFamilyGroup(uint modelInfoID)
        {
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProduct();

            return EcoSystemControlsFilterInfo.GetEcoSystemControlsFilterInfosForFamilyGroup(modelInfoID)
                                              .Where(s => prodcutModelIdsList.Contains(s.Id));
        }

        /// <summary>
        /// Requires the product id, the channel check and the project filter, with the same
        /// single-entry fallback as the sensor filter list.
        /// </summary>
        public static IEnumerable<PicoFilterInfo> GetPicoFilterInfosForFamilyGroup(uint modelInfoID, ModelFilterParameters modelFilterParameters)
        {
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
            var modelInfoList = PicoFilterInfo.GetPicoFilterInfosForFamilyGroup(modelInfoID)
                                              .Where(s => prodcutModelIdsList.Contains(s.Id) &&
                                                          IsModelInfoAllowedForUserChannel(s.ModelInfo) &&
                                                          IsModelFiltered(s.ModelInfo, modelFilterParameters)).ToList();
            if (modelInfoList.Count == 0)
            {
                var filterInfo = PicoFilterInfo.Fetch(modelInfoID);
                if (filterInfo != null)
                {
                    modelInfoList.Add(filterInfo);
                }
            }

            return modelInfoList;
        }

        /// <summary>
        /// Returns the family-category siblings of the model that are in the product's id list and
        /// pass the filter, materialised into a list.
        /// </summary>
        public static IList<ModelInfo> GetCompatibleModelInfosBasedOnLocationAndProduct(ModelInfo modelInfo, ModelFilterParameters modelFilterParameters)
        {
            var familyCategoryModelInfoList = modelInfo.FamilyCategoryModelInfoList;
            var prodcutModelIdsList = ProductInfo.Instance.GetAllModelInfoIdsForProduct();
            var filteredList = familyCategoryModelInfoList.Where(s => prodcutModelIdsList.Contains(s.Id)
                                                                      && IsModelFiltered(s, modelFilterParameters));
            return filteredList.ToList();
        }

        /// <summary>
        /// Keeps only models that are in the first category of the product master list and pass
        /// IsModelFiltered, preserving the input order. The master ids are read anew on every call,
        /// not from the cached field.
        /// </summary>
        public static ReadOnlyCollection<ModelInfo> FilterModelInfos(ReadOnlyCollection<ModelInfo> modelInfos,
            ModelFilterParameters modelFilterParameters)
        {
            var filteredModelInfos = new List<ModelInfo>();
            ReadOnlyCollection<uint> allModelInfoIdsForProductMasterList = ProductInfo.Instance.GetModelInfoList(ProductInfoModelInfoListType.ProductMasterList)
                                                                                       .GetModelInfoListCategories()[0].ModelInfoIDs;

            foreach (var modelInfo in modelInfos)
            {
                if ((allModelInfoIdsForProductMasterList.Contains(modelInfo.Id)) && IsModelFiltered(modelInfo, modelFilterParameters))
                {
                    filteredModelInfos.Add(modelInfo);
                }
            }
            return filteredModelInfos.AsReadOnly();
        }

        /// <summary>
        /// Replaces every model list in ProductInfo with its filtered version. For a missing list
        /// type, GetModelInfoList is called first; existence is then checked again, and the type is
        /// skipped if it is still absent. The family category lookups are reset only after all
        /// lists are replaced.
        /// </summary>
        public static void FilterModelInfosWithLocationRFFrequencyAndVoltage(ModelFilterParameters modelFilterParameters)
        {
            foreach (ModelInfoListType modelInfoListType in Enum.GetValues(typeof(ModelInfoListType)))
            {
                if (!ProductInfo.Instance.DoesModelInfoListTypeExist(modelInfoListType))
                {
                    ProductInfo.Instance.GetModelInfoList(modelInfoListType);
                }

                if (ProductInfo.Instance.DoesModelInfoListTypeExist(modelInfoListType))
                {
                    ProductInfo.Instance.SetModelInfoListTypeValue(modelInfoListType,
                        FilterModelInfos(ProductInfo.Instance.GetModelInfoList(modelInfoListType), modelFilterParameters));
                }
            }

            ProductInfo.Instance.ResetFamilyCategoryInfosForModelInfoListTypeSystemTypesDeviceStylesAndFamilyType();
            ProductInfo.Instance.ResetFamilyCategoryInfosForModelInfoListTypeSystemTypesAndFamilyType();
        }

        /// <summary>
        /// Fills the line items once, then on every call removes the listed enclosure types from
        /// the shared ProductInfo list. The removal includes QSPowerSupplyAdjustment models whose
        /// first family category type is nonzero. Unless the configured product type passes its
        /// product check, one programmer unit per transformer plug of the location is then appended
        /// when the user's channel allows it and the list does not hold it yet.
        /// </summary>
        public static ReadOnlyCollection<ModelInfo> GetLineItems(ModelFilterParameters modelFilterParameters)
        {
            InitializeLineItemsIfEmpty(modelFilterParameters);
            ProductInfo.Instance.LineItems.RemoveAll(model => model.EnclosureInfo != null && (model.EnclosureInfo.EnclosureType == EnclosureType.JboxSystemModule ||
                  model.EnclosureInfo.EnclosureType == EnclosureType.QSModularPowerReadyPanel || model.EnclosureInfo.EnclosureType == EnclosureType.PowerReadyPanelNonMechanicalPanels ||
                  model.EnclosureInfo.EnclosureType == EnclosureType.PowerReadyPanelMechanicalPanels || model.EnclosureInfo.EnclosureType == EnclosureType.PowerReadyPanel ||
                  model.EnclosureInfo.EnclosureType == EnclosureType.MechanicalPowerPanel ||
                  model.EnclosureInfo.EnclosureType == EnclosureType.QSMSystemModule ||
                  (model.EnclosureInfo.EnclosureType == EnclosureType.QSPowerSupplyAdjustment && model.FamilyCategoryInfoList[0].FamilyCategoryType != 0)));

            if (!GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                foreach (var transformerPlug in modelFilterParameters.LocationCityInfo.TransformerPlugs)
                {
                    var modelInfo = FetchMyRoomProgrammerUnit(transformerPlug.TransformerType);
                    // Each plug type's programmer unit is added only if the channel check allows
                    // it.
                    if (modelInfo != null && !ProductInfo.Instance.LineItems.Contains(modelInfo) && IsModelInfoAllowedForUserChannel(modelInfo))
                    {
                        ProductInfo.Instance.LineItems.Add(modelInfo);
                    }
                }
            }

            // Returns a read-only view of the shared ProductInfo list, which other callers also
            // change.
            return ProductInfo.Instance.LineItems.AsReadOnly();
        }

        /// <summary>
        /// Runs only when the shared line item list is empty. It walks the product master ids in
        /// order and keeps non-virtual, non-obsolete models that pass the filter. A model is
        /// skipped when its base model number is already present, so the first id with a given base
        /// wins.
        /// </summary>
        private static void InitializeLineItemsIfEmpty(ModelFilterParameters modelFilterParameters)
        {
            if (ProductInfo.Instance.LineItems.Count == 0)
            {
                foreach (var modelInfoId in ProductInfo.Instance.GetModelInfoList(ProductInfoModelInfoListType.ProductMasterList)
                                                       .GetModelInfoListCategories()[0].ModelInfoIDs)
                {
                    var modelInfo = ModelInfoController.GetController().GetChannelFilteredModelInfo(modelInfoId);
                    // The property pattern also rejects a null result from the channel-filtered
                    // fetch.
                    if (modelInfo is { IsModelVirtual: false, IsObsolete: false } &&
                        ProductInfo.Instance.LineItems.FirstOrDefault(m => m.BelridorModelNumberBase == modelInfo.BelridorModelNumberBase) == null &&
                        IsModelFiltered(modelInfo, modelFilterParameters))
                    {
                        ProductInfo.Instance.LineItems.Add(modelInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the named database query with the plug type as its parameter and keeps the model
        /// for the last row that has an id. It returns null when no row has one, and the using
        /// block disposes the provider.
        /// </summary>
        private static ModelInfo? FetchMyRoomProgrammerUnit(TransformerType transformerPlug)
        {
            ModelInfo? modelInfo = null;
            using (IDBProvider db = DataAccessManager.NewModelInfoProvider("GetProgrammerUnitForTransformerPlug", true))
            {
                db.Add("@SourceTransformerPlugType", (int)transformerPlug);
                var dbReader = db.ExecuteReader();
                while (dbReader.Read())
                {
                    var rInfo = dbReader.GetUInt32("ModelInfoId");
                    if (rInfo.HasValue)
                    {
                        modelInfo = ModelInfoController.GetController().GetModelInfo(rInfo.Value);
                    }
                }
            }

            return modelInfo;
        }

        /// <summary>
        /// Collects the id of each category of the list type, in the order the categories are
        /// enumerated.
        /// </summary>
        public static ReadOnlyCollection<uint> GetAllProductInfoModelInfoCategories(ProductInfoModelInfoListType listType)
        {
            var productInfoModelInfoListCategoryList = new List<uint>();

            foreach (var category in ProductInfo.Instance.GetModelInfoList(listType).GetModelInfoListCategories())
            {
                productInfoModelInfoListCategoryList.Add(category.Value.Id);
            }

            return productInfoModelInfoListCategoryList.AsReadOnly();
        }

        /// <summary>
        /// Filled on first use from the master list's first category, and kept until
        /// OnProductTypeChanged clears it.
        /// </summary>
        private static IList<uint> AllModelInfoIdsForProductMasterList =>
            allModelInfoIdsForProductMasterList ??=
                ProductInfo.Instance.GetModelInfoList(ProductInfoModelInfoListType.ProductMasterList).GetModelInfoListCategories()[0].ModelInfoIDs;

        /// <summary>
        /// Only this id cache is reset here. The lamp and QP2 caches are cleared by
        /// ClearCachedData.
        /// </summary>
        public static void OnProductTypeChanged()
        {
            allModelInfoIdsForProductMasterList = null;
        }

        public static bool IsModelinfoAvailableForProductMasterList(uint modelInfoId)
        {
            return AllModelInfoIdsForProductMasterList.Contains(modelInfoId);
        }

        /// <summary>
        /// A product-specific override takes precedence over the load type's default. With no
        /// override, the default from LoadTypeDefaultValues is returned.
        /// </summary>
        public static ushort GetHighEnd(LoadType loadType)
        {
            var highEnd = ProductInfo.Instance.GetProductOverriddenHighEnd(loadType);
            if (highEnd == null)
            {
                highEnd = LoadTypeDefaultValues.GetHighEnd(loadType);
            }

            return highEnd.Value;
        }

        /// <summary>
        /// A product-specific override takes precedence over the load type's default, mirroring
        /// GetHighEnd.
        /// </summary>
        public static ushort GetLowEnd(LoadType loadType)
        {
            var lowEnd = ProductInfo.Instance.GetProductOverriddenLowEnd(loadType);
            if (lowEnd == null)
            {
                lowEnd = LoadTypeDefaultValues.GetLowEnd(loadType);
            }

            return lowEnd.Value;
        }

        /// <summary>
        /// Uses the given project's own filter together with the product id list and
        /// ChannelManager's check, instead of explicit filter parameters.
        /// </summary>
        public static bool IsModelInfoAllowedInProject(ModelInfo modelInfo, Project project)
        {
            return ProductInfo.Instance.GetAllModelInfoIdsForProduct().Contains(modelInfo.Id) &&
                   ChannelManager.Instance.IsModelCompatiblewithUserChannels(modelInfo.Id) &&
                   project.IsModelFiltered(modelInfo);
        }

        /// <summary>
        /// Nulls the derived caches so that the next read rebuilds them against the current
        /// project. allModelInfoIdsForProductMasterList is left alone.
        /// </summary>
        public static void ClearCachedData()
        {
            availableQP2ModelCollection = null;
            processors = null;
            ecosystemLoops = null;
            filteredSmartLampInfos = null;
        }

        /// <summary>
        /// Logger used for the debug messages that IsModelFiltered writes when a feature flag
        /// rejects a model.
        /// </summary>
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    }
}
