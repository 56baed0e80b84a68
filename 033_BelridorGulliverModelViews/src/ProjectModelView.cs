/*
 * Exposes the single open project to the user interface as one shared model view: most properties
 * read or write the static Project domain object directly, while child collections, filtered
 * fixture lists, currency data and several device flags are built on first read and cached in
 * fields. Instance creates the object under a lock; its private constructor fetches the project,
 * and InitializeMyself then preloads object types, builds the domain collection, computes the
 * device flags and subscribes to ProjectStatusFlags. DomainObject_PropertyChanged turns domain
 * changes into dependent notifications and side effects, such as rewriting thermostat temperature
 * units or refreshing RF channel data. ClearProject disposes the project, nulls both statics under
 * the same lock and clears the shared caches, so the next Instance read builds a fresh model view.
 * CreateProject clears first, then creates the project and returns that new instance.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.DomainObjects.ELCD;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.DeviceIP;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.BelteVan;
using Belridor.Gulliver.BelteVan.Utilities;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.ModelViews.Collections;
using Belridor.Gulliver.ModelViews.Utilities;
using MeasurementUnit = Belridor.Gulliver.Infrastructure.Utilities.MeasurementUnit;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Every instance member reads the same static Project, and most accessors dereference it with
    /// no null check, so they are valid only while a project is loaded, between CreateProject or
    /// the first Instance read and ClearProject. The object is meant to be reached through Instance
    /// or GetInstance; the constructor is private.
    /// </summary>
    [BelridorLoggingAttribute]
    public class ProjectModelView : DomainObjectModelViewBase, ISyncStatusObserver
    {

        #region Private / Protected Members

        /// <summary>
        /// Backing fields for collections that their properties create on first read. ClearProject
        /// drops the whole instance, so apart from the domain and natural show collections these
        /// are not reset one by one; a new instance starts with them all null.
        /// </summary>
        private DeviceToolboxModelViewCollection deviceToolboxModelViewCollection;
        private FaceplateSystemGroupColorModelViewCollection faceplateSystemGroupColorModelViewCollection;
        /// <summary>
        /// City id that the one-argument CreateProject overload passes to Project.Create when the
        /// caller gives no location.
        /// </summary>
        private const uint defaultLocationCityId = 100;
        private ReportTemplateModelViewCollection reportTemplateModelViewCollection;
        /// <summary>
        /// Held only in this model view, not in Project, so it does not survive ClearProject and is
        /// not saved with the project.
        /// </summary>
        private CloudSyncStatusEnum cloudSyncStatus;
        /// <summary>
        /// These three nullable flags are lazy caches: null means not yet computed, the Has...
        /// getters fill them through the matching Check... method on first read, and
        /// InitializeMyself and the static Recalculate... methods overwrite them.
        /// </summary>
        private bool? hasProgrammableDevices;
        private bool? hasUserAssignableObjects;
        private bool? hasAddressableDevices;
        private string currentFileName;
        /// <summary>
        /// Keeps InitializeMyself from subscribing DomainObject_PropertyChanged to
        /// ProjectStatusFlags a second time when it runs again on the same instance.
        /// </summary>
        private bool eventsHooked;
        /// <summary>
        /// Filled once by ContactDescriptions from the ContactDescriptionType enum and then reused;
        /// it does not depend on the open project.
        /// </summary>
        private List<string> contactDescriptions;
        private ContactModelView clientInfo;
        /// <summary>
        /// Each filtered fixture list wraps FixtureModelViewCollection or
        /// ShadeFixtureModelViewCollection with a predicate and is kept for the life of this
        /// instance once created.
        /// </summary>
        private FilteredCollection<FixtureModelView> ledFixtureModelViewCollection;
        private FilteredCollection<FixtureModelView> belridorFixtureModelViewCollection;
        private FilteredCollection<FixtureModelView> ecosystemEmbeddedFixtureModelViewCollection;
        private FilteredCollection<FixtureModelView> userDefinedFixturesModelViewCollection;
        private FilteredCollection<FixtureModelView> ledClassicFixtureModelViewCollection;
        private FilteredCollection<FixtureModelView> userDefinedShadeFixturesModelViewCollection;
        private FilteredCollection<FixtureModelView> lsiFixtureModelViewCollection;
        private FilteredCollection<FixtureModelView> limelightFixtureModelViewCollection;
        private FilteredCollection<FixtureModelView> daliType8FixtureModelViewCollection;
        /// <summary>
        /// Both collections are built over the same ObservableFixtures list with complementary
        /// IsShadeFixture predicates, so each fixture model view lands in exactly one of the two.
        /// </summary>
        private FixtureModelViewCollection fixtureModelViewCollection;
        private FixtureModelViewCollection shadeFixtureModelViewCollection;
        private FixtureGroupModelViewCollection fixtureGroupModelViewCollection;
        private AreaTemplateModelViewCollection areaTemplateModelViewCollection;
        private ContactInformationModelViewCollection contactInformationModelViewCollection;
        private LoadTypeValuesModelViewCollection loadTypeValuesModelViewCollection;
        private DomainModelViewCollection domainModelViewCollection;
        private SystemUserModelViewCollection systemUserModelViewCollection;
        private NaturalShowModelViewCollection naturalShowModelViewCollection;
        private CloudCoverageManagerModelView cloudCoverageManagerModelView;
        /// <summary>
        /// Plain view state with change notification; nothing in this class reads it.
        /// </summary>
        private bool canShowRFLinks = false;
        /// <summary>
        /// Cached place name from the cloud; null means no successful lookup yet, so the PlaceName
        /// getter tries again on the next read.
        /// </summary>
        private string placeName;
        /// <summary>
        /// Null until AvailableCurrencies is first read. The CurrentCurrencyType setter tests this
        /// field, not the property, to decide whether it can pass a culture along with the new
        /// currency.
        /// </summary>
        private Dictionary<CurrencyType, CultureInfo> availableCurrencies;
        /// <summary>
        /// Null until CurrentCurrencyCode is first read, when it is seeded from the most recently
        /// used currency code stored by DomainUtilityFunctions.
        /// </summary>
        private string currentCurrencyCode;

        #endregion
        /// <summary>
        /// Accepts any run of digits, optionally followed by a dot and at most one decimal digit:
        /// "12" and "12.3" match, "12.34" and "-5" do not, since no sign is allowed.
        /// </summary>
        public static string LatLongDecimalValueRegex => @"^\d*(\.\d{0,1})?$";

        /// <summary>
        /// Static pass-through to the project's flag, so it reads and writes whatever project is
        /// current rather than anything held by this instance.
        /// </summary>
        public static bool GenerateIntegrationIdForChildren
        {
            get => Project.GenerateIntegrationIdForChildren;
            set => Project.GenerateIntegrationIdForChildren = value;
        }

        /// <summary>
        /// Shared domain project for the whole application. The private constructor sets it from
        /// Project.Fetch(), and ClearProject sets it to null under lockObject; IsProjectNull
        /// reports that state.
        /// </summary>
        public static Project Project { get; private set; }

        /// <summary>
        /// Resolves in two steps against application data: the project's state gives its country,
        /// the country model view is found in LocationCountryModelViewCollection, and the state
        /// model view is then looked up inside that country's state collection.
        /// </summary>
        public LocationStateModelView SelectedState
        {
            get
            {
                return ApplicationDataModelView.LocationCountryModelViewCollection.GetModelView(Project.SelectedState.LocationCountry).LocationStateModelViewCollection.GetModelView(Project.SelectedState);
            }
        }

        public LocationCountryModelView SelectedCountry
        {
            get
            {
                return ApplicationDataModelView.LocationCountryModelViewCollection.GetModelView(Project.SelectedState.LocationCountry);
            }
        }

        /// <summary>
        /// The setter goes through the named SetProperty path, as do TimeZone, Latitude and
        /// Longitude, instead of assigning the domain property; no change event is raised here.
        /// </summary>
        public string SelectedCityName { get => Project.SelectedCityName; set => Project.SetProperty("SelectedCityName", value); }

        /// <summary>
        /// Found by name within SelectedState, so it depends on SelectedCityName matching a city of
        /// the project's current state.
        /// </summary>
        public LocationCityModelView SelectedCity
        {
            get
            {
                return SelectedState.GetApplicationCityByNameAndState(SelectedCityName);
            }
        }

        public LocationCityInfo LocationCityInfo
        {
            get
            {
                return Project.LocationCityInfo;
            }
        }
        /// <summary>
        /// Forwards the domain object's filtered plug list; TransformerPlugsForCurrentLocation
        /// instead returns the unfiltered plugs of the location city.
        /// </summary>
        public List<TransformerPlugModelDetail> FilteredTransformerPlugs
        {
            get
            {
                return Project.FilteredTransformerPlugs;
            }
        }

        /// <summary>
        /// Gets or sets the is ELCD available.
        /// </summary>
        /// <value>The is ELCD available.</value>
        public bool? IsELCDAvailable
        {
            get
            {
                return Project.AreELCDsAllowedInProjectPreference;
            }
            set
            {
                Project.AreELCDsAllowedInProjectPreference = value;
            }
        }

        public bool IsProcessorAutoFirmwareUpgradeEnabled
        {
            get
            {
                return Project.IsProcessorAutoFirmwareUpgradeEnabled;
            }
            set
            {
                Project.IsProcessorAutoFirmwareUpgradeEnabled = value;
            }
        }

        /// <summary>
        /// The setter writes only when the value differs. A change to the domain EnableCloudSync
        /// reaches DomainObject_PropertyChanged, which then raises CanEnableDashboard.
        /// </summary>
        public bool? EnableCloudSync
        {
            get => Project.EnableCloudSync;
            set
            {
                if (value != EnableCloudSync)
                {
                    Project.EnableCloudSync = value;
                }
            }
        }
        /// <summary>
        /// The setter raises its own change event after writing the domain value, even when the
        /// value is unchanged.
        /// </summary>
        public bool? EnableUsageTrackingFromPlaceAPI
        {
            get { return Project.EnableUsageTrackingFromPlaceAPI; }
            set
            {
                Project.EnableUsageTrackingFromPlaceAPI = value;
                RaisePropertyChangedEvent("EnableUsageTrackingFromPlaceAPI");
            }
        }

        public string PlaceFirstSystemName
        {
            get { return Project.PlaceFirstSystemName; }
            set
            {
                Project.PlaceFirstSystemName = value;
                RaisePropertyChangedEvent("PlaceFirstSystemName");
            }
        }

        /// <summary>
        /// Only for the ECOSYSTEM_DESIGNER product and a project that is not a support project is
        /// the name read from the cloud; every other case, and any failure, returns the project's
        /// Name.
        /// </summary>
        public string PlaceName
        {
            get
            {
                try
                {
                    // The product type and support-project check run on every read, so a cached
                    // placeName is returned only while both conditions still hold.
                    if (GulliverConfiguration.Instance.ProductType == ProductType.ECOSYSTEM_DESIGNER && !IsSupportProject)
                    {
                        // A null cache means the first read, or a lookup that returned no place,
                        // so each such read tries the cloud again.
                        if (placeName == null)
                        {
                            // Task.Run starts GetPlaceDetails on the thread pool and .Result waits
                            // for it, so this getter holds the caller until the cloud answers or
                            // fails; a failure arrives wrapped in an AggregateException, which the
                            // catch below handles.
                            placeName = Task.Run(() => GetPlaceDetails()).Result;
                        }

                        return placeName;
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and the getter falls through to Name, so bindings still
                    // get a usable string.
                    Log.LogError(ex, @"An error occurred while getting place details from cloud: {Message}", ex.Message);
                }

                return Name;
            }

            // Setting null clears the cache, which makes the next read for the cloud product ask
            // the cloud again.
            set
            {
                placeName = value;
                RaisePropertyChangedEvent("PlaceName");
            }
        }

        public bool ShowTransformerPlug
        {
            get
            {
                return Project.ShowTransformerPlug;
            }
        }

        #region Transformer-Voltage

        /// <summary>
        /// Reads the plugs of LocationCityInfo directly, without the filtering that
        /// FilteredTransformerPlugs applies.
        /// </summary>
        public List<TransformerPlugModelDetail> TransformerPlugsForCurrentLocation
        {
            get
            {
                return LocationCityInfo.TransformerPlugs;
            }
        }
        #endregion

        #region Request for Information (RFI)

        public string RFIID
        {
            get
            {
                return Project.RFIID;
            }
            set
            {
                Project.RFIID = value;
            }
        }
        public DateTime? RequestReplyDate
        {
            get
            {
                return Project.RequestReplyDate;
            }
            set
            {
                Project.RequestReplyDate = value;
            }
        }
        public DateTime? DateOfRequest
        {
            get
            {
                return Project.DateOfRequest;
            }
            set
            {
                Project.DateOfRequest = value;
            }
        }

        #endregion

        public DemoModeStatus DemoModeStatus
        {
            get
            {
                return Project.DemoModeStatus;
            }
            set
            {
                Project.DemoModeStatus = value;
            }
        }

        public bool IsDemoProject
        {
            get { return Project.IsDemoProject; }
        }

        /// <summary>
        /// Writes to the domain object only when the value differs from its current value.
        /// </summary>
        public bool IsNetworkByBelridor
        {
            get
            {
                return Project.IsNetworkByBelridor;
            }
            set
            {
                if (IsNetworkByBelridor != value)
                {
                    Project.IsNetworkByBelridor = value;
                }
            }
        }

        public bool IsCurrencyToBeDisplayed
        {
            get
            {
                return Project.IsCurrencyToBeDisplayed;
            }
        }

        public bool IsInternationalLocation => Project.IsInternationalLocation;

        /// <summary>
        /// Built on first read over the project's observable toolbox list;
        /// GetDeviceToolboxModelView and InitializeDeviceToolboxFromReferenceInfo map domain
        /// toolboxes into it.
        /// </summary>
        public DeviceToolboxModelViewCollection DeviceToolboxCollection
        {
            get
            {
                if (this.deviceToolboxModelViewCollection == null)
                {
                    this.deviceToolboxModelViewCollection = new DeviceToolboxModelViewCollection(Project.ObservableDeviceToolboxes, this);
                }

                return this.deviceToolboxModelViewCollection;
            }
        }

        /// <summary>
        /// Built on first read over the project's report templates; GetReportTemplate searches it
        /// and AddNewReportTemplateModelView maps new templates into it.
        /// </summary>
        public ReportTemplateModelViewCollection ReportTemplateModelViewCollection
        {
            get
            {
                if (this.reportTemplateModelViewCollection == null)
                {
                    this.reportTemplateModelViewCollection = new ReportTemplateModelViewCollection(Project.ObservableReportTemplates, this);
                }

                return this.reportTemplateModelViewCollection;
            }
        }

        public string Notes
        {
            get
            {
                return Project.Notes;
            }
        }

        public string Number
        {
            get
            {
                return Project.Number;
            }
            set
            {
                Project.Number = value;
            }
        }

        public ProjectType ProjectType
        {
            get
            {
                return Project.ProjectType;
            }
            set
            {
                Project.ProjectType = value;
            }
        }

        public ProjectPhaseType ProjectPhase
        {
            get
            {
                return Project.ProjectPhase;
            }
            set
            {
                Project.ProjectPhase = value;
            }
        }

        /// <summary>
        /// Derived from ProjectPhase; DomainObject_PropertyChanged raises this name whenever the
        /// domain reports a ProjectPhase change.
        /// </summary>
        public bool IsProjectInDesignOrBidPhase
        {
            get { return ProjectPhase.IsBidOrDesignPhase; }
        }

        /// <summary>
        /// Indicating whether or not device ID need to be re-calculated.
        /// </summary>
        public bool ReCalculateDeviceNumbering
        {
            get
            {
                return Project.ReCalculateDeviceNumbering;
            }

            set
            {
                Project.ReCalculateDeviceNumbering = value;
            }
        }

        /// <summary>
        /// Created on first read over the project's faceplate color list and kept until the
        /// instance is discarded.
        /// </summary>
        public FaceplateSystemGroupColorModelViewCollection FaceplateSystemGroupColorModelViewCollection
        {
            get
            {
                if (this.faceplateSystemGroupColorModelViewCollection == null)
                {
                    this.faceplateSystemGroupColorModelViewCollection = new FaceplateSystemGroupColorModelViewCollection(Project.ObservableFacePlateSystemGroupColors, this);
                }

                return this.faceplateSystemGroupColorModelViewCollection;
            }
        }

        /// <summary>
        /// Static, so it needs a loaded Project but no model view instance.
        /// </summary>
        public static IList<FaceplateSystemGroupInfo> GetSortedChildFaceplateSystemGroupColors(ProductType productType)
        {
            return Project.GetSortedChildFaceplateSystemGroupColorsGlobalPreferences(productType);
        }

        /// <summary>
        /// Gets the unique Integration ID assigned to each project when created.
        /// </summary>
        public Guid Guid
        {
            get
            {
                return Project.Guid;
            }
        }

        /// <summary>
        /// Plain pass-through to the domain timestamp; no conversion happens here.
        /// </summary>
        public uint LastTweakTimestamp
        {
            get
            {
                return Project.LastTweakTimestamp;
            }
            set
            {
                Project.LastTweakTimestamp = value;
            }
        }

        #region RUNTIME METHODS
        /// <summary>
        /// Hides the base member with new, so code holding this object as ProjectModelView gets the
        /// project's runtime object, while code holding it through the base type gets the base
        /// implementation.
        /// </summary>
        public new Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                return Project.RuntimeDomainObject;
            }
        }
        #endregion

        public bool AdjustForDaylightSavingsTime
        {
            get
            {
                return Project.AdjustForDaylightSavingsTime;
            }
        }

        public int? DaylightSavingsTimeChangeAmount
        {
            get
            {
                return Project.DaylightSavingsTimeChangeAmount;
            }
        }

        /// <summary>
        /// The getter resolves the project's time zone within SelectedCountry's time zone
        /// collection; the setter hands the domain object value.LocationTimeZone, so the value must
        /// not be null.
        /// </summary>
        public LocationTimeZoneModelView TimeZone
        {
            get
            {
                return SelectedCountry.LocationTimeZoneModelViewCollection.GetModelView(Project.TimeZone);
            }

            set
            {
                Project.SetProperty("TimeZone", value.LocationTimeZone);
            }
        }

        public int? DaylightSavingsTimeEndTimeOfDay
        {
            get
            {
                return Project.DaylightSavingsTimeEndTimeOfDay;
            }
        }

        public DayOfWeekType DaylightSavingsTimeEndDayOfWeek
        {
            get
            {
                return Project.DaylightSavingsTimeEndDayOfWeek;
            }
        }

        public WeekOfMonth DaylightSavingsTimeEndWeekOfMonth
        {
            get
            {
                return Project.DaylightSavingsTimeEndWeekOfMonth;
            }
        }

        public MonthOfYear DaylightSavingsTimeEndMonthOfYear
        {
            get
            {
                return Project.DaylightSavingsTimeEndMonthOfYear;
            }
        }

        public int? DaylightSavingsTimeStartTimeOfDay
        {
            get
            {
                return Project.DaylightSavingsTimeStartTimeOfDay;
            }
        }

        public DayOfWeekType DaylightSavingsTimeStartDayOfWeek
        {
            get
            {
                return Project.DaylightSavingsTimeStartDayOfWeek;
            }
        }

        public WeekOfMonth DaylightSavingsTimeStartWeekOfMonth
        {
            get
            {
                return Project.DaylightSavingsTimeStartWeekOfMonth;
            }
        }

        public MonthOfYear DaylightSavingsTimeStartMonthOfYear
        {
            get
            {
                return Project.DaylightSavingsTimeStartMonthOfYear;
            }
        }

        /// <summary>
        /// Latitude and Longitude are whole numbers here, and both setters go through the named
        /// SetProperty path.
        /// </summary>
        public int Longitude
        {
            get
            {
                return Project.Longitude;
            }

            set
            {
                Project.SetProperty("Longitude", value);
            }
        }

        public int Latitude
        {
            get
            {
                return Project.Latitude;
            }

            set
            {
                Project.SetProperty("Latitude", value);
            }
        }

        /// <summary>
        /// Replaced wholesale by UpdateWarrantyOptionsIfEcoSystemOrDALILoadIsAdded when the current
        /// option needs upgrading.
        /// </summary>
        public StartupWarrantyAndDurationInfo StartupWarrantyAndDurationInfo
        {
            get
            {
                return Project.StartupWarrantyAndDurationInfo;
            }

            set
            {
                Project.StartupWarrantyAndDurationInfo = value;
            }
        }

        public MaintenanceAndServicePlanType MaintenanceAndServicePlanType
        {
            get
            {
                return Project.MaintenanceAndServicePlanType;
            }
            set
            {
                Project.MaintenanceAndServicePlanType = value;
            }
        }

        public uint MaintenanceAndServiceDuration
        {
            get
            {
                return Project.MaintenanceAndServiceDuration;
            }
            set
            {
                Project.MaintenanceAndServiceDuration = value;
            }
        }

        public uint SoftwareMaintenanceDuration
        {
            get
            {
                return Project.SoftwareMaintenanceDuration;
            }
            set
            {
                Project.SoftwareMaintenanceDuration = value;
            }
        }

        public AddOnServiceType AddOnServiceType
        {
            get
            {
                return Project.AddOnServiceType;
            }
            set
            {
                Project.AddOnServiceType = value;
            }
        }

        public ServiceResponseTimeType ServiceResponseTimeType
        {
            get
            {
                return Project.ServiceResponseTimeType;
            }
            set
            {
                Project.ServiceResponseTimeType = value;
            }
        }

        public ushort AnnualMaintenanceVisit
        {
            get
            {
                return Project.AnnualMaintenanceVisit;
            }
            set
            {
                Project.AnnualMaintenanceVisit = value;
            }
        }

        public bool IsProratedYearsSelected
        {
            get
            {
                return Project.IsProratedYearsSelected;
            }
            set
            {
                Project.IsProratedYearsSelected = value;
            }
        }

        /// <summary>
        /// Read-only view from the domain object; add-on choices cannot be changed through it.
        /// </summary>
        public ReadOnlyCollection<AddOnServiceType> AddOnServiceTypes
        {
            get
            {
                return Project.AddOnServiceTypes;
            }
        }

        public bool ShowObsoleteBallast
        {
            get
            {
                return Project.ShowObsoleteBallast;
            }
            set
            {
                Project.ShowObsoleteBallast = value;
            }
        }

        public bool IsNew
        {
            get
            {
                return Project.IsNew;
            }
        }

        public bool IsStandardSilverMaintenanceAndServicePlanTypeAvailable
        {
            get { return Project.IsStandardSilverMaintenanceAndServicePlanTypeAvailable; }
        }

        /// <summary>
        /// Pass-throughs for identifiers the domain object keeps for its projects service; this
        /// class stores no copy.
        /// </summary>
        public string myProjectsRequestId
        {
            get => Project.MyProjectsRequestId;
            set => Project.MyProjectsRequestId = value;
        }

        public string myProjectsProjectId
        {
            get => Project.MyProjectsProjectId;
            set => Project.MyProjectsProjectId = value;
        }

        /// <summary>
        /// False for support projects, and a null EnableCloudSync counts as false through
        /// GetValueOrDefault. CanEnableDashboard and the EnableCloudSync notification both depend
        /// on it.
        /// </summary>
        public bool CanSyncWithCloud
        {
            get
            {
                return !IsSupportProject && Project.Fetch().EnableCloudSync.GetValueOrDefault();
            }
        }

        /// <summary>
        /// All five conditions must hold in order: a Quantum product, online communication or test
        /// mode, CanSyncWithCloud, the current user holding CanEnableDashboard, and the
        /// EcosystemDashboard feature flag; a user with null permissions fails the fourth check and
        /// gets false.
        /// </summary>
        public bool CanEnableDashboard
        {
            get
            {
                if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct())
                {
                    if (GulliverConfiguration.Instance.IsCommunicationModeOnline || UtilityFunctions.IsInTestMode)
                    {
                        if (this.CanSyncWithCloud)
                        {
                            if (UserManager.Instance.GetCurrentUser().Permissions?.Contains(UserPermission.CanEnableDashboard) ?? false)
                            {
                                return FeatureFlagType.EnableEcosystemDashboard.IsFeatureFlagEnabled();
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Stored as a project preference, not on Project. A missing preference reads as false, and
        /// the stored value is unboxed with a cast, so it must be a boolean.
        /// </summary>
        public bool EnableDashboard
        {
            get
            {
                bool retVal = false;
                // Get Instance
                var pref = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.EnableDashboard);
                if (pref != null)
                {
                    retVal = (bool)pref.PreferenceValue;
                }

                return retVal;
            }
            // Writes the project-level preference and raises the change event on every set, even
            // when the value is unchanged.
            set
            {
                PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.EnableDashboard, PreferenceTypes.Project, value);
                RaisePropertyChangedEvent("EnableDashboard");
            }
        }

        /// <summary>
        /// Reads the project preference through PreferenceManager; a missing preference means
        /// false. PlaceName and CanSyncWithCloud both test it, so support projects skip the cloud.
        /// </summary>
        public bool IsSupportProject
        {
            get
            {
                bool retVal = false;
                var pref = PreferenceManager.Instance.GetPreference(PreferenceInfoType.IsSupportProject, PreferenceTypes.Project);
                if (pref != null)
                {
                    retVal = (bool)pref.PreferenceValue;
                }

                return retVal;
            }
        }

        /// <summary>
        /// Like the other notifying pass-throughs, the setter raises its event whether or not the
        /// value changed.
        /// </summary>
        public bool IsAreaNameSuggestionsEnabled
        {
            get { return Project.IsAreaNameSuggestionsEnabled; }
            set
            {
                Project.IsAreaNameSuggestionsEnabled = value;
                RaisePropertyChangedEvent("IsAreaNameSuggestionsEnabled");
            }
        }

        public bool SuppressNotificationsForUnactivatedDevices
        {
            get
            {
                return Project.SuppressNotificationsForUnactivatedDevices;
            }
            set
            {
                Project.SuppressNotificationsForUnactivatedDevices = value;
                RaisePropertyChangedEvent("SuppressNotificationsForUnactivatedDevices");
            }
        }

        /// <summary>
        /// The setter raises a change only when the status really changes, so repeated reports of
        /// the same status cause no UI work.
        /// </summary>
        public CloudSyncStatusEnum CloudSyncStatus
        {
            get
            {
                return cloudSyncStatus;
            }
            set
            {
                if (cloudSyncStatus != value)
                {
                    cloudSyncStatus = value;
                    this.OnPropertyChanged(nameof(this.CloudSyncStatus));
                }
            }
        }

        #region Interop properties

        private ProcessorModelView bACnetEnabledOnGCU;
        /// <summary>
        /// Kept on this model view only; the processor reference is not written to the project.
        /// </summary>
        public ProcessorModelView BACnetEnabledOnGCU
        {
            get
            {
                return bACnetEnabledOnGCU;
            }

            set
            {
                if (this.bACnetEnabledOnGCU != value)
                {
                    bACnetEnabledOnGCU = value;
                    this.RaisePropertyChangedEvent("BACnetEnabledOnGCU");
                }
            }
        }

        #endregion Interop properties

        /// <summary>
        /// To get the open project about opened DB file 
        /// </summary>
        public static ProductType OpenedProjectDBType { get; set; }

        /// <summary>
        /// Flag that indicates Paste operation is in progress
        /// 
        /// This is introduced to solve MR Demo defect AD-5742 
        ///    where Data Refresh event was getting fired while pasting the area
        ///    This will be used to set IsRecalculationRequired flag as false
        /// </summary>
        public static bool PasteCommandInProgress { get; set; }

        /// <summary>
        ///  Project-level Occupancy settings
        /// </summary>

        private bool projectHasAfterHourEnabled;
        /// <summary>
        /// The three occupancy flags have private setters filled by
        /// CalculateProjectOccupancySettings or UpdateProjectOccupancySetting, and they raise
        /// changes through the asynchronous variant at Render priority instead of the direct call
        /// most setters here use.
        /// </summary>
        public bool ProjectHasAfterHourEnabled
        {
            get
            {
                return projectHasAfterHourEnabled;
            }
            private set
            {
                if (projectHasAfterHourEnabled != value)
                {
                    projectHasAfterHourEnabled = value;
                    RaisePropertyChangedEventAsync(nameof(this.ProjectHasAfterHourEnabled), DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Set together with the other occupancy flags; a change is raised only when the value
        /// differs.
        /// </summary>
        private bool projectHasAnyOccupancySensor;
        public bool ProjectHasAnyOccupancySensor
        {
            get
            {
                return projectHasAnyOccupancySensor;
            }
            private set
            {
                if (projectHasAnyOccupancySensor != value)
                {
                    projectHasAnyOccupancySensor = value;
                    RaisePropertyChangedEventAsync(nameof(this.ProjectHasAnyOccupancySensor), DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// True when any top-level area has descendant sensor objects, as computed in
        /// CalculateProjectOccupancySettings.
        /// </summary>
        private bool projectHasAnyOccVacSensor;
        public bool ProjectHasAnyOccVacSensor
        {
            get
            {
                return projectHasAnyOccVacSensor;
            }
            private set
            {
                if (projectHasAnyOccVacSensor != value)
                {
                    projectHasAnyOccVacSensor = value;
                    RaisePropertyChangedEventAsync(nameof(this.ProjectHasAnyOccVacSensor), DispatcherPriority.Render);
                }
            }
        }

        /// <summary>
        /// Writes to the domain object only on a change and raises no event here.
        /// </summary>
        public bool ShowAdvancedThermostatProperties
        {
            get { return Project.ShowAdvancedThermostatProperties; }
            set
            {
                if (value != Project.ShowAdvancedThermostatProperties)
                    Project.ShowAdvancedThermostatProperties = value;
            }
        }

        /// <summary>
        /// Unlike ShowAdvancedThermostatProperties, this setter raises its change event after
        /// writing.
        /// </summary>
        public bool ShowSensorPropertiesOfHWQSThermostat
        {
            get { return Project.ShowSensorPropertiesOfHWQSThermostat; }
            set
            {
                if (value != Project.ShowSensorPropertiesOfHWQSThermostat)
                {
                    Project.ShowSensorPropertiesOfHWQSThermostat = value;
                    OnPropertyChanged("ShowSensorPropertiesOfHWQSThermostat");
                }
            }
        }

        public bool ShowAdvancedSensorPropertiesOfHWQSThermostat
        {
            get { return Project.ShowAdvancedSensorPropertiesOfHWQSThermostat; }
            set
            {
                if (value != Project.ShowAdvancedSensorPropertiesOfHWQSThermostat)
                {
                    Project.ShowAdvancedSensorPropertiesOfHWQSThermostat = value;
                    OnPropertyChanged("ShowAdvancedSensorPropertiesOfHWQSThermostat");
                }
            }
        }

        /// <summary>
        /// Writes only on a change and raises no event here.
        /// </summary>
        public bool ShowAdvancedGrafikTHybridKeypadProperties
        {
            get { return Project.ShowAdvancedGrafikTHybridKeypadProperties; }
            set
            {
                if (value != Project.ShowAdvancedGrafikTHybridKeypadProperties)
                    Project.ShowAdvancedGrafikTHybridKeypadProperties = value;
            }
        }

        /// <summary>
        /// A change is raised only when the value differs.
        /// </summary>
        public bool CanShowRFLinks
        {
            get { return canShowRFLinks; }
            set
            {
                if (canShowRFLinks != value)
                {
                    canShowRFLinks = value;
                    OnPropertyChanged("CanShowRFLinks");
                }
            }
        }

        /// <summary>
        /// Falls back to the first domain when none is selected, so a loaded project must have at
        /// least one domain.
        /// </summary>
        public DomainModelView SelectedDomainModelView
        {
            get
            {
                if (this.DomainModelView == null)
                {
                    this.DomainModelView = this.DomainModelViewCollection[0];
                }

                return this.DomainModelView;
            }

        }

        /// <summary>
        /// MainRepeatersCount is computed on each read and stored nowhere, so this handler
        /// re-announces it whenever a processor collection changes.
        /// </summary>
        private void ProcessorModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("MainRepeatersCount");
        }

        /// <summary>
        /// True after ClearProject and before the next Instance read creates a project; several
        /// getters test it before touching the domain model view.
        /// </summary>
        public static bool IsProjectNull
        {
            get
            {
                return Project == null;
            }
        }

        /// <summary>
        /// Scans every processor of every processor system in the current domain and returns true
        /// at the first activated one; with no project it returns false.
        /// </summary>
        public bool IsAnyProcessorActivated
        {
            get
            {
                if (!IsProjectNull)
                {
                    return this.DomainModelView.AllProcessorSystemModelViewCollection.Any(system => system.ProcessorModelViewCollection.Any(proc => proc.IsActivated));
                }

                return false;
            }
        }

        /// <summary>
        /// Always taken from the first domain in the collection.
        /// </summary>
        public ObservableCollection<ProcessorSystemModelView> ProcessorSystemsCollection
        {
            get
            {
                return this.DomainModelViewCollection[0].AllProcessorSystemModelViewCollection;
            }
        }

        /// <summary>
        /// Created lazily only while Project is set, so after ClearProject this returns null
        /// instead of building a collection over a missing project.
        /// </summary>
        public DomainModelViewCollection DomainModelViewCollection
        {
            get
            {
                if (this.domainModelViewCollection == null && Project != null)
                {
                    this.domainModelViewCollection = new DomainModelViewCollection(Project.ObservableDomains, this);
                }

                return this.domainModelViewCollection;
            }

            private set { this.domainModelViewCollection = value; }
        }

        /// <summary>
        /// Keeps every fixture that is not a shade; ShadeFixtureModelViewCollection uses the
        /// opposite test over the same source.
        /// </summary>
        public FixtureModelViewCollection FixtureModelViewCollection
        {
            get
            {
                if (this.fixtureModelViewCollection == null)
                {
                    this.fixtureModelViewCollection = new FixtureModelViewCollection(Project.ObservableFixtures, this, fixture => !ObjectTypeExtensionMethods.IsShadeFixture(fixture.ObjectType));
                }

                return this.fixtureModelViewCollection;
            }
        }

        public FixtureModelViewCollection ShadeFixtureModelViewCollection
        {
            get
            {
                if (this.shadeFixtureModelViewCollection == null)
                {
                    this.shadeFixtureModelViewCollection = new FixtureModelViewCollection(Project.ObservableFixtures, this, fixture => ObjectTypeExtensionMethods.IsShadeFixture(fixture.ObjectType));
                }

                return this.shadeFixtureModelViewCollection;
            }
        }

        /// <summary>
        /// Created on first read over the project's fixture groups;
        /// WhiteTunableFixtureGroupModelViewCollection filters it.
        /// </summary>
        public FixtureGroupModelViewCollection FixtureGroupModelViewCollection
        {
            get
            {
                if (this.fixtureGroupModelViewCollection == null)
                {
                    this.fixtureGroupModelViewCollection = new FixtureGroupModelViewCollection(Project.ObservableFixtureGroups, this);
                }

                return this.fixtureGroupModelViewCollection;
            }
        }

        public ContactInformationModelViewCollection ContactInformationModelViewCollection
        {
            get
            {
                if (this.contactInformationModelViewCollection == null)
                {
                    this.contactInformationModelViewCollection = new ContactInformationModelViewCollection(Project.ObservableContactInformations, this);
                }

                return this.contactInformationModelViewCollection;
            }
        }

        public LoadTypeValuesModelViewCollection LoadTypeValuesModelViewCollection
        {
            get
            {
                if (this.loadTypeValuesModelViewCollection == null)
                {
                    this.loadTypeValuesModelViewCollection = new LoadTypeValuesModelViewCollection(Project.ObservableLoadTypeValuesList, this);
                }

                return this.loadTypeValuesModelViewCollection;
            }
        }

        public SystemUserModelViewCollection SystemUserModelViewCollection
        {
            get
            {
                if (this.systemUserModelViewCollection == null)
                {
                    this.systemUserModelViewCollection = new SystemUserModelViewCollection(Project.ObservableSystemUsers, this);
                }

                return this.systemUserModelViewCollection;
            }
        }

        /// <summary>
        /// One of the two collections ClearProject resets by name, along with the domain
        /// collection.
        /// </summary>
        public NaturalShowModelViewCollection NaturalShowModelViewCollection
        {
            get
            {
                if (this.naturalShowModelViewCollection == null)
                {
                    this.naturalShowModelViewCollection = new NaturalShowModelViewCollection(Project.ObservableNaturalShows, this);
                }

                return this.naturalShowModelViewCollection;
            }
        }

        /// <summary>
        /// InitializeMyself fills this from ModelViewCache after making sure the project has a
        /// cloud coverage manager; the setter raises only on a change.
        /// </summary>
        public CloudCoverageManagerModelView CloudCoverageManagerModelView
        {
            get 
            { 
                return cloudCoverageManagerModelView; 
            }
            set
            {
                if (cloudCoverageManagerModelView != value)
                {
                    cloudCoverageManagerModelView = value;
                    this.OnPropertyChanged(nameof(this.CloudCoverageManagerModelView));
                }
            }
        }

        /// <summary>
        /// ClearProject resets it to an empty string; a change event is raised only when the name
        /// differs.
        /// </summary>
        public string CurrentFileName
        {
            get { return this.currentFileName; }
            set
            {
                if (this.currentFileName != value)
                {
                    this.currentFileName = value;
                    OnPropertyChanged("CurrentFileName");
                }
            }
        }

        #region Cached FixtureModelView collections
        /// <summary>
        /// Each filtered list below is created once over FixtureModelViewCollection and kept; the
        /// filter methods near the end of the class hold the match rules.
        /// </summary>
        public FilteredCollection<FixtureModelView> LedFixtureModelViewCollection
        {
            get
            {
                if (this.ledFixtureModelViewCollection == null)
                {
                    this.ledFixtureModelViewCollection = new FilteredCollection<FixtureModelView>(FilterLedFixtures, this.FixtureModelViewCollection);
                }

                return this.ledFixtureModelViewCollection;
            }
        }

        public FilteredCollection<FixtureModelView> LSIFixtureModelViewCollection
        {
            get
            {
                if (this.lsiFixtureModelViewCollection == null)
                {
                    this.lsiFixtureModelViewCollection = new FilteredCollection<FixtureModelView>(FilterLSIFixtures, this.FixtureModelViewCollection);
                }

                return this.lsiFixtureModelViewCollection;
            }
        }

        public FilteredCollection<FixtureModelView> BelridorFixtureModelViewCollection
        {
            get
            {
                if (this.belridorFixtureModelViewCollection == null)
                {
                    this.belridorFixtureModelViewCollection = new FilteredCollection<FixtureModelView>(FilterBelridorFixtures, this.FixtureModelViewCollection);
                }

                return this.belridorFixtureModelViewCollection;
            }
        }

        public FilteredCollection<FixtureModelView> EcosystemEmbeddedFixtureModelViewCollection
        {
            get
            {
                if (this.ecosystemEmbeddedFixtureModelViewCollection == null)
                {
                    this.ecosystemEmbeddedFixtureModelViewCollection = new FilteredCollection<FixtureModelView>(FilterEcosystemEmbeddedFixtures, this.FixtureModelViewCollection);
                }

                return this.ecosystemEmbeddedFixtureModelViewCollection;
            }
        }

        public FilteredCollection<FixtureModelView> LedClassicFixtureModelViewCollection
        {
            get
            {
                if (this.ledClassicFixtureModelViewCollection == null)
                {
                    // Unlike the others, this filter is written inline: it keeps fixtures whose
                    // ObjectType is LedClassicFixture.
                    this.ledClassicFixtureModelViewCollection = new FilteredCollection<FixtureModelView>
                        (
                            fixture => { return fixture.ObjectType == ObjectType.LedClassicFixture; },
                            this.FixtureModelViewCollection
                        );
                }

                return this.ledClassicFixtureModelViewCollection;
            }
        }

        /// <summary>
        /// Backing field for the white-tunable fixture group list, built over
        /// FixtureGroupModelViewCollection.
        /// </summary>
        FilteredCollection<FixtureGroupModelView> whiteTuningFixtureModelViewCollection;
        public FilteredCollection<FixtureGroupModelView> WhiteTunableFixtureGroupModelViewCollection
        {
            get
            {
                if (this.whiteTuningFixtureModelViewCollection == null)
                {
                    this.whiteTuningFixtureModelViewCollection = new FilteredCollection<FixtureGroupModelView>(fixtureGroup => fixtureGroup.IsWhiteTunableFixtureGroup, this.FixtureGroupModelViewCollection);
                }

                return this.whiteTuningFixtureModelViewCollection;
            }
        }

        /// <summary>
        /// Uses the public static FilterUserDefinedFixtures, whose rules exclude several load types
        /// and white-tunable group members.
        /// </summary>
        public FilteredCollection<FixtureModelView> UserDefinedFixturesModelViewCollection
        {
            get
            {
                if (this.userDefinedFixturesModelViewCollection == null)
                {
                    this.userDefinedFixturesModelViewCollection = new FilteredCollection<FixtureModelView>(FilterUserDefinedFixtures, this.FixtureModelViewCollection);
                }

                return this.userDefinedFixturesModelViewCollection;
            }
        }

        public FilteredCollection<FixtureModelView> UserDefinedShadeFixturesModelViewCollection
        {
            get
            {
                if (this.userDefinedShadeFixturesModelViewCollection == null)
                {
                    // Built over the shade collection, not the general fixture collection, and
                    // keeps the items whose runtime type is ShadeFixtureModelView.
                    this.userDefinedShadeFixturesModelViewCollection = new FilteredCollection<FixtureModelView>(fixture => fixture is ShadeFixtureModelView, this.ShadeFixtureModelViewCollection);
                }

                return this.userDefinedShadeFixturesModelViewCollection;
            }
        }

        public FilteredCollection<FixtureModelView> LimelightFixtureModelViewCollection
        {
            get
            {
                if (this.limelightFixtureModelViewCollection == null)
                {
                    this.limelightFixtureModelViewCollection = new FilteredCollection<FixtureModelView>(FilterLimelightFixtures, this.FixtureModelViewCollection);
                }

                return this.limelightFixtureModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the dali type8 fixture model view collection.
        /// </summary>
        /// <value>The dali type8 fixture model view collection.</value>
        public FilteredCollection<FixtureModelView> DaliType8FixtureModelViewCollection
        {
            // Uses FilterDaliType8Fixtures, which also tolerates null entries.
            get
            {
                if (this.daliType8FixtureModelViewCollection == null)
                {
                    daliType8FixtureModelViewCollection = new FilteredCollection<FixtureModelView>(this.FilterDaliType8Fixtures, this.FixtureModelViewCollection);
                }

                return this.daliType8FixtureModelViewCollection;
            }
        }
        #endregion Cached FixtureModelView collections

        /// <summary>
        /// Plain auto-property; nothing in this class reads it.
        /// </summary>
        public string ProjectSavePath { get; set; }

        /// <summary>
        /// This property is used to determine if the project has any programmable devices i.e Countertop, Table-Top, Keypad, SCU and SMS.
        /// </summary>
        public bool HasProgrammableDevices
        {
            // The first read with an empty cache computes the flag through
            // CheckProgrammableDevices; later reads return the cached value until the setter or
            // RecalculateHasProgrammableDevices replaces it.
            get
            {
                if (!this.hasProgrammableDevices.HasValue)
                {
                    this.hasProgrammableDevices = CheckProgrammableDevices();
                }

                return this.hasProgrammableDevices.Value;
            }
            // Comparing the nullable cache with the new value means the first assignment after a
            // null cache always raises a change.
            set
            {
                if (this.hasProgrammableDevices != value)
                {
                    this.hasProgrammableDevices = value;
                    OnPropertyChanged("HasProgrammableDevices");
                }
            }
        }

        /// <summary>
        /// This property is used to determine if the project has any objects which can be assigned to a user.
        /// </summary>
        public bool HasUserAssignableObjects
        {
            // Same lazy pattern as HasProgrammableDevices, computed by
            // CheckHasUserAssignableObjects.
            get
            {
                if (!this.hasUserAssignableObjects.HasValue)
                {
                    this.hasUserAssignableObjects = CheckHasUserAssignableObjects();
                }

                return this.hasUserAssignableObjects.Value;
            }
            set
            {
                if (this.hasUserAssignableObjects != value)
                {
                    this.hasUserAssignableObjects = value;
                    OnPropertyChanged("HasUserAssignableObjects");
                }
            }
        }

        /// <summary>
        /// This property is used to determine if the project has any addressable devices.
        /// </summary>
        public bool HasAddressableDevices
        {
            // Same lazy pattern, computed by CheckAddressableDevices.
            get
            {
                if (!this.hasAddressableDevices.HasValue)
                {
                    this.hasAddressableDevices = CheckAddressableDevices();
                }

                return this.hasAddressableDevices.Value;
            }
            set
            {
                if (this.hasAddressableDevices != value)
                {
                    this.hasAddressableDevices = value;
                    OnPropertyChanged("HasAddressableDevices");
                }
            }
        }

        /// <summary>
        /// Backing field for DomainModelView; null means it will default to the first domain on the
        /// next read.
        /// </summary>
        private DomainModelView domainModelView;
        public override DomainModelView DomainModelView
        {
            // Defaults to DomainModelViewCollection[0], so it needs a loaded project whose
            // collection has at least one domain.
            get
            {
                if (domainModelView == null)
                {
                    domainModelView = this.DomainModelViewCollection[0];
                }

                return domainModelView;
            }

            protected set
            {
                domainModelView = value;
            }
        }

        /// <summary>
        /// True only between a successful InitializeMyself with a project and ClearProject; the
        /// Recalculate... statics check it so they never create a new instance after a clear.
        /// </summary>
        public static bool IsInitialized
        {
            get;
            private set;
        }

        /// <summary>
        /// Counts the processors of the first processor system only. The cast to byte keeps the low
        /// eight bits in the default unchecked context, so 300 processors would read as 44.
        /// </summary>
        public byte MainRepeatersCount
        {
            get
            {
                if (!IsProjectNull)
                {
                    return (byte)this.DomainModelView.AllProcessorSystemModelViewCollection[0].ProcessorModelViewCollection.Count;
                }

                return 0;
            }
        }

        /// <summary>
        /// Reports 1 when the first processor system has a connect bridge assigned and 0 otherwise,
        /// including when there is no project.
        /// </summary>
        public byte ConnectBridgeCount
        {
            get
            {
                if (!IsProjectNull && this.DomainModelView.AllProcessorSystemModelViewCollection[0].AssignedConnectBridge != null)
                {
                    return 1;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the project needs to be saved to the database.
        /// </summary>
        public bool NeedsDBUpdate { get { return Singleton<ProjectStatusFlags>.Instance.NeedsDBUpdate; } }

        /// <summary>
        /// Gets a value indicating if the project needs to be saved to disk.
        /// </summary>
        public bool NeedsSave { get { return Singleton<ProjectStatusFlags>.Instance.NeedsSave; } }

        /// <summary>
        /// Returns Always the most common voltage for the location selected through the help of location state information
        /// </summary>
        public VoltageTypes SelectedLocationMostCommonVoltage
        {
            get { return Project.SelectedLocationMostCommonVoltage; }

        }

        /// <summary>
        /// The setter raises its change event after writing, and IsUSCanadianOrInternational reads
        /// this value.
        /// </summary>
        public ContactInformation EngravingOrderContactInfo
        {
            get { return Project.EngravingOrderContactInfo; }
            set
            {
                Project.EngravingOrderContactInfo = value;
                RaisePropertyChangedEvent("EngravingOrderContactInfo");
            }
        }

        /// <summary>
        /// Most common model voltage for BELRIDOR models<para/>
        /// This is the voltage assumed by default for any new BELRIDOR fixture or LineItem that is added to the project<para/>
        /// The value will be set to null if there is no MostCommon voltage for the selected location<para/>
        /// </summary>
        public VoltageTypes MostCommonVoltage
        {
            get
            {
                return Project.MostCommonVoltage;
            }
            set
            {
                Project.MostCommonVoltage = value;
            }
        }

        /// <summary>
        /// Amperage and voltage pairs for the most common and the alternate setting are plain
        /// pass-throughs; AvailableVoltagesSortedList combines the two voltages.
        /// </summary>
        public BreakerSizeTypes MostCommonAmperage
        {
            get
            {
                return Project.MostCommonAmperage;
            }
            set
            {
                Project.MostCommonAmperage = value;
            }
        }

        public VoltageTypes AlternateVoltage
        {
            get
            {
                return Project.AlternateVoltage;
            }
            set
            {
                Project.AlternateVoltage = value;
            }
        }


        public BreakerSizeTypes AlternateAmperage
        {
            get
            {
                return Project.AlternateAmperage;
            }
            set
            {
                Project.AlternateAmperage = value;
            }
        }

        /// <summary>
        /// Read-only frequency that the location implies, next to the settable RfProductFrequency
        /// below.
        /// </summary>
        public RFFrequencyType SelectedLocationRfProductFrequency
        {
            get
            {
                return Project.SelectedLocationRfProductFrequency;
            }
        }

        public RFFrequencyType RfProductFrequency
        {
            get
            {
                return Project.RfProductFrequency;
            }
            set
            {
                Project.RfProductFrequency = value;
            }
        }

        public FrequencyType LineFrequency
        {
            get
            {
                return Project.LineFrequency;
            }
            set
            {
                Project.LineFrequency = value;
            }
        }

        public TransformerType TransformerPlug
        {
            get
            {
                return Project.TransformerPlug;
            }
            set
            {
                Project.TransformerPlug = value;
            }
        }

        /// <summary>
        /// Always the ideal Avaialble Voltages for the location selected through the frequency information by LocationState
        /// </summary>
        public IList<VoltageTypes> AvailableVoltages
        {
            // Calls Project.GetAvailableVoltages on every read, with no caching here.
            get
            {
                return Project.GetAvailableVoltages();
            }
        }

        /// <summary>
        /// Builds a new list on every read, keyed by each voltage's display string, so entries are
        /// in text order rather than numeric order; two voltages with the same display string would
        /// make SortedList.Add throw ArgumentException.
        /// </summary>
        public SortedList<string, VoltageTypes> CompatibleVoltagesForOblaniaFixtures
        {
            get
            {
                SortedList<string, VoltageTypes> restrictVoltages = new SortedList<string, VoltageTypes>();
                foreach (VoltageTypes voltage in Project.CompatibleVoltagesForSmartLamps)
                {
                    restrictVoltages.Add(voltage.GetValueString(), voltage);
                }

                return restrictVoltages;
            }
        }

        /// <summary>
        /// Same text-keyed construction as the property above, using the project's
        /// network-compatible voltage list.
        /// </summary>
        public SortedList<string, VoltageTypes> CompatibleVoltagesForOblaniaNetFixtures
        {
            get
            {
                SortedList<string, VoltageTypes> restrictVoltages = new SortedList<string, VoltageTypes>();
                foreach (VoltageTypes voltage in Project.CompatibleVoltagesForOblaniaNet)
                {
                    restrictVoltages.Add(voltage.GetValueString(), voltage);
                }

                return restrictVoltages;
            }
        }

        /// <summary>
        /// Returns a fresh text-ordered list of the voltages the user may pick, built from the most
        /// common and alternate voltages, or from every voltage for a demo project still on
        /// AutoDetect.
        /// </summary>
        public SortedList<string, VoltageTypes> AvailableVoltagesSortedList
        {
            get
            {
                SortedList<string, VoltageTypes> availableVoltages = new SortedList<string, VoltageTypes>();

                // In case of Demo project we want to populate all possible voltages till Mostcomman voltage is set
                if (this.IsDemoProject && this.MostCommonVoltage == VoltageTypes.AutoDetect)
                {
                    // Demo branch: every enum value except Unset and AutoDetect is listed, so a
                    // demo project offers the full range until a most common voltage is chosen.
                    foreach (VoltageTypes voltageType in Enum.GetValues(typeof(VoltageTypes)))
                    {
                        switch (voltageType)
                        {
                            case VoltageTypes.Unset:
                                // Skip Unset volatge type.
                                break;
                            case VoltageTypes.AutoDetect:
                                // Skip AutoDetect volatge type.
                                break;
                            default:
                                // Each voltage is keyed by its display string, which orders the
                                // list as text.
                                availableVoltages.Add(voltageType.GetValueString(), voltageType);
                                break;
                        }
                    }
                }
                else
                {
                    // If the initialized MostCommonVoltage is not set, diaply only ALT Voltage
                    if (this.MostCommonVoltage != VoltageTypes.Unset)
                    {
                        // Outside the demo branch a most common voltage of AutoDetect is still
                        // added, since only Unset is skipped; for example, most common X with
                        // alternate Unset yields just X.
                        availableVoltages.Add(this.MostCommonVoltage.GetValueString(), this.MostCommonVoltage);
                    }
                }

                // The alternate voltage is added in both branches whenever it is set.
                if (this.AlternateVoltage != VoltageTypes.Unset)
                {
                    availableVoltages.Add(this.AlternateVoltage.GetValueString(), this.AlternateVoltage);
                }

                return availableVoltages;
            }
        }

        /// <summary>
        /// Keeps only the compatible voltages that also appear in AvailableVoltages; that property
        /// calls Project.GetAvailableVoltages again on each iteration.
        /// </summary>
        public SortedList<string, VoltageTypes> CompatibleVoltagesForBelridorAndCreeFixtures
        {
            get
            {
                SortedList<string, VoltageTypes> restrictVoltages = new SortedList<string, VoltageTypes>();
                foreach (VoltageTypes voltage in Project.CompatibleVoltagesForBelridorAndCreeFixtures)
                {
                    if (AvailableVoltages.Contains(voltage)) // this condition is added to resolve the voltage restriction between BELRIDOR and Cree Type LED devices in same project.
                    {
                        restrictVoltages.Add(voltage.GetValueString(), voltage);
                    }
                }

                return restrictVoltages;
            }
        }

        public string CreatedBy
        {
            get
            {
                return Project.CreatedBy;
            }
        }

        public string QuotationNumber
        {
            get
            {
                return Project.QuotationNumber;
            }
            set
            {
                Project.QuotationNumber = value;
            }
        }

        public ProjectQuotationDetails ProjectQuotationDetails
        {
            get
            {
                return Project.ProjectQuotationDetails;
            }
        }

        public string QuotationRevisionId
        {
            get
            {
                return Project.QuotationRevisionId;
            }
            set
            {
                Project.QuotationRevisionId = value;
            }
        }

        /// <summary>
        /// Reads and writes through ProjectQuotationDetails, so that object must exist for the
        /// project.
        /// </summary>
        public string RevisionRID
        {
            get
            {
                return this.ProjectQuotationDetails.RevisionRID;
            }
            set
            {
                this.ProjectQuotationDetails.RevisionRID = value;
            }
        }

        public string DocumentRevision
        {
            get
            {
                return Project.DocumentRevision;
            }
            set
            {
                Project.DocumentRevision = value;
            }
        }


        /// <summary>
        /// Created on the first read while a project is loaded as a Client contact model view; with
        /// no project it returns null and stays uncreated.
        /// </summary>
        public ContactModelView ClientInfo
        {
            get
            {
                if (this.clientInfo == null && !IsProjectNull)
                {
                    this.clientInfo = new ContactModelView(ContactInformationType.Client, true);
                }

                return this.clientInfo;
            }
        }

        /// <summary>
        /// Gets the current currency code used by the project.
        /// </summary>
        public string CurrentCurrencyCode
        {
            // Seeded once from DomainUtilityFunctions' most recently used code, then held in the
            // field.
            get
            {
                if (this.currentCurrencyCode == null)
                {
                    this.currentCurrencyCode = DomainUtilityFunctions.GetMostRecentlyUsedCurrencyCode();
                }

                return this.currentCurrencyCode;
            }

            // Order matters: the field is stored and persisted as the most recently used code
            // first, so UpdateAvailableCurrencies sees the new code. A null code skips the
            // currency refresh but is still stored and announced.
            set
            {
                if (this.currentCurrencyCode != value)
                {
                    this.currentCurrencyCode = value;
                    DomainUtilityFunctions.SetMostRecentlyUsedCurrencyCode(this.currentCurrencyCode);
                    if (currentCurrencyCode != null)
                    {
                        // Refreshing the list can change CurrentCurrencyType when the current type
                        // is not among the user's currencies.
                        this.UpdateAvailableCurrencies();
                        this.OnPropertyChanged("AvailableCurrencies");
                    }

                    this.OnPropertyChanged("CurrentCurrencyCode");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is palladium thermostat enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is palladium thermostat enabled; otherwise, <c>false</c>.</value>
        public bool IsPalladiumThermostatEnabled
        {
            get
            {
                return Project.IsPalladiumThermostatEnabled;
            }
            set
            {
                Project.IsPalladiumThermostatEnabled = value;
                RaisePropertyChangedEvent(nameof(this.IsPalladiumThermostatEnabled));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Vingcard devices feature enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is Vingcard devices feature enabled; otherwise, <c>false</c>.</value>
        public bool IsVingCardFeatureEnabled
        {
            get
            {
                return Project.IsVingCardFeatureEnabled;
            }
            set
            {
                Project.IsVingCardFeatureEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Qed Q96 project.
        /// </summary>
        /// <value><c>true</c> if this instance is Qed Q96 project; otherwise, <c>false</c>.</value>
        public bool IsQedQ96FeatureEnabled
        {
            get
            {
                // A missing preference reads as false; the stored value is unboxed with a cast, so
                // it must be a boolean.
                bool retVal = false;
                // Get Instance
                var pref = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.QEDShadesQ96FeatureEnabled);
                if (pref != null)
                {
                    retVal = (bool)pref.PreferenceValue;
                }
                return retVal;
            }
            set
            {
                // Set Instance
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.QEDShadesQ96FeatureEnabled))
                {
                    // The setter writes only when the preference already exists; otherwise the
                    // value is dropped and no event is raised.
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.QEDShadesQ96FeatureEnabled, PreferenceTypes.Project, value);
                    RaisePropertyChangedEvent("IsQedQ96FeatureEnabled");
                }

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is HWI keypads project.
        /// </summary>
        /// <value><c>true</c> if this instance is HWI keypads project; otherwise, <c>false</c>.</value>
        public bool IsHWIKeypadsFeatureEnabled
        {
            get
            {
                bool retVal = false;
                // Get Instance
                var pref = PreferenceManagerModelView.GetInstance.GetProjectPreference(PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled);
                if (pref != null)
                {
                    retVal = (bool)pref.PreferenceValue;
                }
                return retVal;
            }
            set
            {
                // Same rule as the Q96 setter: no existing preference means the assignment has no
                // effect.
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled))
                {
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.HWQSIlluminationKeypadsFeatureEnabled, PreferenceTypes.Project, value);
                    RaisePropertyChangedEvent("IsHWIKeypadsFeatureEnabled");
                }

            }
        }

        /// <summary>
        /// Backing field for IsCircuitSelectorPanelEnabled; it is kept on this model view only.
        /// </summary>
        private bool isCircuitSelectorPanelEnabeled = false;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is circuit selector panel enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is circuit selector panel enabled; otherwise, <c>false</c>.</value>
        public bool IsCircuitSelectorPanelEnabled
        {
            get
            {
                // Products without circuit selector support report true no matter what the field
                // holds; the setter still stores the value for when support applies.
                if(!GulliverConfiguration.Instance.ProductType.IsCircuitSelectorSupported())
                {
                    return true;
                }
                return isCircuitSelectorPanelEnabeled;
            }
            set
            {
                if (isCircuitSelectorPanelEnabeled != value)
                {
                    isCircuitSelectorPanelEnabeled = value;
                    RaisePropertyChangedEvent("IsCircuitSelectorPanelEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is hospitality devices feature enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is hospitality devices feature enabled; otherwise, <c>false</c>.</value>
        public bool IsHospitalityDevicesFeatureEnabled
        {
            get
            {
                return Project.IsHospitalityDevicesFeatureEnabled;
            }
            set
            {
                Project.IsHospitalityDevicesFeatureEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is QSG now in ECO DALI.
        /// </summary>
        /// <value><c>true</c> if this instance is QSG now in ECO DALI; otherwise, <c>false</c>.</value>
        public bool IsQSGEcoDaliFeatureEnabled
        {
            get
            {
                return Project.IsQSGEcoDaliFeatureEnabled;
            }
            set
            {
                // Raises its change event on every set, without comparing to the old value.
                Project.IsQSGEcoDaliFeatureEnabled = value;
                OnPropertyChanged("IsQSGEcoDaliFeatureEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is GRX and GXI feature enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is GRX and GXI feature enabled; otherwise, <c>false</c>.</value>
        public bool IsGRXAndGXIFeatureEnabled
        {
            get
            {
                return Project.IsGRXAndGXIFeatureEnabled;
            }
            set
            {
                // Compares with the domain value first, so an unchanged value causes neither a
                // write nor an event.
                if (Project.IsGRXAndGXIFeatureEnabled != value)
                {
                    Project.IsGRXAndGXIFeatureEnabled = value;
                    OnPropertyChanged("IsGRXAndGXIFeatureEnabled");
                }
            }
        }

        /// <summary>
        /// Gets the BACnet properties.
        /// </summary>
        public BACnetAreaPropertyType BACNetAreaProperties
        {
            get
            {
                return Project.BACNetAreaProperties;
            }
        }

        /// <summary>
        /// Gets or sets the type of the BACNet Report feature.
        /// </summary>
        /// <value>The type of the BACNet report feature.</value>
        public bool IsBACnetReportFeatureEnabled
        {
            get
            {
                return Project.IsBACnetReportFeatureEnabled;
            }
            set
            {
                if (Project.IsBACnetReportFeatureEnabled != value)
                {
                    Project.IsBACnetReportFeatureEnabled = value;
                    OnPropertyChanged("IsBACnetReportFeatureEnabled");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is circuit selector panel visible.
        /// </summary>
        /// <value><c>true</c> if this instance is circuit selector panel visible; otherwise, <c>false</c>.</value>
        public bool IsCircuitSelectorPanelVisible
        {
            get
            {
                return Project.IsCircuitSelectorPanelVisible;
            }
            set
            {
                if (Project.IsCircuitSelectorPanelVisible != value)
                {
                    Project.IsCircuitSelectorPanelVisible = value;
                    OnPropertyChanged("IsCircuitSelectorPanelVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is MDU processor visible.
        /// </summary>
        /// <value><c>true</c> if this instance is MDU processor visible; otherwise, <c>false</c>.</value>
        public bool IsMDUProcessorVisible
        {
            get
            {
                return Project.IsMDUProcessorVisible;
            }
            set
            {
                Project.IsMDUProcessorVisible = value;
            }
        }

        public bool IsDRPPanelAndModuleFeatureEnabled
        {
            get
            {
                return Project.IsDRPPanelAndModuleFeatureEnabled;
            }
            set
            {
                // Writes only on a change and raises no event from here.
                if (this.IsDRPPanelAndModuleFeatureEnabled != value)
                {
                    Project.IsDRPPanelAndModuleFeatureEnabled = value;
                }

            }
        }

        /// <summary>
        /// Indicates the currently active view in Ecosystem 6 - either Ecosystem View or 3D Viz view
        /// Only provided so Thumbnail Layout type can be set up properly in PMV.  Should not be used for anything else.
        /// </summary>
        public PreferenceEnumerations.ApplicationView CurrentApplicationView
        {
            // Defaults to EcosystemView and reads the stored view only when the configuration
            // supports floor plans and the ApplicationView preference exists. InitializeMyself uses
            // this to decide whether to build the domain collection eagerly.
            get
            {
                PreferenceEnumerations.ApplicationView existingApplicationView = PreferenceEnumerations.ApplicationView.EcosystemView;

                if (GulliverConfiguration.Instance.IsProjectSupportFloorPlan && Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.ApplicationView))
                {
                    // The stored preference value is cast straight to the enum, so it must hold an
                    // ApplicationView value.
                    existingApplicationView = (PreferenceEnumerations.ApplicationView)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.ApplicationView, PreferenceTypes.Project);
                }

                return existingApplicationView;

            }
        }

        public bool Is512LoadsOnDMXFeatureEnabled
        {
            get
            {
                return Project.Is512LoadsOnDMXFeatureEnabled;
            }
            set
            {
                // Writes and notifies only when the value changes.
                if (Project.Is512LoadsOnDMXFeatureEnabled != value)
                {
                    Project.Is512LoadsOnDMXFeatureEnabled = value;
                    OnPropertyChanged("Is512LoadsOnDMXFeatureEnabled");
                }
            }
        }


        public CurrencyType CurrentCurrencyType
        {
            // The currency type is kept by DomainUtilityFunctions, not by the project or this
            // instance.
            get
            {
                return DomainUtilityFunctions.GetCurrencyType();
            }

            // Switching currency reprices line items: edited prices are captured first, the
            // currency is changed, then items are refreshed with the captured list, so items the
            // user priced by hand and may still edit keep their prices.
            set
            {
                if (value != this.CurrentCurrencyType)
                {
                    // Tests the backing field so the setter does not build the domain collection
                    // just to check whether a project is loaded.
                    bool isProjectLoaded = domainModelViewCollection != null;
                    List<LineItemModelView> itemsWithCustomPrice = null;
                    if (isProjectLoaded)
                    {
                        // Taken before the currency changes, while IsPricingChanged still reflects
                        // the user's edits.
                        itemsWithCustomPrice = this.DomainModelViewCollection[0].AllLineItemModelViewCollection.Where(x => x.IsPricingChanged).ToList();
                    }

                    // Once the currency list exists, the culture for the new type is taken from
                    // it; value must then be a key in AvailableCurrencies or the dictionary
                    // indexer throws KeyNotFoundException.
                    if (this.availableCurrencies != null)
                    {
                        DomainUtilityFunctions.SetCurrencyTypeAndCulture(value, this.AvailableCurrencies[value]);
                    }
                    else
                    {
                        // Before the currency list has been read, only the type is set and the
                        // culture is left to DomainUtilityFunctions.
                        DomainUtilityFunctions.SetCurrencyType(value);
                    }

                    if (isProjectLoaded)
                    {
                        // See RefreshLineItems: model line items without a kept custom price get a
                        // new unit cost in the new currency.
                        this.RefreshLineItems(itemsWithCustomPrice);
                    }

                    // Both names are raised because the culture comes from the same currency
                    // setting.
                    this.RaisePropertyChangedEvent("CurrentCurrencyType");
                    this.RaisePropertyChangedEvent("CurrentCurrencyCultureInfo");
                }
            }
        }

        public CultureInfo CurrentCurrencyCultureInfo
        {
            get
            {
                return DomainUtilityFunctions.GetCultureInfo();
            }
        }

        public TemperatureUnitType TemperatureUnits
        {
            get { return Project.TemperatureUnits; }
            // Writing here leads to a domain TemperatureUnits change, which
            // DomainObject_PropertyChanged handles by converting thermostats and HVAC zones to the
            // new unit.
            set
            {
                if (value != this.TemperatureUnits)
                {
                    Project.TemperatureUnits = value;
                    this.RaisePropertyChangedEvent("TemperatureUnits");
                }
            }
        }

        /// <summary>
        /// Gets whether the selected billing country is US, Canada or international, or not
        /// </summary>
        public bool IsUSCanadianOrInternational
        {
            // True when there is no engraving order contact; otherwise true only when the billing
            // account type is US or Canada, and false for any other account type.
            get
            {
                bool retValue = true;
                if (this.EngravingOrderContactInfo != null)
                {
                    retValue = this.EngravingOrderContactInfo.BillingInformation.AccountType == AccountType.US || this.EngravingOrderContactInfo.BillingInformation.AccountType == AccountType.Canada;
                }

                return retValue;
            }
        }

        public void CreateDefaultProgrammingForHybridKeypad()
        {
            Project.CreateDefaultHybridProgramming();
        }
        #region Model Visibility

        /// <summary>
        /// Read from the root area chosen by the hierarchy type: the domain's root area, or the
        /// root area of the first processor system for processor-system based products.
        /// </summary>
        public ReadOnlyCollection<SwitchLeg> SwitchLegCollection
        {
            get
            {
                if (!GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    return this.DomainModelView.RootAreaModelView.Area.GetAllSwitchLegs();
                }

                return this.DomainModelView.AllProcessorSystemModelViewCollection[0].RootAreaModelView.Area.GetAllSwitchLegs();
            }
        }

        public bool IsLedFixtureLoadAdded
        {
            // Each of these three checks is true when any switch leg has at least one fixture
            // assignment of the given fixture object type.
            get { return SwitchLegCollection.Any(switchLeg => switchLeg.ObservableFixtureAssignments.Where(p => p.AssignedFixture.ObjectType == ObjectType.LedFixture).Count() > 0); }
        }

        public bool IsEcoSystemEmbeddedFixtureLoadAdded
        {
            get { return SwitchLegCollection.Any(switchLeg => switchLeg.ObservableFixtureAssignments.Where(p => p.AssignedFixture.ObjectType == ObjectType.EcosystemEmbeddedFixture).Count() > 0); }
        }

        public bool IsBelridorFixtureLoadAdded
        {
            get { return SwitchLegCollection.Any(switchLeg => switchLeg.ObservableFixtureAssignments.Where(p => p.AssignedFixture.ObjectType == ObjectType.BelridorFixture).Count() > 0); }
        }

        public bool IsBallastsAndDriversAdded
        {
            // True when some non-receptacle switch leg has a lighting fixture whose ballast is
            // set, differs from the default ballast for that load type, and is not a virtual
            // model; a default or virtual ballast does not count.
            get { return SwitchLegCollection.Any(switchLeg => switchLeg.LoadType != LoadType.Receptacle && switchLeg.ObservableFixtureAssignments.Where(fixtureAssignment => fixtureAssignment.AssignedFixture.CurrentLoadTypePropertiesType.IsLighting() && fixtureAssignment.AssignedFixture.BallastInfo != null && Belridor.Gulliver.DomainObjects.BallastCalculator.GetDefaultBallastForLoadType(fixtureAssignment.AssignedFixture.LoadType).ModelInfo.Id != fixtureAssignment.AssignedFixture.BallastInfo.Id && !fixtureAssignment.AssignedFixture.BallastInfo.IsModelVirtual).Count() > 0); }
        }

        #endregion Model Visibility

        /// <summary>
        /// Created on first read over the project's area templates; AddNewAreaTemplate maps new
        /// templates into it.
        /// </summary>
        public AreaTemplateModelViewCollection AreaTemplateModelViewCollection
        {
            get
            {
                if (this.areaTemplateModelViewCollection == null)
                {
                    this.areaTemplateModelViewCollection = new AreaTemplateModelViewCollection(Project.ObservableAreaTemplates, this);
                }

                return this.areaTemplateModelViewCollection;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is real time mode enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is real time mode enabled; otherwise, <c>false</c>.</value>
        public bool IsRealTimeModeEnabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether it is ECO System/Dali supported project.
        /// </summary>
        public bool IsEcoSystemOrDaliLoadAddedOnDevice
        {
            get
            {
                return Project.IsEcoSystemOrDaliLoadAddedOnDevice;
            }
        }

        /// <summary>
        /// Gets a value indicating whether Project has DBI type link added.
        /// </summary>
        public bool IsQSDbiOrPowerPanelLinkTypesInProject
        {
            get
            {
                return Project.IsQSDbiOrPowerPanelLinkTypesInProject;
            }
        }

        public List<FaceplateSystem> FaceplateStyles
        {
            get
            {
                List<FaceplateSystem> faceplateSystemList = new List<FaceplateSystem>();

                // Flattens every faceplate system of every child group color and keeps only the
                // Millenni and Maestro systems; a system that appears in several groups is listed
                // once per group.
                foreach (FaceplateSystemGroupColor faceplateSystemGroupColor in this.GetChildFacePlateSystemGroupColors())
                {
                    foreach (FaceplateSystemInfo faceplateSystemInfo in faceplateSystemGroupColor.FaceplateSystemGroupInfo.FaceplateSystemInfos)
                    {
                        FaceplateSystem faceplateSystem = faceplateSystemInfo.FaceplateSystem;
                        switch (faceplateSystem)
                        {
                            case FaceplateSystem.Millenni:
                            case FaceplateSystem.Maestro:
                                faceplateSystemList.Add(faceplateSystemInfo.FaceplateSystem);
                                break;
                            default:
                                break;
                        }
                    }
                }

                return faceplateSystemList;
            }
        }

        /// <summary>
        /// Gets a value indicating whether LED fixture is supported for the current country Selected.
        /// </summary>
        public bool IsLEDFixtureSupported
        {
            get { return Project.IsLEDFixtureSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether Belridor fixture is supported for the current country Selected.
        /// </summary>
        public bool IsBelridorFixtureSupported
        {
            get { return Project.IsBelridorFixtureSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether Ecosystem embedded fixture is supported for the current country Selected.
        /// </summary>
        public bool IsEcosystemEmbeddedFixtureSupported
        {
            get { return Project.IsEcosystemEmbeddedFixtureSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether white tuning fixture is supported for the current country Selected.
        /// </summary>
        public bool IsWhiteTuningFixtureSupported
        {
            get { return Project.IsWhiteTuningFixtureSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether Led Classic fixture is supported for the current country Selected.
        /// </summary>
        public bool IsLedClassicFixtureSupported
        {
            get { return Project.IsLedClassicFixtureSupported; }
        }

        /// <summary>
        /// Gets a value indicating whether Limelight fixture is supported for the current country Selected.
        /// </summary>
        public bool IsLimelightFixtureSupported
        {
            get { return Project.IsLimelightFixtureSupported; }
        }

        /// <summary>
        /// Gets or sets the is all options displayed.
        /// </summary>
        /// <value>The name of the is all options displayed.</value>
        private bool? isAllOptionsDisplayed;
        public bool? IsAllOptionsDisplayed
        {
            // A null value reads as false and is stored as false; the setter may put null back,
            // and no change event is raised.
            get
            {
                if (!isAllOptionsDisplayed.HasValue)
                {
                    isAllOptionsDisplayed = false;
                }

                return isAllOptionsDisplayed;
            }
            set
            {
                if (isAllOptionsDisplayed != value)
                {
                    isAllOptionsDisplayed = value;
                }
            }
        }


        private bool doesSpellingErrorsCountNeedToBeUpdated;
        /// <summary>
        /// Raises on every assignment, even with the same value, so setting it works as a trigger
        /// for listeners.
        /// </summary>
        public bool DoesSpellingErrorsCountNeedToBeUpdated
        {
            get => doesSpellingErrorsCountNeedToBeUpdated;
            set
            {
                this.doesSpellingErrorsCountNeedToBeUpdated = value;
                this.OnPropertyChanged(nameof(this.DoesSpellingErrorsCountNeedToBeUpdated));
            }
        }

        private bool refreshEngravingReport;
        /// <summary>
        /// Same trigger behaviour: each assignment raises a change.
        /// </summary>
        public bool RefreshEngravingReport
        {
            get => refreshEngravingReport;
            set
            {
                this.refreshEngravingReport = value;
                this.OnPropertyChanged(nameof(this.RefreshEngravingReport));
            }
        }

        /// <summary>
        /// Gets or sets the is auto create load enabled.
        /// </summary>
        /// <value>The is auto create load enabled.</value>
        public bool IsAutoCreateLoadEnabled
        {
            // Looks up in order: the Design_AutoCreateLoad project preference, then the named
            // Design preference, and defaults to true when neither exists.
            get
            {
                bool returnValue = true;

                var projectPreference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.Design_AutoCreateLoad, PreferenceTypes.Project);

                if (projectPreference != null)
                {
                    // Convert.ToBoolean accepts the stored value whether it is boxed as a bool or
                    // as a number.
                    returnValue = Convert.ToBoolean(projectPreference.PreferenceValue);
                }
                else
                {
                    // Fallback read of the preference addressed by group and name, which the
                    // setter below always writes.
                    var designPreference = PreferenceManager.Instance.GetPreference("Design", "AutoCreateLoadsForStandAloneAndQuantum", PreferenceTypes.Project);
                    if (designPreference != null)
                    {
                        returnValue = Convert.ToBoolean(designPreference.PreferenceValue);
                    }
                }

                return returnValue;
            }
            // The typed preference is written only if it exists, while the named Design preference
            // is written on every set, so the getter's fallback always has a value after the first
            // set.
            set
            {
                if (PreferenceManagerModelView.GetInstance.DoesPreferenceExist(PreferenceInfoType.Design_AutoCreateLoad))
                {
                    PreferenceManagerModelView.GetInstance.SetPreferenceValue(PreferenceInfoType.Design_AutoCreateLoad, PreferenceTypes.Project, value);
                }

                // Convert.ToInt32 turns true into 1 and false into 0 before the cast to the YesNo
                // enum.
                PreferenceManager.Instance.SetPreferenceValue(
                    "Design",
                    "AutoCreateLoadsForStandAloneAndQuantum",
                    (PreferenceEnumerations.YesNo)Convert.ToInt32(value),
                    PreferenceTypes.Project);

                this.OnPropertyChanged("IsAutoCreateLoadEnabled");
            }
        }

        /// <summary>
        /// Gets or Sets the IsTransferAsMyRoomEnabled
        /// </summary>
        public bool IsTransferAsMyRoomEnabled
        {
            get
            {
                return Project.IsTransferAsMyRoomEnabled;
            }

            set
            {
                Project.IsTransferAsMyRoomEnabled = value;
            }
        }

        /// <summary>
        /// Resets the project's location city, then raises both names, since SelectedState and
        /// SelectedCity are computed from it.
        /// </summary>
        public void InitializeDefaultPreferenceForLocationCity()
        {
            Project.InitializeLocationCity();
            this.OnPropertyChanged(nameof(SelectedState));
            this.OnPropertyChanged(nameof(SelectedCity));
        }

        /// <summary>
        /// Gets whether Rollback feature is supported or not for a particular product type
        /// </summary>
        public bool IsRollbackFeatureSupported => ProductTypeExtensionMethods.IsRollbackFeatureSupported(GulliverConfiguration.Instance.ProductType);

        /// <summary>
        /// Gets if RequiredPrimaryInstallerContactInfoAvailable
        /// </summary>
        public bool IsRequiredPrimaryInstallerContactInfoAvailable => Project.IsRequiredPrimaryInstallerContactInfoAvailable;

        public bool? IsFireAlarmInterfacePreferenceValue
        {
            get
            {
                return Project.IsFireAlarmInterfacePreferenceValue;
            }
            set
            {
                Project.IsFireAlarmInterfacePreferenceValue = value;
            }
        }

        public bool ShouldConsiderAsLargeSystem => Project.ShouldConsiderAsLargeSystem;

        /// <summary>
        /// Static check combining the stand-alone product type with the current user's
        /// DirectToDistributorSSOUser channel flag.
        /// </summary>
        public static bool CanUserQuoteViaDTDT =>
             GulliverConfiguration.Instance.ProductType.IsStandAloneProduct()
             && UserManager.Instance.GetCurrentUser().ChannelTypes.HasFlag(ChannelTypes.DirectToDistributorSSOUser);

        public static bool IsMultiSystemSupported => Project.IsMultiSystemSupported;
        /// <summary>
        /// Casts the stored length unit preference to MeasurementUnit and compares it with Sl; a
        /// missing or non-enum value fails the cast.
        /// </summary>
        public bool IsMetricSystemEnabled => (MeasurementUnit)PreferenceManager.Instance.GetPreferenceValue(PreferenceInfoType.MeasurementUnit, PreferenceTypes.Project) == MeasurementUnit.Sl;

        public static IEnumerable<ChannelInfo> DefaultRFChannels => Project.DefaultRFChannels;
        public static bool IsAnyRFChannelUnassigned => Project.IsAnyRFChannelFree();
        #region Constructor
        /// <summary>
        /// Called only from Instance, under lockObject, and it replaces the static Project with
        /// whatever Project.Fetch() returns.
        /// </summary>
        private ProjectModelView()
        {
            Project = Project.Fetch();
        }

        /// <summary>
        /// Runs once per new instance from Instance; with a project it preloads object types,
        /// builds view state and hooks events, and without one it resets the flags. Both paths then
        /// stamp the user, refresh location data and set up daylighting and the cloud coverage
        /// manager.
        /// </summary>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            if (domainObject != null)
            {
                // Builds the list of object types to load: fixed core types first, then device,
                // zone, UI, sensor and area mode type lists supplied by those classes, then
                // further device and system types.
                var loadTypes = new List<ObjectType>()
                {
                    ObjectType.Domain,
                    ObjectType.Processor,
                    ObjectType.ProcessorSystem
                };

                loadTypes.AddRange(ControlStationDevice.AvailableControlStationDeviceTypes);

                loadTypes.AddRange(new List<ObjectType>()
                {
                    ObjectType.Repeater,
                    ObjectType.Interface,
                    ObjectType.BelridorConnectBridge,
                    ObjectType.Enclosure,
                    ObjectType.Fixture,
                    ObjectType.FixtureGroup,
                    ObjectType.SwitchLeg
                });

                loadTypes.AddRange(Zone.AvailableZoneTypes);
                loadTypes.AddRange(new List<ObjectType>()
                {
                    ObjectType.Button,
                    ObjectType.KeypadLED,
                    ObjectType.ControlStationButton,
                    ObjectType.ControlStationButtonLED
                });

                loadTypes.AddRange(ZoneControlUI.AvailableZoneControlUITypes);
                loadTypes.AddRange(SensorConnection.AvailableSensorConnectionTypes);
                loadTypes.AddRange(AreaMode.AvailableAreaModeTypes);

                loadTypes.AddRange(new List<ObjectType>()
                {
                    ObjectType.CameraDevice,
                    ObjectType.CameraSystem,
                    ObjectType.NaturalShadeDevice,
                    ObjectType.NaturalShadeSystem,
                    ObjectType.NaturalShowSystem,
                    ObjectType.NaturalShowDevice,
                    ObjectType.ShadeClass,
                    ObjectType.LEDDriver,
                    ObjectType.EnclosureDevice,
                    ObjectType.DaliLedDriverDevice,
                    ObjectType.GrafikEyeDevice,
                    ObjectType.XABBacnetSensorDevice,
                    ObjectType.RadioPowrDevice,
                    ObjectType.HWIKeypadDevice,
                    ObjectType.Subsystem,
                    ObjectType.QS3Series,
                    ObjectType.BACnetVirtualDevice,
                    ObjectType.CommunicationStatistics,
                });


                foreach (ObjectType loadType in loadTypes)
                {
                    // Each type is loaded through CacheLoader with the result ignored, so these
                    // loads happen before the model-view collections below are built.
                    CacheLoader.GetAllObjectsOfType(loadType);
                }

                // Only the Ecosystem view builds the domain collection and the three device flags
                // here; in other views they are built on first read by their getters.
                if (this.CurrentApplicationView == PreferenceEnumerations.ApplicationView.EcosystemView)
                {
                    // Built over the passed domain object's domains rather than the static
                    // Project, and stored in the field directly to bypass the lazy getter.
                    this.domainModelViewCollection = new DomainModelViewCollection(((Project)domainObject).ObservableDomains, this);
                    this.DomainModelView = this.DomainModelViewCollection[0];

                    // Computed eagerly and assigned through the setters, which raise a change for
                    // any value that differs from the lazy cache.
                    this.HasProgrammableDevices = CheckProgrammableDevices();
                    this.HasUserAssignableObjects = CheckHasUserAssignableObjects();
                    this.HasAddressableDevices = CheckAddressableDevices();
                }

                var deviceIPModelView = DeviceIPModelView.Instance;

                // Set before the event hook so the Recalculate statics work from here on.
                IsInitialized = true;
                // The eventsHooked check stops a second InitializeMyself on this instance from
                // adding a duplicate handler; ClearProject removes the subscription.
                if (!this.eventsHooked)
                {
                    Singleton<ProjectStatusFlags>.Instance.PropertyChanged += new PropertyChangedEventHandler(this.DomainObject_PropertyChanged);
                    this.eventsHooked = true;
                }
            }
            else
            {
                // With no project, the collection and flags are cleared and IsInitialized is
                // false, so the Recalculate statics do nothing.
                this.DomainModelViewCollection = null;

                this.HasProgrammableDevices = false;
                this.HasUserAssignableObjects = false;
                this.HasAddressableDevices = false;
                IsInitialized = false;
                this.eventsHooked = false;
            }

            // Stamps the current user's name on the project each time it is initialized.
            Project.UserID = UserManager.Instance.GetCurrentUser().Username;

            // Pushes the project's country to the RF channel provider so channel data matches the
            // project when it is created or reopened.
            OnProjectLocationChange();

            // Products that support daylighting have it switched on for the current domain model
            // view.
            if (GulliverConfiguration.Instance.ProductType.IsDaylightingSupported())
            {
                this.DomainModelView.UpdateDaylightingAlwaysEnabled(true);
            }
            // Adds a manager when the project has none; the second check then builds the model
            // view only if a manager is present after the add.
            if (Project.CloudCoverageManager == null)
            {
                Project.AddCloudCoverageManager();
            }
            if(Project.CloudCoverageManager != null)
            {
                CloudCoverageManagerModelView = ModelViewCache.GetModelView<CloudCoverageManagerModelView>(Project.CloudCoverageManager);
            }
        }

        /// <summary>
        /// Called from InitializeMyself and whenever the domain reports a SelectedState change; it
        /// passes the country id of the project's selected state.
        /// </summary>
        private void OnProjectLocationChange()
        {
            // Ensure that RF Channel Info data provider is refreshed after first time 
            // when new project is create or existing project is reloaded
            RFChannelInfoDataProvider.GetProvider().SelectedLocationChanged(Project.SelectedState.LocationCountry.Id);
        }

        /// <summary>
        /// The base handler runs first, then each domain property name is mapped to the view's own
        /// notifications or follow-up work; the same handler also receives ProjectStatusFlags
        /// changes.
        /// </summary>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            // A demo switch changes which faceplate styles apply and clears the cached LED fixture
            // dimension definitions.
            if (e.PropertyName == "IsDemoProject")
            {
                this.RaisePropertyChangedEvent("FaceplateStyles");
                LedFixtureModelView.ClearLedFixtureDimensionDefinitions();
            }
            else if (e.PropertyName.Equals("ProjectPhase"))
            {
                this.RaisePropertyChangedEvent("IsProjectInDesignOrBidPhase");
            }
            else if (e.PropertyName.Equals("TemperatureUnits"))
            {
                // Thermostats, Palladiom presets and HVAC zones are converted to the new unit
                // before the change is announced.
                this.UpdateTemperatureScaleForSeeTemps();
                this.RaisePropertyChangedEvent("TemperatureUnits");
            }
            else if (e.PropertyName.Equals("AreELCDsAllowedInProjectPreference"))
            {
                // The domain preference name differs from this view's IsELCDAvailable, so the
                // view's own name is raised.
                this.RaisePropertyChangedEvent("IsELCDAvailable");
            }
            else if (e.PropertyName.Equals("SelectedState"))
            {
                OnProjectLocationChange();
            }
            else if (e.PropertyName == nameof(this.EnableCloudSync))
            {
                // CanEnableDashboard depends on CanSyncWithCloud, which reads EnableCloudSync.
                this.RaisePropertyChangedEvent(nameof(this.CanEnableDashboard));
            }

        }
        #endregion Constructor

        /// <summary>
        /// Guards both creation of the singleton in Instance and its teardown in ClearProject, so
        /// the two cannot interleave.
        /// </summary>
        static readonly object lockObject = new object();
        /// <summary>
        /// The singleton; null before the first Instance read and after ClearProject.
        /// </summary>
        private static ProjectModelView projectModelView;
        public static ProjectModelView GetInstance
        {
            get
            {
                // Same object as Instance; both names are kept for callers.
                return ProjectModelView.Instance;
            }
        }

        public static ProjectModelView Instance
        {
            get
            {
                // InitializeMyself runs inside the lock, so a second thread asking for the
                // instance waits until the first has finished initializing it.
                lock (lockObject)
                {
                    if (projectModelView == null)
                    {
                        // After ClearProject this builds a new model view, whose constructor
                        // fetches the project again.
                        projectModelView = new ProjectModelView();
                        projectModelView.InitializeMyself(ProjectModelView.Project);
                    }

                    return projectModelView;
                }
            }
        }

        public bool IsMultiSubsytemProject
        {
            // True when the project has more than one processor system.
            get { return Project.AllProcessorSystems.Count > 1; }
        }

        public AreaModelView RootAreaModelView
        {
            get
            {
                // Reads through the singleton rather than this; processor-system based products
                // take the first processor system's root area, other products the domain root
                // area.
                AreaModelView rootAreaModelView;
                if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
                {
                    rootAreaModelView = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[0].RootAreaModelView;
                }
                else
                {
                    rootAreaModelView = ProjectModelView.GetInstance.DomainModelView.RootAreaModelView;
                }

                return rootAreaModelView;
            }
        }

        /// <summary>
        /// Get a value indicating whether there are one or more DMX device exist with more than 32 loads added on it.
        /// </summary>
        public bool IsDMXWithMoreThan32LoadsAdded
        {
            get
            {
                // A DMX enclosure device counts each DmxColor leg as three loads and every other
                // leg as one. Example: 20 plain legs plus 5 color legs gives 20 + 15 = 35, which
                // is over 32, so the result is true; 26 plain plus 2 color gives 32 and is false.
                return this.DomainModelView.AllAreaModelViewCollection
                                                .SelectMany(area => area.EnclosureModelViewCollection)
                                                .Any(enclosure => enclosure.DeviceModelViewCollection
                                                .Any(enclosureDevice => (enclosureDevice.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Dmx) &&
                                                            ((enclosureDevice.AssignedSwitchLegs.Where(swl => swl.LoadType != LoadType.DmxColor).Count()) +
                                                             (enclosureDevice.AssignedSwitchLegs.Where(swl => swl.LoadType == LoadType.DmxColor).Count() * 3))
                                                                > 32));
            }
        }

        /// <summary>
        /// Is Server PC Present In Project or New Designer(Dwelink).It will also count CCO product types
        /// </summary>
        public bool IsServerPCOrHubsPresentInProject
        {
            // Answered by QuantumLicenseManager, not by the project.
            get { return QuantumLicenseManager.Instance.IsServerPCOrHubsPresentInProject; }
        }

        public Dictionary<string, string> CurrencyCodes
        {
            get { return Project.CurrencyCodes; }
        }
        public Dictionary<int, string> AllCurrencyTypes
        {
            get { return Project.AllCurrencyTypes; }
        }
        /// <summary>
        /// The empty dictionary is assigned before UpdateAvailableCurrencies so that, if the update
        /// changes CurrentCurrencyType, that setter sees a non-null list and sets the culture from
        /// it.
        /// </summary>
        public Dictionary<CurrencyType, CultureInfo> AvailableCurrencies
        {
            get
            {
                if (this.availableCurrencies == null)
                {
                    this.availableCurrencies = new Dictionary<CurrencyType, CultureInfo>();
                    this.UpdateAvailableCurrencies();
                }

                return this.availableCurrencies;
            }
        }

        /// <summary>
        /// Static cache filled together with shadeTypesCollectionView by InitializeShadeTypes and
        /// reset by ClearProject, because its content depends on the country and demo state.
        /// </summary>
        private static List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> shadeTypesWithString = null;

        /// <summary>
        /// Reading either shade property first builds both caches, which uses GetInstance and so
        /// needs a loaded project.
        /// </summary>
        public static List<GroupedComboBoxItemType<ShadeType, ShadeGroupType>> ShadeTypesWithString
        {
            get
            {
                if (shadeTypesWithString == null)
                {
                    InitializeShadeTypes();
                }

                return shadeTypesWithString;
            }
        }

        private static ICollectionView shadeTypesCollectionView = null;
        /// <summary>
        /// Shares InitializeShadeTypes with the list above; either null field triggers a rebuild of
        /// both.
        /// </summary>
        public static ICollectionView ShadeTypesCollectionView
        {
            get
            {
                if (shadeTypesCollectionView == null)
                {
                    InitializeShadeTypes();
                }

                return shadeTypesCollectionView;
            }
        }

        public static bool IsBACnetVisible
        {
            // A product that supports BACnet makes this true without touching the instance;
            // otherwise a loaded project with the BACnet report feature enabled is needed, and
            // IsProjectNull is checked first so no instance is created.
            get { return GulliverConfiguration.Instance.ProductType.IsBACNetSupported() || (!IsProjectNull && ProjectModelView.GetInstance.IsBACnetReportFeatureEnabled); }
        }
        public bool DoesNumberOfHVACZoneExceedInProject
        {
            get
            {
                // True for 65 or more HVAC zones; exactly 64 gives false.
                return (this.DomainModelView.AllHVACZoneModelViewCollection.Count > 64L);
            }
        }

        #region Internal methods

        internal ReadOnlyCollection<FaceplateSystemGroupColor> GetChildFacePlateSystemGroupColors()
        {
            return Project.GetChildFacePlateSystemGroupColors();
        }

        /// <summary>
        /// The add methods below share one pattern: the project creates the domain object and the
        /// matching collection returns its model view through GetModelView.
        /// </summary>
        public ContactInformationModelView AddNewContactInformation()
        {
            return this.ContactInformationModelViewCollection.GetModelView(Project.AddNewContactInformation());
        }

        public AreaTemplateModelView AddNewAreaTemplate()
        {
            return this.AreaTemplateModelViewCollection.GetModelView(Project.AddNewAreaTemplate());
        }

        public ReadOnlyCollection<ReportFunctionInfo> ReportFunctions
        {
            get
            {
                return Project.GetReportFunctions();
            }
        }

        /// <summary>
        /// Uses the first template for the function: when none exists it creates one with default
        /// parameters, otherwise it refreshes the CCA preference value on it and returns it. The
        /// result can be null when the function has no defaults case in CreateReportTemplates.
        /// </summary>
        public ReportTemplateModelView GetReportTemplate(ReportFunctionType reportFunction)
        {
            List<ReportTemplateModelView> reportTemplateModelViews = this.ReportTemplateModelViewCollection.Where(reportTemplate => reportTemplate.ReportFunction.FunctionType == reportFunction).ToList();

            // An empty list or a null first entry both lead to creating a new template.
            if (reportTemplateModelViews == null || reportTemplateModelViews.Count == 0 || (reportTemplateModelViews.Count > 0 && reportTemplateModelViews[0] == null))
            {
                return CreateReportTemplates(reportFunction);
            }
            else
            {
                ReloadReportTemplates(reportFunction, reportTemplateModelViews[0]);
                return reportTemplateModelViews[0];
            }
        }

        public ReportTemplateModelView AddNewReportTemplateModelView(ReportFunctionInfo reportFunction)
        {
            return this.ReportTemplateModelViewCollection.GetModelView(Project.AddNewReportTemplate(reportFunction));
        }

        /// <summary>
        /// The parameterless add methods ask the project for the default new fixture name and
        /// delegate to the overload taking a name.
        /// </summary>
        public FixtureModelView AddNewFixtureModelView()
        {
            return this.AddNewFixtureModelView(Project.GetDefaultNewFixtureName(string.Empty));
        }

        public LedFixtureModelView AddNewLedFixtureModelView()
        {
            return this.AddNewLedFixtureModelView(Project.GetDefaultNewFixtureName(string.Empty));
        }

        public BelridorFixtureModelView AddNewBelridorFixtureModelView()
        {
            return this.AddNewBelridorFixtureModelView(Project.GetDefaultNewFixtureName(string.Empty));
        }

        public LSIFixtureModelView AddNewLSIFixtureModelView()
        {
            return this.AddNewLSIFixtureModelView(Project.GetDefaultNewFixtureName(string.Empty));
        }

        public EcosystemEmbeddedFixtureModelView AddNewEcosystemEmbeddedFixtureModelView()
        {
            return this.AddNewEcosystemEmbeddedFixtureModelView(Project.GetDefaultNewFixtureName(string.Empty));
        }

        public LedClassicFixtureModelView AddNewLedClassicFixtureModelView()
        {
            return this.AddNewLedClassicFixtureModelView(Project.GetDefaultNewFixtureName(string.Empty));
        }

        public LimelightFixtureModelView AddNewLimelightFixtureModelView()
        {
            return this.AddNewLimelightFixtureModelView(Project.GetDefaultNewFixtureName(string.Empty));
        }

        public void RestoreDefaultLoadTypeValues()
        {
            Project.RestoreDefaultLoadTypeValues();
        }

        public FixtureModelView AddNewFixtureModelView(LoadType loadType)
        {
            // The load type overload also uses the default fixture name, but passes the load type
            // to the project.
            return this.FixtureModelViewCollection.GetModelView(Project.AddNewFixture(loadType, Project.GetDefaultNewFixtureName(string.Empty)));
        }

        public FixtureModelView AddNewFixtureModelView(string name)
        {
            return this.FixtureModelViewCollection.GetModelView(Project.AddNewFixture(name));
        }

        public FixtureModelView AddNewFixtureModelView(ObjectType objectType, FixtureGroupModelView fixtureGroup)
        {
            // Both group overloads pass the domain fixture group, so fixtureGroup must not be
            // null.
            return this.FixtureModelViewCollection.GetModelView(Project.AddNewFixture(objectType, fixtureGroup.FixtureGroup));
        }

        public FixtureModelView AddNewFixtureModelView(ObjectType objectType, int index, FixtureGroupModelView fixtureGroup)
        {
            return this.FixtureModelViewCollection.GetModelView(Project.AddNewFixture(objectType, index, fixtureGroup.FixtureGroup));
        }

        public ShadeFixtureModelView AddNewShadeFixtureModelView()
        {
            // The shade overloads use an as cast, so a model view of another type gives null
            // instead of an exception.
            return this.ShadeFixtureModelViewCollection.GetModelView(Project.AddNewShadeFixture()) as ShadeFixtureModelView;
        }

        public ShadeFixtureModelView AddNewShadeFixtureModelView(string name)
        {
            return this.ShadeFixtureModelViewCollection.GetModelView(Project.AddNewShadeFixture(name)) as ShadeFixtureModelView;
        }

        public ShadeFixtureModelView AddNewShadeFixtureModelView(ShadeType shadeType)
        {
            return this.ShadeFixtureModelViewCollection.GetModelView(Project.AddNewShadeFixture(shadeType)) as ShadeFixtureModelView;
        }

        public ShadeFixtureModelView AddNewShadeFixtureModelView(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType)
        {
            return this.ShadeFixtureModelViewCollection.GetModelView(Project.AddNewShadeFixture(shadeType, shadeCommunicationType)) as ShadeFixtureModelView;
        }

        public ShadeFixtureModelView AddNewShadeFixtureModelView(string name, ShadeType shadeType)
        {
            return this.ShadeFixtureModelViewCollection.GetModelView(Project.AddNewShadeFixture(shadeType, name)) as ShadeFixtureModelView;
        }

        public LedFixtureModelView AddNewLedFixtureModelView(string name)
        {
            // The typed fixture overloads use a direct cast, which throws InvalidCastException if
            // the collection returns a model view of another type.
            return (LedFixtureModelView)this.FixtureModelViewCollection.GetModelView(Project.AddNewLedFixture(name));
        }

        public LSIFixtureModelView AddNewLSIFixtureModelView(string name)
        {
            return (LSIFixtureModelView)this.FixtureModelViewCollection.GetModelView(Project.AddNewLSIFixture(name));
        }

        public BelridorFixtureModelView AddNewBelridorFixtureModelView(string name)
        {
            return (BelridorFixtureModelView)this.FixtureModelViewCollection.GetModelView(Project.AddNewBelridorFixture(name));
        }

        public EcosystemEmbeddedFixtureModelView AddNewEcosystemEmbeddedFixtureModelView(string name)
        {
            return (EcosystemEmbeddedFixtureModelView)this.FixtureModelViewCollection.GetModelView(Project.AddNewEcosystemEmbeddedFixture(name));
        }

        public LedClassicFixtureModelView AddNewLedClassicFixtureModelView(string name)
        {
            return (LedClassicFixtureModelView)this.FixtureModelViewCollection.GetModelView(Project.AddNewLedClassicFixture(name));
        }

        public LimelightFixtureModelView AddNewLimelightFixtureModelView(string name)
        {
            return (LimelightFixtureModelView)this.FixtureModelViewCollection.GetModelView(Project.AddNewLimelightFixture(name));
        }

        public SystemUserModelView AddNewSystemUserModelView(string loginId, string password)
        {
            return this.SystemUserModelViewCollection.GetModelView(Project.AddNewSystemUser(loginId, password));
        }

        public SystemUserModelView AddNewConnectBridgeSystemUserModelView(string loginId, string password)
        {
            // An empty or null login or password gives null without adding a user; otherwise the
            // user is added with the extra true argument.
            return !string.IsNullOrEmpty(loginId) && !string.IsNullOrEmpty(password) ? this.SystemUserModelViewCollection.GetModelView(Project.AddNewSystemUser(loginId, password, true)) : null;
        }

        /// <summary>
        /// The optional template id is passed as is, so null leaves template choice to the project.
        /// </summary>
        public NaturalShowModelView AddNewBasicNaturalShowModelView(uint? naturalShowTemplateId = null)
        {
            NaturalShow naturalShow = Project.AddNewBasicNaturalShow(naturalShowTemplateId);
            return this.NaturalShowModelViewCollection.GetModelView(naturalShow);
        }

        public NaturalShowModelView AddNewNaturalShowModelView()
        {
            NaturalShow naturalShow = Project.AddNewNaturalShow();
            return this.NaturalShowModelViewCollection.GetModelView(naturalShow);
        }
        #endregion Internal methods

        public static ProjectModelView CreateProject(string projectName)
        {
            // Uses defaultLocationCityId when no city is given.
            return ProjectModelView.CreateProject(projectName, defaultLocationCityId);
        }

        /// <summary>
        /// ClearProject sets ModelViewCache.IsReady to false, so the ready flag has to be set again
        /// after any clear and before the new project is created.
        /// </summary>
        public static ProjectModelView CreateProject(string projectName, uint locationCityId)
        {
            if (projectModelView != null)
            {
                // This scenario is possible if the user tries to create a new project from within HomeView
                //and while the transfer is in progress.
                ProjectModelView.GetInstance.ClearProject();
            }
            //Flag added to for supporting 64 bit operations
            ModelViewCache.IsReady = true;


            // The project is created before GetInstance, so the new model view's constructor
            // fetches this project and InitializeMyself builds views over it.
            Project.Create(projectName, locationCityId);
            return ProjectModelView.GetInstance;
        }

        public static void AddNewAreaAndProcessor(bool isCreatedFromMyProjects)
        {
            // Only RadioRa3 products get a starting area and processor, and not when the project
            // came from my projects or no project is loaded.
            if (!isCreatedFromMyProjects && GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() && Project != null)
            {
                ProjectModelView.Project.AddNewAreaAndProcessor();
            }
        }

        /// <summary>
        /// Determines whether the project needs to be saved. 
        /// NOTE: currently only compares the lineitems, and fixture assignments to the values saved in the DB
        /// </summary>
        /// <returns></returns>
        public static bool NeedToSaveProject()
        {
            // Static pass-through; the comparison itself is done by the project.
            return Project.NeedToSaveProject();
        }

        /// <summary>
        /// Checks if project database has image
        /// </summary>
        /// <returns></returns>
        public static bool VerifyIfDatabaseHasImage()
        {
            // True when any floor plan has an image with a non-empty absolute path.
            return Project.Fetch().ObservableGraphicalFloorPlans.Any(floor => floor.ObservableFloorPlanImages.Any(image => !string.IsNullOrEmpty(image.AbsoluteImagePath)));
        }

        public static void SaveProject(bool performDatabaseIntegrityCheck = true)
        {
            // Open edit sessions of the integration id and BACnet id managers are ended before
            // saving, so the save never runs while either is still in Edit mode.
            if (IntegrationIdManager.GetManager().Mode == DomainObjects.Mode.Edit)
            {
                IntegrationIdManager.GetManager().EndEdit();
            }

            if (BACNetIdManager.GetManager().Mode == DomainObjects.Mode.Edit)
            {
                BACNetIdManager.GetManager().EndEdit();
            }

            // The integrity check defaults to true; the first argument is passed as false.
            Project.SaveProject(false, performDatabaseIntegrityCheck);
        }

        /// <summary>
        /// Reset value of a property when recovering project from the repository we are no createing new project and
        /// OpenExistingProject so the project open state is lost
        /// </summary>
        public static void ResetApplicationStateBeforeRecoveringProject()
        {
            Project.ResetApplicationStateBeforeLoadingOrCreatingProject();
        }

        /// <summary>
        /// Saves the project and audits it.
        /// </summary>
        public static void AuditProject(TransferStatusObject transferStatusObject)
        {
            // Saves with the integrity check on before auditing, so the audit sees the saved
            // state.
            Project.SaveProject(false, true);
            Project.AuditProject(transferStatusObject);
        }

        public void Dispose()
        {
            // Disposes the project only; the singleton and caches stay until ClearProject.
            Project.Dispose();
        }

        /// <summary>
        /// Clears the project.
        /// </summary>
        public void ClearProject()
        {
            // ModelViewCache is marked not ready before teardown; CreateProject marks it ready
            // again.
            ModelViewCache.IsReady = false;

            if (Project != null)
            {
                Project.Dispose();
            }

            // Both statics are nulled under the lock Instance uses, so the next Instance read
            // builds a fresh model view from Project.Fetch().
            lock (lockObject)
            {
                Project = null;
                projectModelView = null;
            }

            // This object may still be held by callers, so its own file name and collections are
            // reset as well.
            this.CurrentFileName = string.Empty;

            this.DomainModelViewCollection = null;
            this.naturalShowModelViewCollection = null;
            // The static shade caches depend on the old project's country and demo state, so they
            // are dropped and rebuilt on the next read.
            shadeTypesWithString = null;
            shadeTypesCollectionView = null;

            // Calculators, device IP data, the model-view cache, device property helpers, RF
            // channel data and terminal commands are shared across projects and are cleared here.
            ShadeTypeCalculator.Instance.Clear();
            DesktopServerCalculator.Instance.Clear();

            ELCDCalculator.Clear();
            Belridor.Gulliver.ModelViews.DeviceIPModelView.Cleanup();
            ModelViewCache.Clear();
            DevicePropertiesHelper.Reset();
            RFChannelInfoDataProvider.GetProvider().Clear();
            TerminalWindowCommand.ClearCommandsDictionary();

            // With IsInitialized false, the Recalculate statics do nothing until a new project is
            // initialized.
            IsInitialized = false;

            LedFixtureModelView.ClearLedFixtureDimensionDefinitions();
            // Application reference data is cleared too, so SelectedState and related lookups
            // reload it for the next project.
            ApplicationDataModelView.ClearApplicationData();

            // Cloud SyncManager Cleanup
            Singleton<MqttConnectionParametersCacheManager>.Cleanup();
            // Cloud and communication singletons are cleaned up so the next project starts with
            // new connections and caches.
            Singleton<CloudFileTransferHelper>.Cleanup();
            BrokerProvisioningManager.Cleanup();
            Singleton<SystemComponentServiceManager>.Cleanup();
            Singleton<CommunicationClientProvider>.Cleanup();
            Singleton<ButtonActionGroupsStrategyFactory>.Cleanup();
            // Removes the handler added in InitializeMyself; delegate equality matches the same
            // method on this instance.
            Singleton<ProjectStatusFlags>.Instance.PropertyChanged -= new PropertyChangedEventHandler(this.DomainObject_PropertyChanged);
            // Only Quantum residential or RadioRa3 products reset the HVAC integration XML
            // validation state.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                ThirdPartyHvacIntegrationCommandSetGenerator.MarkXMLFileAsNotValidated();
            }
        }

        /// <summary>
        /// Gets the value of the specified key in the current culture
        /// provides static method for string retrieval
        /// </summary>
        /// <param name="stringKey">key in the I18NString</param>
        /// <param name="tokenReplacementValues">Tokens that should be replaced with replacement values</param>
        /// <returns>the value of the key</returns>
        public static string GetI18NString(I18NStringKey stringKey, params object[] tokenReplacementValues)
        {
            // Static helper so callers without an instance can read localized strings from the
            // shared reader.
            return BelridorI18NReader.GetReader().GetInstance().GetString(stringKey, tokenReplacementValues);
        }

        /// <summary>
        /// Opens an edit session on the integration id manager; EndIntegrationIdManagerEditMode or
        /// SaveProject closes it.
        /// </summary>
        public static void BeginIntegrationIdManagerEditMode()
        {
            IntegrationIdManager.GetManager().BeginEdit();
        }

        public static void EndIntegrationIdManagerEditMode()
        {
            IntegrationIdManager.GetManager().EndEdit();
        }

        /// <summary>
        /// Issue a recalculation for the HasProgrammableDevices property.
        /// </summary>
        public static void RecalculateHasProgrammableDevices()
        {
            // Checking IsInitialized first keeps these recalculations from creating a new instance
            // through GetInstance after ClearProject; each then assigns through the setter so a
            // change is raised.
            if (ProjectModelView.IsInitialized)
            {
                ProjectModelView.GetInstance.HasProgrammableDevices = ProjectModelView.GetInstance.CheckProgrammableDevices();
            }
        }

        /// <summary>
        /// Issue a recalculation for the HasAddressableDevices property.
        /// </summary>
        public static void RecalculateHasAddressableDevices()
        {
            if (ProjectModelView.IsInitialized)
            {
                ProjectModelView.GetInstance.HasAddressableDevices = ProjectModelView.GetInstance.CheckAddressableDevices();
            }
        }

        /// <summary>
        /// Issue a recalculation for the HasUserAssignableObjects property.
        /// </summary>
        public static void RecalculateHasUserAssignableObjects()
        {
            if (ProjectModelView.IsInitialized)
            {
                ProjectModelView.GetInstance.HasUserAssignableObjects = ProjectModelView.GetInstance.CheckHasUserAssignableObjects();
            }
        }

        /// <summary>
        /// Hack in to trigger flags
        /// </summary>
        public void RefreshProjectStatusFlags()
        {
            // Raises the two status names without changing anything, since both getters read
            // ProjectStatusFlags directly.
            this.OnPropertyChanged("NeedsDBUpdate");
            this.OnPropertyChanged("NeedsSave");
        }

        public DeviceToolboxModelView GetDeviceToolboxModelView(DesignAction actionId)
        {
            return this.DeviceToolboxCollection.GetModelView(Project.GetDeviceToolbox(actionId));
        }

        /// <summary>
        /// After the project fills the toolbox, the cached family category faceplate colors are
        /// refreshed; a null toolbox from the project gives null.
        /// </summary>
        public DeviceToolboxModelView InitializeDeviceToolboxFromReferenceInfo(DesignAction designAction)
        {
            var deviceToolbox = Project.InitializeDeviceToolboxFromReferenceInfo(designAction);
            Singleton<FamilyCategoryInfoModelViewCollectionCache>.Instance.UpdateFaceplateSystemGroupColors();

            return deviceToolbox != null ? this.DeviceToolboxCollection.GetModelView(deviceToolbox) : null;
        }

        public void FilterModelInfosWithLocationRFFrequencyAndVoltage()
        {
            Project.FilterModelInfosWithLocationRFFrequencyAndVoltage();
        }

        public IList<ModelInfo> GetCompatibleModelInfosBasedOnLocationAndProduct(ModelInfo modelInfo)
        {
            // Every filtered lookup below passes the project's current model filter parameters, so
            // results follow the project's location, voltage and product settings.
            return ProductInfoHelper.GetCompatibleModelInfosBasedOnLocationAndProduct(modelInfo, this.GetModelFilterParameters());
        }

        public ReadOnlyCollection<ModelInfo> LineItems
        {
            get
            {
                // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
                return ProductInfoHelper.GetLineItems(this.GetModelFilterParameters());
            }
        }

        public static List<ModelInfo> GetPluginPowerSuppliesPowerAndPanels(TransformerType transformerType)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return ProductInfoHelper.GetPluginPowerSuppliesPowerAndPanels(transformerType);
        }

        public IEnumerable<KeypadFilterInfo> GetKeypadFilterInfosForFamily(ModelInfo modelInfo)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return ProductInfoHelper.GetKeypadFilterInfosForFamily(modelInfo.Id, GetModelFilterParameters());
        }

        public IEnumerable<KeypadFilterInfo> GetKeypadFilterInfoInSameFamilyGroup(uint modelInfoId)
        {
            return Belridor.Gulliver.DomainObjects.ProductInfoHelper.GetKeypadFilterInfoInSameFamilyGroup(modelInfoId);
        }

        public IEnumerable<SensorFilterInfo> GetSensorFilterInfosForFamilyGroup(uint modelInfoId)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return ProductInfoHelper.GetSensorFilterInfosForFamilyGroup(modelInfoId, GetModelFilterParameters());
        }

        public IEnumerable<InWallSensorFilterInfo> GetInWallSensorFilterInfosForFamilyGroup(uint modelInfoId)
        {
            return ProductInfoHelper.GetInWallSensorFilterInfosForFamilyGroup(modelInfoId, GetModelFilterParameters());
        }

        public IEnumerable<ModelInfo> GetPluginPowPakModelInfoCollection(ControlStationDeviceType csdType)
        {
            return ProductInfoHelper.GetPluginPowPakModelInfoCollection(csdType, this.GetModelFilterParameters());
        }

        /// <summary>
        /// Gets a list of pluginPowPak devices with specified controlStationDevice and family type.
        /// </summary>
        /// <param name="csdType">Control station device type</param>
        /// <param name="familyType">Family type</param>
        /// <returns>List of pluginPowPaks</returns>
        public IEnumerable<ModelInfo> GetPluginPowPakModelInfoCollection(ControlStationDeviceType csdType, FamilyType familyType)
        {
            // Compares only the first family category of each model with the requested family
            // type.
            return GetPluginPowPakModelInfoCollection(csdType).Where(model => model.FamilyCategoryInfoList[0].FamilyType == familyType);
        }

        public IEnumerable<GrafikEyeFilterInfo> GetGrafikEyeFilterInfosForFamilyGroup(ModelInfo selectedModelInfo)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return ProductInfoHelper.GetGrafikEyeFilterInfosForFamilyGroup(selectedModelInfo.Id, GetModelFilterParameters());
        }

        public IEnumerable<EcoSystemControlsFilterInfo> GetEcoSystemControlsFilterInfosForFamilyGroup(uint modelInfoID)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return ProductInfoHelper.GetEcoSystemControlsFilterInfosForFamilyGroup(modelInfoID);
        }

        public IEnumerable<PicoFilterInfo> GetPicoFilterInfosForFamilyGroup(ModelInfo modelInfo)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            List<PicoFilterInfo> pico4FilterInfoList = ProductInfoHelper.GetPicoFilterInfosForFamilyGroup(modelInfo.Id, GetModelFilterParameters()).ToList();

            // Pico4Button can be engraved in combination with TRLs and 2/4 B PICOs. And for other Pico variants non engraved pico only possible as a pair.
            // Filter out the EngraveablePico if the Original Model is not Pico4Button. and vice versa.

            PicoFilterInfo pico4ButtonFilterInfo = PicoFilterInfo.Fetch(modelInfo.Id);
            // When the selected model is itself an engravable 4-button unit, every other
            // engravable entry is removed and it is kept; otherwise all engravable entries go.
            // Example: with engravable E1, E2 and E3 and E2 selected, E2 and the non-engravable
            // entries remain.
            if (pico4ButtonFilterInfo != null && pico4ButtonFilterInfo.ModelInfo.Is4ButtonEngravable)
            {
                pico4FilterInfoList.RemoveAll(p => p.ModelInfo.Is4ButtonEngravable && p != pico4ButtonFilterInfo);
            }
            else
            {
                pico4FilterInfoList.RemoveAll(p => p.ModelInfo.Is4ButtonEngravable);
            }

            return pico4FilterInfoList;
        }

        public IEnumerable<PalladiomFilterInfo> GetPalladiomFilterInfosForFamilyGroup(ModelInfo modelInfo)
        {
            // Materialised with ToList, so later project changes do not alter the returned list.
            return ProductInfoHelper.GetPalladiumFilterInfosForFamily(modelInfo.Id, GetModelFilterParameters()).ToList();
        }


        public IEnumerable<ViertiFilterInfo> GetViertiFilterInfosForFamilyGroup(uint modelInfoID)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return ProductInfoHelper.GetViertiFilterInfosForFamilyGroup(modelInfoID);
        }

        public IEnumerable<TableTopFilterInfo> GetTableTopFilterInfosForFamilyGroup(uint modelInfoID)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return ProductInfoHelper.GetTableTopFilterInfosForFamilyGroup(modelInfoID, GetModelFilterParameters());
        }

        public TableTopFilterInfo GetTableTopFilterInfo(uint modelInfoID)
        {
            // Filter out models that are not compatible in the current project so that can be used in all places that needs filtered ModelInfos
            return Project.GetTableTopFilterInfo(modelInfoID);
        }

        public bool HasShades
        {
            get
            {
                return Project.HasShades();
            }
        }

        public IEnumerable<ShadeSwitchLeg> AllShadeSwitchlegs
        {
            get
            {
                return Project.GetAllShadeSwitchlegs();
            }
        }

        public bool IsModelFiltered(ModelInfo modelInfo)
        {
            return Project.IsModelFiltered(modelInfo);
        }

        public ModelFilterParameters GetModelFilterParameters()
        {
            return Project.GetModelFilterParameters();
        }

        public bool IsmyRoomProject()
        {
            return Project.IsmyRoomProject;
        }

        public ReadOnlyCollection<ModelInfo>        GetFilterModelsForCurrentProductMode(uint categoryId, uint productMode)
        {
            return Project.GetFilterModelsForCurrentProductMode(categoryId, productMode);
        }

        /// <summary>
        /// Recomputed by the project on every read.
        /// </summary>
        public ReadOnlyCollection<uint> ModelInfoIdsExcludedForProductMode
        {
            get
            {
                return Project.GetModelInfoIdsExcludedForProductMode();
            }
        }

        public void ClearAllToolboxes()
        {
            Project.ClearAllToolboxes();
        }

        public void ClearToolbox(DesignAction designAction)
        {
            Project.ClearToolbox(designAction);
        }

        /// <summary>
        /// Gets a list of the names of the contact descriptions available for this project type.
        /// </summary>
        public ReadOnlyCollection<string> ContactDescriptions
        {
            get
            {
                // Built once from every ContactDescriptionType display string and sorted with the
                // default string comparison; later reads return a read-only wrapper over the same
                // list.
                if (this.contactDescriptions == null)
                {
                    this.contactDescriptions = new List<string>();
                    foreach (ContactDescriptionType contactType in Enum.GetValues(typeof(ContactDescriptionType)))
                    {
                        this.contactDescriptions.Add(contactType.GetValueString());
                    }

                    this.contactDescriptions.Sort();
                }

                return this.contactDescriptions.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the list of ProcessorSystems in selected Subsystems
        /// </summary>
        public List<ProcessorSystemModelView> ListOfProcessorSystemsInSelectedSubSystems
        {
            // Keeps processor systems whose root area reports all child processor systems
            // selected; the explicit bool cast throws InvalidOperationException when that state is
            // null.
            get
            {
                List<ProcessorSystemModelView> listSelectedProcessorSystems = new List<ProcessorSystemModelView>();
                foreach (ProcessorSystemModelView processorSystem in this.DomainModelView.AllProcessorSystemModelViewCollection)
                {
                    if ((bool)processorSystem.RootAreaModelView.AreAllChildProcessorSystemSelected)
                    {
                        listSelectedProcessorSystems.Add(processorSystem);
                    }
                }

                return listSelectedProcessorSystems;
            }
        }

        /// <summary>
        /// Gets the list of All ProcessorSystems under Area
        /// </summary>
        public List<ProcessorSystemModelView> GetAllSelectedProcessorSystemsUnderArea(AreaModelView areaModelView)
        {
            List<ProcessorSystemModelView> listSelectedProcessorSystems = new List<ProcessorSystemModelView>();

            if (areaModelView.AreAllChildProcessorSystemSelected != false)
            {
                foreach (AreaModelView childArea in areaModelView.AreaModelViewCollection)
                {
                    if (childArea.IsRootAreaUnderSubsystem)
                    {
                        if (childArea.AreAllChildProcessorSystemSelected.GetValueOrDefault())
                        {
                            listSelectedProcessorSystems.Add(childArea.ParentModelView as ProcessorSystemModelView);
                        }
                    }
                    else
                    {
                        if (childArea.AreAllChildProcessorSystemSelected != false)
                        {
                            listSelectedProcessorSystems.AddRange(GetAllSelectedProcessorSystemsUnderArea(childArea));
                        }
                    }
                }
            }

            return listSelectedProcessorSystems;
        }

        /// <summary>
        /// Only a current Yes option is replaced, by the Yes15Years entry of the known options;
        /// FirstOrDefault gives null if that entry is absent.
        /// </summary>
        public void UpdateWarrantyOptionsIfEcoSystemOrDALILoadIsAdded()
        {
            if (this.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.Yes)
            {
                this.StartupWarrantyAndDurationInfo =
                    StartupWarrantyAndDurationInfo
                        .GetAllStartupAndWarrantyTypes
                        .FirstOrDefault(
                            startUp => startUp.StartupAndWarrantyType == StartupAndWarrantyType.Yes15Years);
            }
        }

        public void ExportRFIToCSV(String filePath)
        {
            Project.ExportRFIToCSV(filePath);
        }

        public void ExportFixtureToCSV(String filePath)
        {
            Project.ExportFixtureToCSV(filePath);
        }

        public ImportErrorCodeType ImportFixtureFromCSV(String filePath)
        {
            return Project.ImportFixtureFromCSV(filePath);
        }
        #region Private methods

        /// <summary>
        /// Called when the temperature unit changes: finds leaf areas, converts see-touch
        /// thermostats to a model with the new unit, sets Palladiom preset controllers to the unit,
        /// and sets each HVAC zone's fixture to it.
        /// </summary>
        private void UpdateTemperatureScaleForSeeTemps()
        {
            AreaModelView rootAreaModelView = this.RootAreaModelView;

            // Leaf areas are the root's direct leaf children plus the leaf descendants of its
            // other children; Union removes any duplicates.
            IEnumerable<AreaModelView> leafAreas =
                rootAreaModelView.AreaModelViewCollection.Where(p => p.IsLeaf)
                    .Union(rootAreaModelView.AreaModelViewCollection.Where(p => !p.IsLeaf)
                    .SelectMany(p => p.ChildLeafAreaModelViewList));

            // Devices are gathered from every device group of each leaf area.
            IEnumerable<DeviceModelViewBase> allDevices = leafAreas.SelectMany(area => area.DeviceGroupModelViewCollection).SelectMany(deviceGroup => deviceGroup.DeviceModelViewCollection);

            // Only SEE_TOUCH_THERMOSTAT and SEE_TOUCH devices are converted; the foreach below
            // casts each to ControlStationDeviceModelView.
            IEnumerable<DeviceModelViewBase> thermostats =
                allDevices.Select(device => device).Where(device => device.DeviceClassType == DeviceClass.SEE_TOUCH_THERMOSTAT || device.DeviceClassType == DeviceClass.SEE_TOUCH);


            // Candidate thermostat models are those whose temperature unit info matches the new
            // unit; models without unit info are skipped.
            List<ModelInfo> modelInfosToBeEvaluated = ModelInfoController.GetController().GetModelInfoList(ModelInfoListType.ControlStationDevices)
                .Select(modelInfoID => ModelInfoController.GetController().GetModelInfo(modelInfoID))
                .Where(modelInfo => modelInfo.TemperatureUnitInfo != null && modelInfo.TemperatureUnitInfo.TemperatureUnit == TemperatureUnits).ToList();


            //deactivate thermostat
            foreach (ControlStationDeviceModelView thermostat in thermostats)
            {
                // An activated thermostat is deactivated and its status reset to None before its
                // model is changed.
                if (thermostat.IsActivated)
                {
                    thermostat.DeactivateDevice();
                    thermostat.DeviceStatus = DeviceActivationStates.None;
                }

                // The first candidate with the same faceplate system as the thermostat becomes its
                // new model; a thermostat with no matching candidate keeps its model.
                foreach (ModelInfo modelInfo in modelInfosToBeEvaluated)
                {
                    if (thermostat.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == modelInfo.ControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem)
                    {
                        thermostat.ChangeModelInfo(modelInfo);
                        break;
                    }
                }
            }


            //limit the scope to Palladiom thermostats
            allDevices.Where(device => device.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                .SelectMany(thermostat => thermostat.ZoneControlUIModelViewCollection.Where(
                    zoneControlUIModelView => zoneControlUIModelView.ZoneControlUIInfo.ZoneControlUIType == ZoneControlUIType.HVAC_Controller_Preset1))
                    .ForEach(zoneControlUI => (zoneControlUI as HVACZoneControlUIModelView).TemperatureUnits = TemperatureUnits);


            // ToList fixes the zone list before the fixtures are updated.
            foreach (HVACZoneModelView hvacZone in leafAreas.SelectMany(area => area.DescendantAllHvacZones).OfType<HVACZoneModelView>().ToList())
            {
                hvacZone.AssignedFixtureModelView.TemperatureUnits = TemperatureUnits;
            }
        }

        #endregion Private methods

        public string GetUniqueNameForHVACZone(string areaName)
        {
            return Project.GetUniqueNameForHVACZone(areaName);
        }

        /// <summary>
        /// Resets the FaceplateGroup preference.
        /// </summary>
        /// <param name="preferenceType">Type of the preference.</param>
        public static void ResetFaceplateGroupPreferences(PreferenceTypes preferenceType)
        {
            Project.ResetFaceplateGroupPreferences(preferenceType);
        }

        public FixtureGroupModelView AddNewFixtureGroupModelView(ObjectType fixtureObjectType)
        {
            return this.FixtureGroupModelViewCollection.GetModelView(Project.AddNewFixtureGroup(fixtureObjectType));
        }

        public FixtureGroupModelView AddNewFixtureGroupAndAssignFixture(FixtureModelView fixtureModelView)
        {
            return this.FixtureGroupModelViewCollection.GetModelView(Project.AddNewFixtureGroupAndAssignFixture(fixtureModelView.Fixture));
        }

        /// <summary>
        /// Both white-tune overloads create the group with the default fixture name; the second
        /// also sets both member fixtures' voltage.
        /// </summary>
        public FixtureGroupModelView AddNewWhiteFixtureGroupModelView(ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intensityLoadType)
        {
            return this.FixtureGroupModelViewCollection.GetModelView(Project.AddNewWhiteTuneFixtureGroup(fixtureObjectType, colorLoadType, intensityLoadType, Project.GetDefaultNewFixtureName(string.Empty)));
        }

        public FixtureGroupModelView AddNewWhiteFixtureGroupModelView(ObjectType fixtureObjectType, LoadType colorLoadType, LoadType intensityLoadType, VoltageTypes voltage)
        {
            FixtureGroupModelView currentFixtureGroupModelView = this.FixtureGroupModelViewCollection.GetModelView(Project.AddNewWhiteTuneFixtureGroup(fixtureObjectType, colorLoadType, intensityLoadType, Project.GetDefaultNewFixtureName(string.Empty)));
            // A null model view skips the voltage step and is returned as is.
            if (currentFixtureGroupModelView != null)
            {
                currentFixtureGroupModelView.ColorTemperatureFixtureModelView.Voltage = voltage;
                currentFixtureGroupModelView.IntensityFixtureModelView.Voltage        = voltage;
            }
            return currentFixtureGroupModelView;
        }

        public void UpdateSupportedControlStationsForEngravingInteractiveView()
        {
            // ToList takes a fixed list of leaf areas before each area updates its control
            // stations.
            foreach (AreaModelView area in this.RootAreaModelView.GetAllLeafAreas(false).ToList())
            {
                area.UpdateSupportedControlStationsInAreaForEngravingInteractiveView();
            }
        }

        /// <summary>
        /// Hides/Shows the device location without engraving in the plans drawing interactive viewer. 
        /// </summary>
        public bool HideDeviceLocationsWithoutEngraving
        {
            get
            {
                return Project.HideDeviceLocationsWithoutEngraving;
            }
            set
            {
                // Writes and notifies only when the value changes.
                if (Project.HideDeviceLocationsWithoutEngraving != value)
                {
                    Project.HideDeviceLocationsWithoutEngraving = value;
                    OnPropertyChanged("HideDeviceLocationsWithoutEngraving");
                }
            }
        }

        /// <summary>
        /// Validates the value for the incoming property name 
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="propertyValue">Corressponding value for the property</param>
        /// <returns>Returns true if the property value is valid</returns>
        public bool CanSetProperty(string propertyName, object propertyValue)
        {
            // Returns true when PreValidate accepts the value; a rejected value comes out as the
            // rethrown PreValidationException, so callers must catch it rather than test for
            // false.
            try
            {
                Singleton<BusinessRuleManager>.Instance.PreValidate(this.DomainObject.GetType(), this.DomainObject, propertyName, propertyValue);
                return true;
            }
            catch (PreValidationException)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the project is currently being saved.
        /// </summary>
        public static bool IsProjectSaveInProgress
        {
            get
            {
                return Project.IsProjectSaveInProgress;
            }
        }

        public void CopyPrimaryInstallerToGlobalPreferenceIfAvailable()
        {
            // Uses the first contact flagged as primary installer; with none, nothing is copied.
            ContactInformationModelView primaryInstaller = this.ContactInformationModelViewCollection.FirstOrDefault(contact => contact.IsPrimaryInstaller);
            if (primaryInstaller != null)
            {
                // Each installer field goes to its country-level global company preference through
                // SetGlobalPreference, which leaves filled preferences untouched.
                this.SetGlobalPreference(PreferenceInfoType.InstallerCompanyName, primaryInstaller.Company);
                this.SetGlobalPreference(PreferenceInfoType.InstallerCellphoneNumber, primaryInstaller.CellNumber);
                this.SetGlobalPreference(PreferenceInfoType.InstallerEmailAddress, primaryInstaller.EmailAddress);
                this.SetGlobalPreference(PreferenceInfoType.InstallerName, primaryInstaller.ContactName);
                this.SetGlobalPreference(PreferenceInfoType.InstallerNotes, primaryInstaller.Notes);
                this.SetGlobalPreference(PreferenceInfoType.InstallerPostalAddress, primaryInstaller.Address);
                this.SetGlobalPreference(PreferenceInfoType.InstallerTelephoneNumber, primaryInstaller.PhoneNumber);
                this.SetGlobalPreference(PreferenceInfoType.InstallerURL, primaryInstaller.URL);
                this.SetGlobalPreference(PreferenceInfoType.ProjectName, primaryInstaller.ProjectName);
                this.SetGlobalPreference(PreferenceInfoType.InstallerCompanyContactName, primaryInstaller.CompanyContactName);
                this.SetGlobalPreference(PreferenceInfoType.InstallerCompanyContactJobTitle, primaryInstaller.CompanyContactJobTitle);
                this.SetGlobalPreference(PreferenceInfoType.InstallerEmergencyPhoneNumber, primaryInstaller.EmergencyPhoneNumber);
                this.SetGlobalPreference(PreferenceInfoType.InstallerEmergencyEmailAddress, primaryInstaller.EmergencyEmailAddress);
            }
        }

        /// <summary>
        /// Writes only when the new value is non-empty and the current country preference exists as
        /// an empty string. Example: current "" and new "Acme" writes it, current "Old" keeps
        /// "Old", and a null current value writes nothing.
        /// </summary>
        private void SetGlobalPreference(PreferenceInfoType prefereceInfoType, string valueToSet)
        {
            string currentValue = (string)PreferenceManager.Instance.GetPreferenceValue(prefereceInfoType, PreferenceTypes.Country);
            if (!string.IsNullOrEmpty(valueToSet) && currentValue != null && string.IsNullOrEmpty(currentValue))
            {
                PreferenceManager.Instance.SetPreferenceValue(prefereceInfoType, PreferenceTypes.Country, valueToSet);
            }
        }

        /// <summary>
        /// True only when the preference exists and the unlock map lists modelInfoToLook's id under
        /// that preference.
        /// </summary>
        public bool IsDeviceHiddenBehindKeystroke(PreferenceInfoType preferenceInfoType, ModelInfo modelInfoToLook)
        {
            bool result = false;
            if (Singleton<PreferenceManager>.Instance.DoesPreferenceExist(preferenceInfoType) && Singleton<UnlockDeviceData>.Instance.PreferenceInfoModelInfoMap.ContainsKey(preferenceInfoType))
            {
                result = Singleton<UnlockDeviceData>.Instance.PreferenceInfoModelInfoMap[preferenceInfoType].Any(modelInfoID => modelInfoID == modelInfoToLook.Id);
            }
            return result;
        }

        /// <summary>
        /// Returns the bridge of the first processor system that has one, or null.
        /// </summary>
        public BelridorConnectBridgeModelView ConnectBridgeModelView
        {
            get
            {
                ProcessorSystemModelView assignedProcessor = this.DomainModelView.AllProcessorSystemModelViewCollection.FirstOrDefault(ps => ps.AssignedConnectBridge != null);
                if (assignedProcessor != null)
                {
                    return assignedProcessor.AssignedConnectBridge;
                }
                else
                {
                    return null;
                }
            }
        }

        public DateTime LoggingEndTime
        {
            get
            {
                return Project.LoggingEndTime;
            }
            set
            {
                Project.LoggingEndTime = value;
            }
        }
        public double HoursLogged
        {
            get
            {
                return Project.HoursLogged;
            }
            set
            {
                Project.HoursLogged = value;
            }
        }

        /// <summary>
        /// Pass-through; the transfer guid is held by the project.
        /// </summary>
        public void ResetTransferGuid()
        {
            Project.ResetTransferGuid();
        }

        /// <summary>
        /// Asks the place API for the project's place id and returns the place name, or null when
        /// the response or its Dto is missing. A project without a place id fails at PlaceId.Value;
        /// PlaceName catches that and returns Name.
        /// </summary>
        private static async Task<string> GetPlaceDetails()
        {
            string placeNameFromCloud = null;
            ShareableDto<PlaceDto> placeResponse =
                await PlaceApiHelper.GetPlaceDetailsFromCloud(Project.PlaceIntegrationDetails.PlaceId.Value, CancellationToken.None, true);

            if (placeResponse?.Dto != null)
            {
                placeNameFromCloud = placeResponse.Dto.Name;
            }

            return placeNameFromCloud;
        }

        /// <summary>
        /// Fills both static shade caches: the grouped list for the project's country and demo
        /// state, and a collection view with one entry per ShadeTypeString limited to ProductInfo's
        /// shade types.
        /// </summary>
        private static void InitializeShadeTypes()
        {
            shadeTypesWithString = ProductInfo.Instance.GetShadeTypesWithShadeGroup(GetInstance.SelectedCountry.CountryInfo, GetInstance.IsDemoProject);
            shadeTypesCollectionView = CollectionViewSource.GetDefaultView(
                CoreInfrastructure.Singleton<ShadeTypeCalculator>.Instance.ShadeDetailInfos
                .GroupBy(shade => shade.ShadeTypeString)
                .Select(filteredShade => filteredShade.First())
                .Where(shade => ProductInfo.Instance.ShadeTypes.Contains(shade.ShadeType)));

            // Grouping is cleared and a single ascending sort by ShadeTypeString is applied,
            // replacing anything set on this default view before.
            shadeTypesCollectionView.GroupDescriptions.Clear();
            shadeTypesCollectionView.SortDescriptions.Clear();
            shadeTypesCollectionView.SortDescriptions.Add(new SortDescription("ShadeTypeString", ListSortDirection.Ascending));
        }

        /// <summary>
        /// The private type filters compare ObjectType only; load type and group membership are not
        /// considered.
        /// </summary>
        private bool FilterLedFixtures(FixtureModelView fixtureModelView)
        {
            return fixtureModelView.ObjectType == ObjectType.LedFixture;
        }

        private bool FilterBelridorFixtures(FixtureModelView fixtureModelView)
        {
            return fixtureModelView.ObjectType == ObjectType.BelridorFixture;
        }

        private bool FilterLSIFixtures(FixtureModelView fixtureModelView)
        {
            return fixtureModelView.ObjectType == ObjectType.LSIFixture;
        }

        private bool FilterEcosystemEmbeddedFixtures(FixtureModelView fixtureModelView)
        {
            return fixtureModelView.ObjectType == ObjectType.EcosystemEmbeddedFixture;
        }

        /// <summary>
        /// Checked in order: a light or legacy KNET load type gives false; a DALI CCT fixture in a
        /// Quantum or stand-alone QS product gives false; an ungrouped fixture passes only if its
        /// ObjectType is Fixture; a grouped fixture passes only if its group is not white-tunable.
        /// </summary>
        public static bool FilterUserDefinedFixtures(FixtureModelView fixtureModelView)
        {
            return fixtureModelView.LoadType.IsBelridorLight() || fixtureModelView.LoadType.IsLegacyKNET() ? false : 
                   (fixtureModelView.IsDaliCCTFixture && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneQS()) ? false : 
                   fixtureModelView.AssociatedFixtureGroup == null ? fixtureModelView.ObjectType == ObjectType.Fixture :
                   fixtureModelView.AssociatedFixtureGroup.IsWhiteTunableFixtureGroup == false;
        }

        private bool FilterLimelightFixtures(FixtureModelView fixtureModelView)
        {
            return fixtureModelView.ObjectType == ObjectType.LimelightFixture;
        }

        /// <summary>
        /// Matches on the fixture's LoadType helper rather than on ObjectType.
        /// </summary>
        public bool FilterLumarisFixtures(FixtureModelView fixtureModelView)
        {
            return fixtureModelView.Fixture.LoadType.IsLumarisOrMultiChannelWhiteTune();
        }

        public bool FilterDaliType8Fixtures(FixtureModelView fixtureModelView)
        {
            // Tolerates null entries, unlike the other filters.
            return fixtureModelView != null && fixtureModelView.IsDaliCCTFixture;
        }

        /// <summary>
        /// Refreshes unit cost for model line items unless the item had a custom price and its unit
        /// cost is still editable. Example: a custom-priced item that is not editable is refreshed
        /// anyway.
        /// </summary>
        private void RefreshLineItems(List<LineItemModelView> lineItemsWithCustomPrice)
        {
            foreach (LineItemModelView lineItem in this.DomainModelViewCollection[0].AllLineItemModelViewCollection)
            {
                if (lineItem.IsBelridorModel)
                {
                    if (!lineItemsWithCustomPrice.Contains(lineItem) || !lineItem.IsUnitCostEditable)
                    {
                        lineItem.RefreshUnitCost();
                    }
                }
            }
        }

        /// <summary>
        /// Static, so template creation is serialised across all instances.
        /// </summary>
        private static readonly object lockObjectForCreateReportTemplates = new object();
        /// <summary>
        /// Finds the report function info for reportFunction and adds a template with defaults for
        /// that type; a function missing from ReportFunctions, or one without a case below, gives
        /// null.
        /// </summary>
        private ReportTemplateModelView CreateReportTemplates(ReportFunctionType reportFunction)
        {
           lock(lockObjectForCreateReportTemplates)
            {
                foreach (var reportFunctionInfo in ReportFunctions)
                {
                    if (reportFunctionInfo.FunctionType == reportFunction)
                    {
                        switch (reportFunction)
                        {
                            case ReportFunctionType.AutocadCountertopTabletopElevationFloorStatic:
                            case ReportFunctionType.AutocadDxfHorizontalElevation:
                            case ReportFunctionType.AutocadDxfVerticalElevation:
                            case ReportFunctionType.AutocadDxfCCAPlotCA:
                            case ReportFunctionType.AutocadDxfCCAPlotNA:
                            case ReportFunctionType.AutocadDxfCCAPlotMexico:
                            case ReportFunctionType.AutocadDxfCCAPlotHongKong:
                            case ReportFunctionType.AutocadDxfAreaPlotter:
                            case ReportFunctionType.AutocadDxfAreaPlotterFlexRA3Revamp:
                            case ReportFunctionType.AutocadDxfAreaPlotterFullDMXPlan:
                            case ReportFunctionType.RA2SelectPhysicalDrawing:
                            case ReportFunctionType.AutocadDwgAreaPlotter:
                            case ReportFunctionType.AutocadDxfElevation:
                            case ReportFunctionType.DeviceDetailsLayout:
                            case ReportFunctionType.DeviceLabelReport:
                            case ReportFunctionType.HomeworksIllumination:
                            case ReportFunctionType.HomeworksIlluminationRA3:
                            case ReportFunctionType.HomeworksIlluminationBrazilIHM:
                            case ReportFunctionType.HomeworksIlluminationBrazilME3:
                            case ReportFunctionType.HomeworksIlluminationBrazilTL3:
                            case ReportFunctionType.HomeworksBoardPower:
                            case ReportFunctionType.HomeworksQPanel:
                            case ReportFunctionType.HomeworksInterface:
                            case ReportFunctionType.DemoProgrammingChangeOrder:
                            case ReportFunctionType.RA2ProgrammingChangeOrder:
                            case ReportFunctionType.RA2ProgrammingChangeOrderNWK:
                            case ReportFunctionType.RA2ProgrammingChangeOrderCHN:
                            case ReportFunctionType.BrazilTL3ProgrammingChangeOrder:
                            case ReportFunctionType.BrazilIHMProgrammingChangeOrder:
                            case ReportFunctionType.PhysicalDrawings:
                            case ReportFunctionType.RA3PhysicalDrawings:
                            case ReportFunctionType.RA3NonCandelaPhysicalDrawings:
                            case ReportFunctionType.QuantumShadePhysicalDrawings:
                            case ReportFunctionType.QuantumCandelaPhysicalDrawings:
                            case ReportFunctionType.QuantumGrafikEyeArchitecturalPhysicalDrawings:
                            case ReportFunctionType.ProjectSummary:
                            case ReportFunctionType.HomeworksAcceptedProposal:
                            case ReportFunctionType.QuantumCandelaAcceptedProposal:
                            case ReportFunctionType.QuantumGrafikEyeArchitecturalAcceptedProposal:
                            case ReportFunctionType.HWIKeypadWorkOrder:
                            case ReportFunctionType.CadDwgExportSelectedPlan:
                            case ReportFunctionType.CadDwgExportQuantumCustomTemplate:
                            case ReportFunctionType.AutocadDxfMarineCCAPlot:
                            case ReportFunctionType.OneLineReport:
                            {

                                    // These report types need no parameter defaults beyond those
                                    // the project sets.
                                    return this.AddNewReportTemplateModelView(reportFunctionInfo);
                                }
                            case ReportFunctionType.DMXScheduleReport:
                                {
                                    // DMX schedule templates open on the Cue view option.
                                    ReportTemplateModelView reportTemplateModelView = this.AddNewReportTemplateModelView(reportFunctionInfo);
                                    reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.DMXScheduleReportViewOption).Value = PreferenceEnumerations.DMXScheduleReportViewOptions.Cue.ToString();
                                    return reportTemplateModelView;
                                }
                            case ReportFunctionType.LoadSchedule:
                                {
                                    // Filter and sort options come from project preferences: each
                                    // stored value is converted to text, parsed as an integer,
                                    // turned into the enum and stored as the enum's name.
                                    ReportTemplateModelView reportTemplateModelView = this.AddNewReportTemplateModelView(reportFunctionInfo);
                                    ReportTemplateParameterValueModelView viewOption = reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.LoadScheduleReportViewOption);
                                    var prefValue = System.Convert.ToInt32(PreferenceManagerModelView.GetInstance.GetPreferenceValue("ShowLoadScheduleReportViewOptions", "LoadScheduleReportViewOptions", PreferenceTypes.Project).ToString());
                                    viewOption.Value = ((PreferenceEnumerations.LoadScheduleReportViewOptions)Enum.ToObject(typeof(PreferenceEnumerations.LoadScheduleReportViewOptions), prefValue)).ToString();

                                    ReportTemplateParameterValueModelView viewOption2 = reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.LoadScheduleReportSortOption);
                                    prefValue = System.Convert.ToInt32(PreferenceManagerModelView.GetInstance.GetPreferenceValue(PreferenceInfoType.LoadScheduleReportSortOptions, PreferenceTypes.Project).ToString());
                                    viewOption2.Value = ((PreferenceEnumerations.LoadScheduleReportSortOptions)Enum.ToObject(typeof(PreferenceEnumerations.LoadScheduleReportSortOptions), prefValue)).ToString();

                                    return reportTemplateModelView;
                                }
                            case ReportFunctionType.DevicesReport:
                                {
                                    ReportTemplateModelView reportTemplateModelView = this.AddNewReportTemplateModelView(reportFunctionInfo);
                                    // Same conversion as the load schedule filter, using the
                                    // devices report view preference.
                                    ReportTemplateParameterValueModelView viewOption = reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.DevicesReportViewOption);
                                    var prefValue = System.Convert.ToInt32(PreferenceManagerModelView.GetInstance.GetPreferenceValue("ShowDevicesReportViewOptions", "DevicesReportViewOptions", PreferenceTypes.Project).ToString());
                                    viewOption.Value = ((PreferenceEnumerations.DevicesReportViewOptions)Enum.ToObject(typeof(PreferenceEnumerations.DevicesReportViewOptions), prefValue)).ToString();
                                    return reportTemplateModelView;
                                }
                            case ReportFunctionType.ShadeSchedule:
                                {
                                    ReportTemplateModelView reportTemplateModelView = this.AddNewReportTemplateModelView(reportFunctionInfo);
                                    // Shade schedule templates open filtered by Address.
                                    reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.ShadeScheduleReportViewOption).Value = PreferenceEnumerations.ShadeScheduleReportViewOptions.Address.ToString();
                                    return reportTemplateModelView;
                                }
                            case ReportFunctionType.CCAPlot:
                            case ReportFunctionType.AutocadBuildingArchitectLowVoltageCCAPlot:
                                {
                                    // The template value is the text of a comparison: a
                                    // HideDevicesWithoutEngraving preference of 0 stores "True",
                                    // any other number stores "False".
                                    ReportTemplateModelView reportTemplateModelView = this.AddNewReportTemplateModelView(reportFunctionInfo);
                                    reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.ControlStationsWithoutEngravingFilter).Value = (int.Parse(PreferenceManagerModelView.GetInstance.GetPreferenceValue("EngravingReportPrintOptionPreferenceGroup", "HideDevicesWithoutEngraving", PreferenceTypes.Project).ToString()) == 0).ToString();
                                    return reportTemplateModelView;
                                }
                            case ReportFunctionType.AreaSheet:
                                {
                                    ReportTemplateModelView reportTemplateModelView = this.AddNewReportTemplateModelView(reportFunctionInfo);
                                    // One chained assignment sets the button, load and other
                                    // column widths to "100", and the report is grouped by family.
                                    int defaultColumnWidth = 100;
                                    reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.ColumnButtonWidth).Value = reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.ColumnLoadWidth).Value = reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.ColumnOtherWidth).Value = defaultColumnWidth.ToString();
                                    reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.AreaSheetReportGroupBy).Value = ReportGroupBy.ByFamily.ToString();
                                    return reportTemplateModelView;
                                }
                        }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Existing CCA templates re-read the preference each time they are fetched, so they follow
        /// later changes to it; other templates keep their stored values.
        /// </summary>
        private void ReloadReportTemplates(ReportFunctionType reportFunction, ReportTemplateModelView reportTemplateModelView)
        {
            if (reportFunction == ReportFunctionType.CCAPlot || reportFunction == ReportFunctionType.AutocadBuildingArchitectLowVoltageCCAPlot)
            {
                reportTemplateModelView.GetReportTemplateParameterValue(ReportFunctionParameterType.ControlStationsWithoutEngravingFilter).Value = (int.Parse(PreferenceManagerModelView.GetInstance.GetPreferenceValue("EngravingReportPrintOptionPreferenceGroup", "HideDevicesWithoutEngraving", PreferenceTypes.Project).ToString()) == 0).ToString();
            }
        }

        /// <summary>
        /// Checks only the root area's direct children and relies on each area's
        /// HasProgrammableDevices; returns at the first match.
        /// </summary>
        private bool CheckProgrammableDevices()
        {
            if (this.DomainModelView != null)
            {
                AreaModelView rootAreaModelView = this.DomainModelView.RootAreaModelView;

                if (rootAreaModelView != null)
                {
                    foreach (AreaModelView areaModelView in rootAreaModelView.AreaModelViewCollection)
                    {
                        if (areaModelView.HasProgrammableDevices)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Walks direct child areas, their device groups and devices, and returns true at the first
        /// addressable device.
        /// </summary>
        private bool CheckAddressableDevices()
        {
            if (this.DomainModelView != null)
            {
                AreaModelView rootAreaModelView = this.DomainModelView.RootAreaModelView;
                if (rootAreaModelView != null)
                {
                    foreach (AreaModelView areaModelView in rootAreaModelView.AreaModelViewCollection)
                    {
                        foreach (DeviceGroupModelViewBase deviceGroupModelView in areaModelView.DeviceGroupModelViewCollection)
                        {
                            foreach (DeviceModelViewBase deviceModelView in deviceGroupModelView.DeviceModelViewCollection)
                            {
                                if (deviceModelView.IsAddressableDevice)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Same top-level scan as CheckProgrammableDevices, using each area's
        /// HasUserAssignableObjects.
        /// </summary>
        private bool CheckHasUserAssignableObjects()
        {
            if (this.DomainModelView != null)
            {

                AreaModelView rootAreaModelView = this.DomainModelView.RootAreaModelView;

                if (rootAreaModelView != null)
                {
                    foreach (AreaModelView areaModelView in rootAreaModelView.AreaModelViewCollection)
                    {
                        if (areaModelView.HasUserAssignableObjects)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the root's direct child areas, setting each flag once any area has it, and stops
        /// early when all three are true; the private setters raise a change only for flags that
        /// differ.
        /// </summary>
        internal void CalculateProjectOccupancySettings()
        {
            bool hasAfterHourEnabled = false;
            bool hasOccupancySensor = false;
            bool hasOccVacSensor = false;


            if (this.DomainModelView != null)
            {
                AreaModelView rootAreaModelView = this.DomainModelView.RootAreaModelView;

                if (rootAreaModelView != null)
                {
                    foreach (AreaModelView area in rootAreaModelView.AreaModelViewCollection)
                    {
                        if (area.AreaOccupancySettings.AreaHasAfterHourEnabled)
                        {
                            hasAfterHourEnabled = true;
                        }

                        if (area.AreaOccupancySettings.AreaHasOccupancySensor)
                        {
                            hasOccupancySensor = true;
                        }

                        if (area.DescendantSensorObjectCount > 0)
                        {
                            hasOccVacSensor = true;
                        }

                        if (hasAfterHourEnabled && hasOccupancySensor && hasOccVacSensor) break;

                    }
                }
            }


            this.ProjectHasAfterHourEnabled = hasAfterHourEnabled;
            this.ProjectHasAnyOccupancySensor = hasOccupancySensor;
            this.ProjectHasAnyOccVacSensor = hasOccVacSensor;
        }

        /// <summary>
        /// Lets a caller that already knows the three results set them without a scan; the setters
        /// still raise only on changes.
        /// </summary>
        internal void UpdateProjectOccupancySetting(bool hasAfterHourEnabled, bool hasAnyOccupancySensor, bool hasAnyOccVacSensor)
        {
            this.ProjectHasAfterHourEnabled = hasAfterHourEnabled;
            this.ProjectHasAnyOccupancySensor = hasAnyOccupancySensor;
            this.ProjectHasAnyOccVacSensor = hasAnyOccVacSensor;
        }

        /// <summary>
        /// Replaces the list with the user's channel currencies. If the list is non-empty and lacks
        /// the current type, the first entry becomes current: with channels giving A and B while C
        /// is current, the type becomes A with A's culture. An empty list leaves the type alone.
        /// </summary>
        private void UpdateAvailableCurrencies()
        {
            this.availableCurrencies = DomainUtilityFunctions.GetCurrenciesForUserChannels();
            if (this.availableCurrencies.Count > 0 && !this.availableCurrencies.ContainsKey(this.CurrentCurrencyType))
            {
                this.CurrentCurrencyType = this.availableCurrencies.ElementAt(0).Key;
            }
        }

        /// <summary>
        /// Runs inside AutoSaveManager's DisableBlock scope, which is released when the using ends.
        /// With resetAllData false, only GUID and cloud data are reset, since both deactivation
        /// flags are false; with true, processors and devices are deactivated and CCX credentials
        /// and CCA subnet addresses are reset too.
        /// </summary>
        public static void ResetLocalAndCloudData(bool resetAllData = false)
        {
            using (DomainObjects.AutoSaveManager.Instance.DisableBlock())
            {
                Project.ResetGUIDAndCloudDataForNonTemplatedProject();
                GetInstance.ResetActivationDataForAllDevices(resetAllData, resetAllData);
                
                if (resetAllData)
                {
                    Project.Fetch().ResetCCXNetworkCredentials();
                    ResetSubnetAddressForAllCCALinks();
                }
            }
           
        }

        /// <summary>
        /// Walks every leaf area under the root. Processors are deactivated when
        /// deactivateProcessor is set and other devices when deactivateDevices is set; devices
        /// whose serial number state is Unknown (never activated, or deactivated) are skipped.
        /// </summary>
        public void ResetActivationDataForAllDevices(bool deactivateProcessor, bool deactivateDevices)
        {
            this.RootAreaModelView.GetAllLeafAreas(false).ForEach(area =>
            {
                area.DeviceModelViewCollection.ForEach(device =>
                {
                    if ((device.IsProcessor && deactivateProcessor) || (!device.IsProcessor && deactivateDevices))
                    {
                        if (device.SerialNumberState != SerialNumberState.Unknown)
                        {
                            device.DeactivateDevice();
                        }
                    }
                    // Called for every device; the helper returns at once for processors or when
                    // deactivateDevices is false.
                    this.ResetActivationDataForChildSensors(deactivateDevices, device);
                });

                // Smart lamps and area-level sensors follow deactivateDevices only.
                if (deactivateDevices)
                {
                    area.SmartLampModelViewCollection.ForEach(lamp =>
                    {
                        if (lamp.SerialNumberState != SerialNumberState.Unknown)
                        {
                            lamp.DeactivateDevice();
                        }
                    });

                    area.SensorModelViewCollection.ForEach(sensor =>
                    {
                        if (sensor.SerialNumberState != SerialNumberState.Unknown)
                        {
                            sensor.DeactivateDevice(null);
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Deactivates the sensors attached to a non-processor device, skipping null entries and
        /// sensors with an Unknown serial number state.
        /// </summary>
        private void ResetActivationDataForChildSensors(bool deactivateDevices, DeviceModelViewBase device)
        {
            if (device.IsProcessor || !deactivateDevices)
            {
                return;
            }

            device.SensorModelViewCollection.ForEach(sensor =>
            {
                if (sensor != null && sensor.SerialNumberState != SerialNumberState.Unknown)
                {
                    sensor.DeactivateDevice(null);
                }
            });
        }

        public static void ResetSubnetAddressForAllCCALinks()
        {
            // Every CCA link under the project's root area parent gets the fixed subnet value
            // 0xFFFF, then a log entry records the reset.
            Project.Fetch().GetRootAreaParent().GetLinks().Where(link => link.IsCcaLink).ForEach(ccaLink =>
            {
                ccaLink.SubnetAddress = 0xFFFF;
            });
            Log.LogInformation("Finish resetting subnet address for all CCA links in the project");
        }

        public List<EnclosureModelView> GetAllLegacyPanels()
        {
            // Collects enclosures flagged IsLegacyPanel from every area of the current domain
            // model view.
            return this.DomainModelView.AllAreaModelViewCollection
                                        .SelectMany(area => area.EnclosureModelViewCollection)
                                        .Where(en => en.IsLegacyPanel)
                                        .ToList();
        }

        public void SortFixtures()
        {
            // After the domain sort, both cached fixture collections are dropped and announced, so
            // the next read rebuilds them in the new order.
            Project.SortFixtures();
            this.fixtureModelViewCollection = null;
            OnPropertyChanged("FixtureModelViewCollection");

            this.shadeFixtureModelViewCollection = null;
            OnPropertyChanged("ShadeFixtureModelViewCollection");
        }

        /// <summary>
        /// Reads and writes through the static projectModelView, the current Instance, and extends
        /// logging by hour hours from currentTime.
        /// </summary>
        public void UpdateLoggingTimeAndHours(int hour, DateTime currentTime)
        {
            DateTime loggingEndTime = projectModelView.LoggingEndTime;
            double hoursUsage = projectModelView.HoursLogged;

            // The new end time is always currentTime plus hour.
            projectModelView.LoggingEndTime = currentTime.AddHours(hour);

            // A logging window that has already ended starts a fresh count: previous end 09:00,
            // now 10:00 and hour 2 give 2 hours and a new end of 12:00.
            if (loggingEndTime < currentTime)
            {
                projectModelView.HoursLogged = hour;
            }
            else
            {
                // Otherwise the old start (previous end minus hours logged) is kept: previous end
                // 11:00 with 3 hours logged gives a start of 08:00, so now 10:00 and hour 2 give 2
                // + 2 = 4 hours, ending at 12:00.
                projectModelView.HoursLogged =
                    currentTime.Subtract(loggingEndTime.AddHours(-hoursUsage)).TotalHours + hour;
            }
        }

        /// <summary>
        /// Logger shared by the static and instance methods, taken from BelridorLogging on each
        /// access.
        /// </summary>
        private static ILogger<ProjectModelView> Log => BelridorLogging<ProjectModelView>.Log;
    }
}
