/*
 * Wraps an AreaTemplate domain object for data binding. Most properties pass straight through to
 * it, and readable summary strings are derived on demand from the template and its child setting
 * model views. Child settings for after-hours, daylight harvesting, Hyperion, natural light
 * optimizer, occupancy and guest presence detection are fetched lazily from ModelViewCache,
 * usually only while the matching template type is selected, and most have their domain objects
 * wired to TemplateSetting_PropertyChanged. That handler and the DomainObject_PropertyChanged
 * override turn template and child changes into PropertyChanged notifications for the summaries,
 * null cached child fields when a child is deleted, and rebuild the timeout and light-level choice
 * lists in place. Summaries are never stored: each getter recomputes its text on every read, so
 * raising the property name is all a refresh needs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Declared as a parent model view type for both AreaModelView over Area and ProjectModelView
    /// over Project. All the template data it exposes lives on the wrapped AreaTemplate, reached
    /// through DomainObject.
    /// </summary>
    public class AreaTemplateModelView : DomainObjectModelViewBase, IParentModelViewType<AreaModelView, Area>, IParentModelViewType<ProjectModelView, Project>
    {
        /// <summary>
        /// Built in InitializeMyself, or by the TimeClockEventTemplateCollection getter when it is
        /// still null. Every time-clock lookup in this class reads it through that getter.
        /// </summary>
        private TimeClockEventTemplateModelViewCollection timeClockEventTemplateCollection;

        /// <summary>
        /// Cached after-hours child model view. AfterHourTemplateSetting fills it only while
        /// auto-off uses AfterHour, and it is set back to null when its domain object reports
        /// IsDeleted.
        /// </summary>
        private AfterHourTemplateSettingModelView afterHourTemplateSetting;

        /// <summary>
        /// Cached daylight harvesting child model view. It is filled only while
        /// IsDaylightHarvestingEnabled is true and nulled when its domain object is deleted.
        /// </summary>
        private DaylightHarvestTemplateSettingModelView daylightHarvestTemplateSetting;

        /// <summary>
        /// Cached Hyperion child model view. It is filled only while auto shade control uses
        /// Hyperion and nulled when its domain object is deleted.
        /// </summary>
        private HyperionTemplateSettingModelView hyperionTemplateSetting;

        /// <summary>
        /// Filled while auto shade control uses NaturalLightOptimizer. Unlike the other children,
        /// it is never subscribed to TemplateSetting_PropertyChanged, so no deletion handling
        /// resets it.
        /// </summary>
        private NaturalLightOptimizerTemplateSettingsModelView naturalLightOptimizerTemplateSettings;

        /// <summary>
        /// Cached occupancy child model view. It is filled when auto-on or auto-off uses Occupancy
        /// and the template holds occupancy settings, and nulled on deletion.
        /// </summary>
        private OccupancyTemplateSettingModelView occupancyTemplateSetting;

        /// <summary>
        /// One instance is kept for the life of this object. The TimeClockTemplateSettings getter
        /// clears and refills it on every read, so bindings keep the same collection reference.
        /// </summary>
        private ObservableCollection<TimeClockEventTemplateModelView> timeClockTemplateSettings = new ObservableCollection<TimeClockEventTemplateModelView>();

        /// <summary>
        /// One reused instance, refilled on every read of
        /// TimeClockTemplateSettingsForColorTemperature in the same way as the on/off list.
        /// </summary>
        private ObservableCollection<TimeClockEventTemplateModelView> timeClockTemplateSettingsForColorTemperature = new ObservableCollection<TimeClockEventTemplateModelView>();

        /// <summary>
        /// Wraps the template's observable manual control settings. It is built on first access,
        /// and the manual light and shade summaries query it.
        /// </summary>
        private ManualControlTemplateSettingModelViewCollection manualControlTemplateSettingModelViewCollection;

        /// <summary>
        /// Wraps the template's observable secured access settings. It is built on first access and
        /// read by the secured access summary.
        /// </summary>
        private SecuredAccessTemplateSettingModelViewCollection securedAccessTemplateSettingModelViewCollection;

        /// <summary>
        /// Null until TimeoutValues is first read. It then holds the three defaults plus, when it
        /// differs from them, the current occupancy timeout in sorted position.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, string>> timeoutValues;

        /// <summary>
        /// Null until first read. It then holds the lift entry followed by the percentage levels
        /// allowed by the dual circuit switch setting.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, string>> lightLevelValues;

        /// <summary>
        /// Same percentage levels as LightLevelValues, without the leading lift entry.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, string>> lightLevelValuesWithoutDaylightLevel;

        /// <summary>
        /// Cached guest presence detection model view. Unlike the other children, it is fetched
        /// whatever template type is selected, and it is nulled on deletion.
        /// </summary>
        private GuestPresenceDetectionTemplateModelView guestPresenceDetectionTemplateSetting;

        /// <summary>
        /// Fixed choices: each key is a number and its display text is the same number.
        /// TemplateSetting_PropertyChanged compares entries against this list by value, so these
        /// three always survive a timeout change.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, string>> defaultTimeoutValues =
            new ObservableCollection<KeyValuePair<int, string>>
                { new KeyValuePair<int, string>(15, "15"), new KeyValuePair<int, string>(20, "20"), new KeyValuePair<int, string>(30, "30") };

        /// <summary>
        /// Skips InitializeMyself, so the time-clock collection is not built here. The
        /// TimeClockEventTemplateCollection getter creates it on first access instead.
        /// </summary>
        public AreaTemplateModelView()
        {
            
        }

        /// <summary>
        /// Attaches the given template through InitializeMyself, which also builds the time-clock
        /// event collection.
        /// </summary>
        public AreaTemplateModelView(AreaTemplate areaTemplate)
        {
            this.InitializeMyself(areaTemplate);
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The collection below reads AreaTemplate, which is DomainObject cast, so it is built
            // only after the base initialization has run.
            base.InitializeMyself(domainObject);

            // Wraps the template's ObservableTimeClockEventTemplates. The
            // TimeClockEventTemplateCollection getter rebuilds it only when this field is still
            // null.
            this.timeClockEventTemplateCollection = new TimeClockEventTemplateModelViewCollection(this.AreaTemplate.ObservableTimeClockEventTemplates, this);
        }

        public AreaTemplate AreaTemplate
        {
            // This is a direct cast, so a DomainObject of any other type throws
            // InvalidCastException on first use.
            get { return (AreaTemplate)this.DomainObject; }
        }

        /// <summary>
        /// True as soon as any lights, shades, quantum or additional function type is chosen, or
        /// the room type is no longer the default. For example, LightsType None with a ShadesType
        /// other than None already counts as dirty.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                if ((this.LightsType != LightsType.None) ||
                    (this.ShadesType != ShadesType.None) ||
                    (this.QuantumFunctions != QuantumFunctionType.None) ||
                    (this.AdditionalFunctions != AdditionalFunctionType.None) ||
                    (!this.AreaTemplate.RoomType.IsDefault))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Declared with new, so code that holds this object through its base type reaches the base
        /// Notes member, not the template's notes.
        /// </summary>
        public new string Notes
        {
            get
            {
               return  this.AreaTemplate.Notes;
            }

            set
            {
                this.AreaTemplate.Notes = value;
            }
        }
        /// <summary>
        /// Writes go straight to the template. DomainObject_PropertyChanged refreshes
        /// AdditionalFunctionsSummary when the template reports this property by name.
        /// </summary>
        public AdditionalFunctionType AdditionalFunctions
        {
            get { return this.AreaTemplate.AdditionalFunctions; }

            set { this.AreaTemplate.AdditionalFunctions = value; }
        }

        /// <summary>
        /// Writes go straight to the template. DomainObject_PropertyChanged refreshes
        /// QuantumFunctionSummary when the template reports QuantumFunctions.
        /// </summary>
        public QuantumFunctionType QuantumFunctions
        {
            get { return this.AreaTemplate.QuantumFunctions; }

            set { this.AreaTemplate.QuantumFunctions = value; }
        }

        /// <summary>
        /// Built on first read. The defaults go in first, then InitializeTimeoutValues inserts the
        /// current occupancy timeout in order when it is not already a key.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>> TimeoutValues
        {
            get
            {
                if (this.timeoutValues == null)
                {
                    this.timeoutValues = new ObservableCollection<KeyValuePair<int, string>>();
                    this.InitializeTimeoutValues();
                }

                return this.timeoutValues;
            }
        }

        /// <summary>
        /// Built on first read by InitializeLightLevelValues. It is cleared and refilled in place
        /// whenever IsPartialOccupancyDualCircuitSwitchAdded changes on the template.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>> LightLevelValues
        {
            get
            {
                if (this.lightLevelValues == null)
                {
                    this.lightLevelValues = new ObservableCollection<KeyValuePair<int, string>>();
                    this.InitializeLightLevelValues();
                }

                return this.lightLevelValues;
            }
        }

        /// <summary>
        /// Built on first read by InitializeLightLevelValuesWithoutDaylightLevel and rebuilt in
        /// place on the same dual circuit switch change.
        /// </summary>
        public ObservableCollection<KeyValuePair<int, string>> LightLevelValuesWithoutDaylightLevel
        {
            get
            {
                if (this.lightLevelValuesWithoutDaylightLevel == null)
                {
                    this.lightLevelValuesWithoutDaylightLevel = new ObservableCollection<KeyValuePair<int, string>>();
                    this.InitializeLightLevelValuesWithoutDaylightLevel();
                }

                return this.lightLevelValuesWithoutDaylightLevel;
            }
        }

        /// <summary>
        /// Read-only here. When the template reports a change to it, DomainObject_PropertyChanged
        /// rebuilds both light-level lists.
        /// </summary>
        public bool IsPartialOccupancyDualCircuitSwitchAdded
        {
            get { return this.AreaTemplate.IsPartialOccupancyDualCircuitSwitchAdded; }
        }

        /// <summary>
        /// When the template reports ShadesType, DomainObject_PropertyChanged refreshes both the
        /// auto and the manual shade summaries.
        /// </summary>
        public ShadesType ShadesType
        {
            get { return this.AreaTemplate.ShadesType; }

            set { this.AreaTemplate.ShadesType = value; }
        }

        /// <summary>
        /// On a LightsType change, the color temperature and sequence summaries are always
        /// refreshed. The auto-on, auto-off, daylight and manual light summaries are refreshed only
        /// when the new value is None.
        /// </summary>
        public LightsType LightsType
        {
            get
            {
                return this.AreaTemplate.LightsType;
            }

            set
            {
                this.AreaTemplate.LightsType = value;
            }
        }

        public bool IsManualShadesEnabled
        {
            get
            {
                return this.AreaTemplate.IsManualShadesEnabled;
            }

            set
            {
                this.AreaTemplate.IsManualShadesEnabled = value;
            }
        }

        public bool IsDraperyShadesEnabled
        {
            get
            {
                return this.AreaTemplate.IsDraperyShadesEnabled;
            }

            set
            {
                this.AreaTemplate.IsDraperyShadesEnabled = value;
            }
        }

        public bool IsEquipmentRoom
        {
            get
            {
                return this.AreaTemplate.IsEquipmentRoom;
            }

            set
            {
                this.AreaTemplate.IsEquipmentRoom = value;
            }
        }

        public bool IsTemperatureEnabled
        {
            get
            {
                return this.AreaTemplate.IsTemperatureEnabled;
            }

            set
            {
                this.AreaTemplate.IsTemperatureEnabled = value;
            }
        }

        /// <summary>
        /// Maps onto IsTemplate on the domain object, despite the different name.
        /// </summary>
        public bool IsAreaFunctionTemplate
        {
            get
            {
                return this.AreaTemplate.IsTemplate;
            }

            set
            {
                this.AreaTemplate.IsTemplate = value;
            }
        }

        /// <summary>
        /// Chooses what backs the auto-on summary: TimeClock uses the first Raise event, Occupancy
        /// the occupancy text and GuestPresenceDetection the guest presence text. Any other value
        /// gives no summary.
        /// </summary>
        public AreaTemplateType AutoOnTemplateType
        {
            get
            {
                return this.AreaTemplate.AutoOnTemplateType;
            }

            set
            {
                // Assigns only when the value differs, so setting the same type again leaves the
                // template untouched.
                if (this.AreaTemplate.AutoOnTemplateType != value)
                {
                    this.AreaTemplate.AutoOnTemplateType = value;
                }
            }
        }

        /// <summary>
        /// Chooses what backs the auto-off summary: TimeClock, Occupancy, AfterHour or
        /// GuestPresenceDetection. It also gates fetching of AfterHourTemplateSetting.
        /// </summary>
        public AreaTemplateType AutoOffTemplateType
        {
            get
            {
                return this.AreaTemplate.AutoOffTemplateType;
            }

            set
            {
                // Assigns only when the value differs, as for auto-on.
                if (this.AreaTemplate.AutoOffTemplateType != value)
                {
                    this.AreaTemplate.AutoOffTemplateType = value;
                }
            }
        }

        /// <summary>
        /// Gates both DaylightHarvestTemplateSetting and DaylightHarvestingSummary. While it is
        /// false, the summary is the empty string.
        /// </summary>
        public bool IsDaylightHarvestingEnabled
        {
            get
            {
                return this.AreaTemplate.IsDaylightHarvestingEnabled;
            }

            set
            {
                // Assigns only when the value differs.
                if (this.AreaTemplate.IsDaylightHarvestingEnabled != value)
                {
                    this.AreaTemplate.IsDaylightHarvestingEnabled = value;
                }
            }
        }

        public AreaTemplateType AutoControlShadeTemplateType
        {
            get
            {
                return this.AreaTemplate.AutoControlShadeTemplateType;
            }

            set
            {
                if (this.AreaTemplate.AutoControlShadeTemplateType != value)
                {
                    this.AreaTemplate.AutoControlShadeTemplateType = value;
                    // Raised here directly because DomainObject_PropertyChanged does not refresh
                    // AutoShadeControlsSummary for this property name. The summary reads the type
                    // back from the template, so the new text already reflects it.
                    this.OnPropertyChanged("AutoShadeControlsSummary");
                }
            }
        }

        /// <summary>
        /// Only GuestPresenceDetection produces text in AutoTemperatureControlsSummary. Any other
        /// value leaves that summary empty.
        /// </summary>
        public AreaTemplateType AutoControlTemperatureTemplateType
        {
            get
            {
                return this.AreaTemplate.AutoControlTemperatureTemplateType;
            }

            set
            {
                // Assigns only when the value differs.
                if (this.AreaTemplate.AutoControlTemperatureTemplateType != value)
                {
                    this.AreaTemplate.AutoControlTemperatureTemplateType = value;
                }
            }
        }

        public AfterHourTemplateSettingModelView AfterHourTemplateSetting
        {
            get
            {
                // Fetched only while auto-off uses AfterHour. With any other type, the getter
                // returns whatever the field already holds, which is null until a first fetch.
                if (this.AutoOffTemplateType == AreaTemplateType.AfterHours)
                {
                    if (this.afterHourTemplateSetting == null)
                    {
                        this.afterHourTemplateSetting =
                            ModelViewCache.GetModelView<AfterHourTemplateSettingModelView>(this.AreaTemplate.AfterHoursSettings);
                        // Removing the handler before adding it keeps a single subscription, even
                        // if the cached model view's domain object was already wired to this
                        // handler.
                        this.afterHourTemplateSetting.AfterHourTemplateSetting.PropertyChanged -= this.TemplateSetting_PropertyChanged;
                        this.afterHourTemplateSetting.AfterHourTemplateSetting.PropertyChanged += this.TemplateSetting_PropertyChanged;
                    }
                }

                return this.afterHourTemplateSetting;
            }
        }

        public DaylightHarvestTemplateSettingModelView DaylightHarvestTemplateSetting
        {
            get
            {
                // Fetched only while daylight harvesting is enabled. Otherwise, the current field
                // value is returned as is.
                if (this.IsDaylightHarvestingEnabled)
                {
                    if (this.daylightHarvestTemplateSetting == null)
                    {
                        this.daylightHarvestTemplateSetting =
                            ModelViewCache.GetModelView<DaylightHarvestTemplateSettingModelView>(this.AreaTemplate.DaylightHarvestSettings);
                        // Remove then add, so the handler is attached at most once to the daylight
                        // settings object.
                        this.daylightHarvestTemplateSetting.DaylightHarvestTemplateSetting.PropertyChanged -= this.TemplateSetting_PropertyChanged;
                        this.daylightHarvestTemplateSetting.DaylightHarvestTemplateSetting.PropertyChanged += this.TemplateSetting_PropertyChanged;
                    }
                }

                return this.daylightHarvestTemplateSetting;
            }
        }

        public HyperionTemplateSettingModelView HyperionTemplateSetting
        {
            get
            {
                // Fetched only while auto shade control uses Hyperion. Otherwise, the current
                // field value is returned.
                if (this.AutoControlShadeTemplateType == AreaTemplateType.Hyperion)
                {
                    if (this.hyperionTemplateSetting == null)
                    {
                        this.hyperionTemplateSetting =
                            ModelViewCache.GetModelView<HyperionTemplateSettingModelView>(this.AreaTemplate.HyperionTemplateSettings);
                        // Remove then add, so the handler is attached at most once to the Hyperion
                        // settings object.
                        this.hyperionTemplateSetting.HyperionTemplateSetting.PropertyChanged -= this.TemplateSetting_PropertyChanged;
                        this.hyperionTemplateSetting.HyperionTemplateSetting.PropertyChanged += this.TemplateSetting_PropertyChanged;
                    }
                }

                return this.hyperionTemplateSetting;
            }
        }

        public NaturalLightOptimizerTemplateSettingsModelView NaturalLightOptimizerTemplateSettings
        {
            get
            {
                // Fetched only while auto shade control uses NaturalLightOptimizer. No change
                // handler is attached to this child.
                if (this.AutoControlShadeTemplateType == AreaTemplateType.NaturalLightOptimizer)
                {
                    if (this.naturalLightOptimizerTemplateSettings == null)
                    {
                        this.naturalLightOptimizerTemplateSettings =
                            ModelViewCache.GetModelView<NaturalLightOptimizerTemplateSettingsModelView>(
                                this.AreaTemplate.NaturalLightOptimizerTemplateSettings);
                    }
                }

                return this.naturalLightOptimizerTemplateSettings;
            }
        }

        public OccupancyTemplateSettingModelView OccupancyTemplateSetting
        {
            get
            {
                // Either auto-on or auto-off set to Occupancy allows the fetch. The template must
                // also actually hold occupancy settings, or the field stays null.
                if (this.AutoOnTemplateType == AreaTemplateType.Occupancy || this.AutoOffTemplateType == AreaTemplateType.Occupancy)
                {
                    if (this.occupancyTemplateSetting == null && this.AreaTemplate.OccupancyTemplateSettings != null)
                    {
                        this.occupancyTemplateSetting =
                            ModelViewCache.GetModelView<OccupancyTemplateSettingModelView>(this.AreaTemplate.OccupancyTemplateSettings);
                        // Remove then add, so the handler is attached at most once. Its TimeOut
                        // and IsOccupancyEnabled changes are handled there.
                        this.occupancyTemplateSetting.OccupancyTemplateSetting.PropertyChanged -= this.TemplateSetting_PropertyChanged;
                        this.occupancyTemplateSetting.OccupancyTemplateSetting.PropertyChanged += this.TemplateSetting_PropertyChanged;
                    }
                }

                return this.occupancyTemplateSetting;
            }
        }

        public TimeClockEventTemplateModelViewCollection TimeClockEventTemplateCollection
        {
            get
            {
                if (this.timeClockEventTemplateCollection == null)
                {
                    // Needed for instances made with the parameterless constructor, where
                    // InitializeMyself never built the collection.
                    this.timeClockEventTemplateCollection = new TimeClockEventTemplateModelViewCollection(this.AreaTemplate.ObservableTimeClockEventTemplates, this);
                }

                return this.timeClockEventTemplateCollection;
            }
        }

        public ObservableCollection<TimeClockEventTemplateModelView> TimeClockTemplateSettings
        {
            get
            {
                // Rebuilt on every read with at most two entries: the first Raise event, then the
                // first Lower event, in that order. Later events of the same command type are left
                // out.
                this.timeClockTemplateSettings.Clear();
                var onSetting =
                    this.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.Raise);
                if (onSetting != null)
                {
                    this.timeClockTemplateSettings.Add(onSetting);
                }

                var offSetting =
                    this.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.Lower);
                if (offSetting != null)
                {
                    this.timeClockTemplateSettings.Add(offSetting);
                }

                return this.timeClockTemplateSettings;
            }
        }

        public ObservableCollection<TimeClockEventTemplateModelView> TimeClockTemplateSettingsForColorTemperature
        {
            get
            {
                // Rebuilt on every read: the first FixedColorTemperatureLevel event, then the
                // first RelativeColorTemperatureLevel event. Either may be missing.
                this.timeClockTemplateSettingsForColorTemperature.Clear();
                var onSetting =
                    this.TimeClockEventTemplateCollection.FirstOrDefault(
                        TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.FixedColorTemperatureLevel);
                if (onSetting != null)
                {
                    this.timeClockTemplateSettingsForColorTemperature.Add(onSetting);
                }

                var offSetting =
                    this.TimeClockEventTemplateCollection.FirstOrDefault(
                        TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.RelativeColorTemperatureLevel);
                if (offSetting != null)
                {
                    this.timeClockTemplateSettingsForColorTemperature.Add(offSetting);
                }

                return this.timeClockTemplateSettingsForColorTemperature;
            }
        }

        public GuestPresenceDetectionTemplateModelView GuestPresenceDetectionTemplateSetting
        {
            get
            {
                // Fetched whatever the template types are, because the auto-on, auto-off and auto
                // temperature summaries may all read it.
                if (this.guestPresenceDetectionTemplateSetting == null)
                {
                    this.guestPresenceDetectionTemplateSetting =
                        ModelViewCache.GetModelView<GuestPresenceDetectionTemplateModelView>(this.AreaTemplate.GuestPresenceDetectionTemplateSetting);
                    // Remove then add, so the handler is attached at most once to the guest
                    // presence settings object.
                    this.guestPresenceDetectionTemplateSetting.GuestPresenceDetectionTemplate.PropertyChanged -= this.TemplateSetting_PropertyChanged;
                    this.guestPresenceDetectionTemplateSetting.GuestPresenceDetectionTemplate.PropertyChanged += this.TemplateSetting_PropertyChanged;
                }

                return this.guestPresenceDetectionTemplateSetting;
            }
        }

        /// <summary>
        /// Recomputed on every read. PropertyChanged for this name, raised on QuantumFunctions
        /// changes and on paste, is what prompts the view to read it again.
        /// </summary>
        public string QuantumFunctionSummary
        {
            get { return this.MergeQuantumFunctionsSummary(); }
        }

        /// <summary>
        /// Recomputed on every read. It is null when no additional function other than Template is
        /// set.
        /// </summary>
        public string AdditionalFunctionsSummary
        {
            get { return this.MergeAdditionalFunctionsSummary(); }
        }

        /// <summary>
        /// Recomputed on every read from the current auto-on type. It is null when that type is
        /// None or its backing setting is missing.
        /// </summary>
        public string AutoOnSummary
        {
            get { return this.CalculateAutoOnSummary(); }
        }

        /// <summary>
        /// Recomputed on every read from the current auto-off type, with the same null cases as
        /// auto-on.
        /// </summary>
        public string AutoOffSummary
        {
            get { return this.CalculateAutoOffSummary(); }
        }

        /// <summary>
        /// Recomputed on every read from the color temperature time-clock events. It is the empty
        /// string when there are none.
        /// </summary>
        public string ColorTemperatureControlSummary
        {
            get { return this.CalculateColorTemperatureControlSummary(); }
        }

        public string DaylightHarvestingSummary
        {
            get
            {
                // Reads the daylight model view straight from ModelViewCache rather than through
                // the cached field.
                if (this.IsDaylightHarvestingEnabled)
                {
                    return
                        ModelViewCache.GetModelView<DaylightHarvestTemplateSettingModelView>(this.AreaTemplate.DaylightHarvestSettings)
                            .DaylightHarvestingSummary;
                }

                return string.Empty;
            }
        }

        public string SecuredAccessOptionSummary
        {
            get { return this.CalculateSecuredAccessOptionsSummary(); }
        }

        /// <summary>
        /// Composed by the domain object itself. Only the change notification is raised here, on
        /// LightsType and IsDaylightHarvestingEnabled changes.
        /// </summary>
        public string SequenceOfOperationSummary
        {
            get { return this.AreaTemplate.SequenceOfOperationSummary; }
        }

        /// <summary>
        /// Counts schedules and wallstation buttons whose button group function type includes
        /// Lights.
        /// </summary>
        public string ManualLightControlsSummary
        {
            get { return this.CalculateManualControlsSummary(AreaControlFunctionType.ManualLightFunction); }
        }

        /// <summary>
        /// Same counting as the light summary, for controls whose function type includes Shades.
        /// </summary>
        public string ManualShadeControlsSummary
        {
            get { return this.CalculateManualControlsSummary(AreaControlFunctionType.ManualShadeFunction); }
        }

        /// <summary>
        /// Hyperion text while auto shade control uses Hyperion, otherwise the empty string.
        /// </summary>
        public string AutoShadeControlsSummary
        {
            get { return this.CalculateAutoControlsSummary(AreaControlFunctionType.AutoShades); }
        }

        /// <summary>
        /// Guest presence text while auto temperature control uses GuestPresenceDetection,
        /// otherwise the empty string.
        /// </summary>
        public string AutoTemperatureControlsSummary
        {
            get { return this.CalculateAutoControlsSummary(AreaControlFunctionType.AutoTemperature); }
        }

        public bool IsTemplateAutoGenerated
        {
            get { return this.AreaTemplate.IsTemplateAutoGenerated; }
        }

        public ManualControlTemplateSettingModelViewCollection ManualControlTemplateSettingModelViewCollection
        {
            get
            {
                if (this.manualControlTemplateSettingModelViewCollection == null)
                {
                    this.manualControlTemplateSettingModelViewCollection = new ManualControlTemplateSettingModelViewCollection(this.AreaTemplate.ObservableManualControlTemplateSettings, this);
                }

                return this.manualControlTemplateSettingModelViewCollection;
            }
        }

        public SecuredAccessTemplateSettingModelViewCollection SecuredAccessTemplateSettingModelViewCollection
        {
            get
            {
                if (this.securedAccessTemplateSettingModelViewCollection == null)
                {
                    this.securedAccessTemplateSettingModelViewCollection = new SecuredAccessTemplateSettingModelViewCollection(this.AreaTemplate.ObservableSecuredAccessTemplateSettings, this);
                }

                return this.securedAccessTemplateSettingModelViewCollection;
            }
        }

        public ReadOnlyCollection<StandAloneQSTemplateButtonGroupInfo> SecuredStandAloneQSTemplateButtonGroupInfos
        {
            get
            {
                // Passes the template's read-only list straight through, without wrapping it in
                // model views.
                return AreaTemplate.SecuredStandAloneQSTemplateButtonGroupInfos;
            }
        }

        /// <summary>
        /// Without the switch the list is 100, 75, 50, 25 and 0 percent. With the switch added,
        /// only 50, 25 and 0 remain.
        /// </summary>
        private void InitializeLightLevelValuesWithoutDaylightLevel()
        {
            // Only add the above levels if the PODCS switch is not added
            if (!this.IsPartialOccupancyDualCircuitSwitchAdded)
            {
                this.lightLevelValuesWithoutDaylightLevel.Add(new KeyValuePair<int, string>(100, "100%"));
                this.lightLevelValuesWithoutDaylightLevel.Add(new KeyValuePair<int, string>(75, "75%"));
            }

            this.lightLevelValuesWithoutDaylightLevel.Add(new KeyValuePair<int, string>(50, "50%"));
            this.lightLevelValuesWithoutDaylightLevel.Add(new KeyValuePair<int, string>(25, "25%"));
            this.lightLevelValuesWithoutDaylightLevel.Add(new KeyValuePair<int, string>(0, "0%"));
        }

        private void InitializeTimeoutValues()
        {
            // Defaults come first, in their own order. The current value is inserted among them
            // afterwards.
            foreach (KeyValuePair<int, string> keyValuePair in this.defaultTimeoutValues)
            {
                this.timeoutValues.Add(keyValuePair);
            }

            // Integer division by 60 puts the stored occupancy timeout on the scale of the list
            // keys, dropping any remainder: a stored value of 1530 gives 25.
            int currentTimeout = this.OccupancyTemplateSetting.TimeOut / 60;
            // Keys are compared alone, so a current value equal to a default adds nothing. A value
            // of zero is treated like any other and inserted before 15.
            if (!this.timeoutValues.Select(keyValuePair => keyValuePair.Key).Contains(currentTimeout))
            {
                // If timeout isn't in timeout values then find where tiemout belongs and place it in the collection.
                int index = this.timeoutValues.Count;
                // Example: with keys 15, 20 and 30 and a current value of 25, the first larger key
                // is 30 at index 2, so 25 is inserted there, giving 15, 20, 25, 30. A value of 60
                // finds no larger key and stays at the end.
                if (this.timeoutValues.Any(timeoutValue => timeoutValue.Key > currentTimeout))
                {
                    index = this.timeoutValues.IndexOf(this.timeoutValues.First(timeoutValue => timeoutValue.Key > currentTimeout));
                }

                // The display text is just the number, matching the format of the default entries.
                this.timeoutValues.Insert(index, new KeyValuePair<int, string>(currentTimeout, currentTimeout.ToString()));
            }
        }

        private void InitializeLightLevelValues()
        {
            // The lift entry goes first, with key liftCommandAsString and its localized text,
            // ahead of every percentage. The other keys are the percentages themselves.
            const int liftCommandAsString = -2;
            this.lightLevelValues.Add(new KeyValuePair<int, string>(liftCommandAsString, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Lift)));
            // Only add the above levels if the PODCS switch is not added
            if (!this.IsPartialOccupancyDualCircuitSwitchAdded)
            {
                // Omitted while the dual circuit switch is added. With the switch, the list is
                // lift, 50, 25 and 0.
                this.lightLevelValues.Add(new KeyValuePair<int, string>(100, "100%"));
                this.lightLevelValues.Add(new KeyValuePair<int, string>(75, "75%"));
            }

            this.lightLevelValues.Add(new KeyValuePair<int, string>(50, "50%"));
            this.lightLevelValues.Add(new KeyValuePair<int, string>(25, "25%"));
            this.lightLevelValues.Add(new KeyValuePair<int, string>(0, "0%"));
        }

        private string MergeAdditionalFunctionsSummary()
        {
            StringBuilder additionalFunctionTypesString = new StringBuilder();
            // The Template flag is masked out first, so a value holding only Template counts as
            // nothing set and yields null.
            AdditionalFunctionType additionalFunctionTypes = this.AdditionalFunctions & ~AdditionalFunctionType.Template;

            // we don't want to show any additional function summary if nothing is set
            if (additionalFunctionTypes == AdditionalFunctionType.None)
            {
                return null;
            }

            // Text is built as an open bracket, each set name followed by separator and space,
            // then a close bracket, with the trailing separator trimmed before closing.
            additionalFunctionTypesString.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenStringInBrackets));
            // Enum.GetValues returns members in ascending order of their unsigned value, which
            // fixes the order of the names. A member counts when all of its bits are set, so a
            // combined member is listed too whenever its parts are set.
            foreach (AdditionalFunctionType additionalFunctionType in Enum.GetValues(typeof(AdditionalFunctionType)))
            {
                if (additionalFunctionType != AdditionalFunctionType.None)
                {
                    if ((additionalFunctionTypes & additionalFunctionType) == additionalFunctionType)
                    {
                        additionalFunctionTypesString.Append(BelridorEnum.GetValueString(additionalFunctionType) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommaSeparatorWithSpace) + " ");
                    }
                }
            }

            // Drops the final two characters, which belong to the separator and space appended
            // after the last name.
            additionalFunctionTypesString.Remove(additionalFunctionTypesString.Length - 2, 2);
            additionalFunctionTypesString.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CloseStringInBrackets));

            return additionalFunctionTypesString.ToString();
        }

        private string MergeQuantumFunctionsSummary()
        {
            StringBuilder quantumFunctionTypesString = new StringBuilder();

            // None returns null rather than an empty string, so an unset value shows no brackets
            // at all. Unlike the additional summary, no flag is masked out.
            if (this.QuantumFunctions == QuantumFunctionType.None)
            {
                return null;
            }

            quantumFunctionTypesString.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OpenStringInBrackets));
            // Same scan as the additional functions summary: members in ascending value order,
            // each listed when all its bits are set in QuantumFunctions.
            foreach (QuantumFunctionType quantumFunctionType in Enum.GetValues(typeof(QuantumFunctionType)))
            {
                if (quantumFunctionType != QuantumFunctionType.None)
                {
                    if ((this.QuantumFunctions & quantumFunctionType) == quantumFunctionType)
                    {
                        quantumFunctionTypesString.Append(BelridorEnum.GetValueString(quantumFunctionType) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommaSeparatorWithSpace) + " ");
                    }
                }
            }

            // Trims the last two characters of the separator and space that follow the final name,
            // then closes the bracket.
            quantumFunctionTypesString.Remove(quantumFunctionTypesString.Length - 2, 2);
            quantumFunctionTypesString.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CloseStringInBrackets));

            return quantumFunctionTypesString.ToString();
        }

        private string CalculateAutoOnSummary()
        {
            // None gives null. A chosen type whose backing event or setting is missing also falls
            // through to the null at the end.
            if (this.AreaTemplate.AutoOnTemplateType == AreaTemplateType.None)
            {
                return null;
            }

            if (this.AreaTemplate.AutoOnTemplateType == AreaTemplateType.TimeClock)
            {
                // Only the first Raise event is summarized, the same one that
                // TimeClockTemplateSettings lists first.
                var timeClockOnTemplate =
                    this.TimeClockEventTemplateCollection.FirstOrDefault(
                        TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.Raise);
                if (timeClockOnTemplate != null)
                {
                    return timeClockOnTemplate.TimeClockEventTimeDaySummary;
                }
            }
            else if (this.AreaTemplate.AutoOnTemplateType == AreaTemplateType.Occupancy)
            {
                // Reading OccupancyTemplateSetting here may fetch and cache the occupancy model
                // view as a side effect.
                if (this.OccupancyTemplateSetting != null)
                {
                    return this.OccupancyTemplateSetting.OccupancySummary;
                }
            }
            else if (this.AreaTemplate.AutoOnTemplateType == AreaTemplateType.GuestPresenceDetection)
            {
                // Reading the property may fetch the guest presence model view from ModelViewCache
                // as a side effect.
                if (this.GuestPresenceDetectionTemplateSetting != null)
                {
                    return this.GuestPresenceDetectionTemplateSetting.GuestPresenceDetectionSummary;
                }
            }

            return null;
        }

        private string CalculateAutoOffSummary()
        {

            // None gives null. Otherwise, each branch returns text only when its backing event or
            // setting exists.
            if (this.AreaTemplate.AutoOffTemplateType == AreaTemplateType.None)
            {
                return null;
            }

            if (this.AreaTemplate.AutoOffTemplateType == AreaTemplateType.TimeClock)
            {
                // Only the first Lower event is summarized, the same one that
                // TimeClockTemplateSettings lists second.
                var timeClockOffTemplate =
                    this.TimeClockEventTemplateCollection.FirstOrDefault(
                        TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.Lower);
                if (timeClockOffTemplate != null)
                {
                    return timeClockOffTemplate.TimeClockEventTimeDaySummary;
                }
            }
            else if (this.AreaTemplate.AutoOffTemplateType == AreaTemplateType.Occupancy)
            {
                if (this.OccupancyTemplateSetting != null)
                {
                    // Auto-off with Occupancy shows the vacancy text, while auto-on shows the
                    // occupancy text from the same model view.
                    return this.OccupancyTemplateSetting.VacancySummary;
                }
            }
            else if (this.AreaTemplate.AutoOffTemplateType == AreaTemplateType.AfterHours)
            {
                // Reading the property fetches the after-hours model view here, since the auto-off
                // type is AfterHour in this branch.
                if (this.AfterHourTemplateSetting != null)
                {
                    return this.AfterHourTemplateSetting.AfterHourSummary;
                }
            }
            else if (this.AreaTemplate.AutoOffTemplateType == AreaTemplateType.GuestPresenceDetection)
            {
                if (this.GuestPresenceDetectionTemplateSetting != null)
                {
                    return this.GuestPresenceDetectionTemplateSetting.GuestPresenceDetectionSummary;
                }
            }

            return null;
        }

        private string CalculateColorTemperatureControlSummary()
        {
            // cool is the first RelativeColorTemperatureLevel event and warm the first
            // FixedColorTemperatureLevel event. When neither exists, the result is the empty
            // string.
            StringBuilder daysSummary = new StringBuilder();
            StringBuilder summary = new StringBuilder();
            object[] summaryParameters;

            var cool = this.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView =>
                                                                    TCEtemplateModelView.CommandType ==
                                                                    TimeClockEventCommandType.RelativeColorTemperatureLevel);
            var warm = this.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView =>
                                                                    TCEtemplateModelView.CommandType ==
                                                                    TimeClockEventCommandType.FixedColorTemperatureLevel);

            if (cool != null && warm != null)
            {
                // Days from both events are combined with OR, so a day set on either event is
                // listed once: day A on warm and day B on cool list both A and B.
                if (warm.DaysOfWeek != DayOfWeekTypes.None || cool.DaysOfWeek != DayOfWeekTypes.None)
                {
                    // The leading space separates the day list from the rest of the localized
                    // text.
                    daysSummary.Append(" ");
                    foreach (DayOfWeekTypes dayOfWeekTypes in Enum.GetValues(typeof(DayOfWeekTypes)))
                    {
                        if (dayOfWeekTypes != DayOfWeekTypes.None)
                        {
                            if (((warm.DaysOfWeek | cool.DaysOfWeek) & dayOfWeekTypes) == dayOfWeekTypes)
                            {
                                daysSummary.Append(BelridorEnum.GetValueString(dayOfWeekTypes) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommaSeparatorWithSpace) + " ");
                            }
                        }
                    }
                    // Removes the last two characters of the separator and space that followed the
                    // final day name.
                    daysSummary.Remove(daysSummary.Length - 2, 2);
                }

                // A non-empty day list selects the template that takes five parameters. Otherwise,
                // the default template takes four.
                if (daysSummary.Length > 0)
                {
                    // Parameter order matters to the localized template: warm level and text, cool
                    // level and text, then the day list.
                    summaryParameters = new object[] { warm.CurrentLevelValue, warm.TimeClockEventSummaryText, cool.CurrentLevelValue, cool.TimeClockEventSummaryText, daysSummary.ToString() };
                    // The formatted text is passed through VisualIdManager with
                    // MultilingualWordLength2 before it is appended.
                    summary.Append(VisualIdManager.GetManager().GetString(I18NStringKey.MultilingualWordLength2, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AreaSummaryVisualIdTemplate, summaryParameters)));
                }
                else
                {
                    summaryParameters = new object[] { warm.CurrentLevelValue, warm.TimeClockEventSummaryText, cool.CurrentLevelValue, cool.TimeClockEventSummaryText };
                    summary.Append(VisualIdManager.GetManager().GetString(I18NStringKey.MultilingualWordLength2, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultAreaSummaryVisualIdTemplate, summaryParameters)));
                }
            }

            return summary.ToString();
        }

        private string CalculateAutoControlsSummary(AreaControlFunctionType autoControlFunctionType)
        {
            // AutoShades yields text only for Hyperion, and AutoTemperature only for
            // GuestPresenceDetection.
            if (autoControlFunctionType == AreaControlFunctionType.AutoShades)
            {
                if (this.AutoControlShadeTemplateType == AreaTemplateType.Hyperion)
                {
                    // Reads the Hyperion model view straight from ModelViewCache rather than
                    // through the cached field.
                    return
                        ModelViewCache.GetModelView<HyperionTemplateSettingModelView>(this.AreaTemplate.HyperionTemplateSettings)
                            .HyperionSummary;
                }
            }
            else if (autoControlFunctionType == AreaControlFunctionType.AutoTemperature)
            {
                if (this.AutoControlTemperatureTemplateType == AreaTemplateType.GuestPresenceDetection)
                {
                    if (this.GuestPresenceDetectionTemplateSetting != null)
                    {
                        return this.GuestPresenceDetectionTemplateSetting.GuestPresenceDetectionSummary;
                    }
                }
            }

            // Any other combination gives the empty string, not null as the auto-on and auto-off
            // summaries do.
            return string.Empty;
        }

        private string CalculateManualControlsSummary(AreaControlFunctionType manualControlFunctionType)
        {
            string manualControlsSummary = string.Empty;

            // The getter always builds the collection when it is missing, so this check only
            // matters if construction itself yields null.
            if (this.ManualControlTemplateSettingModelViewCollection != null)
            {
                // A control counts for a function type when its button group's FunctionType holds
                // every bit of that type. Buttons are counted separately from schedules and
                // picture wall scenes.
                var manualControwithButtonGroup = this.ManualControlTemplateSettingModelViewCollection.Where(manualControl => (manualControl.StandAloneQSTemplateButtonGroupInfo.FunctionType & manualControlFunctionType) == manualControlFunctionType && manualControl.ControlType == ManualControlType.Column);
                var manualControschedule = this.ManualControlTemplateSettingModelViewCollection.Where(manualControl => (manualControl.StandAloneQSTemplateButtonGroupInfo.FunctionType & manualControlFunctionType) == manualControlFunctionType && (manualControl.ControlType == ManualControlType.Schedule || manualControl.ControlType == ManualControlType.PictureWallScene));
                string schedule;
                // Zero, one and more map to three different localized strings. For example, two
                // Schedule controls and one Button for Lights give Schedules and
                // NoWallstationButton1.
                if (!manualControschedule.Any())
                {
                    schedule = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoSchedule);
                }
                else if (manualControschedule.Count() == 1)
                {
                    schedule = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Schedule1);
                }
                else
                {
                    schedule = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Schedules);
                }

                string controlButton;
                if (!manualControwithButtonGroup.Any())
                {
                    controlButton = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoWallstationButtons);
                }
                else if (manualControwithButtonGroup.Count() == 1)
                {
                    controlButton = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoWallstationButton1);
                }
                else
                {
                    controlButton = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NoWallstationButtons1);
                }

                // Both parts go into one localized format, schedule text first and button text
                // second.
                manualControlsSummary = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.WallstationGroupSchdeulesCount, new object[] { schedule, controlButton });
            }

            return manualControlsSummary;
        }

        private string CalculateSecuredAccessOptionsSummary()
        {
            string securedAccessOptions = string.Empty;
            var stringReader = BelridorI18NReader.GetReader().GetInstance();

            // Distinct collapses settings that share a button group info, using that type's
            // equality. The deferred query runs again for each Count and First call.
            var securedStandAloneQSTemplateButtonGroupInfos = this.SecuredAccessTemplateSettingModelViewCollection.Select(securedAccessFunction => securedAccessFunction.StandAloneQSTemplateButtonGroupInfo).Distinct();

            // One distinct group shows its Description in brackets, several show the localized
            // multiple text, and none leaves the empty string.
            if (securedStandAloneQSTemplateButtonGroupInfos.Count() == 1)
            {
                securedAccessOptions = stringReader.GetString(I18NStringKey.OpenStringInBrackets) + securedStandAloneQSTemplateButtonGroupInfos.First().Description +
                                       stringReader.GetString(I18NStringKey.CloseStringInBrackets);
            }
            else if (securedStandAloneQSTemplateButtonGroupInfos.Count() > 1)
            {
                securedAccessOptions = stringReader.GetString(I18NStringKey.OpenStringInBrackets) + stringReader.GetString(I18NStringKey.MultipleText) + stringReader.GetString(I18NStringKey.CloseStringInBrackets);
            }

            return securedAccessOptions;
        }

        private void TemplateSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // sender is the child domain object whose PropertyChanged this handler was attached to
            // in the child getters.
            DomainObjectBase domainObject = sender as DomainObjectBase;

            if (e.PropertyName == "TimeOut")
            {
                // Removes every entry that is neither a default nor the current timeout in
                // minutes, so a custom value inserted earlier drops out. KeyValuePair compares by
                // value, and ToList takes a snapshot because the collection cannot change while it
                // is enumerated.
                foreach (var occupancyTimeOutValues in this.TimeoutValues.Where(timeoutValue => timeoutValue.Key != this.OccupancyTemplateSetting.TimeOut / 60 && !this.defaultTimeoutValues.Contains(timeoutValue)).ToList())
                {
                    this.TimeoutValues.Remove(occupancyTimeOutValues);
                }

                // The current timeout goes in sorted position when it is not already listed.
                int currentTimeout = this.OccupancyTemplateSetting.TimeOut / 60;
                if (!this.TimeoutValues.Any(timeoutValue => timeoutValue.Key == currentTimeout))
                {
                    int index = this.TimeoutValues.Count(timeoutValue => timeoutValue.Key < currentTimeout);
                    this.TimeoutValues.Insert(index, new KeyValuePair<int, string>(currentTimeout, currentTimeout.ToString()));
                }
            }

            // On deletion, the model view leaves ModelViewCache and the field is nulled. The next
            // getter read then fetches a model view for whatever setting the template holds at
            // that point.
            if (e.PropertyName == "IsDeleted" && domainObject.IsDeleted)
            {
                DomainObjectModelViewBase modelView = null;

                switch (domainObject.ObjectType)
                {
                    case ObjectType.OccupancyAreaTemplateSettings:
                        modelView = ModelViewCache.GetModelView<OccupancyTemplateSettingModelView>(domainObject);
                        if (modelView != null)
                        {
                            ModelViewCache.Remove(modelView);
                        }
                        this.occupancyTemplateSetting = null;
                        break;
                    case ObjectType.AfterHourAreaTemplateSettings:
                        modelView = ModelViewCache.GetModelView<AfterHourTemplateSettingModelView>(domainObject);
                        if (modelView != null)
                        {
                            ModelViewCache.Remove(modelView);
                        }
                        this.afterHourTemplateSetting = null;
                        break;
                    case ObjectType.DaylightHarvestTemplateSettings:
                        modelView = ModelViewCache.GetModelView<DaylightHarvestTemplateSettingModelView>(domainObject);
                        if (modelView != null)
                        {
                            ModelViewCache.Remove(modelView);
                        }
                        this.daylightHarvestTemplateSetting = null;
                        break;
                    case ObjectType.HyperionTemplateSettings:
                        modelView = ModelViewCache.GetModelView<HyperionTemplateSettingModelView>(domainObject);
                        if (modelView != null)
                        {
                            ModelViewCache.Remove(modelView);
                        }
                        this.hyperionTemplateSetting = null;
                        break;
                    case ObjectType.GuestPresenceDetectionTemplate:
                        modelView = ModelViewCache.GetModelView<GuestPresenceDetectionTemplateModelView>(domainObject);
                        if (modelView != null)
                        {
                            ModelViewCache.Remove(modelView);
                        }
                        this.guestPresenceDetectionTemplateSetting = null;
                        break;
                }
            }

            // Raising AutoOnTemplateType makes bindings reread it after the occupancy setting is
            // toggled.
            if (e.PropertyName == "IsOccupancyEnabled")
            {
                this.OnPropertyChanged("AutoOnTemplateType");
            }
        }

        public void PasteAreaTemplate(AreaTemplateModelView source)
        {
            // The source template copies its children into this template. Every summary is then
            // announced by name, because the getters recompute from the new children.
            source.AreaTemplate.CopyChildren(this.AreaTemplate);
            this.OnPropertyChanged("AutoOnSummary");
            this.OnPropertyChanged("AutoOffSummary");
            this.OnPropertyChanged("DaylightHarvestingSummary");
            this.OnPropertyChanged("HyperionSummary");
            this.OnPropertyChanged("AdditionalFunctionsSummary");
            this.OnPropertyChanged("QuantumFunctionSummary");
            this.OnPropertyChanged("ManualLightControlsSummary");
            this.OnPropertyChanged("ManualShadeControlsSummary");
            this.OnPropertyChanged("AutoShadeControlsSummary");
            this.OnPropertyChanged("AutoTemperatureControlsSummary");
            this.OnPropertyChanged("SecuredAccessOptionSummary");
            this.OnPropertyChanged("ColorTemperatureControlSummary");
        }

        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first. The branches below only add notifications and list
            // rebuilds for specific property names.
            base.DomainObject_PropertyChanged(sender, e);
            if (e.PropertyName == "IsPartialOccupancyDualCircuitSwitchAdded")
            {
                // Cleared and refilled in place, so bound controls keep the same collection
                // instance. Reading the property builds the list first if it was still null.
                this.LightLevelValues.Clear();
                this.InitializeLightLevelValues();
                this.LightLevelValuesWithoutDaylightLevel.Clear();
                this.InitializeLightLevelValuesWithoutDaylightLevel();
            }
            else if (e.PropertyName == "LightsType")
            {
                if (this.LightsType == LightsType.None)
                {
                    this.OnPropertyChanged("AutoOnSummary");
                    this.OnPropertyChanged("AutoOffSummary");
                    this.OnPropertyChanged("DaylightHarvestingSummary");
                    this.OnPropertyChanged("ManualLightControlsSummary");
                }

                this.OnPropertyChanged("ColorTemperatureControlSummary");
                this.OnPropertyChanged("SequenceOfOperationSummary");
            }
            else if (e.PropertyName == "AutoOnTemplateType" || e.PropertyName == "AutoOffTemplateType")
            {
                // TimeClockTemplateSettings is rebuilt on read, so this notification makes bound
                // views pick up the current Raise and Lower events.
                this.OnPropertyChanged("TimeClockTemplateSettings");
                this.OnPropertyChanged("GuestPresenceDetectionTemplateSetting");
                this.OnPropertyChanged("AutoOnSummary");
                this.OnPropertyChanged("AutoOffSummary");
            }
            else if (e.PropertyName == "IsDaylightHarvestingEnabled")
            {
                this.OnPropertyChanged("DaylightHarvestingSummary");
                this.OnPropertyChanged("AutoOnSummary");
                this.OnPropertyChanged("AutoOffSummary");
                this.OnPropertyChanged("SequenceOfOperationSummary");
            }
            else if (e.PropertyName == "AdditionalFunctions")
            {
                this.OnPropertyChanged("AdditionalFunctionsSummary");
                // When bit value 1024 is set in the flags, the secured-access summary is refreshed
                // as well.
                if (((int)this.AdditionalFunctions & 1024) == 1024)
                {
                    this.OnPropertyChanged("SecuredAccessOptionSummary");
                }
            }
            else if (e.PropertyName == "QuantumFunctions")
            {
                this.OnPropertyChanged("QuantumFunctionSummary");
            }
            else if (e.PropertyName == "ShadesType")
            {
                this.OnPropertyChanged("AutoShadeControlsSummary");
                this.OnPropertyChanged("ManualShadeControlsSummary");
            }
            else if (e.PropertyName == "IsTemperatureEnabled")
            {
                this.OnPropertyChanged("AutoTemperatureControlsSummary");
            }
            else if (e.PropertyName == "AutoControlShadeTemplateType" || e.PropertyName == "AutoControlTemperatureTemplateType")
            {
                // Guest presence detection may back the temperature summary, so both are
                // re-announced when either auto control type changes.
                this.OnPropertyChanged("GuestPresenceDetectionTemplateSetting");
                this.OnPropertyChanged("AutoTemperatureControlsSummary");
            }
        }

        public override string GetFullPath()
        {
            // Product configuration chooses between the full path and the path without the
            // processor system name.
            if (TorlanorConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                // DomainObject must be a ProjectDomainObjectBase at run time, or this cast throws
                // InvalidCastException.
                return ((ProjectDomainObjectBase)(object)this.DomainObject).Path.FullPathWithoutProcessorSystemName;
            }
            else
            {
                return ((ProjectDomainObjectBase)(object)this.DomainObject).Path.FullPath;
            }
        }

        public void AutoGenerate()
        {
            // Generation happens on the domain object. Any resulting summary refresh depends on
            // the change events the template raises.
            this.AreaTemplate.Generate();
        }

        public ManualControlTemplateSettingModelView AddNewManualControlTemplateSetting(ManualControlType manualControlType, AreaControlFunctionType functionType)
        {
            // The template creates and adds the setting, and the collection returns the model view
            // that wraps it.
            return this.ManualControlTemplateSettingModelViewCollection.GetModelView(this.AreaTemplate.AddNewManualControlTemplateSetting(manualControlType, functionType));
        }

        public ManualControlTemplateSettingModelView AddNewManualControlTemplateSetting(ManualControlType manualControlType, StandAloneQSTemplateButtonGroupInfo templateButtonGroupInfo)
        {
            // Same as the overload above, but the new setting is tied to a given button group info
            // instead of a function type.
            return this.ManualControlTemplateSettingModelViewCollection.GetModelView(this.AreaTemplate.AddNewManualControlTemplateSetting(manualControlType, templateButtonGroupInfo));
        }

        public SecuredAccessTemplateSettingModelView AddNewSecuredAccessTemplateSetting()
        {
            // The template creates the secured access setting, and the collection maps it to its
            // model view.
            return this.SecuredAccessTemplateSettingModelViewCollection.GetModelView(
                 this.AreaTemplate.AddNewSecuredAccessTemplateSetting());
        }
    }
}
