/*
 * Models a design project: it creates its default children, registers the type's validation rules
 * and answers two questions about the devices in its first domain. The static constructor runs
 * once, before the first project is created or any static member is used, and registers name,
 * number, user, device and sheet rules keyed on this type, on property names or on command types.
 * The private constructor builds a new project in a fixed order: domain first, then riser,
 * optional sheet and area, templates, contacts, shows, curves, admin settings, preferences, and
 * finally cloud coverage. The parameterless constructor, used for cloning, sets only the object
 * type and the configuration event subscription. Several fields are static and so are shared by
 * every project in the process.
 */
#region Using directives.
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.ServiceModel;
using System.Linq;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.TelsaTra;
using System.Globalization;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System.Collections;
using Newtonsoft.Json;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
#endregion

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        #region LCM Reference

        /// <summary>
        /// Limit applied to new projects; it is a compile-time constant, so any change takes effect
        /// only after rebuilding.
        /// </summary>
        private const int DefaultMaxNumberOfProcessorsAllowedInRA3 = 1;
        private CloudSyncableObjectDetails cloudSyncableObjectDetails;

        // Declared as internal for unit test cases
        internal const uint DefaultProjectId = 1;

        /// <summary>
        /// Default value of City Id
        /// </summary>
        private const uint DefaultLocationCityId = 100;

        /// <summary>
        /// Provide difference of the value of voltage by which it should not enable the control
        /// </summary>
        private const int Allowed_Voltage_Difference = 10;

        /// <summary>
        /// Integer value representing first index of generic list.
        /// </summary>
        private const int PrimaryIndex = 0;

        private ContactInformation engravingOrderContactInfo;
        private ProjectType projectType;
        private bool isNetworkByBelridor;

        /// <summary>
        /// Holds the null character rather than a quote mark, despite the name.
        /// </summary>
        private const char quoteSeperator = '\0';

        #endregion

        #region LCM

        /// <summary>
        /// Backing value for the property registered as RFIIDPRoperty; the static constructor
        /// limits it to 50 characters with no leading or trailing spaces.
        /// </summary>
        private string rfiID;
        #endregion

        #region MyProjects Request


        /// <summary>
        /// Project RFIID, used for myProjects
        /// </summary>
        private const string RFIIDPRoperty = "RFIID";
        #endregion

        #region Place First

        /// <summary>
        /// Backing value for PlaceFirstSystemName, checked both by the project-name rule and by
        /// every rule in NameValidationHelper's list.
        /// </summary>
        private string placeFirstSystemName;
        #endregion

        /// <summary>
        /// Date of request
        /// </summary>
        private const string DateOfRequestPRoperty = "DateOfRequest";
        /// <summary>
        /// Nullable, so a request that has never been made stays null rather than holding a default
        /// date.
        /// </summary>
        private DateTime? dateOfRequest;

        /// <summary>
        /// Request Reply Date
        /// </summary>
        private const string RequestReplyDatePRoperty = "RequestReplyDate";
        /// <summary>
        /// Null until a reply date is recorded, like dateOfRequest.
        /// </summary>
        private DateTime? requestReplyDate;

        private DomainList domains;
        private NaturalShowList childNaturalShows;
        private ContentTemplateList childContentTemplates;

        /// <summary>
        /// PlaceIntegration Related Details
        /// </summary>
        private PlaceIntegrationDetails placeIntegrationDetails;

        /// <summary>
        /// Tracks devices marked for auto linking
        /// </summary>
        private AutoLinkAssigmentManager autoLinkAssigmentManager;

        /// <summary>
        /// Every new project starts in Design; the submittal-phase rules registered on
        /// ProjectPhase, Number, QuotationNumber and QuotationRevisionId check these fields against
        /// each other when the phase changes.
        /// </summary>
        private ProjectPhaseType projectPhase = ProjectPhaseType.Design;

        private ProjectQuotationDetails projectQuotationDetails;

        private FixtureList childFixtures;
        private FixtureGroupList childFixtureGroups;
        private DeviceToolboxList childDeviceToolboxes;

        /// <summary>
        /// system property to store current integration id template
        /// </summary>
        private IIntegrationIdTemplate currentIntegrationIdTemplate;

        /// <summary>
        /// New projects start with freeform integration IDs until another template type is chosen.
        /// </summary>
        private IntegrationIDTemplateType currentIntegrationIdTemplateType = IntegrationIDTemplateType.Freeform;

        private ProjectRuntimeDomainObject runtimeProject;

        private ReportTemplateList childReportTemplates;
        private AreaTemplateList childAreaTemplateList;

        private RFIList childRFIs;

        private AreaGroupList childAreaGroups;
        private RiserList childRisers;
        private DeviceTemplateList childDeviceTemplates;

        private AnnotationTemplateList childAnnotationTemplates;

        private FaceplateSystemGroupColorList childFacePlateSystemGroupColors;

        private ColorSwatchTemplateList childColorSwatchTemplates;
        private bool isDemoProject;

        /// <summary>
        /// Gets or sets the demo mode status for the project
        /// </summary>
        private DemoModeStatus demoModeStatus = DemoModeStatus.Off;

        /// <summary>
        /// Flag used to determine if the device note in an expanded device needs to be re calculated
        /// </summary>
        private bool reCalculateDeviceNumbering = true;

        /// <summary>
        /// The feature flag is read once, when each project is built, so toggling the flag later
        /// does not change projects that already exist.
        /// </summary>
        private bool suppressNotificationsForUnactivatedDevices = FeatureFlagType.SuppressNotificationsForUnactivatedDevices.IsFeatureFlagEnabled();

        private bool switchCommand = true;

        /// <summary>
        /// Stores all currency types
        /// </summary>
        private Dictionary<int, string> allCurrencyTypes;

        /// <summary>
        /// Ignored words list
        /// </summary>
        private List<String> ignoredWordsList;

        private string myProjectsRequestId = string.Empty;
        private string myProjectsProjectId = string.Empty;
        private string documentRevision = string.Empty;
        private Guid globalUniqueIdentifier = Guid.Empty;
        
        private UserList users;
        private SystemUserList systemUsers;

        /// <summary>
        /// State code where the project is located
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, LocationState> selectedState;

        /// <summary>
        /// The city name
        /// </summary>
        private string selectedCityName;

        /// <summary>
        /// The city id
        /// </summary>
        private int selectedCityID;

        /// <summary>
        /// Latitude in integer format
        /// </summary>
        private int latitude;

        /// <summary>
        /// longitude in integer format
        /// </summary>
        private int longitude;

        /// <summary>
        /// The selected time zone
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, LocationTimeZone> timeZone;

        /// <summary>
        /// Guid transfered by client as a part of view response
        /// </summary>
        private Guid transferGuid = Guid.Empty;

        private ContactInformationList childContactInformations;
        private EmitterChannelConfigList childEmitterChannelConfigs;
        private LoadTypeValuesList loadTypeValuesList;

        private string configRevState = string.Empty;

        /// <summary>
        /// The transfer guid and configuration revision state that a transfer's database metadata carries.
        /// </summary>
        public Guid TransferGuid => transferGuid;
        public string TransferConfigurationRevState => configRevState;
        
        private const string ClassName = "Project";
        private VoltageTypes mostCommonVoltage;

        /// <summary>
        /// Tracks most common amperage in the project
        /// </summary>
        private BreakerSizeTypes mostCommonAmperage;

        private VoltageTypes alternateVoltage;

        /// <summary>
        /// Tracks the alternate amperage whose count is second highest in project
        /// </summary>
        private BreakerSizeTypes alternateAmperage;

        /// <summary>
        /// Tracks the line frequency type for most common amperage in the project
        /// </summary>
        private FrequencyType lineFrequency;

        /// <summary>
        /// Tracks the frequency for RF Product transfomers
        /// </summary>
        private RFFrequencyType rfProductFrequency = RFFrequencyType.None;

        /// <summary>
        /// Tracks the most common used transformer plug in the project
        /// </summary>
        private TransformerType transformerPlug;

        /// <summary>
        /// This option allows the need to setup normal transaction behavior which could mean assigning integration ids to children
        /// The default value of this option is set to true but can be overridden and set to false in cases where its strictly required like while creating demo project
        /// For unit testing of transaction tests, this option was added to override it but its static which means it will run for all the tests
        /// </summary>
        private static bool generateIntegrationIdForChildren = true;

        private uint lastTweakTimestamp;

        private StartupWarrantyAndDurationInfo startupAndWarrantyDurationInfo;

        private MaintenanceAndServicePlanType maintenanceAndServicePlanType;

        private uint maintenanceAndServiceDuration;

        private AddOnServiceType addOnServiceType;

        private ServiceResponseTimeType serviceResponseTimeType;

        private ushort annualMaintenanceVisit;

        private bool isProratedYearsSelected;

        private ReadOnlyCollection<AddOnServiceType> addOnServiceTypes;

        private TemperatureUnitType temperatureUnits;

        /// <summary>
        /// Stores the collection of transformer plugs filtered according to required power characteristics.
        /// </summary>
        private List<TransformerPlugModelDetail> filteredTransformerPlugs;

        private const string UserIdProperty = "UserID";

        private string userId;

        private GraphicalSheetList childGraphicalSheets;

        private PowerOnStateList childPowerOnStates;

        /// <summary>
        /// Static, so this flag reports a save in progress for any project in the process, not just
        /// this instance.
        /// </summary>
        private static bool isProjectSaveInProgress;
        private FixtureContextualCount undefinedFixtureAssignmentsCountOnSheets;
        private FixtureContextualCount undefinedHVACFixtureAssignmentsCountOnFloors;
        private ContextualCount undefinedShadeCountOnSheets;
        private ModelInfo myRoomProgrammingUnit;
        /// <summary>
        /// One lock object shared by all projects; it serializes work across every instance,
        /// together with the static save flag.
        /// </summary>
        private static object projectSaveLockObject = new object();
        private AlertSettingsSingleChild alertSettingsSingleChild;
        private IgnoredWordsDictSingleChild ignoredWordsDictSingleChild;
        private EmailServerSettingsSingleChild emailServerSettingsSingleChild;
        private SensorSettingsSingleChild sensorSettingsSingleChild;
        private const uint standardSilverWarrantyTypeModelInfoId = 2463U;
        private const string BACNetAreaPropertiesName = "BACNetAreaProperties";
        private const string BACNetScaleFactorPropertiesName = "BACNetScaleFactor";
        /// <summary>
        /// Starts with every allowed BACnet area property enabled.
        /// </summary>
        private BACnetAreaPropertyType bACNetAreaProperties = BACnetAreaPropertyTypeExtensionMethods.GetAllAllowedBACnetAreaProperties();
        /// <summary>
        /// Starts at 1; BACNetScaleFactorRangeValidationRule, registered in the static constructor,
        /// checks later values.
        /// </summary>
        private byte bacnetScaleFactor = 1;
        /// <summary>
        /// Parsed with the invariant culture so that the fixed format string is read the same way
        /// whatever culture the machine uses.
        /// </summary>
        private DateTime loggingEndTime = DateTime.ParseExact("01-01-1970 00:00", "MM-dd-yyyy HH:mm", CultureInfo.InvariantCulture);
        private ObservableList<double> shadePanelPreferedWidthInternal;
        private ReadOnlyObservableCollection<double> shadePanelPreferedWidth;

        /// <summary>
        /// Used in HMI -> RA3 firmware compatibility flow. On a published project, if we perform a transaction and that is the first change after creating the published project 
        /// we will save necessary information to run the flow. This is the last saved Guid of the published project.
        /// </summary>
        private Guid publishedDatabaseGUID;


        private List<VoltageTypes> compatibleVoltagesForSmartLamps;
        private List<VoltageTypes> compatibleVoltagesForOblaniaNet;

        private bool isProcessorAutoFirmwareUpgradeEnabled;

        /// <summary>
        /// Double property to store the total hours spent on this project.
        /// </summary>
        private double hoursLogged;
        private string exportedMyProjectName;
        private const string MyProjectsGuidPropertyName = "MyProjectsGuid";
        private const string MyProjectsSolutionOptionGuidPropertyName = "MyProjectsSolutionOptionGuid";
        private const string MyProjectsModifiedAtTimeStampPropertyName = "MyProjectsModifiedAtTimeStamp";
        private DimCurveList childDimCurves;
        private MyProjectDetails myProjectDetails;
        private CloudCoverageManagerSingleChild childCloudCoverageManager;
        private IEnumerable<ChannelInfo> defaultRFChannels;

        private List<NetworkDeploymentType> networkDeploymentTypes;
        private IList<ModelInfo> allFilteredCSDModelInfos;

        /// <summary>
        /// HWQS-ESN-Dali is deprecated on 19.33.0
        /// We need this id for the QSyncupgrade function.
        /// </summary>
        private const uint HWQS_ESN_Dali = 2606U;

        /// <summary>
        /// LQSE-2DALUNV-D Modelinfo.
        /// </summary>
        private const uint LQSE_2DALUNV_D = 5049U;

        /// <summary>
        /// Static, like the save flag, so a merge in progress is visible to all projects in the
        /// process.
        /// </summary>
        private static bool isMergingInProgress;

        #region Private Methods

        /// <summary>
        /// Constructor for Project
        /// </summary>
        /// <param name="name">Project Name</param>
        /// <param name="belridorParent">Parent of Project which is instance of Application</param>
        /// <param name="defaultlocationCityId">location city id of project.</param>
        private Project(string name, ProjectDomainObjectBase belridorParent, uint defaultlocationCityId)
            : base(ObjectType.Project, name, belridorParent)
        {
            // The domain is added first because later steps, and both properties below, read
            // domain index 0.
            AddNewChildCommand domainCommand = new AddNewChildCommand(this, ObjectType.Domain, "Domain");
            domainCommand.Execute();

            // Adds the unspecified riser before any devices exist, so that the project always has
            // a riser to fall back on.
            ChildRisers.AddUnspecifiedRiser();
            if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                // Must run before the block below, which takes the first area under the root and
                // expects the area added here to exist.
                AddNewGraphicalSheetAndAssociatedArea();
                if (FeatureFlagType.PlaceFirst.IsFeatureFlagEnabled())
                {
                    // First throws if the root has no observable areas, and AllProcessorSystems[0]
                    // needs at least one processor system, so this step depends on the sheet, area
                    // and domain created above.
                    Area area = GetRootArea().ObservableAreas.First();
                    AllProcessorSystems[0].AddDefaultRentableSpace().AddNewRentableSpaceAreaAssociation(area);
                }
            }

            // adding colors - annotation templates - Project level styles
            // AddNewColorSwatchCommand and AddNewAnnotationTemplateCommand command will not be used to add default colors and annotation templates as for colors team required a faster mechanism to create default entries.
            AnnotationTemplate.AddDefaultAnnotationTemplates(this);

            // These four calls fill the contact, emitter-channel, show and dim-curve collections;
            // they run after the domain and areas exist and before the preferences are set.
            AddPrimaryInstallerContactInformation();
            AddEmitterChannelConfig();
            SetupDayNightModeShows();
            AddWarmDimCurveObjects();

            if (GulliverConfiguration.Instance.ProductType.IsQAdminSupported())
            {
                // Alert and email-server settings are created only for product types that support
                // this admin feature; other projects never get them from the constructor.
                AddDefaultQAdminSettings();
            }

            // Preferences are set before the project type is chosen and before firmware
            // auto-upgrade is read from the product type.
            SetPreferencesBasedOnProductType();
            projectType = GetDefaultProductType();
            GuidManager.Instance.HandleProjectCreate();
            isProcessorAutoFirmwareUpgradeEnabled = GulliverConfiguration.Instance.ProductType.IsProcessorAutoFirmwareUpgradeEnabledByDefault();

            // Remove config property changed before adding, so that even on multiple project creation, there is only one occurrence of this event
            GulliverConfiguration.Instance.ConfigPropertyChanged -= GulliverConfiguration_PropertyChanged;
            GulliverConfiguration.Instance.ConfigPropertyChanged += GulliverConfiguration_PropertyChanged;
            // Registers this project, as an ICustomWordDictionary, with the spell checker, so that
            // spell checking uses this project's word list.
            SpellChecker.SetCustomWordDictionary(this);

            // The return value is ignored; when the CloudCoveragePhase2 flag is off this step adds
            // nothing.
            AddCloudCoverageManagerPrivate();
        }
        /// <summary>
        /// Returns null when the CloudCoveragePhase2 flag is off; otherwise it returns the new
        /// manager from ChildCloudCoverageManager.SetNew.
        /// </summary>
        private CloudCoverageManager AddCloudCoverageManagerPrivate()
        {
            if (!FeatureFlagType.CloudCoveragePhase2.IsFeatureFlagEnabled())
            {
                return null;
            }
            return ChildCloudCoverageManager.SetNew();
        }
        /// <summary>
        /// Unlike the constructor path, this goes through AddNewChildCommand and does not check the
        /// CloudCoveragePhase2 flag itself.
        /// </summary>
        public void AddCloudCoverageManager()
        {
            AddNewChildCommand command = new AddNewChildCommand(this, ObjectType.CloudCoverageManager);
            command.Execute();
        }

        public void AddNewAreaAndProcessor()
        {
            // The area name is a fixed literal rather than a localized string, so every project
            // gets the same name whatever language is in use.
            var area1 = GetRootArea().AddNewArea("Equipment Room");
            var processorModelInfo = DefaultRA3ProcessorSelector.GetProcessor(this);
            // The selector can return null, for example when no processor fits; the area is then
            // kept without an enclosure.
            if (processorModelInfo != null)
            {
                area1.AddNewEnclosure(processorModelInfo);
            }
        }

        /// <summary>
        /// Project level quall admin setttings which gets added on project creation
        /// </summary>
        public void AddDefaultQAdminSettings()
        {
            // Public so that it can also be called after creation; it calls SetNew on each
            // settings child directly and does not go through a command.
            AlertSettingsSingleChild.SetNew();
            EmailServerSettingsSingleChild.SetNew();
        }

        /// <summary>
        /// Constructor for Project, needed by base implementation for functions such as Clone
        /// </summary>
        private Project()
        {
            // The implicit base constructor receives no object type here, so it is set explicitly
            // to keep clones recognized as projects.
            ObjectType = ObjectType.Project;

            // Remove config property changed before adding, so that even on multiple project creation, there is only one occurrence of this event
            GulliverConfiguration.Instance.ConfigPropertyChanged -= GulliverConfiguration_PropertyChanged;
            GulliverConfiguration.Instance.ConfigPropertyChanged += GulliverConfiguration_PropertyChanged;
        }

        /// <summary>
        /// Registers the business rules of the project
        /// </summary>
        static Project()
        {
            // These four override constants are set before any rules are registered and before the
            // first project exists.
            HyperionShadowSettings.SetHyperionOverrideConstants();
            HyperionBrightnessSettings.SetHyperionOverrideConstants();
            HyperionIndirectBrightnessSettings.SetHyperionOverrideConstants();
            HyperionHoldVisorOverrideSettings.SetHyperionOverrideConstants();

            // The same uniqueness rule is registered for three command types, because users can be
            // added through the generic add command, the default-user command or the fixture-group
            // command.
            UserNameUnique.Create(typeof(Project), typeof(AddNewChildCommand), I18NStringKey.UserNameNotUnique);
            UserNameUnique.Create(typeof(Project), typeof(AddNewDefaultUserCommand), I18NStringKey.UserNameNotUnique);
            UserNameUnique.Create(typeof(Project), typeof(AddNewFixtureGroupAndAssignFixtureCommand), I18NStringKey.UserNameNotUnique);
            UniqueName.Create(typeof(Project), typeof(AddNewChildCommand), I18NStringKey.ProjectChildNameNotUnique);
            UniqueName.Create(typeof(Project), typeof(AddNewColorSwatchCommand), I18NStringKey.ProjectChildNameNotUnique);

            // The two Number rules each report their own error: a 51-character value fails the
            // length rule, and "AB-12" passes the length rule but fails the character rule because
            // of the hyphen.
            StringValidationRules.Create(typeof(Project), "Number", I18NStringKey.ProjectNumberMaxLengthExceeded, "^.{0,50}$");
            StringValidationRules.Create(typeof(Project), "Number", I18NStringKey.ProjectNumberInvalidCharacters, "^[a-zA-Z0-9]*$");
            StringValidationRules.Create(typeof(Project), RFIIDPRoperty, I18NStringKey.RFIIDMaxLengthExceeded, "^.{0,50}$");
            // The pattern accepts an empty string, a single non-space character, or text that
            // starts and ends with non-space; for example "A1" passes and " A1" fails.
            StringValidationRules.Create(typeof(Project), RFIIDPRoperty, I18NStringKey.RFIIDLeadingOrTrailingSpaces, "^\\S.*\\S$|^\\S$|^$");
            StringValidationRules.Create(typeof(Project), "DocumentRevision", I18NStringKey.DocumentRevisionMaxLengthExceeded, "^.{0,50}$");
            IsProjectAndQuotationNumberEmptyInSubmittalPhase.Create(typeof(Project), "Number", I18NStringKey.ProjectNumberEmptyInSubmittalPhase);
            StringValidationRules.Create(typeof(Project), "QuotationNumber", I18NStringKey.QuotationNumberLeadingOrTrailingSpaces, "^\\S.*\\S$|^\\S$|^$");
            StringValidationRules.Create(typeof(Project), "QuotationRevisionId", I18NStringKey.QuotationRevisionIdLeadingOrTrailingSpaces, "^\\S.*\\S$|^\\S$|^$");
            // Quotation fields are limited to 7 characters: "1234567" passes and "12345678" fails.
            StringValidationRules.Create(typeof(Project), "QuotationNumber", I18NStringKey.QuotationNumberMaxLengthExceeded, "^.{0,7}$");
            StringValidationRules.Create(typeof(Project), "QuotationRevisionId", I18NStringKey.QuotationRevisionIdMaxLengthExceeded, "^.{0,7}$");
            IsProjectAndQuotationNumberEmptyInSubmittalPhase.Create(typeof(Project), "QuotationNumber", I18NStringKey.QuotationNumberEmptyInSubmittalPhase);
            IsProjectAndQuotationNumberEmptyInSubmittalPhase.Create(typeof(Project), "QuotationRevisionId", I18NStringKey.QuotationRevisionIdEmptyInSubmittalPhase);
            // MyProjectsProjectId uses the same patterns and message keys as Number, so users see
            // the project-number errors for both fields.
            StringValidationRules.Create(typeof(Project), "MyProjectsProjectId", I18NStringKey.ProjectNumberMaxLengthExceeded, "^.{0,50}$");
            StringValidationRules.Create(typeof(Project), "MyProjectsProjectId", I18NStringKey.ProjectNumberInvalidCharacters, "^[a-zA-Z0-9]*$");
            ProjectNameValidationRule.Create(typeof(Project), "Name", I18NStringKey.InvalidProjectName);
            ProjectNameValidationRule.Create(typeof(Project), "PlaceFirstSystemName", I18NStringKey.InvalidPlaceFirstSystemName);

            // Each tuple supplies the pattern in Item1, the message key in Item2 and a third
            // argument in Item3, matching the order in which Create takes its parameters.
            foreach (var nameValidationRule in NameValidationHelper.NameValidationRulesWithStringKey)
            {
                StringValidationRules.Create(typeof(Project), "PlaceFirstSystemName", nameValidationRule.Item2, nameValidationRule.Item1, nameValidationRule.Item3);
            }

            SerialNumberUniqueForAssignedDevicesInProjectRule.Create(typeof(Project), true, I18NStringKey.SerialNumberNotUnique);
            IsProjectAndQuotationNumberEmptyInSubmittalPhase.Create(typeof(Project), "ProjectPhase", I18NStringKey.ProjectPhaseRequiresProjectAndQuotationNumber);
            LoadTypeCompatibleWithFixtureGroup.Create(typeof(Project), typeof(AddNewFixtureGroupAndAssignFixtureCommand), I18NStringKey.LoadTypeIncompatibleWithFixtureGroup);
            MaxNumOfLoadsPerLinkRule.Create(typeof(AddNewFixtureGroupAndAssignFixtureCommand), typeof(Project), I18NStringKey.MaxNumberOfLoadsPerLinkExceeded);
            MaxNumberOfSwitchLegOnZone.Create(typeof(AddNewFixtureGroupAndAssignFixtureCommand), typeof(Project), I18NStringKey.MaxNumberOfSwitchLegsOnZoneExceeded);
            // The name is checked by three separate rules: word characters, punctuation,
            // whitespace and symbols only; no backslash at all; and at most 50 characters.
            StringValidationRules.Create(typeof(Project), typeof(AddNewChildCommand), I18NStringKey.NameContainsInvalidCharacters, "^[\\w\\p{P}\\s\\p{S}]*$");
            // The C# string "\\\\" becomes the regex \\, which matches one literal backslash, so
            // any name containing a backslash fails.
            StringValidationRules.Create(typeof(Project), typeof(AddNewChildCommand), I18NStringKey.NameContainsBackslash, "^[^\\\\]*$");
            StringValidationRules.Create(typeof(Project), typeof(AddNewChildCommand), I18NStringKey.NameMaxLengthExceeded, "^.{0,50}$");
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(Project), typeof(AddNewFixtureGroupAndAssignFixtureCommand), I18NStringKey.BallastAndFixtureCountOutOfRangeForPFCLoads);
            // The localized text is read once, when the type is first initialized, and passed to
            // the rule as an extra argument.
            CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(typeof(ChangeShadeTypeForShadesInProject), typeof(Project), I18NStringKey.CannotAssignDeviceToIncompatiblePowerSupply, new object[] { BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ShadeTypeChangeText, null) });
            CanAssignRFIToArea.Create(typeof(AddNewRFIForAreaCommand), typeof(Project), I18NStringKey.CannotAssignRFIToArea);
            // Shade names have a tighter limit of 15 characters than the 50 allowed for other
            // child names.
            StringValidationRules.Create(typeof(Project), typeof(AddNewShadeFixtureCommand), I18NStringKey.ShadeNameMaxLengthExceeded, "^.{0,15}$");
            UserdefinedFixtureOrFixtureGroupNameUnique.Create(typeof(Project), typeof(AddNewShadeFixtureCommand), I18NStringKey.FixtureOrFixtureGroupNameNotUnique);
            CanChangeShadeTypeForShadeInProject.Create(typeof(AddNewShadeFixtureCommand), typeof(Project), I18NStringKey.CannotChangeShadeTypeForShade);
            // These three rules all key on the AreELCDsAllowedInProjectPreference property, so
            // changing that preference runs all three checks.
            IsSensorCompatibleToNonEcoDevice.Create(typeof(Project), "AreELCDsAllowedInProjectPreference", I18NStringKey.SensorIncompatibleWithNonEcoDevice);
            LUTELICompatibleDeviceRule.Create(typeof(Project), "AreELCDsAllowedInProjectPreference", I18NStringKey.ELCDCompatibilityError);
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(Project), "AreELCDsAllowedInProjectPreference", I18NStringKey.ELCDCompatibilityError);
            DuplicateSystemUserLoginIDInProject.Create(typeof(Project), typeof(AddNewSystemUserCommand), I18NStringKey.DuplicateSystemUserLoginID);
            StringValidationsForSystemUserLoginIDAndPassphrase.Create(typeof(Project), typeof(AddNewSystemUserCommand), I18NStringKey.InvalidSystemUserLoginIDOrPassphrase);
            MaxNumberOfSystemUsersInProject.Create(typeof(Project), typeof(AddNewSystemUserCommand), I18NStringKey.MaxNumberOfSystemUsersExceeded);
            ValidatePasswordScore.Create(typeof(Project), typeof(AddNewSystemUserCommand), I18NStringKey.PasswordScoreTooLow);
            BACNetScaleFactorRangeValidationRule.Create(typeof(Project), true, I18NStringKey.BACNetScaleFactorOutOfRange);
            // The message key is cast from a string literal rather than taken from a named key.
            CannotAddSheetDirectlyUnderRootArea.Create(typeof(AddNewGraphicalSheetCommand), typeof(Project), (I18NStringKey)"areaTree.validation.floorPlanAreaAtTopLevelError");
            AreaNameUniqueAtSameLevel.Create(typeof(Project), typeof(AddNewGraphicalSheetCommand), I18NStringKey.AreaNameNotUniqueAtSameLevel);
            MaxNumberOfColorSwatchTemplatesInProject.Create(typeof(Project), typeof(AddNewColorSwatchCommand), I18NStringKey.MaxNumberOfColorSwatchTemplatesExceeded);
            // The color-swatch limit is registered for both the dedicated swatch command and the
            // generic add command, so either path is checked.
            MaxNumberOfColorSwatchTemplatesInProject.Create(typeof(Project), typeof(AddNewChildCommand), I18NStringKey.MaxNumberOfColorSwatchTemplatesExceeded);
            MaxNumberOfNaturalShows.Create(typeof(Project), typeof(AddNewBasicNaturalShowCommand), I18NStringKey.MaxNumberOfNaturalShowsExceeded);
        }

        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// Gets whether the first domain has any GCU
        /// </summary>
        public bool IsmyRoomProject
        {
            get
            {
                // Only the first domain is counted; Domains.First() needs at least one domain,
                // which the constructor adds first.
                return Domains.First().GCUCount > 0;
            }
        }

        /// <summary>
        /// Gets whether a smart load with fixtures is assigned to a device on an EcoSystem, QS or myRoom plus QS link
        /// </summary>
        public bool IsEcoSystemOrDaliLoadAddedOnDevice
        {
            get
            {
                // Only domain index 0 is searched, the same domain the constructor creates.
                Domain domain = Fetch().GetDomains()[0];
                // In processor-system hierarchies only the first processor system's root area is
                // searched; otherwise all switch legs under the domain's root area are searched.
                IEnumerable<SwitchLeg> switchLegs = GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy()
                    ? domain.GetChildProcessorSystems()[0].RootArea.GetAllSwitchLegs()
                    : domain.RootArea.GetAllSwitchLegs();

                // A leg counts only if it has at least one fixture assignment and is a smart load;
                // each step of the controller, master-device and link chain is null-checked. For
                // example, a smart leg with two fixtures whose controller's master device sits on
                // an EcoSystem link returns true, while a smart leg with no fixtures or no
                // assigned controller is skipped. Any stops at the first match.
                return switchLegs
                    .Where(switchLeg => switchLeg.ObservableFixtureAssignments.Count > 0 && switchLeg.IsSmartLoad)
                    .Any(switchLeg => switchLeg.ZonableControllerAssignedTo != null
                        && switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice != null
                        && switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice != null
                        && (switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.EcoSystem
                            || switchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice.LinkToCommunicationsMasterDevice.LinkInfo.LinkType.IsQSOrMyRoomPlusQSLink()));
            }
        }

        #endregion Public Properties
    }
}
