/*
 * Partial class for the project root. It holds project-wide settings such as voltage, breaker
 * size, RF and line frequency, temperature units, BACnet options and request dates, and answers
 * project-wide questions about shades, currency display, demo mode and fixture support. Child
 * collections (fixtures, templates, users, cloud coverage, quotation details) are created and
 * fetched the first time their property is read, then cached in backing fields. Most setters route
 * through SetProperty with a property name, and the quotation-related getters read from the lazily
 * fetched quotation details object. Several getters fall back to the project's location city,
 * state or country info, particularly for demo projects with international voltage or "Other"
 * frequency.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CyteMex;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
///     Root Object for a project. This object contains all other objects related to other classes.
/// </summary>
public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
{
    /// <summary>
    /// Reading this for the first time fetches the quotation details and subscribes the change
    /// handler. Because the subscription sits inside the null check, it is attached only once per
    /// fetched instance.
    /// </summary>
    public ProjectQuotationDetails ProjectQuotationDetails
    {
        get
        {
            if (projectQuotationDetails == null)
            {
                projectQuotationDetails = ProjectQuotationDetails.Fetch();
                projectQuotationDetails.PropertyChanged += ProjectQuotationDetails_PropertyChanged;
            }

            return projectQuotationDetails;
        }
    }

    /// <summary>
    ///     Returns the list of current fixtures.
    /// </summary>
    /// <value>The child fixtures.</value>
    private FixtureList ChildFixtures
    {
        get
        {
            // Lazy loading: the list is built with this project as owner and its child name, then
            // fetched, so later reads reuse the cached list without another fetch.
            if(this.childFixtures == null)
            {
                this.childFixtures = new FixtureList(this, "ChildFixtures");
                this.childFixtures.Fetch();
            }

            return this.childFixtures;
        }
    }

    /// <summary>
    ///     Returns the list of current fixturegroup.
    /// </summary>
    /// <value>The child FixtureGroups.</value>
    private FixtureGroupList ChildFixtureGroups
    {
        get
        {
            if(this.childFixtureGroups == null)
            {
                this.childFixtureGroups = new FixtureGroupList(this, "ChildFixtureGroups");
                this.childFixtureGroups.Fetch();
            }

            return this.childFixtureGroups;
        }
    }

    /// <summary>
    ///     Returns list of current DeviceToolBox.
    /// </summary>
    /// <value>The child DeviceToolBoxes.</value>
    private DeviceToolboxList ChildDeviceToolboxes
    {
        get
        {
            if(this.childDeviceToolboxes == null)
            {
                this.childDeviceToolboxes = new DeviceToolboxList(this, "ChildDeviceToolboxes");
                this.childDeviceToolboxes.Fetch();
            }

            return this.childDeviceToolboxes;
        }
    }

    #region RuntimeDomainObject

    public override IRuntimeDomainObject RuntimeDomainObject
	{
        get
        {
            // The runtime wrapper is created once around this project and reused on every later
            // read.
            if (this.runtimeProject == null)
                this.runtimeProject = new ProjectRuntimeDomainObject(this);

            return this.runtimeProject;
        }
	}

    #endregion

    #region ITemplateUser Member

    private DeviceTemplateList ChildDeviceTemplates 
    {
        get
        {
            // Same lazy pattern as the fixture lists; the observable template collections below
            // depend on this getter, so reading them triggers the fetch.
            if(this.childDeviceTemplates == null)
            {
                this.childDeviceTemplates = new DeviceTemplateList(this, "ChildDeviceTemplates");
                this.childDeviceTemplates.Fetch();
            }

            return this.childDeviceTemplates;
        }
    }

    private AnnotationTemplateList ChildAnnotationTemplates 
    {
        get
        {
            if(this.childAnnotationTemplates == null)
            {
                this.childAnnotationTemplates = new AnnotationTemplateList(this, "ChildAnnotationTemplates");
                this.childAnnotationTemplates.Fetch();
            }

            return this.childAnnotationTemplates;
        }
    }

    public BelridorObservableReadOnlyCollection<DeviceTemplateReadOnly> ObservableDeviceTemplates
    {
        get { return ChildDeviceTemplates.GetObservableContents(); }
    }

    public BelridorObservableReadOnlyCollection<AnnotationTemplate> ObservableAnnotationTemplates 
    {
        get { return ChildAnnotationTemplates.GetObservableContents(); }
    }

    /// <summary>
    ///  Checks if the K-NET-specific Annotation Templates have already been Stamped in current project
    /// </summary>
    /// <returns>true if atleast one of the K-NET Annotation Template is already stamped</returns>
    public bool HaveAnyKNetAnnotationsBeenStamped()
    {
        // Reading ObservableAnnotationTemplates loads the annotation templates if needed. The
        // result is true only when a template is both a K-NET annotation type and has at least one
        // template user.
        return this.ObservableAnnotationTemplates.Where(an => an.AnnotationType.IsKNetAnnotation() && an.HasTemplateUsers).Any();
    }

	#endregion

    #region IDatabaseProjectData Member

    /// <summary>
    /// Property to Uniquely Indentifiy the project. SQLSERVER store this value as unique
    /// </summary>
    public string Number
    {
        // The getter reads the project number from the quotation details, while the setter goes
        // through SetProperty under the name "Number".
        get { return this.ProjectQuotationDetails.ProjectNumber; }
        set { SetProperty("Number", value); }
    }

    /// <summary>
    /// project type property
    /// </summary>
    public ProjectType ProjectType
    {
        get { return this.projectType; }
        set { SetProperty("ProjectType", value); }
    }

    /// <summary>
    /// Project stage. This can include various stages of project for residential and commercial project 
    /// and ALL project type which has been added for all the project type
    /// The project type has been added to streamling the standalone and HQR swithc logic into same
    /// We will be using iteration of activites for all plan, bid spec and construction phase.
    /// </summary>
    public ProjectPhaseType ProjectPhase 
    {
        get { return this.projectPhase; }
        set { SetProperty("ProjectPhase", value); }
    }

    /// <summary>
    /// Property which determines if device numbering has to be recalculated after cut, copy, paste
    /// This as created in view project, will be set to true when
    /// the cut -> paste, area name change or add residential environment modification is done
    /// </summary>
    public bool ReCalculateDeviceNumbering
	{
        get { return this.reCalculateDeviceNumbering; }
		set { SetProperty("ReCalculateDeviceNumbering", value); }
	}

    /// <summary>
    /// Created By field in AIQ sheets
    /// </summary>
    public string CreatedBy
    {
        get 
        {
            var createBy = string.Empty;
            // A dummy user gets an empty string instead of a name, so callers always receive a
            // non-null value.
            if (!UserManager.Instance.IsCurrentUserADummyUser())
                createBy = UserManager.Instance.GetCurrentUser().FullName;

            return createBy;
        }
    }

    /// <summary>
    /// Gets or sets the QuotationNumber.
    /// </summary>
    /// <value>The QuotationNumber.</value>
    public string QuotationNumber
    {
        // Both quotation getters read through ProjectQuotationDetails, so the first read fetches
        // the quotation details.
        get { return this.ProjectQuotationDetails.QuotationNumber; }
        set { SetProperty("QuotationNumber", value); }
    }

    public string QuotationRevisionId
    {
        get { return this.ProjectQuotationDetails.QuotationRevisionId; }
        set { SetProperty("QuotationRevisionId", value); }
    }

    /// <summary>
    /// Gets or sets the MyProjectsRequestId which correspondes to the sales order
    /// This number will be compared with the sales order id and the My Projects request id and updated if different everytime.
    /// </summary>
    /// <value>The MyProjectsRequest Id.</value>
    public string MyProjectsRequestId
    {
        get { return myProjectsRequestId; }
        set { SetProperty("MyProjectsRequestId", value); }
    }

    /// <summary>
    /// Gets or sets the MyProjectsProjectId ie i.e. Project ID from My Projects website.
    /// </summary>
    /// <value>The MyProjectsProject Id.</value>
    public string MyProjectsProjectId
    {
        get { return myProjectsProjectId; }
        set { SetProperty("MyProjectsProjectId", value); }
    }
                                                                                              

    /// <summary>
    /// Gets or sets the RFIResponse ID .
    /// </summary>
    /// <value>The RFIID.</value>
    public string RFIID
    {
        get
        {
            // Both null and empty stored values fall back to the fixed default identifier, so the
            // getter never returns an empty string.
            if (String.IsNullOrEmpty(rfiID))
            {
                return "TELNERIA-001";
            }

            return rfiID;
        }
        set { SetProperty(RFIIDPRoperty, value); }
    }

    /// <summary>
    /// Gets or sets the PlaceFirst system name.
    /// </summary>
    /// <value>The PlaceFirst system name.</value>
    public string PlaceFirstSystemName
    {
        get { return placeFirstSystemName; }
        set { SetProperty("PlaceFirstSystemName", value); }
    }

    /// <summary>
    /// Gets or sets the date of request.
    /// Sets default value to Current Date, when the date has not been defined by user , so that the same can be persiste with planit
    /// </summary>
    /// <value>The date of request.</value>
    public DateTime? DateOfRequest
    {
        get
        {
            // An unset date, or one at or below the smallest value a SQL Server datetime can hold,
            // is reported as the current time. The stored field remains unset.
            if (this.dateOfRequest == null || this.dateOfRequest.Value <= (DateTime)SqlDateTime.MinValue)
                return DateTime.Now;

            return this.dateOfRequest;
        }
        set
        {
            // The checks run only when the new value differs from the stored field. Assigning the
            // same value again skips validation and SetProperty entirely.
            if (!this.dateOfRequest.HasValue || this.dateOfRequest.Value != value)
            {
                // RequestReplyDate is read through its getter, which defaults to now plus 14 days
                // when unset. Example: with no reply date stored, setting a request date 20 days
                // from today throws, while 10 days from today is accepted.
                if ( value.HasValue && RequestReplyDate.HasValue && value > RequestReplyDate.Value)
                {
                    throw new BelridorException(VisualIdManager.GetManager().GetString(I18NStringKey.DateOfRequestLaterThan, ReportUtilities.ReportCultureInfo));
                }
                // A null value compares false here and in the check above, so null passes both
                // checks and is stored; the getter then reports the current time.
                if( value < (DateTime)SqlDateTime.MinValue)
                {
                    throw new BelridorException(VisualIdManager.GetManager().GetString((I18NStringKey.NewDateIsTooEarly), ReportUtilities.ReportCultureInfo));
                }

                this.SetProperty(DateOfRequestPRoperty, value);
            }
        }
    }
    /// <summary>
    /// Gets or sets the request reply date.
    /// Sets default value to next two weeks from date, when the date has not been defined by user , so that the same can be persiste with planit
    /// </summary>
    /// <value>The request reply date.</value>
    public DateTime? RequestReplyDate
    {
        get
        {
            // An unset reply date, or one at or below the SQL datetime minimum, is reported as 14
            // days after the current time, so it moves forward on each read until a value is
            // stored.
            if(this.requestReplyDate == null || this.requestReplyDate.Value <= (DateTime)SqlDateTime.MinValue)
                return DateTime.Now.AddDays(14);

            return requestReplyDate;
        }
        set
        {
            {
                if (!this.requestReplyDate.HasValue || this.requestReplyDate.Value != value)
                {
                    // DateOfRequest comes from its getter, which is never null, so with no request
                    // date stored a reply date earlier than now throws. Example: setting yesterday
                    // fails, while setting tomorrow passes. The same "later than" message key as
                    // the request date setter is reused.
                    if (value < DateOfRequest && value.HasValue && DateOfRequest.HasValue)
                    {
                        throw new BelridorException(VisualIdManager.GetManager().GetString(I18NStringKey.DateOfRequestLaterThan, ReportUtilities.ReportCultureInfo));
                    }
                    // Values below the SQL datetime minimum are rejected; null passes and is
                    // stored.
                    if (value < (DateTime)SqlDateTime.MinValue)
                    {
                        throw new BelridorException(VisualIdManager.GetManager().GetString((I18NStringKey.NewDateIsTooEarly), ReportUtilities.ReportCultureInfo));
                    }

                    this.SetProperty(RequestReplyDatePRoperty, value);
                }
            }
        }
    }
    /// <summary>
    /// Gets or sets the UserID. User who opens the Project .
    /// </summary>
    /// <value>The UserID.</value>
    public string UserID
    {
        get { return userId; }
        set { SetProperty(UserIdProperty, value); }
    }

    /// <summary>
    /// Gets or sets the DocumentRevision.
    /// Manual entered number , which helps us in software version with placeit project updates - Inspite of talking of plan it , this have been increased to dispaly in Relighting also
    /// This is also added in AIQ worksheet of placeit .
    /// </summary>
    /// <value>The DocumentRevision.</value>
    public string DocumentRevision
    {
        get { return documentRevision; }
        set { SetProperty("DocumentRevision", value); }
    }

    /// <summary>
    /// Gets the project's Guid (IGloballyUniquelyIdentifiable), which GenerateNewGuid, ClearGuid, the database read and the
    /// instance data set. Written for the build: callers read Project.Fetch().Guid and no piece declared it.
    /// </summary>
    public Guid Guid
    {
        get { return globalUniqueIdentifier; }
    }
   
    /// <summary>
    /// following are additional properties returned 
    /// Notes stored under ChildContactInformations, is fetched in the Project class.
    /// </summary>
    public string Notes
    {
        get
        {
            var notes = string.Empty;
            // Only the first contact flagged as primary installer is consulted. The result is an
            // empty string when no contact has that flag.
            var cInfo = ChildContactInformations.FirstOrDefault(contact => contact.IsPrimaryInstaller);
            if (cInfo != null)
                notes = cInfo.Notes;
            return notes;
        }
    }

    #endregion


    #region Cross Module Constraints Property

    /// <summary>
    /// This property stores the most common voltage
    /// </summary>
    public VoltageTypes MostCommonVoltage
    {
        get { return this.mostCommonVoltage; }
        set { this.SetProperty("MostCommonVoltage", value); }
    }

    public List<VoltageTypes> CompatibleVoltagesForBelridorAndCreeFixtures
    {
        get
        {
            // This is computed on every read from the fixture filter data and is not cached on the
            // project.
            return FixtureFilterInfoData.Instance.GetCompatibleVoltageForBelridorAndCreeFixture();
        }
    }

    public List<VoltageTypes> CompatibleVoltagesForSmartLamps
    {
        get
        {
            // The list is built once and kept in the backing field; nothing in this getter
            // rebuilds it afterwards.
            if (compatibleVoltagesForSmartLamps == null)
            {
                compatibleVoltagesForSmartLamps = new List<VoltageTypes>();

                IEnumerable<VoltageTypes> smartLampSupportedVoltage = SmartLampDataProvider.GetSmartLampSupportedVoltageTypes();
                foreach(var voltageType in GetAvailableVoltages())
                {
                    // A project voltage is included when at least one voltage supported by smart
                    // lamps reports compatibility with it.
                    if (smartLampSupportedVoltage.Any(k => k.IsCompatibleWithVoltage(voltageType)))
                    {
                        compatibleVoltagesForSmartLamps.Add(voltageType);
                    }
                }
            }

            return compatibleVoltagesForSmartLamps;
        }
    }

    public List<VoltageTypes> CompatibleVoltagesForOblaniaNet
    {
        get
        {
            if (compatibleVoltagesForOblaniaNet == null)
            {
                compatibleVoltagesForOblaniaNet = new List<VoltageTypes>();

                // OblaniaNet support is fixed to a single voltage. Only available project voltages
                // compatible with VAC277 end up in the cached list.
                IEnumerable<VoltageTypes> oblaniaNetSupportedVoltage = new List<VoltageTypes>() { VoltageTypes.TwoHundredSeventySevenVolts };
                foreach (var voltageType in GetAvailableVoltages())
                {
                    if (oblaniaNetSupportedVoltage.Any(k => k.IsCompatibleWithVoltage(voltageType)))
                    {
                        compatibleVoltagesForOblaniaNet.Add(voltageType);
                    }
                }
            }

            return compatibleVoltagesForOblaniaNet;
        }
    }

    public VoltageTypes CompatibleVoltagesForLSIFixtures
    {
        get
        {
            return FixtureFilterInfoData.Instance.GetCompatibleVoltageForLSIFixture();
        }
    }

    /// <summary>
    /// This property returns the most common voltage for a selecte location.
    /// </summary>
    public VoltageTypes SelectedLocationMostCommonVoltage
    {
        get
        {
            // Demo projects that use the international voltage marker take the voltage guide of
            // the selected city. Every other project returns the stored most common voltage.
            if (this.IsDemoProject && MostCommonVoltage == VoltageTypes.Int)
                return LocationCityInfo.IntlVoltGuide;

            return this.MostCommonVoltage;
        }
    }

    /// <summary>
    /// This property stores the most common amperage
    /// </summary>
    public BreakerSizeTypes MostCommonAmperage
    {
        get { return this.mostCommonAmperage; }
        set { this.SetProperty("MostCommonAmperage", value); }
    }

    internal BreakerSizeTypes SelectedLocationMostCommonBreakerSize
    {
        get
        {
            // This applies the same demo and international condition as
            // SelectedLocationMostCommonVoltage, so voltage and breaker size fall back to city
            // data together.
            if(IsDemoProject && MostCommonVoltage == VoltageTypes.Int)
            {
                // The city breaker size is tested as a flag set, and the first enum value (in
                // Enum.GetValues order, by underlying value) whose bits are all present is
                // returned. When no value matches, None is returned.
                foreach(BreakerSizeTypes breakerType in Enum.GetValues(typeof(BreakerSizeTypes)))
                {
                    // None is excluded explicitly, so it is returned only as the no-match
                    // fallback and never as a matched flag.
                    if (breakerType != BreakerSizeTypes.None && (LocationCityInfo.IntlBreakerSize & breakerType) == breakerType)
                        return breakerType;
                }

                return BreakerSizeTypes.None;
            }

            return MostCommonAmperage;
        }
    }

    public VoltageTypes AlternateVoltage
    {
        get { return alternateVoltage; }
        set { SetProperty("AlternateVoltage", value); }
    }

    public BreakerSizeTypes AlternateAmperage
    {
        get { return alternateAmperage; }
        set { SetProperty("AlternateAmperage", value); }
    }

    /// <summary>
    /// This Occupancy Disable Level for create outside load wizard. This should be move to ProjectKLightPlan once next release branch is created
    /// This value doesn't have impact on model as well instead to limit num of areas for the project.
    /// </summary>
    public int OccupancyDisableLevel
    {
        get
        {
            // The default is 0 when the project has no preference of the requested type.
            int occupancyDisableLevel = 0;
            PreferenceDomainObjectBase projectPreference = GetProjectPreference(PreferenceInfoType.OccupancyDisableLevel);

            if (projectPreference != null)
            {
                // The preference value is unboxed as OccupancyDisableLevelValues and then
                // converted to its integer value.
                occupancyDisableLevel = (int)(PreferenceEnumerations.OccupancyDisableLevelValues)projectPreference.PreferenceValue;
            }

            return occupancyDisableLevel;
        }
    }

    public RFFrequencyType SelectedLocationRfProductFrequency
    {
        get
        {
            // The location fallback applies only to demo projects whose stored frequency is Other.
            // The non-demo path returns the backing field directly.
            if (this.IsDemoProject && this.RfProductFrequency == RFFrequencyType.Other)
                return LocationCityInfo.RFFrequency;

            return this.rfProductFrequency;
        }
    }

    // This property stores value of Frequency selected by user. It is not defaulted or calculated based on location city info.
    // Based on discussion with Design Lead, we have decided not do that. This can be reconsidered in future.
    public RFFrequencyType RfProductFrequency
    {
        get { return rfProductFrequency; }
        set { SetProperty("RfProductFrequency", value); }
    }

    public FrequencyType LineFrequency
    {
        get { return lineFrequency; }
        set { SetProperty("LineFrequency", value); }
    }

    public TransformerType TransformerPlug
    {
        get { return this.transformerPlug; }
        set { this.SetProperty("TransformerPlug", value); }
    }

    public ModelInfo MyRoomProgrammingUnit
    {
        get
        {
            // The programming unit is fetched once through FetchMyRoomProgrammerUnit and cached. A
            // null result leaves the field null, so the fetch runs again on the next read.
            if (myRoomProgrammingUnit == null)
            {
                myRoomProgrammingUnit = FetchMyRoomProgrammerUnit();
            }

            return myRoomProgrammingUnit;
        }
    }

    /// <summary>
    /// Gets the boolean result for ShowTransformerPlug in view project window
    /// </summary>
    /// <remarks>The logic for this property is:
    /// 1. Voltage = VAC 230, VAC 220,  VAC 216, VAC 230     
    ///         no plug attribute shown
    /// 2  any other voltage
    /// 2.a Filtered transformer plug based on voltage and location country         
    ///         shows transformer plugs
    /// 2.b. if list is null or there is no transformer plug           
    ///         we have no attribute
    /// </remarks>
    public bool ShowTransformerPlug
    {
        get
        {
            // The check uses the location-adjusted voltage rather than MostCommonVoltage, so a
            // demo project's city voltage decides it. A transfer switch voltage always hides the
            // plug; otherwise the filtered plug list decides.
            if (SelectedLocationMostCommonVoltage == VoltageTypes.VACTransferSwitch)
                return false;

            return (FilteredTransformerPlugs.Count > 0);
        }
    }

    /// <summary>
    /// Gets and sets the boolean property for ShowObsoleteBallast in view project workbench
    /// </summary>
    public bool ShowObsoleteBallast
    {
        // This value is not stored on the project. It is read from the "Design" preference group
        // on every access and converted to bool.
        get { return Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue("Design", 
            "ShowObsoleteBallast")); }

        set
        {
            // The preference is written only when it differs from the current value. The bool is
            // stored as YesNo through Convert.ToInt32 (true becomes 1, false becomes 0).
            if (Convert.ToBoolean(Singleton<PreferenceManager>.Instance.GetPreferenceValue("Design", "ShowObsoleteBallast"))
                != value)
            {
                Singleton<PreferenceManager>.Instance.SetPreferenceValue("Design", "ShowObsoleteBallast",
                            (PreferenceEnumerations.YesNo)Convert.ToInt32(value));
                // The change notification is raised by hand because this setter bypasses
                // SetProperty.
                OnPropertyChanged("ShowObsoleteBallast");
            }
        }
    }

    private DimCurveList ChildDimCurves
    {
        get
        {
            if (childDimCurves == null)
            {
                // This relies on AddWarmDimCurveObjects to assign childDimCurves; the getter
                // returns whatever that call leaves in the field.
                AddWarmDimCurveObjects();
            }
            return childDimCurves;
        }
    }

    private CloudCoverageManagerSingleChild ChildCloudCoverageManager
    {
        get
        {
            if (childCloudCoverageManager == null)
            {
                childCloudCoverageManager = new CloudCoverageManagerSingleChild(this, "CloudCoverageManager");
                childCloudCoverageManager.Fetch();
            }

            return childCloudCoverageManager;
        }
    }

    public CloudCoverageManager CloudCoverageManager
    {
        get
        {
            // Reading the manager goes through the lazy single-child holder, so the first read
            // fetches it from storage.
            return ChildCloudCoverageManager.Value;
        }
        internal set
        {
            // Assigning the same instance again does nothing. A different instance replaces the
            // child, raises the change notification and marks the project dirty.
            if (ChildCloudCoverageManager.Value != value)
            {
                ChildCloudCoverageManager.Set(value);

                RaisePropertyChangeAndMarkDirty("CloudCoverageManager");
            }
        }
    }

    #endregion Cross Module Constraints Property

    #region Publc Temperature Scale Property

    /// <summary>
    /// Gets and sets the property for TemperatureUnits
    /// Get returns temperature unit enumeration based on the locationinfo selected in view project.
    /// </summary>
    public TemperatureUnitType TemperatureUnits
    {
        get
        {
            // When no unit has been chosen, the unit of the project's location country is stored
            // straight into the backing field without SetProperty, so this first read raises no
            // change notification.
            if(temperatureUnits == TemperatureUnitType.Unknown)
            {
                // The unit is copied into the older project preference only when that preference
                // still exists, which keeps both sources in agreement.
                temperatureUnits = LocationCityInfo.LocationStateInfo.LocationCountryInfo.TemperatureUnits;
                // This preference is stopped and replaced by the new members of Project object - TemperatureUnits
                if(Singleton<PreferenceManager>.Instance.DoesPreferenceExist(PreferenceInfoType.ProjectOption_TemperatureUnits))
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.ProjectOption_TemperatureUnits,
                        PreferenceTypes.Project, temperatureUnits);
            }

            return temperatureUnits;
        }

        set
        {
            // SetProperty is called only when the unit actually changes.
            if (this.temperatureUnits != value)
            {
                SetProperty("TemperatureUnits", value);
            }
        }
    }

    #endregion

    #region ShadeDrawingMode Property

    /// <summary>
    /// This property returns if the project location is compatible with Shade drawing Mode.
    /// </summary>
    public bool IsShadeDrawingModeSupported
    {
        get
        {
            // Shade drawing mode needs support from both the project's location country and the
            // configured product type.
            return LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsShadeDrawingModeSupported()
                && GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported();
        }
    }

    #endregion

    #region Settings Manager related Constraints

    public BACnetAreaPropertyType BACNetAreaProperties
    {
        get { return this.bACNetAreaProperties; }
        set
        {
            // The BACnet setters pass named constants to SetProperty instead of string literals.
            SetProperty(BACNetAreaPropertiesName, value);
        }
    }

    public byte BACNetScaleFactor
    {
        get { return this.bacnetScaleFactor; }
        set
        {
            SetProperty(BACNetScaleFactorPropertiesName, value);
        }
    }
    #endregion

    public string ExportedMyProjectName
    {
        get { return this.exportedMyProjectName; }
        set
        {
            // The field is assigned directly, then the change is raised and the project marked
            // dirty, and only when the name differs.
            if(value != this.exportedMyProjectName)
            {
                this.exportedMyProjectName = value;

                RaisePropertyChangeAndMarkDirty("ExportedMyProjectName");
            }            
        }
    }

    #region NoteToMyProject
    public MyProjectDetails MyProjectDetails
    {
        get
        {
            // The details object is created empty on first access and not fetched, so its content
            // comes from later assignments.
            if(this.myProjectDetails == null)
            {
                this.myProjectDetails = new MyProjectDetails();
            }
            return this.myProjectDetails;
        }
    }
    #endregion
    #region Additional Project-level checks for Shades

    /// <summary>
    /// Checks for the presence of Sivoia Roller Shades in project.
    /// </summary>
    /// <returns>true, if project contains Sivoia Roller shades</returns>
    public bool HasSivoiaRollerShades()
    {
        // Each shade check calls GetAllShadeSwitchlegs again, so the answers reflect the shades
        // present at call time.
        return GetAllShadeSwitchlegs().Any(shade => shade.ShadeType == ShadeType.MediaRollerRectangle);
    }

    /// <summary>
    /// Checks for the presence of Sivoia Quiet Shift Draper Track Shades in project.
    /// </summary>
    /// <returns>true, if project contains Sivoia Draper Track shades</returns>
    public bool HasSivoiaQSDraperyTrackShades()
    {
        return GetAllShadeSwitchlegs().Any(shade => shade.ShadeType == ShadeType.MediaTrack);
    }

    /// <summary>
    /// Checks for the presence of Alena Drapery Track Shades in project.
    /// </summary>
    /// <returns>true, if project contains Alena Draper Track shades</returns>
    public bool HasAlenaDraperyTrackShades()
    {
        // This matches by shade group rather than single shade type, so any shade type in the
        // Alena drapery group counts.
        return GetAllShadeSwitchlegs().Any(shade => shade.ShadeType.GetShadeGroupTypeForShadeType() == ShadeGroupType.AlenaDrapery);
    }

    /// <summary>
    /// Checks for the presence of QS Contract Roller Shades in project.
    /// </summary>
    /// <returns>true, if project contains QS Contract Roller shades</returns>
    public bool HasContractRollerShades()
    {
        return GetAllShadeSwitchlegs().Any(shade => shade.ShadeType == ShadeType.ContractRollerShade);
    }

    /// <summary>
    /// Checks for the existense of atleast 1 Shade in the project
    /// </summary>
    /// <returns>true, if project contains at least one shade</returns>
    public bool HasShades()
    {
        return GetAllShadeSwitchlegs().Any();
    }

    /// <summary>
    /// Checks for the presence of Manual Shades in project (Shades with CommuncationType set to Manual).
    /// </summary>
    /// <returns>true, if project contains Manual shades</returns>
    public bool HasManualShades()
    {
        return GetAllShadeSwitchlegs().Any(shade => shade.ShadeCommunicationType == ShadeCommunicationType.Manual);
    }

    /// <summary>
    /// Checks for the presence of Wired Shades in project (Shades with CommuncationType set to Wired).
    /// </summary>
    /// <returns>true, if project contains Wired shades</returns>
    public bool HasWiredShades()
    {
        return GetAllShadeSwitchlegs().Any(shade => shade.ShadeCommunicationType == ShadeCommunicationType.Wired);
    }

    /// <summary>
    /// Checks for the presence of mix of Wired, Intelligent, and Manual shades.
    /// </summary>
    /// <returns>true, if there is mixed shade communication Type setup for the project</returns>
    public bool HasMixedCommunicationTypeForShades()
    {
        // Shades with no communication type are ignored, and the rest are grouped by type.
        // Example: Wired plus Manual gives two groups and returns true, while Wired plus
        // NotSpecified gives one group and returns false.
        return GetAllShadeSwitchlegs().Where(swl => swl.ShadeCommunicationType != ShadeCommunicationType.NotSpecified)
                .GroupBy(shade => shade.ShadeCommunicationType).Count() > 1;
    }

    #endregion //_ Additional Project-level checks for Shades _//

    #region CurrencyRelated

    /// <summary>
    /// This checks compares the country of the project and returns result if the country is running under Domestic and International
    /// </summary>
    public bool IsInternationalLocation
    {
        get
        {
            // This is the negation of the country's domestic flag, so every non-domestic country
            // counts as international.
            return !LocationCityInfo.LocationStateInfo.LocationCountryInfo.IsDomesticLocation;
        }
    }

    /// <summary>
    /// Project Property to decide if psot and Renother have to hide or shows based on country selected
    /// Spain, Portugal and india for the project.
    /// </summary>
    public bool IsCurrencyToBeDisplayed
    {
        get
        {
            // Since && binds tighter than ||, the condition reads as (country hides pricing and
            // product is Quantum Resi or RadioRa3) or user lacks currency channels. Example: a
            // user without currency channels never sees currency, whatever the country.
            if (!LocationCityInfo.LocationStateInfo.LocationCountryInfo.ShowPricingForCountry && 
                GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()
                || !DomainUtilityFunctions.DoesUserHasCurrencyChannels())
            {
                return false;
            }

            return true;
        }
    }

    #endregion //_ Currency Related Functions _//

    #region Demo Mode Status

    /// <summary>
    /// Property to decide if the project is a demo project
    /// </summary>
    public DemoModeStatus DemoModeStatus
    {
        get { return demoModeStatus; }
        set
        {
            // The status field is set directly with no notification of its own; IsDemoProject is
            // then derived from it through SetProperty.
            demoModeStatus = value;
            IsDemoProject = demoModeStatus.IsDemoMode();
        }
    }

    /// <summary>
    /// IsDemoProject uses backing field isDemoProject
    /// </summary>
    public bool IsDemoProject
    {
        get
        {
            return isDemoProject;
        }
        private set
        {
            // The private setter leaves DemoModeStatus as the only way to change the demo flag
            // from outside, which keeps the two properties consistent.
            SetProperty(nameof(IsDemoProject), value);
        }
    }

    #endregion

    public Dictionary<string, string> CurrencyCodes
    {
        get
        {
            // The currency codes come from the model info controller on every read and are not
            // cached here.
            return ModelInfoController.GetController().Instance.CurrencyCodes;
        }
    }

    public Dictionary<int, string> AllCurrencyTypes
    {
        get
        {
            // The currency table is loaded once from the model database and cached for the life of
            // the project object.
            if(allCurrencyTypes == null)
            {
                allCurrencyTypes = new Dictionary<int, string>();

                using (IDBProvider modelCommand = DataAccessManager.NewModelInfoProvider("sel_AllCurrencyTypes", true))
                {
                    //No dynamic parameters in this procedure, no need to bind dynamic parameters
                    IBelridorDataReader reader = modelCommand.ExecuteReader();

                    while (reader.Read())
                    {
                        int currencyTypeId = reader.GetNotNullInt32("CurrencyTypeId");
                        string description = reader.GetString("Description");

                        // Dictionary.Add throws if the procedure returns the same CurrencyTypeId
                        // twice, which leaves the cached dictionary partly filled.
                        allCurrencyTypes.Add(currencyTypeId, description);
                    }
                }
            }

            return allCurrencyTypes;
        }
    }

    public bool IsQuantumSelectProject
    {
        get
        {
            // This is true only when the product supports area functions and the license manager
            // reports a Quantum processor in the project.
            return GulliverConfiguration.Instance.ProductType.IsAreaFunctionsSupported()
                   && QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor;
        }
    }

    public bool IsProcessorAddedInProject
    {
        get
        { 
            // This assumes at least one domain exists and, for processor-system hierarchies, at
            // least one processor system in it. Only the first of each is inspected.
            var rootArea = GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy()
                ? GetDomains()[0].GetChildProcessorSystems()[0].RootArea
                : GetDomains()[0].RootArea;

            return rootArea.GetAllProcessors().Count > 0;
        }
    }

    #region Project selection check for fixtures in project

    /// <summary>
    /// Checks whether LED fixture is allowed or not in the project 
    /// </summary>
    /// <returns>Returns true if LED is supported</returns>
    public bool IsLEDFixtureSupported
    {
        get { return IsLEDFixtureCompatible(); }
    }

    /// <summary>
    /// Checks whether Belridor fixture is allowed or not in the project 
    /// </summary>
    /// <returns>Returns true if Belridor is supported</returns>
    public bool IsBelridorFixtureSupported
    {
        get { return IsBelridorFixtureCompatible(); }
    }

    /// <summary>
    /// Checks whether EcoSystem-Embedded fixture is allowed or not in the project 
    /// </summary>
    /// <returns>Returns true if EcoSystem-Embedded is supported</returns>
    public bool IsEcosystemEmbeddedFixtureSupported
    {
        get { return IsEcosystemEmbeddedFixtureCompatible(); }
    }

    /// <summary>
    /// Checks whether White Tuning fixture is allowed or not in the project 
    /// </summary>
    /// <returns>Returns true if White Tuning is supported</returns>
    public bool IsWhiteTuningFixtureSupported
    {
        // White tuning is reported as supported for every project, with no compatibility check.
        get { return true; }
    }

    /// <summary>
    /// Checks whether Led Classic fixture is allowed or not in the project 
    /// </summary>
    /// <returns>Returns true if Led Classic is supported</returns>
    public bool IsLedClassicFixtureSupported
    {
        get { return IsLedClassicFixtureCompatible(); }
    }

    /// <summary>
    /// Checks whether Limelight fixture is allowed or not in the project 
    /// </summary>
    /// <returns>Returns true if Limelight is supported</returns>
    public bool IsLimelightFixtureSupported
    {
        get { return IsLimelightFixtureCompatible(); }
    }

    #endregion

    #region Area Grouping

    /// <summary>
    /// Checks whether Area Grouping is allowed or not in the project.
    /// </summary>
    public bool IsAreaGroupSuppored
    {
        // Area grouping depends only on the configured product type, not on project content.
        get { return GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct(); }
    }

    #endregion

    #region UserList

    /// <summary>
    /// Gets the list of current users in a project for GSA authentication.
    /// </summary>
    /// <value>The user list.</value>
    UserList Users
    {
        get
        {
            // Users and system users are separate lazily fetched lists; reading ObservableUsers or
            // ObservableSystemUsers triggers the fetch.
            if (this.users == null)
            {
                this.users = new UserList(this, "UserList");
                this.users.Fetch();
            }

            return users;
        }
    }

    /// <summary>
    /// Gets the list of current System users in a project for SAA authentication
    /// </summary>
    /// <value>The System user list.</value>
    SystemUserList SystemUsers
    {
        get
        {
            if (this.systemUsers == null)
            {
                this.systemUsers = new SystemUserList(this, "SystemUserList");
                this.systemUsers.Fetch();
            }

            return systemUsers;
        }
    }

    /// <summary>
    /// Gets the list of current users in a project.
    /// </summary>
    /// <value>The observable user list.</value>
    public BelridorObservableReadOnlyCollection<User> ObservableUsers 
    {
        get { return Users.GetObservableContents(); }
    }

    /// <summary>
    /// Gets the list of current System users in a project.
    /// </summary>
    /// <value>The observable System user list.</value>
    public BelridorObservableReadOnlyCollection<SystemUser> ObservableSystemUsers 
    {
        get { return SystemUsers.GetObservableContents(); }
    }

    #endregion //_ User List related Properties _//

    #region Export 3D

    public string CountryISOName
    {
        get
        {
            // The ISO name is read through the location chain from city to state to country.
            return LocationCityInfo.LocationStateInfo.LocationCountryInfo.ISOName;
        }
    }
    #endregion
}
