/*
 * Keeps the project's site location, time zone, service and warranty choices and child
 * collections, and raises change notifications and marks the project dirty when they change. The
 * location setters update private backing fields, some held in ReferenceLazyLoad wrappers. They
 * also clear or rebuild values that depend on location, such as the transformer plug cache and the
 * faceplate colours. Time zone and daylight saving values are not stored here; each read passes
 * straight through to the current LocationTimeZone. Settings objects and child lists are created,
 * fetched and cached on first read, and the colour and load type lists are then seeded with
 * defaults. SelectedState must be set before SelectedCityName or LocationCityInfo is used, because
 * both look the city up inside that state.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Alerts;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;

using Belridor.Gulliver.CoreInfrastructure;

#region ReportUsings
#endregion
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Encapsulates a work order.
    /// </summary>
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        #region Properties
        /// <summary>
        /// The getter reads selectedState.Value with no null check, so it needs the state to have
        /// been assigned once before any read.
        /// </summary>
        public LocationState SelectedState
        {
            get
            {
                return selectedState.Value;
            }
            private set
            {
                // A state counts as changed when none is set yet, when it is a different state, or
                // when it compares equal but its city count differs. For example, the same state
                // holding 12 cities before and 13 now is still replaced.
                if ((null == selectedState) || !selectedState.Value.Equals(value) || value.GetChildLocationCities().Count != selectedState.Value.GetChildLocationCities().Count)
                {
                    // The old state is kept before the wrapper is replaced, so the country
                    // comparison below can see both values.
                    LocationState? oldState = selectedState?.Value;
                    selectedState = new ReferenceLazyLoad<UInt32, ObjectType, LocationState>(value);
                    // Clearing the cache makes the next read of FilteredTransformerPlugs rebuild
                    // it for the new state.
                    filteredTransformerPlugs = null;
                    this.RaisePropertyChangeAndMarkDirty("SelectedState");

                    //Check if country is different then refresh exsiting Color templates.
                    if (oldState != null && !oldState.LocationCountry.Equals(selectedState.Value.LocationCountry) && childFacePlateSystemGroupColors != null)
                    {
                        // Colours are rebuilt only when the country changes and the colour list is
                        // already loaded. If the list is not loaded yet, its first read fetches
                        // and seeds it. The first assignment never reaches here, because oldState
                        // is null then.
                        CreateDefaultFacePlateSystemGroupColors();
                    }
                }
            }
        }

        public void CreateDefaultHybridProgramming()
        {
            HybridKeypadDefaultProgrammingCreator.CreateDefaultProgrammingForHybridKeypad();
        }

        /// <summary>
        /// Rebuilt on every read with no caching. The city is looked up by name in SelectedState,
        /// and LocationCity.CreateFromProject is used when no such city exists. Its reference info
        /// is then fetched by id, and custom city info is used when that fetch returns null.
        /// </summary>
        public LocationCityInfo LocationCityInfo
        {
            get
            {
                LocationCity locationCity = SelectedState.GetApplicationCityByNameAndState(SelectedCityName);

                if (locationCity == null)
                {
                    locationCity = LocationCity.CreateFromProject(this);
                }

                //get the City Info ReferenceInfo
                LocationCityInfo locationCityInfo = LocationCityInfo.Fetch(locationCity.Id);

                if (locationCityInfo == null)
                {
                    locationCityInfo = GetLocationCityInfoForCustomCity(locationCity);
                }

                return locationCityInfo;
            }
        }

        /// <summary>
        /// Filters and returns the TransformerPlugModelDetail's of the SelectedState.
        /// </summary>
        public List<TransformerPlugModelDetail>? FilteredTransformerPlugs
        {
            // Built on the first read and rebuilt after SelectedState clears the field to null.
            get
            {
                if (filteredTransformerPlugs == null)
                {
                    RefreshFilteredTransformerPlugs();
                }
                return filteredTransformerPlugs;
            }
        }

        /// <summary>
        /// A city name
        /// </summary>
        public string SelectedCityName
        {
            get
            {
                return selectedCityName;
            }
            private set
            {
                // The lookup runs against the current SelectedState, so the result depends on
                // which state was set first.
                LocationCity locationCity = SelectedState.GetApplicationCityByNameAndState(value);
                if (locationCity != null)
                {
                    // The update runs when either the id or the name differs, so a new spelling
                    // that resolves to the same city id is still stored and marked dirty.
                    if ((locationCity.Id != selectedCityID) || (selectedCityName != value))
                    {
                        selectedCityID = Convert.ToInt32(locationCity.Id);
                        selectedCityName = value;
                        this.RaisePropertyChangeAndMarkDirty("SelectedCityName");
                    }
                }
                else
                {   //user may choose a city which is not for a project's state
                    //for example, the user may want to change country before state and city
                    //but only want the selectedCityName updated
                    if (selectedCityName != value)
                    {
                        // The id is set to -1 when the name has no match in the current state. For
                        // example, a city from another country is typed before the state is
                        // changed, and the name is kept while the id is cleared.
                        selectedCityID = -1;
                        selectedCityName = value;
                        this.RaisePropertyChangeAndMarkDirty("SelectedCityName");
                    }
                }
            }
        }

        /// <summary>
        /// Whole-number value. Setting the same value again does nothing, so it neither marks the
        /// project dirty nor calls OnLocationPropertiesChange.
        /// </summary>
        public int Latitude
        {
            get
            {
                return latitude; 
            }
            internal set
            {
                if (latitude != value)
                {
                    latitude = value;
                    this.RaisePropertyChangeAndMarkDirty("Latitude");
                    // Runs after the notification, so listeners to Latitude already see the new
                    // value when the location change handling runs.
                    OnLocationPropertiesChange();
                }
            }
        }

        /// <summary>
        /// Same pattern as Latitude: it only reacts to a real change, then notifies and runs the
        /// shared location change handling.
        /// </summary>
        public int Longitude
        {
            get
            {
                return longitude; 
            }
            internal set
            {
                if (longitude != value)
                {
                    longitude = value;
                    this.RaisePropertyChangeAndMarkDirty("Longitude");
                    OnLocationPropertiesChange();
                }
            }
        }

        /// <summary>
        /// Like SelectedState, the getter needs timeZone to be assigned before it is read.
        /// </summary>
        public LocationTimeZone TimeZone
        {
            get
            {
                return timeZone.Value;
            }
            internal set
            {
                // A new wrapper is made only when the zone differs by Equals. Assigning an equal
                // zone does nothing.
                if (timeZone == null || !timeZone.Value.Equals(value))
                {
                    timeZone = new ReferenceLazyLoad<UInt32, ObjectType, LocationTimeZone>(value);
                    this.RaisePropertyChangeAndMarkDirty("TimeZone");
                    OnLocationPropertiesChange();
                }
            }
        }

        /// <summary>
        /// All the daylight saving values below are read from the current TimeZone on each access,
        /// so they change as soon as TimeZone is replaced. None of them can be set on the project
        /// itself.
        /// </summary>
        public bool AdjustForDaylightSavingsTime
        {
            get
            {
                return TimeZone.AdjustForDaylightSavingsTime;
            }
        }

        public MonthOfYear DaylightSavingsTimeStartMonthOfYear
        {
            get
            {
                return TimeZone.DaylightSavingsTimeStartMonthOfYear;
            }
        }

        public WeekOfMonth DaylightSavingsTimeStartWeekOfMonth
        {
            get
            {
                return TimeZone.DaylightSavingsTimeStartWeekOfMonth;
            }
        }

        public DayOfWeekType DaylightSavingsTimeStartDayOfWeek
        {
            get
            {
                return TimeZone.DaylightSavingsTimeStartDayOfWeek;
            }
        }

        /// <summary>
        /// Null when the zone gives no start time.
        /// </summary>
        public int? DaylightSavingsTimeStartTimeOfDay
        {
            get
            {
                return TimeZone.DaylightSavingsTimeStartTimeOfDay;
            }
        }

        public MonthOfYear DaylightSavingsTimeEndMonthOfYear
        {
            get
            {
                return TimeZone.DaylightSavingsTimeEndMonthOfYear;
            }
        }

        public WeekOfMonth DaylightSavingsTimeEndWeekOfMonth
        {
            get
            {
                return TimeZone.DaylightSavingsTimeEndWeekOfMonth;
            }
        }

        public DayOfWeekType DaylightSavingsTimeEndDayOfWeek
        {
            get
            {
                return TimeZone.DaylightSavingsTimeEndDayOfWeek;
            }
        }

        /// <summary>
        /// Null when the zone gives no end time.
        /// </summary>
        public int? DaylightSavingsTimeEndTimeOfDay
        {
            get
            {
                return TimeZone.DaylightSavingsTimeEndTimeOfDay;
            }
        }

        /// <summary>
        /// Null when the zone gives no change amount.
        /// </summary>
        public int? DaylightSavingsTimeChangeAmount
        {
            get
            {
                return TimeZone.DaylightSavingsTimeChangeAmount;
            }
        }

        // Public to allow engraving to set this property
        public ContactInformation EngravingOrderContactInfo
        {
            get
            {
                return engravingOrderContactInfo;
            }
            // The setter raises no change notification and does not mark the project dirty. A null
            // value is stored as is.
            set
            {
                engravingOrderContactInfo = value;

                // It is called when new project is created 
                if (engravingOrderContactInfo != null && engravingOrderContactInfo.BillingInformation == null && engravingOrderContactInfo.ShippingInfo == null)
                {
                    BillingInformation billingInformation = new BillingInformation();
                    ShippingInformation shippingInformation = new ShippingInformation();
                    engravingOrderContactInfo.BillingInformation = billingInformation;
                    engravingOrderContactInfo.ShippingInfo = shippingInformation;

                    // The shipping state and country are copied from the project location at the
                    // time of assignment. This goes through LocationCityInfo, so SelectedState
                    // must already be set.
                    engravingOrderContactInfo.ShippingInfo.State = LocationCityInfo.LocationStateInfo;
                    engravingOrderContactInfo.ShippingInfo.Country = LocationCityInfo.LocationStateInfo.LocationCountryInfo;
                }
            }
        }

        /// <summary>
        /// Comes from the current time zone, like the offsets below it.
        /// </summary>
        public string TimeZoneString
        {
            get
            {
                return TimeZone.TimeZoneString;
            }
        }

        public int HourOffsetFromGreenwichTime
        {
            get
            {
                return TimeZone.HourOffsetFromGreenwichTime;
            }
        }

        public int MinuteOffsetFromGreenwichTime
        {
            get
            {
                return TimeZone.MinuteOffsetFromGreenwichTime;
            }
        }

        #region Project Preferences for Load Circuit Breaker Rating
        /// <summary>
        /// Recomputed on each read from the location's common voltage, its common breaker size and
        /// the country's rating percentage.
        /// </summary>
        public double LoadCircuitBreakerRating
        {
            get
            {
                LocationCountryInfo locationCountryInfo = LocationCityInfo.LocationStateInfo.LocationCountryInfo;

                // The country rating is a percentage. For example, 120 V × 20 A × (80 / 100) gives
                // 1920.
                return SelectedLocationMostCommonVoltage.GetValue() * SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(locationCountryInfo.LoadCircuitRating) / 100d);
            }
        }
        #endregion

        /// <summary>
        /// Only the template type field is kept. The instance is built from that type by the
        /// factory on the first read and then cached.
        /// </summary>
        public IIntegrationIdTemplate CurrentIntegrationIdTemplate
        {
            get
            {
                if (currentIntegrationIdTemplate == null)
                {
                    currentIntegrationIdTemplate = IntegrationIDTemplateFactory.GetTemplateInstance(this.currentIntegrationIdTemplateType);
                }
                return currentIntegrationIdTemplate;
            }
            private set
            {
                // A null template is rejected with an exception instead of being stored.
                if (value == null)
                {
                    throw new BelridorException(IDMap.IDS_UNKNOWN_INTEGRATIONID_TEMPLATE);
                }

                // A new template is taken only when none is loaded yet or when its type differs.
                // Another instance of the same type is ignored.
                if (this.currentIntegrationIdTemplate == null || this.currentIntegrationIdTemplateType != value.TemplateType)
                {
                    // Migrates the settings from existing integration id template to the newly selected integration id template.
                    IIntegrationIdTemplate oldIntegrationIdTemplate = this.currentIntegrationIdTemplate;
                    currentIntegrationIdTemplate = value;
                    // Settings are carried over only when an old instance exists. If the getter
                    // was never read, there is no old instance and nothing is carried over.
                    if (oldIntegrationIdTemplate != null)
                    {
                        value.LoadFromTemplate(oldIntegrationIdTemplate);
                    }
                    currentIntegrationIdTemplate = value;
                    // The type field is updated with the instance, so the lazy getter and later
                    // type comparisons use the new type.
                    this.currentIntegrationIdTemplateType = value.TemplateType;
                    this.RaisePropertyChangeAndMarkDirty("CurrentIntegrationIdTemplate");
                }
            }
        }

        /// <summary>
        /// Created with the project as its parent and a localized name, then fetched once. Later
        /// reads return the cached child.
        /// </summary>
        private AlertSettingsSingleChild AlertSettingsSingleChild
        {
            get
            {
                if (alertSettingsSingleChild == null)
                {
                    alertSettingsSingleChild = new AlertSettingsSingleChild(this, stringManager.GetString(IDMap.IDS_ALERT_OPERATION_ALERTSETTINGSCHILD));
                    alertSettingsSingleChild.Fetch();
                }
                return alertSettingsSingleChild;
            }
        }

        /// <summary>
        /// Reading this property triggers the fetch of the alert settings child if it has not run
        /// yet.
        /// </summary>
        public AlertSettings AlertSettings
        {
            get
            {
                return AlertSettingsSingleChild.Value;
            }
        }

        /// <summary>
        /// Same lazy create-and-fetch pattern as the alert settings, with the name taken from
        /// VisualIdManager.
        /// </summary>
        private SensorSettingsSingleChild SensorSettingsSingleChild
        {
            get
            {
                if (sensorSettingsSingleChild == null)
                {
                    sensorSettingsSingleChild = new SensorSettingsSingleChild(this, VisualIdManager.GetManager().GetString(IDMap.IDS_SENSOR_OPERATION_SENSORSETTINGSCHILD));
                    sensorSettingsSingleChild.Fetch();
                }
                return sensorSettingsSingleChild;
            }
        }

        public SensorSettings SensorSettings
        {
            get
            {
                return this.SensorSettingsSingleChild.Value;
            }
            set
            {
                // A null value is ignored, and so is a value that compares equal by !=.
                if (value != null && (this.SensorSettingsSingleChild.Value != value))
                {
                    this.SensorSettingsSingleChild.Replace(value);
                    // Raises only the change notification; unlike IgnoredWordsDict, it makes no
                    // RaisePropertyChangeAndMarkDirty call.
                    this.OnPropertyChanged("SensorSettings");
                }
            }
        }

        /// <summary>
        /// Created without a name argument and fetched on the first read.
        /// </summary>
        private EmailServerSettingsSingleChild EmailServerSettingsSingleChild
        {
            get
            {
                if (emailServerSettingsSingleChild == null)
                {
                    emailServerSettingsSingleChild = new EmailServerSettingsSingleChild(this);
                    emailServerSettingsSingleChild.Fetch();
                }
                return emailServerSettingsSingleChild;
            }
        }

        public EmailServerSettings EmailServerSettings
        {
            get
            {
                return this.EmailServerSettingsSingleChild.Value;
            }
        }

        /// <summary>
        /// <para>Gets ignored words dictionary</para>
        /// <para>TFS #560563: Spell Check suggestions appear one letter off</para>
        /// </summary>
        private IgnoredWordsDictSingleChild IgnoredWordsDictSingleChild
        {
            get
            {
                // Fetched once under the child name "IgnoredWordsDict" and cached after that.
                if (ignoredWordsDictSingleChild == null)
                {
                    ignoredWordsDictSingleChild = new IgnoredWordsDictSingleChild(this, "IgnoredWordsDict");
                    ignoredWordsDictSingleChild.Fetch();
                }
                return ignoredWordsDictSingleChild;
            }
        }

        public IgnoredWordsDict IgnoredWordsDict
        {
            get
            {
                return this.IgnoredWordsDictSingleChild.Value;
            }
            internal set
            {
                // The dictionary is replaced through Set only when it differs by !=, and the
                // project is then marked dirty.
                if (this.IgnoredWordsDictSingleChild.Value != value)
                {
                    this.IgnoredWordsDictSingleChild.Set(value);
                    this.RaisePropertyChangeAndMarkDirty("IgnoredWordsDict");
                }
            }
        }

        /// <summary>
        /// Converts string to stream
        /// </summary>
        /// <param name="word">string to convert</param>
        /// <returns>Stream</returns>
        private static Stream GenerateStreamFromString(string word)
        {
            // Rewinding to position 0 lets the parser read from the start. The writer is not
            // disposed, because disposing a StreamWriter also closes the stream it wraps, and the
            // caller still needs that stream.
            Stream stream = new MemoryStream();
            StreamWriter sw = new StreamWriter(stream);
            sw.Write(word);
            sw.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Parsed once on the first read and cached in ignoredWordsList. Later reads return that
        /// same list.
        /// </summary>
        public List<string> IgnoredWordsList
        {
            get
            {
                if (this.ignoredWordsList == null)
                {
                    // A missing dictionary or an empty string gives an empty list instead of
                    // parsing.
                    if (this.IgnoredWordsDict != null && this.IgnoredWordsDict.IgnoredWords != string.Empty)
                    {
                        // Get Parser Object to split Ignored Words(seperated by comma).
                        Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(GenerateStreamFromString(this.IgnoredWordsDict.IgnoredWords));
                        parser.SetDelimiters(new string[] { ','.ToString() });
                        // Quoted fields let a word that contains a comma stay whole. For example,
                        // apple,"a,b",pear gives apple, a,b and pear.
                        parser.HasFieldsEnclosedInQuotes = true;
                        // ReadFields reads a single line as one record, so only the first line of
                        // the stored text becomes the list.
                        ignoredWordsList = parser.ReadFields().ToList();
                    }
                    else
                    {
                        ignoredWordsList = new List<string>();
                    }
                }
                return ignoredWordsList;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private ReportTemplateList ReportTemplates
        {   //ReportTemplateList is a special type object registered using ObjectServices which serializes like a Dictionary<Type, ReportTemplateBase>
            // This getter and the other child list getters below follow one pattern. The list is
            // created with the project as parent and a fixed child name, fetched once, and the
            // cached instance is returned after that.
            get
            {
                if (childReportTemplates == null)
                {
                    // A project will contain a Report Template list with a single child for each type of report template.  We
                    // first need to create an empty list.
                    childReportTemplates = new ReportTemplateList(this, "ReportTemplateList");
                    childReportTemplates.Fetch();
                }

                return childReportTemplates;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private AreaTemplateList ChildAreaTemplates
        {   //AreaTemplateList is a special type object registered using ObjectServices which serializes like an ObservableCollection<AreaTemplateBase>
            get
            {
                if (childAreaTemplateList == null)
                {
                    // Child name "AreaTemplates". Fetched once on first access.
                    childAreaTemplateList = new AreaTemplateList(this, "AreaTemplates");
                    childAreaTemplateList.Fetch();
                }
                return childAreaTemplateList;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private RFIList ChildRFIs
        {   //RFIList is a special type object registered using ObjectServices which serializes like an ObservableCollection<RFI>
            get
            {
                if (childRFIs == null)
                {
                    // Child name "RFIs". Fetched once on first access.
                    childRFIs = new RFIList(this, "RFIs");
                    childRFIs.Fetch();
                }
                return childRFIs;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private AreaGroupList ChildAreaGroups
        {   //AreaGroupList is a special type object registered using ObjectServices which serializes like an ObservableCollection<AreaGroup>
            get
            {
                if (childAreaGroups == null)
                {
                    // Child name "AreaGroups". Fetched once on first access.
                    childAreaGroups = new AreaGroupList(this, "AreaGroups");
                    childAreaGroups.Fetch();
                }
                return childAreaGroups;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private RiserList ChildRisers
        {   //RiserList is a special type object registered using ObjectServices which serializes like an ObservableCollection<AreaGroup>
            get
            {
                if (childRisers == null)
                {
                    // Child name "ChildRisers". Fetched once on first access.
                    childRisers = new RiserList(this, "ChildRisers");
                    childRisers.Fetch();
                }
                return childRisers;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private ContactInformationList ChildContactInformations
        {   //ContactInformationList is a special type object registered using ObjectServices which serializes like a List<ContactInformation>
            get
            {
                if (childContactInformations == null)
                {
                    // Child name "ChildContactInformations". Fetched once on first access.
                    childContactInformations = new ContactInformationList(this, "ChildContactInformations");
                    childContactInformations.Fetch();
                }
                return childContactInformations;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private EmitterChannelConfigList ChildEmitterChannelConfigs
        {   //EmitterChannelConfigList is a special type object registered using ObjectServices which serializes like an ObservableCollection<EmitterChannelConfig?
            get
            {
                if (childEmitterChannelConfigs == null)
                {
                    // Child name "ChildEmitterChannelConfigs". Fetched once on first access.
                    childEmitterChannelConfigs = new EmitterChannelConfigList(this, "ChildEmitterChannelConfigs");
                    childEmitterChannelConfigs.Fetch();
                }
                return childEmitterChannelConfigs;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private GraphicalSheetList ChildGraphicalSheets
        {   //GraphicalSheetList is a special type object registered using ObjectServices which serializes like an ObservableCollection<GraphicalSheet?
            get
            {
                if (childGraphicalSheets == null)
                {
                    // Child name "ChildGraphicalSheets". Fetched once on first access.
                    childGraphicalSheets = new GraphicalSheetList(this, "ChildGraphicalSheets");
                    childGraphicalSheets.Fetch();
                }
                return childGraphicalSheets;
            }
        }

        /// <summary>
        /// Facepalte system group color list
        /// </summary>
        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private FaceplateSystemGroupColorList ChildFacePlateSystemGroupColors
        {
            get 
            {
                if (childFacePlateSystemGroupColors == null)
                {
                    childFacePlateSystemGroupColors = new FaceplateSystemGroupColorList(this, "ChildFaceplateSystemGroupColors");
                    childFacePlateSystemGroupColors.Fetch();
                    // A list that comes back empty is filled with defaults. A list that already
                    // has entries only gets the extra colours that apply to this project. Because
                    // the list is cached, this choice runs once per load.
                    if (childFacePlateSystemGroupColors.Count == 0)
                    {
                        CreateDefaultFacePlateSystemGroupColors();
                    }
                    else
                    {
                        AddExtraFaceplateSystemGroupColorsWhichIsApplicableForProject();
                    }
                }
                return childFacePlateSystemGroupColors;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private ColorSwatchTemplateList ChildColorSwatchTemplates
        {   
            get
            {
                if (childColorSwatchTemplates == null)
                {
                    // Fetched once with child name "ChildColorSwatchTemplates", with no default
                    // seeding.
                    childColorSwatchTemplates = new ColorSwatchTemplateList(this, "ChildColorSwatchTemplates");
                    childColorSwatchTemplates.Fetch();
                }
                return childColorSwatchTemplates;
            }
        }

        //#source-code-analyzer-ok AP0002: Private Property needed separately by each of the Project and the ExpandedProject
        private LoadTypeValuesList LoadTypeValuesList
        {
            get
            {
                if (loadTypeValuesList == null)
                {
                    // The field is assigned before CreateDefaultLoadTypeValues runs. That method
                    // reads the field and, through AddNewLoadTypeValue, this property, so both
                    // must already find the list loaded.
                    loadTypeValuesList = new LoadTypeValuesList(this, "LoadTypeValuesList");
                    loadTypeValuesList.Fetch();
                    // Runs after every first load, so load types added to the product since the
                    // project was saved get default entries.
                    CreateDefaultLoadTypeValues();
                }
                return loadTypeValuesList;
            }
        }

        /// <summary>
        /// PowerOnState owned by project.
        ///  #US150218 [Engineering] Design UI for per load power on state
        /// </summary>
        private PowerOnStateList ChildPowerOnStates
        {
            get
            {
                if (childPowerOnStates == null)
                {
                    childPowerOnStates = new PowerOnStateList(this, "ChildPowerOnStates");
                    childPowerOnStates.Fetch();                    
                }
                return childPowerOnStates;
            }
        }

        /// <summary>
        /// Creates the default Load Type values.
        /// </summary>
        private void CreateDefaultLoadTypeValues()
        {
            // -1 from GetBoostPercentage means the load type has no default, and no entry is added
            // for it.
            double boostPercentage = 0;
            foreach (LoadType loadType in ProductInfo.Instance.LoadTypes)
            {
                // Load types that already have an entry are skipped, so repeated seeding never
                // adds duplicates.
                if (!loadTypeValuesList.Any(loadTypeValue => loadTypeValue.LoadType == loadType))
                {
                    boostPercentage = LoadTypeDefaultValues.GetBoostPercentage(loadType);
                    if (boostPercentage != -1)
                    {
                        AddNewLoadTypeValue(loadType, boostPercentage);
                    }
                }
            }
        }

        /// <summary>
        /// The entry is added by running AddNewLoadTypeValueCommand, which returns the project. The
        /// new entry is taken as the last item in the list.
        /// </summary>
        private LoadTypeValues AddNewLoadTypeValue(LoadType loadType, double boostPercentage)
        {
            // added PropertyChanged and MarkDirty to be called within the command execute
            Project project = (Project)((ICommand)new AddNewLoadTypeValueCommand(this, loadType, boostPercentage)).Execute();
            return project.LoadTypeValuesList[project.LoadTypeValuesList.Count - 1];
        }

        public void RestoreDefaultLoadTypeValues()
        {
            // Reading the property first fetches and seeds the list if that has not happened yet.
            LoadTypeValuesList.RestoreDefaultLoadTypeValues();
        }

        #region Project Preferences for Startup,Service & Warranty Items

        /// <summary>
        /// Get Set Startup & Warranty Duration Info
        /// </summary>
        public StartupWarrantyAndDurationInfo StartupWarrantyAndDurationInfo
        {
            get
            {
                // On the first read with no value, the None startup type is chosen and the plan is
                // set to Plan4_9TicketsWith1Year. The response time, duration and prorated flag
                // are then derived from that plan. These are direct field writes, so no change
                // notification is raised.
                if (this.startupAndWarrantyDurationInfo == null)
                {
                    // If no entry has the None type, the field stays null and the next read runs
                    // this initialisation again.
                    this.startupAndWarrantyDurationInfo = StartupWarrantyAndDurationInfo.GetAllStartupAndWarrantyTypes.FirstOrDefault(startUp => startUp.StartupAndWarrantyType == StartupAndWarrantyType.None);
                    this.maintenanceAndServicePlanType = MaintenanceAndServicePlanType.Plan4_9TicketsWith1Year;
                    //US200608-
                    serviceResponseTimeType = maintenanceAndServicePlanType.GetServiceResponseTimeType();
                    maintenanceAndServiceDuration = maintenanceAndServicePlanType.GetMaintenanceAndServiceDuration();
                    isProratedYearsSelected = maintenanceAndServicePlanType.GetIsProratedYearsSelected();
                }
                return startupAndWarrantyDurationInfo;
            }
            set
            {
                // Unlike the location setters, which write fields directly, this store goes
                // through SetProperty under the property's name, as the other setters in this
                // region do.
                SetProperty("StartupWarrantyAndDurationInfo", value);
            }
        }

        /// <summary>
        /// Maintenance And Service Plan Type
        /// </summary>
        public MaintenanceAndServicePlanType MaintenanceAndServicePlanType
        {
            get
            {
                return maintenanceAndServicePlanType;
            }
            set
            {
                SetProperty("MaintenanceAndServicePlanType", value);
            }
        }

        /// <summary>
        /// Maintenance And Service Plan Duration
        /// </summary>
        public UInt32 MaintenanceAndServiceDuration
        {
            get
            {
                return maintenanceAndServiceDuration;
            }
            set
            {
                SetProperty("MaintenanceAndServiceDuration", value);
            }
        }

        /// <summary>
        /// Duration in months for software maintenance
        /// </summary>
        public UInt32 SoftwareMaintenanceDuration
        {
            get
            {
                // Read from the project preference each time instead of from a field.
                // Convert.ToUInt32 throws for a negative or non-numeric preference value.
                return Convert.ToUInt32(Singleton<PreferenceManager>.Instance.GetPreferenceValue("Reports", "SoftwareMaintenanceDuration", PreferenceTypes.Project));
            }
            set
            {
                SetProperty("SoftwareMaintenanceDuration", value);
            }
        }

        /// <summary>
        /// Add-On Service Type
        /// </summary>
        public AddOnServiceType AddOnServiceType
        {
            get
            {
                return addOnServiceType;
            }
            set
            {
                SetProperty("AddOnServiceType", value);
            }
        }

        //US200608-new Property added for Service ResponseTimeType
        public ServiceResponseTimeType ServiceResponseTimeType
        {
            get
            {
                return serviceResponseTimeType;
            }
            set
            {
                SetProperty("ServiceResponseTimeType", value);
            }
        }

        /// <summary>
        /// Annual Maintenance Visit
        /// </summary>
        public UInt16 AnnualMaintenanceVisit
        {
            get
            {
                return annualMaintenanceVisit;
            }
            set
            {
                SetProperty("AnnualMaintenanceVisit", value);
            }
        }

        // US200608-new property added for IsProratedYearsSelected
        public bool IsProratedYearsSelected
        {
            get
            {
                return isProratedYearsSelected;
            }
            set
            {
                SetProperty("IsProratedYearsSelected", value);
            }
        }

        /// <summary>
        /// This property provides filtered AddOnServiceInfos collection
        /// For StartUp:  AddOnServices for Standard StartUp
        /// For No-StartUp:  AddOnServices for No-StartUp
        /// For Site Startup:  AddOnServices other than Standard StartUp
        /// </summary>
        public ReadOnlyCollection<AddOnServiceType> AddOnServiceTypes
        {
            // Recomputed on each read and written to addOnServiceTypes. It starts from the
            // services for the project's country, filters them by startup type, then sorts them by
            // SortOrder.
            get
            {
                #region startupandwarranty duration type-Site Startup
                // Reading StartupWarrantyAndDurationInfo here can trigger its default
                // initialisation on first use.
                if (this.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.Site)
                {
                    // For Site startup, only services that pass IsValidForPhoneStartup are kept.
                    addOnServiceTypes = AddOnServiceInfo.GetFilteredServiceInfos(this.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                        .Where(addOnService => addOnService.AddOnServiceType.IsValidForPhoneStartup())
                                                        .OrderBy(service => service.SortOrder)
                                                        .Select(value => value.AddOnServiceType).ToList().AsReadOnly();
                }
                #endregion
                #region startupandwarranty duration type-No Startup
                else if (this.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.None)
                {
                    addOnServiceTypes = AddOnServiceInfo.GetFilteredServiceInfos(this.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                        .Where(addOnService => addOnService.AddOnServiceType.IsValidForNoStartupOnly())
                                                        .OrderBy(service => service.SortOrder)
                                                        .Select(value => value.AddOnServiceType).ToList().AsReadOnly();
                }
                #endregion
                #region startupandwarranty duration type-Onsite Startup
                else if (this.StartupWarrantyAndDurationInfo.StartupAndWarrantyType == StartupAndWarrantyType.OnSite)
                {
                    addOnServiceTypes = AddOnServiceInfo.GetFilteredServiceInfos(this.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                         .Where(addOnService => addOnService.AddOnServiceType.IsValidForOnsiteStartup())
                                                         .OrderBy(service => service.SortOrder)
                                                         .Select(value => value.AddOnServiceType).ToList().AsReadOnly();
                }
                #endregion
                #region startupandwarranty duration type-Others
                else
                {
                    // Any other startup type gets every service for the country, with no filter.
                    addOnServiceTypes = AddOnServiceInfo.GetFilteredServiceInfos(this.LocationCityInfo.LocationStateInfo.LocationCountryInfo)
                                                        .OrderBy(service => service.SortOrder)
                                                        .Select(value => value.AddOnServiceType).ToList().AsReadOnly();
                }
                #endregion 

                return addOnServiceTypes;
            }
        }

        public ReadOnlyCollection<ProcessorSystem> AllProcessorSystems
        {
            get
            {
                // Only the first domain is used, and First throws when there are no domains. The
                // hierarchy flag decides whether the list comes from the domain itself or from its
                // root area.
                if (!IsUsingProcessorSystemBasedHierarchy)
                    return GetDomains().First().ObservableProcessorSystems;
                else
                    return GetDomains().First().RootArea.ObservableProcessorSystems;
            }
        }
        #endregion
    }
    #endregion
}
