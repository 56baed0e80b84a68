/*
 * Models one HVAC schedule event: a time of day, heating and cooling set points, an enabled flag
 * and a hardware index, owned by an HvacDailySchedule whose parent is the HVAC zone. Instances
 * come either from an HvacScheduleEventInfo template through Create, or from the project database
 * through FetchInternal, which checks the delete list and the cache before reading a row with
 * InitializeFromDatabase. Every property change goes through SetProperty into SetPropertyInternal,
 * which pre-validates, stores the value and marks the object dirty. WriteProperties serialises the
 * event, and the AdjustSetPoints methods recalibrate the set points against the zone's first
 * assigned fixture.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Utilities = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    public class HvacScheduleEvent : ProjectDomainObjectBase, IComponent
    {
        #region Fields

        /// <summary>
        /// Hours and minutes are kept apart and only combined by EventTime; the range rules limit
        /// them to 0–23 and 0–59.
        /// </summary>
        private byte eventTimeHours;
        private byte eventTimeMinutes;
        private double heatSetPoint;
        private double coolSetPoint;
        /// <summary>
        /// The creation constructor never sets this, so an event built from a template starts
        /// disabled until EventEnabled or ResetToAdjustedDefaults changes it.
        /// </summary>
        private bool eventEnabled;
        /// <summary>
        /// Set only from the database or through the HardwareEventIndex setter; copying and clone
        /// comparison leave it out.
        /// </summary>
        private uint hardwareEventIndex;
        /// <summary>
        /// The template the event came from; ResetToAdjustedDefaults reads its defaults from it and
        /// WriteProperties writes its Id.
        /// </summary>
        private HvacScheduleEventInfo hvacScheduleEventInfo;

        #endregion

        #region Constructors
        /// <summary>
        /// Registers the business rules once for the type, keyed by property name: set-point checks
        /// on both set points and on EventEnabled, range checks on the time parts, and a
        /// time-uniqueness check that also runs when EventEnabled changes.
        /// </summary>
        static HvacScheduleEvent()
        {
            CheckHvacSetPointValidityRule.Create(typeof(HvacScheduleEvent), "HeatSetPoint", I18NStringKey_DomainObjects_v2.InAccurateHvacCoolSetPointMessage);
            CheckHvacSetPointValidityRule.Create(typeof(HvacScheduleEvent), "CoolSetPoint", I18NStringKey_DomainObjects_v2.InAccurateHvacHeatSetPointMessage);
            RangeValidationRules<int>.Create(typeof(HvacScheduleEvent), "EventTimeHours", I18NStringKey_DomainObjects_v2.EventTimeHoursValidityMessage, 0, 23);
            RangeValidationRules<int>.Create(typeof(HvacScheduleEvent), "EventTimeMinutes", I18NStringKey_DomainObjects_v2.EventTimeMinutesValidityMessage, 0, 59);
            CheckHvacEventTimeValidity.Create(typeof(HvacScheduleEvent), "EventTimeHours", I18NStringKey_DomainObjects_v2.HvacEventTimeUniqueCheckValidityMessage);
            CheckHvacEventTimeValidity.Create(typeof(HvacScheduleEvent), "EventTimeMinutes", I18NStringKey_DomainObjects_v2.HvacEventTimeUniqueCheckValidityMessage);
            CheckHvacEventTimeValidity.Create(typeof(HvacScheduleEvent), "EventEnabled", I18NStringKey_DomainObjects_v2.HvacEventTimeUniqueCheckValidityMessage);
            CheckHvacSetPointValidityRule.Create(typeof(HvacScheduleEvent), "EventEnabled", I18NStringKey_DomainObjects_v2.InAccurateHvacHeatSetPointMessage);

        }
        /// <summary>
        /// Used only by FetchInternal, which fills the object from the database straight
        /// afterwards.
        /// </summary>
        private HvacScheduleEvent()
            : base()
        {
            this.ObjectType = ObjectType.HvacScheduleEvent;
        }

        /// <summary>
        /// Builds a new event from template values; a null template throws before any field is set.
        /// </summary>
        private HvacScheduleEvent(string name, HvacDailySchedule belridorParent, HvacScheduleEventInfo hvacScheduleEventInfo)
            : base(ObjectType.HvacScheduleEvent, name, belridorParent)
        {
            if (hvacScheduleEventInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey_DomainObjects_v2.ComponentInfoEmpty);
            }
            // The name argument reaches only the base constructor and is then replaced here by the
            // template's event name.
            this.name = hvacScheduleEventInfo.EventName;
            this.eventTimeHours = hvacScheduleEventInfo.EventTimeHours;
            this.eventTimeMinutes = hvacScheduleEventInfo.EventTimeMinutes;
            this.heatSetPoint = hvacScheduleEventInfo.HeatSetPoint;
            this.coolSetPoint = hvacScheduleEventInfo.CoolSetPoint;
            this.hvacScheduleEventInfo = hvacScheduleEventInfo;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Only the setter is overridden and it always throws, so the name can change only through
        /// the constructor or a database load.
        /// </summary>
        public override string Name
        {
            set
            {
                throw new BelridorException(I18NStringKey_DomainObjects_v2.HvacScheduleEventsChangeMade);
            }
        }

        public Byte EventTimeHours
        {
            get
            {
                return eventTimeHours;
            }
            set
            {
                SetProperty("EventTimeHours", value);
            }
        }

        public Byte EventTimeMinutes
        {
            get
            {
                return eventTimeMinutes;
            }
            set
            {
                SetProperty("EventTimeMinutes", value);
            }
        }

        public Double HeatSetPoint
        {
            get
            {
                return heatSetPoint;
            }
            set
            {
                SetProperty("HeatSetPoint", value);
            }
        }

        public Double CoolSetPoint
        {
            get
            {
                return coolSetPoint;
            }
            set
            {
                SetProperty("CoolSetPoint", value);
            }
        }

        public Boolean EventEnabled
        {
            get
            {
                return eventEnabled;
            }
            set
            {
                SetProperty("EventEnabled", value);
            }
        }

        internal uint HardwareEventIndex
        {
            get
            {
                return hardwareEventIndex;
            }
            set
            {
                SetProperty("HardwareEventIndex", value);
            }
        }
        internal HvacScheduleEventInfo HvacScheduleEventInfo
        {
            get
            {
                return hvacScheduleEventInfo;
            }
        }

        /// <summary>
        /// Reads the grandparent (schedule, then zone) and yields null when that object is not an
        /// HVACZone.
        /// </summary>
        public HVACZone HVACZone
        {
            get { return this.BelridorParent.BelridorParent as HVACZone; }
        }

        // This is the time in minutes since midnight
        public ushort EventTime
        {
            // Example: 7 hours and 30 minutes give 7 * 60 + 30 = 450; the largest valid time,
            // 23:59, gives 1439, well within ushort.
            get
            {
                return (ushort)((this.EventTimeHours * 60) + this.EventTimeMinutes);
            }
        }
        #endregion

        #region Fetch
        // Looks for the object in the cache first
        // If the object not found in the Cache, new object is created and initialized
        // GetHvacScheduleEventIdFromReader can be used to get the HvacScheduleEvent Id from the reader and then call fetch on it which will call 
        // the new object creation and DBFetch method
        // In case a reader is specified it is used to create the new object from the database
        private static HvacScheduleEvent FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            //if object is in deleted list, it cannot be fethced, even if it was already in the cache. Handled by IsContained function
            if (DeleteManager.IsContained(ObjectType.HvacScheduleEvent, id))
            {
                return null;
            }

            //lookup the cache first, only if not in cache, create new from DB
            HvacScheduleEvent newHvacScheduleEvent = Cache.GetCache().Get(ObjectType.HvacScheduleEvent, id) as HvacScheduleEvent;

            // On a cache miss an empty object is built and filled either by its own query or from
            // the caller's current reader row.
            if (newHvacScheduleEvent == null)
            {
                newHvacScheduleEvent = new HvacScheduleEvent();

                // With no reader the row is read by id; a reader is already positioned on the row,
                // so its id has been read from it.
                if (reader == null)
                    newHvacScheduleEvent.DBFetch(id);
                else
                    newHvacScheduleEvent.InitializeFromDatabase(reader);
            }

            return ValidateAndReturn(newHvacScheduleEvent);
        }

        /// <summary>
        /// The name given here is passed on but then overwritten by the template's event name.
        /// </summary>
        internal static HvacScheduleEvent Create(string name, HvacDailySchedule belridorParent, HvacScheduleEventInfo hvacScheduleEventInfo)
        {
            return new HvacScheduleEvent(name, belridorParent, hvacScheduleEventInfo);
        }

        /// <summary>
        /// Reads the id from the current row, so the reader must already be positioned on a row.
        /// </summary>
        internal static HvacScheduleEvent CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetHvacScheduleEventIdFromReader(reader), reader);
        }

        // This is the factory pattern fetch
        public static HvacScheduleEvent Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }

        // Function to be used to get the HvacScheduleEventID from a reader and then fetch an HvacScheduleEvent object from it
        // Callers of the Fetch method can also use this for getting the id
        public static UInt32 GetHvacScheduleEventIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("HvacScheduleEventID").Value;
        }

        /// <summary>
        /// Runs the stored procedure for one id; when no row comes back the object keeps its
        /// default fields and is not added to the cache, since only InitializeFromDatabase adds it.
        /// </summary>
        protected void DBFetch(UInt32 id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_HvacScheduleEvent"))
            {
                dbProvider.Add("@InpHvacScheduleEventID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// The event owns no child objects, so there is nothing to delete below it.
        /// </summary>
        protected override void DeleteDescendants()
        {

        }
        #endregion

        #region Protected/Internal Methods

        #region DB
        /// <summary>
        /// Fills every field straight from the row without going through SetProperty, so no
        /// validation or dirty marking happens; events stay suppressed until the object is marked
        /// old and cached.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            this.id = HvacScheduleEvent.GetHvacScheduleEventIdFromReader(reader);

            UInt32 whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // Where-used is set from the id read above; the template ids are assigned just before
            // it.
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            this.eventTimeHours = reader.GetByte("EventTimeHours");
            this.eventTimeMinutes = reader.GetByte("EventTimeMinutes");
            this.heatSetPoint = reader.GetDouble("HeatSetPoint");
            this.coolSetPoint = reader.GetDouble("CoolSetPoint");
            this.eventEnabled = reader.GetBool("EventEnabled");
            this.hardwareEventIndex = reader.GetNotNullUInt32("HardwareEventIndex");
            // The template is fetched eagerly by its id, while the parent schedule below is
            // resolved lazily.
            this.hvacScheduleEventInfo = HvacScheduleEventInfo.Fetch((UInt32)reader.GetNotNullInt32("HvacScheduleEventInfoID"));
            // The parent is wrapped in a lazy reference that calls HvacDailySchedule.Fetch with
            // ParentID only when first used.
            this.SetParent(new ReferenceLazyLoad<UInt32, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), HvacDailySchedule.Fetch));

            // Marking old before caching means later fetches get a clean, non-new object from the
            // cache.
            MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }
        #endregion

        #region Copyable

        /// <summary>
        /// Copies the five user-editable values through the public setters, so each assignment goes
        /// through SetProperty on the target; the hardware index and template are not copied.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            HvacScheduleEvent targetItem = (HvacScheduleEvent)target;
            targetItem.CoolSetPoint = this.CoolSetPoint;
            targetItem.EventEnabled = this.EventEnabled;
            targetItem.EventTimeHours = this.EventTimeHours;
            targetItem.EventTimeMinutes = this.EventTimeMinutes;
            targetItem.HeatSetPoint = this.HeatSetPoint;
        }

        /// <summary>
        /// Compares the same five values that CopySingleChildPropertyInternal copies; set points
        /// are compared with exact double equality.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            HvacScheduleEvent theClone = (HvacScheduleEvent)cloneDomainObject;

            if (theClone.CoolSetPoint != this.CoolSetPoint ||
                theClone.EventEnabled != this.EventEnabled ||
                theClone.EventTimeHours != this.EventTimeHours ||
                theClone.EventTimeMinutes != this.EventTimeMinutes ||
                theClone.HeatSetPoint != this.HeatSetPoint)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Paste
        /// <summary>
        /// Returns the value held before the change, whether or not it changed; an equal new value
        /// raises no event and leaves the object clean.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            //run all the pre commit time validation rules
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "EventTimeHours":
                    //The previous point and the new point to be assigned
                    Object rawProperty = this.EventTimeHours;
                    // Convert.ToByte throws OverflowException for values outside 0–255 before any
                    // field changes.
                    Byte newEventTimeHours = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);

                    if (this.eventTimeHours != newEventTimeHours)
                    {
                        this.eventTimeHours = newEventTimeHours;

                        this.RaisePropertyChangeAndMarkDirty(propertyName);

                    }
                    return rawProperty;

                case "EventTimeMinutes":
                    //The previous point and the new point to be assigned
                    Object rawPropertyTarget = this.EventTimeMinutes;
                    Byte newEventTimeMinutes = Convert.ToByte(propertyValue, CultureInfo.InvariantCulture);

                    if (this.eventTimeMinutes != newEventTimeMinutes)
                    {
                        this.eventTimeMinutes = newEventTimeMinutes;

                        this.RaisePropertyChangeAndMarkDirty(propertyName);

                    }

                    return rawPropertyTarget;

                case "HeatSetPoint":
                    //The previous point and the new point to be assigned
                    Object rawPropertyRetVal = this.HeatSetPoint;
                    Double newHeatSetPoint = Convert.ToDouble(propertyValue, CultureInfo.InvariantCulture);

                    if (this.heatSetPoint != newHeatSetPoint)
                    {
                        this.heatSetPoint = newHeatSetPoint;

                        this.RaisePropertyChangeAndMarkDirty(propertyName);

                        // In a single-set-point zone the cool set point is forced to the same
                        // value and its own change event is raised; example: setting heat to 70
                        // also makes cool 70.
                        if (this.HVACZone.DoesSupportSingleSetPoint)
                        {
                            this.coolSetPoint = newHeatSetPoint;
                            this.RaisePropertyChangeAndMarkDirty("CoolSetPoint");
                        }
                    }

                    return rawPropertyRetVal;
                case "CoolSetPoint":
                    //The previous point and the new point to be assigned
                    Object rawPropertyRet = this.CoolSetPoint;
                    Double newCoolSetPoint = Convert.ToDouble(propertyValue, CultureInfo.InvariantCulture);

                    if (this.coolSetPoint != newCoolSetPoint)
                    {
                        this.coolSetPoint = newCoolSetPoint;

                        this.RaisePropertyChangeAndMarkDirty(propertyName);
                        // The mirror of the heat case: a new cool value is copied into the heat
                        // set point in a single-set-point zone.
                        if (this.HVACZone.DoesSupportSingleSetPoint)
                        {
                            this.heatSetPoint = newCoolSetPoint;
                            this.RaisePropertyChangeAndMarkDirty("HeatSetPoint");
                        }
                    }

                    return rawPropertyRet;
                case "EventEnabled":
                    //The previous point and the new point to be assigned
                    Object rawPropertyRetValue = this.EventEnabled;
                    Boolean newEventEnabledValue = Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture);

                    if (this.eventEnabled != newEventEnabledValue)
                    {
                        this.eventEnabled = newEventEnabledValue;
                        this.RaisePropertyChangeAndMarkDirty(propertyName);
                    }

                    return rawPropertyRetValue;

                // Internal property; it is set like the others but is not part of copying or clone
                // checks.
                case "HardwareEventIndex":
                    //The previous point and the new point to be assigned
                    Object rawPropertyRetVal1 = this.HardwareEventIndex;
                    UInt32 newHardwareEventIndex = Convert.ToUInt32(propertyValue, CultureInfo.InvariantCulture);

                    if (this.hardwareEventIndex != newHardwareEventIndex)
                    {
                        this.hardwareEventIndex = newHardwareEventIndex;
                        this.RaisePropertyChangeAndMarkDirty(propertyName);
                    }

                    return rawPropertyRetVal1;

                default:
                    {
                        // Any other property name is handled by the base class.
                        return base.SetPropertyInternal(propertyName, propertyValue);
                    }
            }
        }
        #endregion
        #region Delete
        /// <summary>
        /// Schedule events can never be deleted on their own from outside.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            return false;
        }
        #endregion
        #endregion

        #region Public Methods
        /// <summary>
        /// True only when the grandparent is a PhantomHVACZone.
        /// </summary>
        public bool IsAssociatedWithPhantomHvacZone
        {
            get
            {
                return this.BelridorParent.BelridorParent is PhantomHVACZone;
            }
        }

        /// <summary>
        /// Unlike the HVACZone property, this searches for the zone ancestor and yields false when
        /// there is none.
        /// </summary>
        public Boolean DoesSupportSingleSetPoint
        {
            get
            {
                HVACZone hvacZone = GetAncestorObject(ObjectType.HVACZone) as HVACZone;
                return (hvacZone != null) && hvacZone.DoesSupportSingleSetPoint;
            }
        }
        #endregion

        #region Write Properties
        /// <summary>
        /// A deleted event writes only its Id; everything below is skipped.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Template ids are recomputed from the parent before they are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (UInt16)ObjectType);
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
                UInt16 designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);

                // ComponentNumberInCommunicationsMaster differs from ComponentNumber only for
                // deleted objects, which never reach this branch.
                writer.Write("ComponentNumber", CalculateComponentNumber());

                writer.Write("ComponentNumberInCommunicationsMaster", CalculateComponentNumberInCommunicationsMaster());

                // A null device id is written when the parent schedule has no communications
                // master.
                if (CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", default(Int32?));
                }

                writer.Write("Name", Name);
                writer.Write("EventTimeHours", EventTimeHours);
                writer.Write("EventTimeMinutes", EventTimeMinutes);
                writer.Write("EventTime", EventTime);
                // Each set point is written twice: once converted for the processor by
                // ConvertToQ87Format and once as the raw double.
                writer.Write("HeatSetPoint_Processor", Utilities.ConvertToQ87Format(HeatSetPoint));
                writer.Write("CoolSetPoint_Processor", Utilities.ConvertToQ87Format(CoolSetPoint));
                writer.WriteDouble("HeatSetPoint", HeatSetPoint);
                writer.WriteDouble("CoolSetPoint", CoolSetPoint);
                writer.Write("EventEnabled", EventEnabled);
                writer.Write("HardwareEventIndex", HardwareEventIndex);
                writer.Write("HvacScheduleEventInfoID", HvacScheduleEventInfo.Id);
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// Walks every result set of the reader and caches an event for each row, reusing any
        /// cached instance; a null reader throws.
        /// </summary>
        public static new void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey_Gulliver.IsNull, new object[] { "reader" });

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Taken from the parent schedule; the cast assumes the parent is an HvacDailySchedule.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                return (this.BelridorParent as HvacDailySchedule).CommunicationsMasterDevice;
            }
        }

        /// <summary>
        /// Returns 0 when there is no communications master; otherwise the zone's component info
        /// maps the schedule's sort order and this event's sort order to a number.
        /// </summary>
        public ushort CalculateComponentNumber()
        {
            ushort componentNumber = 0;
            if (CommunicationsMasterDevice != null)
            {
                HvacScheduleEventComponentInfo componentInfo = (this.BelridorParent.BelridorParent as HVACZone).HvacScheduleEventComponentInfo;
                uint scheduleSortOrder = (uint)(this.BelridorParent as HvacDailySchedule).SortOrder;
                componentNumber = (ushort)componentInfo.GetComponentNumber(scheduleSortOrder, (uint)SortOrder);
            }
            return componentNumber;
        }

        /// <summary>
        /// Deleted events always report component number 0.
        /// </summary>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            if (IsDeleted)
            {
                return 0;
            }
            return CalculateComponentNumber();
        }

        /// <summary>
        /// Does nothing when the zone has no assigned fixture, so the set points keep their current
        /// values.
        /// </summary>
        private void AdjustSetPoints(double heat, double cool)
        {
            Fixture fixtureWithAssociatedHVAC = this.GetCorrespondingFixture();
            if (fixtureWithAssociatedHVAC != null)
            {
                // Adjust heat and cool setpoints by the fixture calibration values
                fixtureWithAssociatedHVAC.CalibrateSetpoints(ref heat, ref cool);

                // Set the setpoints using the adjusted values
                using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                {
                    // Both setters run with validations suspended; in a single-set-point zone the
                    // second assignment mirrors cool into heat, so the pair ends equal to the
                    // calibrated cool value.
                    this.HeatSetPoint = heat;
                    this.CoolSetPoint = cool;
                }
            }
        }

        /// <summary>
        /// If the Phantom HVAC Zone is associated with a stageable Packaged HVAC Unit in design studio,
        /// then we check for the fixture existing within it.
        /// </summary>
        /// <returns></returns>
        private Fixture GetCorrespondingFixture()
        {
            // Takes the first fixture assigned to the grandparent zone.
            return (this.BelridorParent.BelridorParent as HVACZone).GetFirstAssignedFixture();
        }

        /// <summary>
        /// Adjusts the current set points by the calibration of the assigned fixture
        /// </summary>
        public void AdjustSetPoints()
        {
            // Calibrates the current set points rather than the template defaults.
            AdjustSetPoints(this.HeatSetPoint, this.CoolSetPoint);
        }

        /// <summary>
        /// Rounds the set points up to whole degrees Celsius
        /// </summary>
        internal void AdjustSetpointsToIntegerValueInternal()
        {
            // Converts the cool set point to Celsius and rounds it to the nearest half degree;
            // example: 22.3 °C gives Math.Round(44.6) / 2 = 22.5.
            double hvacESCoolSetPointInCelsius = (TemperatureConverter.GetAbsoluteCelsius(this.CoolSetPoint) * 2) / 2;
            hvacESCoolSetPointInCelsius = Math.Round(hvacESCoolSetPointInCelsius * 2) / 2;

            // Only a half-degree result is rounded up and written back: 22.5 becomes 23 and is
            // converted back with GetAbsoluteFahrenheit; 22.2 rounds to 22.0 and the property is
            // left untouched.
            if ((hvacESCoolSetPointInCelsius % 1) != 0)
            {
                hvacESCoolSetPointInCelsius = Math.Ceiling(hvacESCoolSetPointInCelsius);
                this.CoolSetPoint = TemperatureConverter.GetAbsoluteFahrenheit(hvacESCoolSetPointInCelsius);
            }

            // The heat set point is adjusted only when there is no zone or the zone keeps separate
            // set points; otherwise heat already mirrors cool.
            var zone = this.BelridorParent.BelridorParent as HVACZone;
            if (zone == null || !zone.DoesSupportSingleSetPoint)
            {
                double hvacESHeatSetPointInCelsius = (TemperatureConverter.GetAbsoluteCelsius(this.HeatSetPoint) * 2) / 2;
                hvacESHeatSetPointInCelsius = Math.Round(hvacESHeatSetPointInCelsius * 2) / 2;

                if ((hvacESHeatSetPointInCelsius % 1) != 0)
                {
                    hvacESHeatSetPointInCelsius = Math.Ceiling(hvacESHeatSetPointInCelsius);
                    this.HeatSetPoint = TemperatureConverter.GetAbsoluteFahrenheit(hvacESHeatSetPointInCelsius);
                }
            }
        }

        /// <summary>
        /// Restores the enabled flag (off by default) and the template's time, then recalibrates
        /// the template's set points; with no fixture the set points are left as they are.
        /// </summary>
        internal void ResetToAdjustedDefaults(bool enableEvent = false)
        {
            this.EventEnabled = enableEvent;
            this.EventTimeHours = this.hvacScheduleEventInfo.EventTimeHours;
            this.EventTimeMinutes = this.hvacScheduleEventInfo.EventTimeMinutes;
            this.AdjustSetPoints(this.hvacScheduleEventInfo.HeatSetPoint, this.hvacScheduleEventInfo.CoolSetPoint);
        }
        #endregion
    }
}
