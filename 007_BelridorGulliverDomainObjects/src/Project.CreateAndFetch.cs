/*
 * Creates, loads and describes the single project of a design. Create resets shared application
 * state and then builds a new Project. Fetch and Instance look up project id 1 in the domain
 * object cache and, on a miss, check the database version, read the project row and fill the
 * default assignable values. Many properties are thin wrappers over project preferences held by
 * the PreferenceManager singleton. InitializeDefaultValuesFromPreference and the location helpers
 * copy stored preferences into fields, building a custom city when the preferred city name is not
 * found in its state.
 */
#region using

using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// class Project.
    /// </summary>
    /// <seealso cref="Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase" />
    /// <seealso cref="ICustomWordDictionary" />
    /// <seealso cref="IGloballyUniquelyIdentifiable" />
    /// <seealso cref="IBelridorCloudSyncable" />
    /// <seealso cref="Belridor.Gulliver.DomainObjects.IInstanceDataProvider{Belridor.Gulliver.DomainObjects.ProjectInstanceData}" />
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {

        #region Property

        /// <summary>
        /// Gets a value indicating whether this instance is connect enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is connect enabled; otherwise, <c>false</c>.</value>
        public bool IsConnectEnabled
        {
            get
            {
                // True when at least one processor system has a Connect bridge whose serial number
                // state is Verified. An assigned but unverified bridge does not count, and a
                // project with no processor systems returns false.
                return AllProcessorSystems.Any(system => system.AssignedConnectBridge != null &&
                        system.AssignedConnectBridge.SerialNumberState == SerialNumberState.Verified);
            }
        }

        /// <summary>
        /// Determines whether [is command switching turned on].
        /// </summary>
        /// <returns>true if [is command switching turned on]; otherwise, false.</returns>
        internal bool SwitchCommand
        {
            get
            {
                return switchCommand;
            }
        }

        /// <summary>
        /// UndefinedFixtureAssignmentsCountOnSheets contextual counter.
        /// </summary>
        public FixtureContextualCount UndefinedFixtureAssignmentsCountOnFloors
        {
            get
            {
                // The counter is built on first read and reused for the life of this object. The
                // static IsInitializedForCurrentProject flag is raised before construction. The
                // delegate tells the counter to take its starting value from
                // GetCountOnSheetMapping.
                if (undefinedFixtureAssignmentsCountOnSheets == null)
                {
                    ContextualCount.IsInitializedForCurrentProject = true;
                    undefinedFixtureAssignmentsCountOnSheets = new FixtureContextualCount(new ContextualCount.GetInitialCountMethod(GetCountOnSheetMapping),
                        "UndefinedFixtureAssignmentsCountOnFloors", this);
                }
                return undefinedFixtureAssignmentsCountOnSheets;
            }
        }
        /// <summary>
        /// UndefinedFixtureAssignmentsCountOnSheets contextual counter.
        /// </summary>
        public FixtureContextualCount UndefinedHVACFixtureAssignmentsCountOnFloors
        {
            get
            {
                // Follows the same lazy pattern as the fixture counter above, with its own backing
                // field. Its starting count comes from GetHVACFixtureCountOnSheetMapping.
                if (undefinedHVACFixtureAssignmentsCountOnFloors == null)
                {
                    ContextualCount.IsInitializedForCurrentProject = true;
                    undefinedHVACFixtureAssignmentsCountOnFloors = new FixtureContextualCount(new ContextualCount.GetInitialCountMethod(GetHVACFixtureCountOnSheetMapping),
                        "UndefinedHVACFixtureAssignmentsCountOnFloors", this);
                }
                return undefinedHVACFixtureAssignmentsCountOnFloors;
            }
        }

        /// <summary>
        /// UndefinedShadeCountOnSheets contextual counter.
        /// </summary>
        public ContextualCount UndefinedShadeCountOnFloors
        {
            get
            {
                // Unlike the two fixture counters, this is a plain ContextualCount rather than a
                // FixtureContextualCount. It is seeded from GetShadeCountOnSheetMapping.
                if (undefinedShadeCountOnSheets == null)
                {
                    ContextualCount.IsInitializedForCurrentProject = true;
                    undefinedShadeCountOnSheets = new ContextualCount(new ContextualCount.GetInitialCountMethod(GetShadeCountOnSheetMapping),
                        "UndefinedShadeCountOnFloors", this);
                }
                return undefinedShadeCountOnSheets;
            }
        }



        #endregion Property

        #region Public Properties
        /// <summary>
        /// A static flag, so it is shared by every Project instance and only readable here.
        /// </summary>
        public static bool IsProjectSaveInProgress
        {
            get
            {
                return isProjectSaveInProgress;
            }
        }

        public bool IsStandardSilverMaintenanceAndServicePlanTypeAvailable
        {
            get
            {
                // Walks city, then state, then country, so it needs a location city with a state
                // and a country. It is true only if the license model ids offered for that country
                // include standardSilverWarrantyTypeModelInfoId.
                return ProductInfo.Instance.
                    GetListOfAvailableLicensesModelInfoIdsForLocation(LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                        .Contains(standardSilverWarrantyTypeModelInfoId);


            }
        }

		/// <summary>
		/// Gets the shade panel minimum width.
		/// </summary>
		/// <returns>New ReadOnlyObservableCollection object with prefered width.</returns>
		public ReadOnlyObservableCollection<double> ShadePanelPreferedWidth
        {
            get
            {
                // GetShadePanelWidths is called only once. The read-only wrapper then stays bound
                // to that same underlying collection.
                if(shadePanelPreferedWidth == null)
                {
                    shadePanelPreferedWidth = new ReadOnlyObservableCollection<double>(GetShadePanelWidths());
                }

                return shadePanelPreferedWidth;
            }
        }

        public bool IsRequiredPrimaryInstallerContactInfoAvailable
        {
            get
            {
                // When the product type requires primary installer contact info, at least one
                // contact must be both the primary installer and have the required installer info.
                // With no contacts the result is false. Every other product type always returns
                // true.
                if (GulliverConfiguration.Instance.ProductType.IsPrimaryInstallerContactInfoRequired())
                {
                    return ObservableContactInformations.Any(contacInfo => contacInfo.IsPrimaryInstaller && contacInfo.IsRequiredInstallerContactInfoAvailable);
                }

                return true;
            }
        }

        public bool? IsFireAlarmInterfacePreferenceValue
        {
            get
            {
               // The stored value is cast to bool?, so an unset value reads as null rather than
               // false.
               return (bool?) Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsFireAlarmInterface, PreferenceTypes.Project);
            }
            set
            {
                // Writes straight to the preference manager and raises the change notification
                // itself, instead of going through SetProperty.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsFireAlarmInterface, PreferenceTypes.Project, value);
                this.OnPropertyChanged("IsFireAlarmInterfacePreferenceValue");
            }
        }

        public bool? AreELCDsAllowedInProjectPreference
        {
            get
            {

                return (bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.AreELCDsAllowedInProject, PreferenceTypes.Project);

            }
            set
            {
                // Compares as nullable values, so null to false counts as a change. Assigning the
                // current value skips SetPropertyInternal completely.
                var oldValue = AreELCDsAllowedInProjectPreference;
                if (oldValue != value)
                {
                    SetPropertyInternal("AreELCDsAllowedInProjectPreference", value);

                }
            }

        }
       
        private void UpdateALCRForSwitchlegsInProject()
        {
            // Visits every leaf area under the root area and calls UpdateELCDInfo(false) on each
            // switch leg in it.
            GetRootArea().GetAllLeafAreas(false).ForEach(area =>
            {
                area.GetAllSwitchLegs().ForEach(switchleg =>
                {
                    switchleg.UpdateELCDInfo(false);
                });
            });
        }
        public bool ShouldConsiderAsLargeSystem {
            get
            {
                // With a processor-system based hierarchy, processors are counted on the root area
                // of the first domain; otherwise they are counted on that domain itself. Either
                // way at least one domain must exist.
                int procCount = (IsUsingProcessorSystemBasedHierarchy ? GetDomains()[0].RootArea.ObservableProcessorSystems.Count : GetDomains()[0].ObservableProcessorSystems.Count); 
                uint largeSystemProcessorThreshold = GulliverConfiguration.Instance.LargeScaleSystemsProcSystemCount;
                // The int is compared against a uint, which promotes both to long. The threshold
                // is inclusive: with a threshold of 20, exactly 20 processor systems is already a
                // large system.
                bool largeSystem = procCount >= largeSystemProcessorThreshold;

                return largeSystem;
            }
        }

        public bool AreELCDsAvailable
        {
            get
            {
                // An unset or false preference always gives false. ELCDCalculator is consulted
                // only when the preference is explicitly true.
                if (AreELCDsAllowedInProjectPreference.HasValue)
                {
                    if (AreELCDsAllowedInProjectPreference.Value)
                    {
                        return ELCDCalculator.AreELCDsAvailable();
                    }
                }
                return false;
            }
        }

        public bool IsProcessorAutoFirmwareUpgradeEnabled
        {

            get
            {
                return isProcessorAutoFirmwareUpgradeEnabled;
            }
           
            set
            {
                SetProperty("IsProcessorAutoFirmwareUpgradeEnabled", value);
            }

        }

        /// <summary>
        /// Enable/Disable cloud sync globally.
        /// </summary>
        public bool? EnableCloudSync
        {
            get
            {

                // Reads come from the project preference. Writes go through SetProperty instead of
                // the preference manager.
                return (bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsCloudSyncEnabled, PreferenceTypes.Project);

            }

            set
            {
                SetProperty("EnableCloudSync", value);
            }

        }
        public bool IsOnPremProject
        {
            get
            {
                // GetValueOrDefault makes an unset preference read as false, so a project counts
                // as on-premises only when the preference is explicitly true.
                return ((bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsOnPremProject, PreferenceTypes.Project)).GetValueOrDefault();
            }
            set
            {
                SetProperty("IsOnPremProject", value);
            }

        }

        public bool EnableWarningForLTEModem
        {
            get
            {
                // The stored value is unboxed directly to bool, with no nullable step as in the
                // neighboring properties.
                return (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.EnableWarningForLTEModem, PreferenceTypes.Project);

            }

            set
            {
                // Like the fire-alarm setter, this writes to the preference manager and raises
                // OnPropertyChanged itself.
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.EnableWarningForLTEModem, PreferenceTypes.Project, value);
                this.OnPropertyChanged("EnableWarningForLTEModem");
            }
        }

        public bool? EnableUsageTrackingFromPlaceAPI
        {
            get
            {
                // Returns null when no value is stored.
                return (bool?)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsUsageTrackingEnabled, PreferenceTypes.Project);

            }

            set
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsUsageTrackingEnabled, PreferenceTypes.Project, value);
                this.OnPropertyChanged("EnableUsageTrackingFromPlaceAPI");
            }
        }

        public DateTime LoggingEndTime
        {
            get
            {
                return loggingEndTime;
            }

            set
            {
                SetProperty("LoggingEndTime", value);
            }
        }

        public double HoursLogged
        {
            get
            {
                return hoursLogged;
            }

            set
            {
                SetProperty("HoursLogged", value);
            }
        }


        public static bool IsMultiSystemSupported
        {
            get
            {
                bool multiSystemEnabled = false;

                // Needs both a standalone product type and the feature flag below. Either one
                // being false leaves the result false.
                if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct() && IsMultiSystemFeatureEnabled)
                {
                    multiSystemEnabled = true;
                }
                return multiSystemEnabled;
            }
        }

        public static bool IsMultiSystemFeatureEnabled
        {
            get
            {
                // The feature flag is evaluated on every read; nothing is cached here.
                return FeatureFlagType.MultiSystemSupport.IsFeatureFlagEnabled();
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the default RF channels.
        /// </summary>
        /// <value>
        /// The RF channels.
        /// </value>
        public IEnumerable<ChannelInfo> DefaultRFChannels
        {
            get
            {
                // GetDefaultRFChannels is expected to fill defaultRFChannels. It runs only while
                // that field is still null, so the first result is kept.
                if (defaultRFChannels == null)
                {
                    GetDefaultRFChannels();
                }
                return defaultRFChannels;
            }
        }


        public bool WasMigratedFromServerModeToConnect()
        {
            // The version history is read before the on-premises check, so it is read even when
            // the answer ends up false.
            var history = VersionHistoryManager.Instance.GetVersionHistory();

            // This check reads Project.Instance, the cached project with id 1, not this object.
            // For cloud projects, HasFlag also matches records whose combined operation flags
            // include the migration flag.
            if (Project.Instance.IsOnPremProject == false) //Only trying to get values for cloud projects.
            {
                return history.Any(record => record.OperationType.HasFlag(VersionOperationTypes.MigrateToBelridorConnect));
            }

            return false;
        }
        #endregion

        #region Project Factory

        /// <summary>
        /// Resets the GulliverController instance and the Cache instance.
        /// </summary>
        public static void ResetApplicationStateBeforeLoadingOrCreatingProject()
        {
            // Clears caches, preferences, id generators, managers and flyweight factories so that
            // no state from a previously open project survives. Create calls this before building
            // a project; Fetch does not call it.
            ClearDomainObjectCache();

            RFChannelInfoDataProvider.GetProvider().Clear();
            ReferenceInfoObjectCache.GetCache().Cache.Clear();
            Singleton<PreferenceManager>.Instance.ClearPreferenceCache();
            Singleton<PreferenceManager>.Instance.ClearProjectPreferences();
            GlobalPreferenceManager.GetManager().ClearPreferences();
            IdFetcher.GetFetcher().Reset();
            DeleteManager.Clear();
            IntegrationIdManager.GetManager().Reset(); //Integration ID will be obtained after proejct loads
            DynamicComponentNumberManager.Reset();
            BACNetIdManager.GetManager().Reset(); //BACnet ID will be obtained after proejct loads
            ProjectStatusFlags.Clear();
            // The reflection step that follows looks up ProcessorToSystemMap's private static
            // field named instance. If that field were renamed, GetField would return null and the
            // SetValue call would throw a NullReferenceException.
            Singleton<CommandManager>.Instance.Reset();
            //Set ProcessorToSystemMap instance to null to ensure that it goes through the singleton initialize method.
            typeof(ProcessorToSystemMap).GetField("instance",
                 System.Reflection.BindingFlags.NonPublic |
                 System.Reflection.BindingFlags.Static)
                 .SetValue(null, null);
            ResetModelInfoData();
            DeviceTemplateFactory.Instance.Reset();
            DeviceTemplateParametersFactory.Reset();

            GuidManager.Instance.Reset();

            Singleton<BallastInterfaceDataManager>.Instance.Reset();
            GulliverConfiguration.Instance.ResetConfigPropertyChangedHandler();
			ContextualCount.Reset();
            FixtureControllerCalculator.GetCalculator().Reset();
            HyperionFlyWeightFactory<HyperionShadowSettings>.CleanUp();
            HyperionFlyWeightFactory<HyperionBrightnessSettings>.CleanUp();
            HyperionFlyWeightFactory<HyperionIndirectBrightnessSettings>.CleanUp();
            HyperionFlyWeightFactory<HyperionHoldVisorOverrideSettings>.CleanUp();
            ProcIPLConnectionValidator.Instance.Clean();
            ProcessorValueObjectProvider.GetInstance.Dispose();
            AutoSaveManager.Reset();
            QuantumLicenseManager.Reset();
            FaceplateSystemGroupManager.GetManager().ClearFaceplateSystemGroups();
            ThirdPartyHvacIntegrationCommandSetGenerator.Reset();
            ThirdPartyHvacDeviceManager.GetManager().Reset();
            // This singleton is cleaned up here and repopulated by Create and Fetch once a project
            // exists.
            Singleton<DefaultAssignableObjectValues>.Cleanup();
            //Set default value to true to generate credential when new procesorsystem is created 
            //if value is false generation credential will be skipped for future links.
            PegasusLinkNetworkCredentialGenerator.GenerateCredentialOnLinkCreation = true;
        }

        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>System.Collections.Generic.Project.</returns>
        public static Project Create(string name)
        {
            // Falls back to DefaultLocationCityId when no city is given.
            return Create(name, DefaultLocationCityId);
        }

        /// <summary>
        /// Creates the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="locationCityId">The location city identifier.</param>
        /// <returns>System.Collections.Generic.Project.</returns>
        public static Project Create(string name, uint locationCityId)
        {
            // The reset comes first so the constructor runs against empty caches and preferences.
            ResetApplicationStateBeforeLoadingOrCreatingProject();
            var project = new Project(name, null, locationCityId);
            // Runs after construction because the reset cleaned up the
            // DefaultAssignableObjectValues singleton.
            Singleton<DefaultAssignableObjectValues>.Instance.PopulateDefaultAssignableObjectParameterValuesDictionary();
            return project;
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns>System.Collections.Generic.Project.</returns>
        public static Project Fetch()
        {
            // Always uses project id 1.
            return Fetch(1);
        }

        public static Project Instance
        {
            get
            {
                // Every read goes through Fetch, so each access is a cache lookup and may load
                // from the database on a miss.
                return Project.Fetch();
            }
        }

        /// <summary>
        /// Fetches the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Project.</returns>
        internal static Project Fetch(uint id)
        {
            // The as cast gives null both on a cache miss and when the cached object is not a
            // Project.
            Project projectObject = Cache.GetCache().Get(ObjectType.Project, id) as Project;

            // It is important to initialize the Product Info object before Project Info object loads.
            ProductInfo.Instance.InitializeModelInfoForEssentialAttributes();

            if (projectObject == null)
            {
                ApplicationVersion projectVersion = DatabaseVersionManager.CurrentProjectVersion;
                // The version check runs only when the current project version is valid; an
                // invalid version skips it and loading continues. A database version that differs
                // from the software's is logged and raises a BelridorException with a localized
                // message key.
                if (projectVersion.IsValid)
                {
                    if (!projectVersion.DBVersion.Equals(DatabaseVersionManager.CurrentSoftwareVersion.DBVersion))
                    {
                        Log.LogInformation("The project can't be loaded as the database version({CurrentProjectDBVersion}) does not match the software database version ({CurrentSoftwareDBVersion})", DatabaseVersionManager.CurrentProjectVersion.DBVersion, DatabaseVersionManager.CurrentSoftwareVersion.DBVersion);
                        Log.LogError("StackTrace: '{StackTrace}'", System.Environment.StackTrace);
                        throw new BelridorException(I18NStringKey.Project_Caption_PreviousVersionLoad_Error);
                    }
                }

                Log.LogInformation("Fetch project from Database");
                // A fresh object is filled from the database.
                projectObject = new Project();
                projectObject.DBFetch(id);
                // The version history manager is then cleared.
                VersionHistoryManager.ClearVersionHistoryManager();

                // When the status flags report that recovery is needed and the project is
                // inconsistent with its project file, a restoration-from-autosave history record
                // is saved with the current project version.
                if (ProjectStatusFlags.NeedsRecovery().isInconsistentWithProjectFile())
                {
                    VersionHistoryManager.SaveVersionHistoryRecord(DatabaseVersionManager.CurrentProjectVersion, VersionOperationTypes.Recovery);
                }

                // If no row was read, the id stays invalid and the object is disposed. Callers of
                // Fetch and Instance must therefore handle a null result.
                if (!projectObject.HasValidId)
                {
                    projectObject.Dispose();
                    projectObject = null;
                    return null;
                }
                Log.LogInformation("Project Loaded, Name: {ProjectName}, GUID:{ProjectGuid}", projectObject.Name, projectObject.Guid);
                // Only a successful database load repopulates the default assignable values; a
                // cache hit leaves them unchanged.
                Singleton<DefaultAssignableObjectValues>.Instance.PopulateDefaultAssignableObjectParameterValuesDictionary();
            }

            if (projectObject == null)
            {
                return null;
            }

            return projectObject;
        }



   


        /// <summary>
        /// Fetches the database.
        /// </summary>
        /// <param name="id">The identifier.</param>
        protected void DBFetch(uint id)
        {
            uint projectId = id;
            // Runs the sel_Project procedure with @InpProjectID and reads only the first row. When
            // no row comes back, the object stays uninitialized, and Fetch detects this through
            // HasValidId.
            using (IDBProvider dataProvider = DataAccessManager.NewProjectProvider("sel_Project"))
            {
                dataProvider.Add("@InpProjectID", projectId);
                Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader dbReader = dataProvider.ExecuteReader();
                // InitializeFromDatabase is called only when a row was read.
                if (dbReader.Read())
                {
                    InitializeFromDatabase(dbReader);
                }
            }
            try
            {
                // The location city is built and global data saved only when the loaded row set a
                // selected state.
                if (this.selectedState != null)
                {
                    LocationCity.CreateFromProject(this);
                    ApplicationData.ApplicationData.SaveGlobalData();
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (StackOverflowException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Out-of-memory and stack-overflow exceptions are rethrown. Any other failure in
                // the location step is passed to ExceptionProcessor with LOW severity, so the
                // project load still completes.
                ExceptionProcessor.ProcessException(e, ExceptionSeverity.LOW);
            }

        }
        #endregion

        /// <summary>
        /// Initializes the default values from preference.
        /// </summary>
        internal override void InitializeDefaultValuesFromPreference()
        {
            // Fields are first seeded from the location city. Each preference below then overrides
            // its field only when that preference exists; a missing one keeps the value taken from
            // the city.
            LocationCity city = InitializeLocationCity();
            this.InitializeDefaultValuesFromLocationCity(city);
            
            // Each stored preference value is cast directly to the field's enum or bool type.
            var mostCommonVoltagePreference = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.MostCommonVoltage);
            if (mostCommonVoltagePreference != null)
            {
                this.mostCommonVoltage = (VoltageTypes)(mostCommonVoltagePreference.PreferenceValue);
            }
            var mostCommonAmperagePreference = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.MostCommonAmperage);
            if (mostCommonAmperagePreference != null)
            {
                this.mostCommonAmperage = (BreakerSizeTypes)(mostCommonAmperagePreference.PreferenceValue);
            }
            var alternateVoltagePreference = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.AlternateVoltage);
            if (alternateVoltagePreference != null)
            {
                this.alternateVoltage = (VoltageTypes)(alternateVoltagePreference.PreferenceValue);
            }
            var alternateAmperagePreference = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.AlternateAmperage);
            if (alternateAmperagePreference != null)
            {
                this.alternateAmperage = (BreakerSizeTypes)(alternateAmperagePreference.PreferenceValue);
            }
            var isDemoProjectPref = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.IsDemoProject);
            if (isDemoProjectPref != null)
            {
                this.isDemoProject = (bool)(isDemoProjectPref.PreferenceValue);
                // The demo flag also drives demoModeStatus: true gives On and false gives Off.
                this.demoModeStatus = isDemoProject? DemoModeStatus.On : DemoModeStatus.Off;
            }
            var currencyTypePref = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.ProjectOption_CurrencyType);
            if (currencyTypePref != null)
            {
                // The currency type is set through DomainUtilityFunctions rather than stored in a
                // field of this project.
                DomainUtilityFunctions.SetCurrencyType((CurrencyType)(currencyTypePref.PreferenceValue));
            }
            var temperatureUnitsPref = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.ProjectOption_TemperatureUnits);
            if (temperatureUnitsPref != null)
            {
                this.temperatureUnits = (TemperatureUnitType)(temperatureUnitsPref.PreferenceValue);
            }
            var rfProductFrequencyPref = DomainObjectBase.GetProjectPreference((PreferenceInfoType)PreferenceInfoType.RFPropductFrequency);
            if (rfProductFrequencyPref != null)
            {
                this.rfProductFrequency = (RFFrequencyType)(rfProductFrequencyPref.PreferenceValue);
            }
           }

        /// <summary>
        /// Initializes the location city.
        /// </summary>
        /// <returns>LocationCity.</returns>
        public static LocationCity InitializeLocationCity()
        {
            LocationCity city;
            // Both the state id and the city name preferences must exist. Otherwise the default
            // city id is used.
            if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist((PreferenceInfoType)(PreferenceInfoType.Location_SelectedStateID)) && Singleton<PreferenceManager>.Instance.DoesPreferenceExist((PreferenceInfoType)(PreferenceInfoType.Location_SelectedCityName)))
            {
                uint locationStateId = Convert.ToUInt32(GetGlobalPreferenceValue((PreferenceInfoType)PreferenceInfoType.Location_SelectedStateID));
                LocationState locationState = LocationState.FetchFromIdOrDefault(locationStateId);
                string locationCityName = GetGlobalPreferenceValue((PreferenceInfoType)PreferenceInfoType.Location_SelectedCityName).ToString();
                // The city is searched in this order: by invariant name among the state's cities,
                // then through GetApplicationCityByNameAndState, and finally by creating a custom
                // city from the preferences.
                city = locationState.ObservableLocationCities.FirstOrDefault(c => c.InvariantCultureName == locationCityName);
                city = city ?? locationState.GetApplicationCityByNameAndState(locationCityName);
                if (city == null)
                {
                    city = CreateCustomCityFromGlobalPreferenceValues(locationStateId, locationCityName);
                }
            }
            else
            {
                city = LocationCity.Fetch(DefaultLocationCityId);
            }
            return city;
        }

        /// <summary>
        /// Creates the city from global preference values.
        /// </summary>
        /// <returns>LocationCity.</returns>
        public static LocationCity CreateCustomCityFromGlobalPreferenceValues()
        {
            // Reads the state id and city name from global preferences and passes them to the
            // private overload.
            uint locationStateId = Convert.ToUInt32(GetGlobalPreferenceValue((PreferenceInfoType)PreferenceInfoType.Location_SelectedStateID));
            string locationCityName = GetGlobalPreferenceValue((PreferenceInfoType)PreferenceInfoType.Location_SelectedCityName).ToString();
            return CreateCustomCityFromGlobalPreferenceValues(locationStateId, locationCityName);
        }

        /// <summary>
        /// Creates the custom city from global preference values.
        /// </summary>
        /// <returns>LocationCity.</returns>
        private static LocationCity CreateCustomCityFromGlobalPreferenceValues(uint locationStateId, string locationCityName)
        {
            // The preferred time zone is used only if the state's country has exactly one zone
            // with that id. Otherwise the zone of the state's first city is used, and First throws
            // if the state has no cities.
            uint timeZoneid = Convert.ToUInt32(GetGlobalPreferenceValue((PreferenceInfoType)PreferenceInfoType.Location_CustomCityTimeZone));
            LocationTimeZone timeZone = LocationTimeZone.Fetch(timeZoneid);
            LocationState locationState = LocationState.FetchFromIdOrDefault(locationStateId);
            if (locationState.LocationCountry.GetChildLocationTimeZones().SingleOrDefault(tz => tz.Id == timeZoneid) == null)
            {
                timeZone = locationState.GetChildLocationCities().First().LocationTimeZone;
            }
            // The state is fetched again, and the new city is added to it under the given name and
            // time zone.
            var city = LocationState.FetchFromIdOrDefault(locationStateId).AddNewLocationCity(locationCityName, timeZone);

            InitializeDefaultValuesForCustomCityFromPreferences(city);

            return city;
        }

        /// <summary>
        /// Initializes the default values for custom city from preferences.
        /// </summary>
        /// <param name="city">The city.</param>
        public static void InitializeDefaultValuesForCustomCityFromPreferences(LocationCity city)
        {
            // Latitude and longitude are each set only when their preference exists. If the stored
            // value is a double, Convert.ToInt32 rounds half to even, so 42.5 becomes 42 and 43.5
            // becomes 44.
            PreferenceDomainObjectBase latitude = GetGlobalPreference((PreferenceInfoType)(PreferenceInfoType.Location_CustomCityLatitude));
            if (latitude != null)
            {
                city.Latitude = Convert.ToInt32(latitude.PreferenceValue);
            }
            PreferenceDomainObjectBase longitude = GetGlobalPreference((PreferenceInfoType)(PreferenceInfoType.Location_CustomCityLongitude));
            if (longitude != null)
            {
                city.Longitude = Convert.ToInt32(longitude.PreferenceValue);
            }
        }

        /// <summary>
        /// Gets the preference.
        /// </summary>
        /// <param name="preferenceInfoType">Type of the preference information.</param>
        /// <param name="preferenceType">Type of the preference.</param>
        /// <returns>PreferenceDomainObjectBase.</returns>
        private static PreferenceDomainObjectBase GetPreference(PreferenceInfoType preferenceInfoType, PreferenceTypes preferenceType)
        {
            // Forwards to the PreferenceManager singleton with the preference type given
            // explicitly.
            return Singleton<PreferenceManager>.Instance.GetPreference(preferenceInfoType, preferenceType);
        }

        /// <summary>
        /// Gets the preference value.
        /// </summary>
        /// <param name="preferenceInfoType">Type of the preference information.</param>
        /// <param name="preferenceType">Type of the preference.</param>
        /// <returns>System.Object.</returns>
        private static object GetPreferenceValue(PreferenceInfoType preferenceInfoType, PreferenceTypes preferenceType)
        {
            // Returns the raw object value, which callers cast to the type they expect.
            return Singleton<PreferenceManager>.Instance.GetPreferenceValue(preferenceInfoType, preferenceType);
        }
    }
}
