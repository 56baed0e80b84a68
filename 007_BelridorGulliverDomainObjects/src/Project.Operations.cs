/*
 * Holds project-wide operations for the design model: building voltage lists, applying sensor
 * settings and sensitivity, reading display preferences, computing RF channels, grouping areas and
 * keeping the preferred shade panel widths. Public edits such as sensor settings, shade widths and
 * shade type go through command objects, whose execution leads to the matching Internal methods
 * that change state. Cloud identity is shared between PlaceIntegrationDetails and the
 * CloudSyncableObjectDetails records: PlaceId changes are mirrored into the project's record, and
 * the reset methods clear the records for systems, cached objects and the project. Dispose must
 * run when a project closes, because it clears the static cache and detaches this instance from
 * long-lived singletons and the runtime monitor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ClientServerFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.RuntimeServerProxy;
using Microsoft.Extensions.Logging;
using System.Reflection;
using DO = Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.ApplicationData;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        /// <summary>
        /// Builds the voltages offered for selection. In a demo project whose most common voltage
        /// is MixAne, every enum value except None and MixAne is listed in enum order; otherwise
        /// only the most common voltage is listed, unless it is None. The alternate voltage is
        /// appended last unless it is None. Example: non-demo, most common X, alternate None gives
        /// [X]; both None gives an empty list.
        /// </summary>
        public static List<VoltageTypes> GetVoltageList(bool isDemo, VoltageTypes mostCommonVoltage,
            VoltageTypes alternateVoltage)
        {
            List<VoltageTypes> voltages = new List<VoltageTypes>();

            if (isDemo && mostCommonVoltage == VoltageTypes.MixAne)
            {
                // Enum.GetValues yields the values in ascending numeric order, so the demo list
                // follows the enum's declared numbering.
                foreach (VoltageTypes voltage in Enum.GetValues(typeof(VoltageTypes)))
                {
                    switch (voltage)
                    {
                        case VoltageTypes.None:
                            break;
                        case VoltageTypes.MixAne:
                            break;
                        default:
                            voltages.Add(voltage);
                            break;
                    }
                }
            }
            else
            {
                if (mostCommonVoltage != VoltageTypes.None)
                {
                    voltages.Add(mostCommonVoltage);
                }
            }

            if (alternateVoltage != VoltageTypes.None)
            {
                voltages.Add(alternateVoltage);
            }

            return voltages;
        }


        /// <summary>
        /// Get-or-create: a new SensorSettings child is made through the single-child holder only
        /// when none exists, so repeated calls return the same instance.
        /// </summary>
        internal SensorSettings AddSensorSettingsInternal()
        {
            if (SensorSettings == null)
            {
                SensorSettingsSingleChild.SetNew();
            }

            return SensorSettings;
        }



        /// <summary>
        /// Routes the change through a command so it runs as a command execution, which then calls
        /// ApplySensorSettingsInternal.
        /// </summary>
        public void ApplySensorSettings(SensorSettings sensorSettingsToApply)
        {
            ApplySensorSettingsCommand applySensorSettingsCommand =
                new ApplySensorSettingsCommand(this, sensorSettingsToApply);
            applySensorSettingsCommand.Execute();
        }

        /// <summary>
        /// Project-level settings replace any per-area ones: after assignment, each area directly
        /// under the root area has its own sensor settings removed so it falls back to the project
        /// value.
        /// </summary>
        internal void ApplySensorSettingsInternal(SensorSettings sensorSettingsToApply)
        {
            SensorSettings = sensorSettingsToApply;

            Belridor.Gulliver.CoreInfrastructure.CollectionExtensions.ForEach<Area>(GetRootArea().ObservableAreas, area => area.RemoveSensorSettings());
        }

        public void ApplyInFixtureSensorSensitivity(MotionSensitivityType sensorSensitivityToApply)
        {
            ApplyInFixtureSensorSensitivityCommand applyInFixtureSensorSensitivityCommand =
                new ApplyInFixtureSensorSensitivityCommand(this, sensorSensitivityToApply);
            applyInFixtureSensorSensitivityCommand.Execute();
        }

        /// <summary>
        /// Requires SensorSettings to exist already, since it is read without a null check. The
        /// project value is only written when it differs, but the sensitivity is always pushed down
        /// to every leaf area so areas that diverged are brought back in line.
        /// </summary>
        internal void ApplyInFixtureSensorSensitivityInternal(MotionSensitivityType sensorSensitivityToApply)
        {
            if (SensorSettings.Sensitivity != sensorSensitivityToApply)
            {
                SensorSettings.Sensitivity = sensorSensitivityToApply;
            }
            GetRootArea().GetAllLeafAreas(false).ForEach(area => area.ApplyInFixtureSensorSensitivity(sensorSensitivityToApply));
        }

        /// <summary>
        /// Prefers the stored city name; when a positive city id resolves to a city that is not
        /// editable, its invariant-culture name is used instead. Editable or unresolved cities, and
        /// ids of zero or less, keep the stored name.
        /// </summary>
        internal string GetSelectedCityName()
        {
            var selectedCity = SelectedCityName;
            if (selectedCityID > 0)
            {
                var city = LocationCity.Fetch((uint)selectedCityID);
                if (city != null && !city.Editable)
                {
                    selectedCity = city.InvariantCultureName;
                }
            }
            return selectedCity;
        }

        internal string GetQuotationNumber()
        {
            // Joins the quotation number and revision id with a null character between them, e.g.
            // number Q1 and revision 3 give "Q1", then the null character, then "3".
            return string.Format("{0}{1}{2}", QuotationNumber, '\0', QuotationRevisionId);
        }

        public static Version GetGUIVersion()
        {
            Version version = new Version(0, 0, 0, 0);
            // GetEntryAssembly returns null when there is no managed entry point, such as when
            // called from unmanaged code; in that case the version stays 0.0.0.0.
            if (Assembly.GetEntryAssembly() != null)
            {
                version = Assembly.GetEntryAssembly().GetName().Version;
            }
            return version;
        }


        /// <summary>
        /// Teardown for a closing project: the domain object cache is emptied first, then this
        /// instance is detached from the configuration singleton, the runtime monitor, static
        /// fixture and RF property data, room types and astronomic properties.
        /// </summary>
        public void Dispose()
        {
            Log.LogInformation(
                "Dispose the Project. Name: {ProjectName}, GUID:{ProjectGuid}",
                Name, Guid);

            ClearDomainObjectCache();

            // The configuration singleton outlives the project; without removing the handler it
            // would keep this disposed project reachable and keep calling into it.
            GulliverConfiguration.Instance.ConfigPropertyChanged -= GulliverConfiguration_PropertyChanged;

            // The monitor is only touched when it was initialised, so closing a project that never
            // connected to the runtime does not create a client just to dispose it.
            if (MonitorClient.IsInitialized())
            {
                MonitorClient.GetInstance.UnregisterAllRuntimeProperties();
                RuntimeServerProxy.RuntimeServerProxy.Dispose(MonitorClient.GetInstance);
            }

            Fixture.ClearPropertyData();
            RFI.ClearPropertyData();
            RoomTypeCollection.GetCollection().Dispose();

            Singleton<ProjectAstronomicProperties>.Cleanup();
            OblaniaLightingLoadTypeProperties.ClearDefaultManufacturerModelsMap();
            // Detaching the handlers stops later changes on these detail objects from marking this
            // disposed project dirty.
            if (placeIntegrationDetails != null)
            {
                placeIntegrationDetails.PropertyChanged -= PlaceIntegrationDetails_PropertyChanged;
                placeIntegrationDetails = null;
            }

            if (projectQuotationDetails != null)
            {
                projectQuotationDetails.PropertyChanged -= ProjectQuotationDetails_PropertyChanged;
            }

            if (autoLinkAssigmentManager != null)
            {
                autoLinkAssigmentManager.CleanUp();
                autoLinkAssigmentManager = null;
            }

            allFilteredCSDModelInfos = null;
        }

        /// <summary>
        /// Reset the Project GUID form templated Project
        /// </summary>
        public void ResetProjectGuidForTemplatedProject()
        {
            GenerateNewGuid();
        }

        /// <summary>
        /// Reset the GUID of a Project, of its child entites and also their CloudSyncableObjectDetails
        /// </summary>
        public void ResetGUIDAndCloudDataForNonTemplatedProject()
        {
            GenerateNewGuid();

            ProjectQuotationDetails.ClearData();

            ResetCloudDataForNonTemplatedProject();
        }

        /// <summary>
        /// Reset Cloud data on non templated project
        /// </summary>
        public void ResetCloudDataForNonTemplatedProject()
        {
            // Passing false to ClearData keeps the Place Id while other place data is cleared.
            PlaceIntegrationDetails.ClearData(false); // Place Id will be needed later on CCA Import
            placeFirstSystemName = string.Empty; // Needed later on CCA Import

            Belridor.Gulliver.CoreInfrastructure.CollectionExtensions.ForEach<ProcessorSystem>
                (
                    AllProcessorSystems,
                    ps =>
                        {
                            // Reset the Processor System Cloud data
                            ps.DeleteCloudSyncableObjectDetails();
                        });

            // Reset the Cloud data of entities not part of any system eg. GWP, 
            Belridor.Gulliver.CoreInfrastructure.CollectionExtensions.ForEach<IBelridorCloudSyncable>(
                Cache.GetCache().GetAllDomainObjects().OfType<IBelridorCloudSyncable>(),
                cloudSyncable => cloudSyncable.DeleteCloudSyncableObjectDetails());

            CloudSyncableObjectDetails.DeleteAll();
        }

        /// <summary>
        /// Set a new GUID and clear the artifact details
        /// </summary>
        public void SetGuidAndClearArtifactDetails()
        {
            GenerateNewGuid();
            PlaceIntegrationDetails.ClearArtifactDetails();
        }

        /// <summary>
        /// Returns a three-state answer: null when the cache manager has no collection for the
        /// type, false when every group is deleted or none exist, true when at least one group is
        /// not deleted.
        /// </summary>
        public bool? PresenceDetectionGroupExists()
        {
            // Loads all objects of the type into the cache first, so the check below sees every
            // group and not just the ones already loaded.
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.PresenceDetectionGroup);
            var allGroups = CacheManager.GetAll(ObjectType.PresenceDetectionGroup);
            if (allGroups == null)
            {
                return null;
            }

            return allGroups.Any(pdg => !pdg.IsDeleted);
        }

        /// <summary>
        /// Same three-state rule as PresenceDetectionGroupExists: null when no collection is
        /// returned, otherwise whether any non-deleted association exists.
        /// </summary>
        public bool? RentableSpaceAreaAssociationsExist()
        {
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.RentableSpaceAreaAssociation);
            var allAssociations =
                CacheManager.GetAll(ObjectType.RentableSpaceAreaAssociation);
            if (allAssociations == null)
            {
                return null;
            }

            return allAssociations.Any(assoc => !assoc.IsDeleted);
        }

        /// <summary>
        /// Fetches the current project statically; true only for a demo project whose most common
        /// voltage is MixAne, the same condition under which GetVoltageList lists every voltage.
        /// </summary>
        public static bool IsAllVoltagesSetForDemoMode()
        {
            Project projectObject = Fetch();
            if (projectObject.MostCommonVoltage == VoltageTypes.MixAne && projectObject.IsDemoProject)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks exactly two levels below the root area of the first domain: the root's children,
        /// then their children. Only those grandchildren that are non-leaf areas without a floor
        /// and are not templated are returned; deeper areas are not examined.
        /// </summary>
        public IEnumerable<Area> GetNonLeafAreasWithoutSheet()
        {
            return
                GetDomains()[0]
                    .RootArea
                    .GetAreas()
                    .SelectMany(ar => ar.GetAreas()).Where(a => a.IsNonLeafAreaWithoutFloor() && a.IsNonTemplatedArea);
        }

        /// <summary>
        /// Initializes the contextual counts for all the domain objects.
        /// </summary>
        public void InitializeContextualCounts()
        {
            ContextualCount.IsInitializedForCurrentProject = true;
            foreach (var item in ObservableFixtureGroups)
            {
                var initObj = item.SwitchLegGroupCountOnFloors[0];
            }
            // Shade fixtures read their switch-leg count; other fixtures read their assignment
            // count only when they belong to no fixture group, since grouped fixtures were covered
            // through their group above.
            foreach (var item in ObservableFixtures)
            {
                if (item is ShadeFixture)
                {
                    var initObj = ((ShadeFixture)item).ShadeSwitchLegCountOnFloors[0];
                }
                else if (item.AssociatedFixtureGroup == null)
                {
                    var initObj = item.FixtureAssignmentsCountOnFloors[0];
                }
            }

            foreach (var item in ObservableDeviceTemplates)
            {
                var initObj = item.TemplateUsersCountOnFloors[0];
            }

            // Undefined fixture, HVAC fixture and shade counts are project-wide, so they are read
            // once after the per-item loops.
            var intObj1 = UndefinedFixtureAssignmentsCountOnFloors[0];
            var intObj2 = UndefinedHVACFixtureAssignmentsCountOnFloors[0];
            var intObj3 = UndefinedShadeCountOnFloors[0];
        }

        /// <summary>
        /// Depth-first search that returns true at the first leaf area with an LED switch leg whose
        /// load type does not allow multiple fixture quantity. Child areas are searched for every
        /// area, leaf or not; an empty sequence gives false.
        /// </summary>
        bool HasNonEcoOrNonDaliLEDLoadInArea(IEnumerable<Area> areas)
        {
            foreach (var area in areas)
            {
                if (area.IsLeaf)
                {
                    if (area.ObservableSwitchLegs.Any(switchLeg => switchLeg.LoadType.IsLEDLoadType() && !Fixture.CanAllowMultipleFixtureQuantity(switchLeg.LoadType, null)))
                    {
                        return true;
                    }
                }
                if (HasNonEcoOrNonDaliLEDLoadInArea(area.ObservableAreas.ToList()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Backed by the user preference store rather than the project: a missing preference reads
        /// as false, and a present one must hold a bool or the cast throws.
        /// </summary>
        public bool ShowAdvancedThermostatProperties
        {
            get
            {
                var showProperties = false;
                var preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.PalladiomThermostat_ShowAdvancedProperties);
                if (preference != null)
                {
                    showProperties = (bool)preference.PreferenceValue;
                }
                return showProperties;
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.PalladiomThermostat_ShowAdvancedProperties, value);
                OnPropertyChanged("ShowAdvancedThermostatProperties");
            }
        }

        public bool ShowSensorPropertiesOfHWQSThermostat
        {
            get
            {
                var showProperties = false;
                var preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.HWQSPalladiomThermostat_ShowSensorProperties);
                if (preference != null)
                {
                    showProperties = (bool)preference.PreferenceValue;
                }
                return showProperties;
            }
            // Turning this off first clears the advanced option. The order matters: the advanced
            // setter only writes while this option is still true, so clearing this one first would
            // leave the advanced preference set.
            set
            {
                if (!value)
                {
                    ShowAdvancedSensorPropertiesOfHWQSThermostat = false;
                }
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.HWQSPalladiomThermostat_ShowSensorProperties, value);
                OnPropertyChanged("ShowSensorPropertiesOfHWQSThermostat");
            }
        }

        public bool ShowAdvancedSensorPropertiesOfHWQSThermostat
        {
            get
            {
                var showProperties = false;
                var preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.HWQSPalladiomThermostat_ShowAdvancedSensorProperties);
                if (preference != null)
                {
                    showProperties = (bool)preference.PreferenceValue;
                }
                return showProperties;
            }
            // The advanced option can only change while the basic sensor properties are shown;
            // otherwise the assignment is ignored and no change is raised, which keeps advanced on
            // only while basic is on.
            set
            {
                if (ShowSensorPropertiesOfHWQSThermostat)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.HWQSPalladiomThermostat_ShowAdvancedSensorProperties, value);
                    OnPropertyChanged("ShowAdvancedSensorPropertiesOfHWQSThermostat");
                }
            }
        }

        /// <summary>
        /// Same preference pattern as the thermostat options: false when missing, and each set
        /// raises a property change.
        /// </summary>
        public bool ShowAdvancedGrafikTHybridKeypadProperties
        {
            get
            {
                var showProperties = false;
                var preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.GrafikTHybridKeypad_ShowAdvancedProperties);
                if (preference != null)
                {
                    showProperties = (bool)preference.PreferenceValue;
                }
                return showProperties;
            }
            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.GrafikTHybridKeypad_ShowAdvancedProperties, value);
                OnPropertyChanged("ShowAdvancedGrafikTHybridKeypadProperties");
            }
        }

        /// <summary>
        /// Sorts the Fixtures in the project by FixtureName.
        /// </summary>
        public void SortFixtures()
        {
            // PermanentSort reorders the child collection itself with the ascending fixture-name
            // comparer rather than producing a sorted view.
            ChildFixtures.PermanentSort(new Fixture.FixtureNameSortAscending());
        }

        /// <summary>
        /// Clears the contents of the Domain object Cache.
        /// </summary>
        public static void ClearDomainObjectCache()
        {
            // The cache is static and shared, so this clears domain objects for every caller, not
            // just this project instance.
            Cache.GetCache().Clear();
        }

        /// <summary>
        /// Caches the localized list in the field and raises DefaultRFChannels so bindings re-read
        /// it.
        /// </summary>
        private void GetDefaultRFChannels()
        {
            this.defaultRFChannels = GetLocalizedRFChannels();
            OnPropertyChanged("DefaultRFChannels");
        }

        /// <summary>
        /// Starts from the channels for the selected location's RF frequency. For a demo project on
        /// the 915 frequency it adds every Clear Connect channel, ordered by the numeric frequency
        /// parsed with invariant culture. UnionBy on channel number keeps the location's entry for
        /// any channel already present and appends only new channels.
        /// </summary>
        public static IEnumerable<ChannelInfo> GetLocalizedRFChannels()
        {
            var project = Fetch();

            IEnumerable<ChannelInfo> temp = RFChannelInfoDataProvider.GetProvider().
                GetRFChannels(project.SelectedLocationRfProductFrequency);

            if (project.IsDemoProject && project.RfProductFrequency == RFFrequencyType.Hz915)
            {
                var allChannels = RFChannelInfoDataProvider.GetProvider().GetAllClearConnectChannels().OrderBy(p => Convert.ToDouble(p.Frequency, System.Globalization.NumberFormatInfo.InvariantInfo)).Distinct();
                temp = temp.UnionBy(allChannels, x => x.Channel);
            }

            return temp;
        }

        /// <summary>
        /// Checks if any one RF channel is free to use
        /// </summary>
        /// <returns></returns>
        public bool IsAnyRFChannelFree()
        {
            // True when FreeRFChannels has at least one element; an empty set means no channel can
            // be assigned.
            return FreeRFChannels.Any();
        }

        /// <summary>
        /// Static, so the flag is shared by every Project instance rather than held per project.
        /// </summary>
        internal static bool IsMergingInProgress
        {
            get => isMergingInProgress;
            set => isMergingInProgress = value;
        }

        /// <summary>
        /// Get-or-create: returns the first riser marked unspecified, adding one only when none
        /// exists, so at most one is created per call.
        /// </summary>
        public Riser GetUnspecifiedRiser()
        {
            var unspecifiedRiser = ChildRisers.FirstOrDefault(riser => riser.IsUnspecifiedRiser);
            if (unspecifiedRiser == null)
            {
                unspecifiedRiser = ChildRisers.AddUnspecifiedRiser();
            }
            return unspecifiedRiser;
        }

        /// <summary>
        /// Runs only when area groups are supported and none exist yet, so calling it again after
        /// groups exist changes nothing. Each leaf area joins the group of its default parent
        /// floor; one group is created per floor, keyed by the floor's domain object and named
        /// after the floor. Leaf areas without a floor share one default group with a localized
        /// name, created on first need. Example: floor F1 with areas A and B plus orphan C gives
        /// group F1 holding A and B and the default group holding C.
        /// </summary>
        public void InitializeAreaGroups()
        {
            if (IsAreaGroupSuppored && !ObservableAreaGroups.Any())
            {
                var createdGroups = new Dictionary<Area, AreaGroup>();
                AreaGroup defaultGroup = null;

                GetRootArea().GetAllLeafAreas(true).ForEach(area =>
               {
                   //default behavior is Floor and all areas in that floor 
                   //others to become generic / custom groups.
                   AreaGroup areaGroup = null;
                   var floorParent = area.DefaultParentFloor;

                   if (floorParent != null)
                   {
                       if (!createdGroups.ContainsKey(floorParent.AssociatedDomainObject))
                       {
                           createdGroups[floorParent.AssociatedDomainObject] = AddNewAreaGroup(floorParent.Name, AreaGroupType.ParentArea);
                       }

                       areaGroup = createdGroups[floorParent.AssociatedDomainObject];
                   }
                   else
                   {
                       if (defaultGroup == null)
                       {
                           defaultGroup = AddNewAreaGroup(
                               VisualIdManager.GetManager().GetString(I18NStringKey.DAY_DEFAULT),
                               AreaGroupType.ParentArea);
                       }

                       areaGroup = defaultGroup;
                   }

                   areaGroup.AddNewAreaGroupAreaAssociation(area);
               });
            }
        }

        /// <summary>
        /// Checks if the project has Place Id in the PlaceIntegrationDetails
        /// In standAlone mode only check of Place id is enough because their will be one dummy calaverae system
        /// In CCA mode Place Id , Artifact Id , Design Option Id all fields has to checked as well as System's cloudobjectid
        /// is checked. This is because the processor system guid is same as system cluster id and sync process of CCA 
        ///does not need system guids to be same 
        /// </summary>
        /// <returns>true if all id are there else false</returns>
        public bool PlaceEntitesExists()
        {
            bool placeEntityDetailsExists;

            if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
            {
                placeEntityDetailsExists = PlaceIntegrationDetails != null && PlaceIntegrationDetails.PlaceId != null;

            }
            else
            {
                placeEntityDetailsExists = PlaceIntegrationDetails != null && PlaceIntegrationDetails.PlaceId != null &&
                                           PlaceIntegrationDetails.ArtifactId != null &&
                                           PlaceIntegrationDetails.DesignOptionId != null;

                if (placeEntityDetailsExists)
                {
                    CloudSyncableObjectDetails systemSyncableObjectDetails = null;
                    //Retrive the cloud syncable object details of system cluster
                    ProcessorSystem ps = AllProcessorSystems.FirstOrDefault();
                    if (ps != null)
                    {
                        systemSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(ps.Id);

                    }

                    placeEntityDetailsExists = systemSyncableObjectDetails != null
                                              && systemSyncableObjectDetails.CloudObjectId.HasValue;
                }
            }


            return placeEntityDetailsExists;
        }

        #region Event Handlers

        /// <summary>
        /// Any change to the place details marks the project dirty. A PlaceId change is mirrored
        /// into the project's own cloud record: a value updates its cloud object id, and null
        /// deletes the record, so the two stay in step.
        /// </summary>
        private void PlaceIntegrationDetails_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChangeAndMarkDirty("IsDirty");

            if (e.PropertyName.Equals("PlaceId"))
            {
                if (PlaceIntegrationDetails.PlaceId != null)
                {
                    // Place Id is set in the IH023/IH008 response
                    // Update the CloudSyncableObjectDetails.CloudObjectId with Place Id
                    GetCloudSyncableObjectDetails().UpdateCloudObjectDetails(PlaceIntegrationDetails.PlaceId.Value);
                }
                else
                {
                    // No Place data - delete the CloudSyncableObjectDetails on the Project
                    DeleteCloudSyncableObjectDetails();
                }
            }
        }

        #endregion Event Handlers

        /// <summary>
        /// Updates PlaceId, DesignOptionId, ArtifactId, AccessCode and Name of the project after the system is moved in Last Visited place.
        /// To be called on SM Undo or SM Redo
        /// System cluster Id would be same as previous. No need to update the system cluster id
        /// </summary>
        /// <param name="placeName">Name of the place</param>
        /// <param name="designOptionId"> </param>
        /// <param name="systemClusterId"> </param>
        /// <param name="moveSystemBackupDetails"></param>
        public void UpdatePropertiesAfterSystemMoved(string placeName, Guid designOptionId, Guid systemClusterId, MoveSystemBackupDetails moveSystemBackupDetails)
        {
            // Logged before the assignments below, so the log holds the values from before the
            // move.
            Log.LogInformation(
                "Updating following properties after system moved PlaceId - {PlaceId} DesignOptionId - {DesignOptionId} ArtifactId - {ArtifactId} Project Name - {ProjectName}",
                PlaceIntegrationDetails.PlaceId, PlaceIntegrationDetails.DesignOptionId,
                PlaceIntegrationDetails.ArtifactId, Name);

            // Place Id comes from the backup details while the design option comes from the
            // parameter; the artifact id and access code are cleared rather than restored.
            PlaceIntegrationDetails.PlaceId = moveSystemBackupDetails.PlaceId;
            PlaceIntegrationDetails.DesignOptionId = designOptionId;
            PlaceIntegrationDetails.ArtifactId = null;

            cloudSyncableObjectDetails.RestoreAccessCode(null);

            Name = placeName;

            // First throws when the project has no processor system, so at least one must exist
            // before calling this.
            AllProcessorSystems.First()
                .UpdatePropertiesAfterSystemMoved(systemClusterId,
                    moveSystemBackupDetails);
        }

        /// <summary>
        /// Quotation detail changes only mark the project dirty; no further state is derived from
        /// them.
        /// </summary>
        private void ProjectQuotationDetails_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChangeAndMarkDirty("IsDirty");
        }

        /// <summary>
        /// Used only in the C# GUI for adding the new entered width with proper validation
        /// checks. Cannot be used in C++
        /// </summary>
        /// <param name="panelWidth">Measured in "mm" </param>
        public void UpdateShadePanelWidthPreference(double panelWidth, bool isDelete)
        {
            var ucGroup = new UpdateShadeWidthPreferenceCommand(this, panelWidth, isDelete);
            ucGroup.Execute();
        }

        /// <summary>
        /// Exact double equality is used for the duplicate check. The list is rebuilt sorted
        /// ascending and saved, e.g. [600, 1200] plus 900 becomes [600, 900, 1200] and is stored as
        /// "600,900,1200". An existing width leaves both list and preference untouched.
        /// </summary>
        internal void AddShadePanelWidthPreferenceInternal(double panelWidth)
        {
            if (!shadePanelPreferedWidthInternal.Contains(panelWidth))
            {
                var tempList = shadePanelPreferedWidthInternal.ToList();
                tempList.Add(panelWidth);
                shadePanelPreferedWidthInternal.Clear();
                shadePanelPreferedWidthInternal.AddRange(tempList.OrderBy(value => value));
                SaveShadePanelWidth();
            }
        }

        /// <summary>
        /// Removes one matching width, keeps ascending order and saves; a width not in the list
        /// changes nothing and nothing is saved.
        /// </summary>
        internal void DeleteShadePanelWidthPreferenceInternal(double panelWidth)
        {
            if (shadePanelPreferedWidthInternal.Contains(panelWidth))
            {
                var tempList = shadePanelPreferedWidthInternal.ToList();
                tempList.Remove(panelWidth);
                shadePanelPreferedWidthInternal.Clear();
                shadePanelPreferedWidthInternal.AddRange(tempList.OrderBy(value => value));
                SaveShadePanelWidth();
            }
        }

        /// <summary>
        /// Creates the list on first use, then appends the comma-separated widths from the
        /// preference using double.Parse, which throws on a malformed entry. Parsed values are
        /// added to whatever the list already holds; a null or empty preference leaves the list as
        /// it is.
        /// </summary>
        private ObservableCollection<double> GetShadePanelWidths()
        {
            if (shadePanelPreferedWidthInternal == null)
            {
                shadePanelPreferedWidthInternal = new ObservableList<double>();
            }

            var widths = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.ShadePanelWidthPreference).PreferenceValue as string;
            if (!String.IsNullOrEmpty(widths))
            {
                shadePanelPreferedWidthInternal.AddRange(widths.Split(',').Select(w => double.Parse(w, System.Globalization.CultureInfo.InvariantCulture)));
            }
            return shadePanelPreferedWidthInternal;
        }

        /// <summary>
        /// Writes the list as one comma-joined string, e.g. [600, 900] becomes "600,900"; an empty
        /// or missing list stores null rather than an empty string.
        /// </summary>
        private void SaveShadePanelWidth()
        {
            var shadePanelWidth = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.ShadePanelWidthPreference);
            if (shadePanelPreferedWidthInternal != null && shadePanelPreferedWidthInternal.Any())
            {
                shadePanelWidth.PreferenceValue = string.Join(",", shadePanelPreferedWidthInternal.Select(w => w.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
            else
            {
                shadePanelWidth.PreferenceValue = null;
            }
        }


        /// <summary>
        /// Routed through a command so the shade type change runs as one command execution.
        /// </summary>
        public void ChangeShadeType(ShadeType shadeType)
        {
            var ucGroup = new ChangeShadeTypeForShadesInProject(this, shadeType);
            ucGroup.Execute();
        }

        /// <summary>
        /// Gets the default ShadeType for a new Shade that is added in a Project
        /// </summary>
        /// <returns>ShadeType for Shade in the Project</returns>
        public ShadeType GetDefaultShadeTypeForShadeAddedInProject()
        {
            ShadeType shadeTypeToReturn = ShadeGroup.DefaultShadeType;
            shadeTypeToReturn = GetCompatibleShadeType(shadeTypeToReturn);
            return shadeTypeToReturn;
        }
    }
}
