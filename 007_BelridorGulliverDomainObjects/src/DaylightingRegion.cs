/*
 * A region is built either by the private constructor or by FetchInternal. The constructor seeds
 * default commissioning readings and master gain and adds one or five gain groups through
 * commands. FetchInternal skips ids held by the delete manager, reuses a cached instance, and
 * otherwise fills a fresh instance from a reader row or its own query. Edits pass through
 * SetPropertyInternal, which pre-validates business rules and routes each name to a field or to a
 * setter whose side effects reach the gain groups, the parent area's commissioning flag or the
 * verify timestamp. Sensors sit in two ordered slots, the second moving up when the first is
 * removed, and are mirrored onto the links of assigned loads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The Daylighting Region is a region or zone in an area that has its own photosensor and 
    /// will ramp lights up or down based on a "Set Point" control.
    /// </summary>
    public class DaylightingRegion : ProjectDomainObjectBase
    {
        /// <summary>
        /// The Sensors object reference types have to be instance variables.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Sensor> sensor1;
        /// <summary>
        /// The Sensors object reference types have to be instance variables.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Sensor> sensor2;


        /// <summary>
        /// Filled on first use by the ChildGainGroups property; every other member reaches the list
        /// only through that property, so it is fetched once per instance.
        /// </summary>
        private GainGroupList childGainGroups = null;

        /// <summary>
        /// Indicates if daylighting region has been calibrated.
        /// </summary>
        private bool isCalibrated = false;

        /// <summary>
        /// Master Gain for the daylighting region.
        /// </summary>
        private uint? masterGain = null;

        /// <summary>
        /// Daylighting SetPoint and Gain Calibration type for Daylighting region.
        /// </summary>
        private DaylightingSetPointGainCalibrationType daylightingSetPointGainCalibrationType;

        /// <summary>
        /// Indicates if daylight curve has been establish for the daylighting region.
        /// </summary>
        private bool isDaylightCurveEstablished = false;

        /// <summary>
        /// To Access all the Daylighting Region runtime data
        /// </summary>
        private DaylightingRegionRuntimeDomainObject runtimeDaylightingRegion = null;

        /// <summary>
        /// The photo sensor reading off.
        /// </summary>
        private ushort photoSensorReadingOff;

        /// <summary>
        /// The photo sensor reading on.
        /// </summary>
        private ushort photoSensorReadingOn;

        /// <summary>
        /// Minimum Gain groups that should be in the DaylightingRegion.
        /// </summary>
        public const uint MINIMUM_CHILD_GAIN_GROUPS = 5;

        /// <summary>
        /// Photo sensor reading on property name
        /// </summary>
        private const string PhotoSensorReadingOnProperty = "PhotoSensorReadingOn";

        /// <summary>
        /// The value, between 0 and 65K to write to the processor's database
        /// when commissioning radiora daylighting.
        /// </summary>
        private ushort? verify = null;

        /// <summary>
        /// database field for processor.
        /// </summary>
        private const string VerifyProperty = "Verify";

        /// <summary>
        /// Time of the last change of the verify value.
        /// </summary>
        private DateTime? verifyTimestamp = null;


        /// <summary>
        /// Additional notes (if any) for the user.
        /// </summary>
        private string notes = null;

        /// <summary>
        /// Notes
        /// </summary>
        private const string NotesProperty = "Notes";


        //Static Constructor for registering expensive business rules
        static DaylightingRegion()
        {
            // Runs once per type, before the first instance or static member is used, so both
            // business rules are registered exactly once however many regions are created or
            // loaded.
            DaylightingRegionSensorsSpanningMultipleSystem.Create();

            // Register rule that restricts the number of links that are associated with a sensor
            MaxSensorLinkAssociationsOnLink.Create(
                typeof(AssignItemCommand),
                typeof(DaylightingRegion),
                I18NStringKey.LinkCannotBeAddedToDaylightRegionMaximumAssignedLinks);
        }

        /// <summary>
        /// Creates an instance of DaylightingRegion object type.
        /// </summary>
        private DaylightingRegion()
        {
            //Set the object type
            ObjectType = ObjectType.DaylightingRegion;
        }

        /// <summary>
        /// Overloaded constructor to create an instance of DaylightingRegion object type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The parent area.</param>
        private DaylightingRegion(string name, Area belridorParent) : base(ObjectType.DaylightingRegion, name, belridorParent)
        {
            
            // A new region starts with region-wide calibration, so MasterGain drives the gain of
            // every group until the calibration type is changed.
            this.daylightingSetPointGainCalibrationType = DaylightingSetPointGainCalibrationType.Region;

            // Readings and master gain come from the shared default commissioning values and are
            // written to fields directly, so construction raises no change events and no gain
            // propagation.
            this.photoSensorReadingOff = DefaultDayLightingCommissioningValues.Instance.DefaultPhotoSensorReadingOff;
            this.photoSensorReadingOn = DefaultDayLightingCommissioningValues.Instance.DefaultPhotoSensorReadingOff;
            this.masterGain = DefaultDayLightingCommissioningValues.Instance.DefaultMasterGain;

            // Create the first gain group
            AddNewGainGroup();

            // Dimming areas, and switching areas when the configured product-type check passes,
            // get four more groups so the region starts with five, matching
            // MINIMUM_CHILD_GAIN_GROUPS; any other daylighting type keeps the single group.
            if (belridorParent.DaylightingType == DaylightingType.Dimming 
                || (belridorParent.DaylightingType == DaylightingType.Switching
                && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct()))
            {
                for (int count = 0; count < 4; count++)
                {
                    // Each call runs through AddNewChildCommand, so every group gets the default
                    // normalized value for its sort order.
                    AddNewGainGroup();
                }
            }

            // Default DaylightCurveLevel
            this.IsDaylightCurveEstablished = true;

        }

        #region Factory Methods

        /// <summary>
        /// Creates a new daylighting region in the given area.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The parent area.</param>
        /// <returns>The created daylighting region.</returns>
        internal static DaylightingRegion Create(string name, Area belridorParent)
        {
            // The only way to build a new region outside loading, since both constructors are
            // private.
            return new DaylightingRegion(name, belridorParent);
        }

        /// <summary>
        /// Returns the cached daylighting region for the reader's row or creates it from the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The daylighting region.</returns>
        internal static DaylightingRegion CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is read first so the cache can be checked; if the region is already cached,
            // the rest of the reader's row is not used.
            return FetchInternal(GetDaylightingRegionIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches the daylighting region with the given id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The daylighting region.</returns>
        public static DaylightingRegion Fetch(uint id)
        {
            // With no reader, FetchInternal runs a database query when the id is not cached; ids
            // held by the delete manager give null.
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Loads all daylighting regions from the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidInput, new object[] { "reader" });
            }

            // Walks every result set and every row in each one; rows for regions already in the
            // cache resolve to the cached instance instead of being reloaded.
            do
            {
                while (reader.Read())
                {
                    DaylightingRegion region = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (region != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // Reading the property is enough to build the runtime object, because the
                        // getter creates it on first access; the discard keeps only that side
                        // effect.
                        _ = region.RuntimeDomainObject;
                    }
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Gets the daylighting region id from the reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>The daylighting region id.</returns>
        public static uint GetDaylightingRegionIdFromReader(IBelridorDataReader reader)
        {
            // The column is read as a nullable value, so a row whose id is null throws here
            // instead of giving zero.
            return reader.GetUInt32("DaylightingRegionID").Value;
        }

        #endregion

        #region public Properties

        /// <summary>
        /// Gets or sets the off photo sensor reading.
        /// </summary>
        /// <value>The photo sensor reading off.</value>
        public ushort PhotoSensorReadingOff
        {
            get
            {
                return this.photoSensorReadingOff;
            }
            set
            {
                // Routes through SetPropertyInternal, which pre-validates and raises the change
                // only when the new value differs from the stored one.
                SetPropertyInternal("PhotoSensorReadingOff", value);
            }
        }

        /// <summary>
        /// Gets or sets the on photo sensor reading.
        /// </summary>
        /// <value>The photo sensor reading on.</value>
        public ushort PhotoSensorReadingOn
        {
            get
            {
                return this.photoSensorReadingOn;
            }
            set
            {
                SetProperty(PhotoSensorReadingOnProperty, value);
            }
        }

        /// <summary>
        /// First sensor slot; null when no sensor is assigned.
        /// </summary>
        public Sensor Sensor1
        {
            get
            {
                return LazyLoadedSensor1;
            }
        }

        /// <summary>
        /// Second slot; it is filled only when the first is taken, and its sensor moves into the
        /// first slot when the first sensor is unassigned.
        /// </summary>
        public Sensor Sensor2
        {
            get
            {
                return LazyLoadedSensor2;
            }
        }

        /// <summary>
        /// gets the child gain groups for the DaylightingRegion
        /// </summary>
        /// <value>The child gain groups.</value>
        private GainGroupList ChildGainGroups
        {
            get
            {
                // Created and fetched on the first access; later calls return the same list,
                // including any groups added since.
                if (this.childGainGroups == null)
                {
                    this.childGainGroups = new GainGroupList(this, "ChildGainGroups");
                    this.childGainGroups.Fetch();
                }
                return this.childGainGroups;
            }
        }

        /// <summary>
        /// Gets the calibration status - true if selfcalibration is completed 
		/// false if self calibration is not done.
        /// </summary>
        /// <value><c>true</c> if the daylighting region is calibrated; otherwise,<c>false</c>.</value>
        public bool IsCalibrated
        { 
            get
            {
                return isCalibrated;
            }

            internal set
            {
                // Setting the same value does nothing, so the parent area is recomputed and the
                // object marked dirty only on a real change.
                if (this.isCalibrated != value)
                {
                    // The field is written before the parent check because
                    // UpdateParentAreaDayTimeCalibration reads IsCalibrated from every region in
                    // the area, this one included.
                    this.isCalibrated = value;
                    //Update Parent area DayTimeCalibration flag
                    UpdateParentAreaDayTimeCalibration();
                    //Raise Notification to notify that IsCalibrated has changed raise event and mark DomainObject as dirty
                    RaisePropertyChangeAndMarkDirty("IsCalibrated");
                }
            }
        }

        /// <summary>
        /// Gets the Master Gain value assigned for the daylighting region. 
        /// </summary>
        /// <value>The default daylighting gain region.</value>
        public uint? MasterGain
        {
            get
            {
                return masterGain;
            }

            internal set
            {
                // An equal value skips both the gain sync and the dirty mark.
                if (this.masterGain != value)
                {
                    this.masterGain = value;

                    // Masterchange syncs the Child GainGroupList Gain 
                    foreach (GainGroup daylightGainGroup in ChildGainGroups)
                    {
                        // Each group's gain is its normalized percentage of the master gain: a
                        // master gain of 80 and a normalized value of 50 give 80 * 50 / 100 = 40,
                        // and any fraction is dropped by the cast to uint. The field is already
                        // updated, so MasterGain here reads the new value.
                        daylightGainGroup.Gain = (uint)(this.MasterGain * daylightGainGroup.NormalizedValue / 100);
                    }

                    // Raise Notification to notify that MasterGain has changed raise event and mark DomainObject as dirty
                    RaisePropertyChangeAndMarkDirty("MasterGain");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Daylightint setpoint and Gain calibration type.
        /// </summary>
        public DaylightingSetPointGainCalibrationType DaylightingSetPointGainCalibrationType
        {
            get
            {
                return this.daylightingSetPointGainCalibrationType;
            }

            internal set
            {
                // What is propagated depends on both the old and the new type; transitions not
                // handled below, such as any move away from SwitchLeg or from GainGroup back to
                // Region, only store the new value.
                if (this.daylightingSetPointGainCalibrationType != value)
                {
                    DaylightingSetPointGainCalibrationType prevValue = this.daylightingSetPointGainCalibrationType;
                    switch (prevValue)
                    {
                        case DaylightingSetPointGainCalibrationType.Region:

                            switch (value)
                            {
                                // Leaving region-wide calibration, each group's gain is recomputed
                                // from the master gain with the same formula the MasterGain setter
                                // uses.
                                case DaylightingSetPointGainCalibrationType.GainGroup:
                                    foreach (GainGroup gainGroup in ChildGainGroups)
                                    {
                                        gainGroup.Gain = (uint)((MasterGain * gainGroup.NormalizedValue) / 100);
                                    }
                               
                                    break;

                                // Same recomputation, after which each group's new gain is also
                                // written onto every daylightable assigned to it.
                                case DaylightingSetPointGainCalibrationType.SwitchLeg:
                                    foreach (GainGroup gainGroup in ChildGainGroups)
                                    {
                                        gainGroup.Gain = (uint)((MasterGain * gainGroup.NormalizedValue) / 100);
                                        foreach(IDaylightable daylightable in gainGroup.GetAssignedDaylightables())
                                        {
                                            // Need to update gain on Daylightables directly as the gain group do not have information
                                            // of Donor on SwitchLeg which is required to update gain on switching load
                                            daylightable.SetPropertyInternal("Gain", gainGroup.Gain);
                                        }
                                    }
                                    break;
                            }
                            break;
                        case DaylightingSetPointGainCalibrationType.GainGroup:
                            // Coming from per-group calibration, the groups keep their current
                            // gains, which are only copied down to their daylightables.
                            if(value == DaylightingSetPointGainCalibrationType.SwitchLeg)
                            {
                                // Propagate gain to all daylightable
                                foreach (GainGroup gainGroup in ChildGainGroups)
                                {
                                    foreach (IDaylightable daylightable in gainGroup.GetAssignedDaylightables())
                                    {
                                        // Need to update gain on Daylightables directly as the gain group do not have information
                                        // of Donor on SwitchLeg which is required to update gain on switching load
                                        daylightable.SetPropertyInternal("Gain", gainGroup.Gain);
                                    }
                                }
                            }
                            break;
                    }
                    // The field changes only after propagation, so the switch above works from the
                    // previous type held in prevValue.
                    this.daylightingSetPointGainCalibrationType = value;
                    RaisePropertyChangeAndMarkDirty("DaylightingSetPointGainCalibrationType");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is daylight curve established].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [is daylight curve established]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDaylightCurveEstablished
        {
            get { return this.isDaylightCurveEstablished; }
            internal set
            {
                // If daylight curve is not establish then calibration is not 
                // done for the daylight region
                if (value == false)
                {
                    // Passing false always forces IsCalibrated to false, even when the curve flag
                    // is already false; passing true leaves calibration as it is.
                    SetProperty("IsCalibrated", false);
                }
                if (this.isDaylightCurveEstablished != value)
                {
                    this.isDaylightCurveEstablished = value;
                    RaisePropertyChangeAndMarkDirty("IsDaylightCurveEstablished");
                }
            }
        }

        /// <summary>
        /// Gets the runtime domain object for Daylighting Region.
        /// </summary>
        /// <value>The runtime domain object.</value>
        /// <returns>Returns the IRuntimeDomainObject instance which represents this Object type.</returns>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Built once per region and reused afterwards; LoadAllObjectsFromDB relies on this
                // getter to create it during loading.
                if (this.runtimeDaylightingRegion == null)
                {
                    this.runtimeDaylightingRegion = new DaylightingRegionRuntimeDomainObject(this);
                }
                return this.runtimeDaylightingRegion;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the verify associated with the processor.
        /// </summary>
        public ushort? Verify
        {
            get
            {
                return this.verify;
            }
            internal set
            {
                // The timestamp is refreshed only on a real change, and it takes its value from
                // DateTime.Now, the local clock.
                if (this.verify != value)
                {
                    SetProperty(VerifyProperty, value);

                    // Any time input value changes update the timestamp.
                    UpdateVerifyTimestamp();
                }
            }
        }

        /// <summary>
        /// Gets or sets the verify timestamp.
        /// </summary>
        /// <value>The verify timestamp.</value>
        public DateTime? VerifyTimestamp
        {
            get
            {
                return this.verifyTimestamp;
            }

            internal set
            {
                if (this.verifyTimestamp != value)
                {
                    // No need to trigger the timestamp again.
                    SetProperty("VerifyTimestamp", value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the additional notes (if any) for the daylight region.
        /// </summary>
        public string Notes
        {
            get
            {
                return this.notes;
            }
            internal set
            {
                // The string operator treats null and empty text as different values;
                // SetPropertyInternal later stores an empty string when given null.
                if (notes != value)
                {
                    SetProperty(NotesProperty, value);
                }
            }
        }


        #region Private Properties

        private Sensor LazyLoadedSensor1
        {
            get
            {
                // With no wrapper, the slot has never been set since construction or load, so null
                // is returned without touching a lazy reference.
                if (this.sensor1 != null)
                {
                    return this.sensor1.Value;
                }
                return null;
            }
            set
            {
                // An existing wrapper is reused and its value replaced; otherwise a new one is
                // made, even for null, so once set the field stays non-null and the getter relies
                // on the wrapper's Value.
                if (this.sensor1 != null)
                    this.sensor1.Value = value;
                else
                    this.sensor1 = new ReferenceLazyLoad<uint, ObjectType, Sensor>(value);
            }
        }

        private Sensor LazyLoadedSensor2
        {
            get
            {
                if (this.sensor2 != null)
                {
                    return this.sensor2.Value;
                }
                return null;
            }
            set
            {
                // Same reuse-or-create pattern as LazyLoadedSensor1, for the second slot.
                if (this.sensor2 != null)
                    this.sensor2.Value = value;
                else
                    this.sensor2 = new ReferenceLazyLoad<uint, ObjectType, Sensor>(value);
            }
        }

        #endregion

        #region Protected and Override Methods

        /// <summary>
        /// Fetches the daylighting region with the given id from the database.
        /// </summary>
        /// <param name="id">The id.</param>
        protected void DBFetch(uint id)
        {
            // Runs the sel_DaylightingRegion query for one id and initializes from its first row
            // only; when no row comes back, the instance stays as the parameterless constructor
            // left it.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_DaylightingRegion"))
            {
                provider.Add("@InpDaylightingRegionID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes this daylighting region from the reader's current row.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed, and fields are written directly rather than through setters,
            // so loading neither notifies listeners nor runs side effects such as gain propagation
            // or the parent-area update.
            SuppressEvent = true;
            id = GetDaylightingRegionIdFromReader(reader);
            // WhereUsedId must be present in the row, while the template columns may be null.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            this.photoSensorReadingOff = reader.GetNotNullUInt16("PhotoSensorReadingOff");
            this.photoSensorReadingOn = reader.GetNotNullUInt16(PhotoSensorReadingOnProperty);
            // The parent is not fetched now; a lazy reference holds ParentAreaID and resolves it
            // through Area.Fetch when the parent is first needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaID"), Area.Fetch));
            this.isCalibrated = reader.GetBool("IsCalibrated");
            this.isDaylightCurveEstablished = reader.GetBool("IsDaylightCurveEstablished");
            // MasterGain, Verify, VerifyTimeStamp and Notes are nullable columns and stay null
            // when the row holds none.
            this.masterGain = reader.GetUInt32("MasterGain");
            this.verify = reader.GetUInt16(VerifyProperty);
            this.verifyTimestamp = reader.GetDateTime("VerifyTimeStamp");
            this.notes = reader.GetString(NotesProperty);
            // The region is marked clean and cached before the calibration type and sensors are
            // applied, so a FetchInternal call for this id during those steps finds this instance
            // rather than building a second one.
            MarkOld();
            Cache.GetCache().Add(this);

            // Applied through the property rather than the field, so the setter's propagation runs
            // when the stored type differs from the default the instance started with; a null
            // column makes .Value throw.
            this.DaylightingSetPointGainCalibrationType = (DaylightingSetPointGainCalibrationType)reader.GetUInt16("DLSetPointGainCalibrationType").Value;

            // A sensor is attached only when its id is present, the fetch returns it and it is not
            // deleted. Passing false skips link updates and change events.
            if (reader.GetUInt32("Sensor1ID").HasValue)
            {
                Sensor firstSensor = Sensor.Fetch(reader.GetUInt32("Sensor1ID").Value);
                if (firstSensor != null && !firstSensor.IsDeleted)
                {
                    AssignSensor(firstSensor, false);
                }
            }

            // Sensor1 is assigned first, so with both valid each sensor lands in the slot it was
            // saved in; if only the second is valid, it ends up in the first slot.
            if (reader.GetUInt32("Sensor2ID").HasValue)
            {
                Sensor secondSensor = Sensor.Fetch(reader.GetUInt32("Sensor2ID").Value);
                if (secondSensor != null && !secondSensor.IsDeleted)
                {
                    AssignSensor(secondSensor, false);
                }
            }

            // A second MarkOld clears any dirty state left by the calibration-type setter, so a
            // freshly loaded region does not count as changed.
            MarkOld();
            SuppressEvent = false;
        }

        /// <summary>
        /// Deletes the child gain groups.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // Removes every gain group as part of deleting the region.
            ChildGainGroups.DeleteAll();
        }

        /// <summary>
        /// Unassigns the sensors and deletes this daylighting region.
        /// </summary>
        protected override void DeleteInternal()
        {
            // Sensors are detached before the base deletion, so each sensor drops its reference to
            // this region and links that no longer need the sensor are unassigned.
            UnassignSensorsWhenIAmDeleted();
            base.DeleteInternal();
        }

        /// <summary>
        /// Sets the value of the named property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>The old value of the property.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules are pre-validated with the property name and the proposed value
            // before any field changes; the method returns the value held before the call.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "PhotoSensorReadingOff":
                    oldValue = PhotoSensorReadingOff;
                    // Unboxing needs a boxed ushort; a boxed int or any other numeric type throws
                    // InvalidCastException here. The same holds for the on reading below.
                    if ((ushort)oldValue != (ushort)propertyValue)
                    {
                        this.photoSensorReadingOff = (ushort)propertyValue;
                        RaisePropertyChangeAndMarkDirty("PhotoSensorReadingOff");
                    }
                    break;
                case PhotoSensorReadingOnProperty:
                    oldValue = PhotoSensorReadingOn;
                    if ((ushort)oldValue != (ushort)propertyValue)
                    {
                        this.photoSensorReadingOn = (ushort)propertyValue;
                        RaisePropertyChangeAndMarkDirty(PhotoSensorReadingOnProperty);
                    }
                    break;
                case "IsCalibrated":
                    oldValue = IsCalibrated;
                    // Delegates to the property setter, so the parent area's commissioning flag is
                    // updated as well.
                    IsCalibrated = (bool)propertyValue;
                    break;
                case "MasterGain":
                    oldValue = MasterGain;
                    // Convert.ToUInt32 accepts any convertible number or numeric string in the
                    // invariant culture; a null value converts to 0 rather than clearing the gain.
                    MasterGain = Convert.ToUInt32(propertyValue, I18NManager.InvariantCulture);
                    break;
                case "DaylightingSetPointGainCalibrationType":
                    oldValue = this.DaylightingSetPointGainCalibrationType;
                    // Goes through the setter so gains are propagated according to the old and the
                    // new type.
                    this.DaylightingSetPointGainCalibrationType = (DaylightingSetPointGainCalibrationType)propertyValue;
                    break;
                case "IsDaylightCurveEstablished":
                    oldValue = IsDaylightCurveEstablished;
                    // The setter forces IsCalibrated to false whenever false is passed.
                    IsDaylightCurveEstablished = (bool)propertyValue;
                    break;
                case VerifyProperty:
                    oldValue = Verify;
                    ushort? newVerify = null;
                    if (propertyValue != null)
                    {
                        // The value is parsed from its text, so a ushort, an int or a numeric
                        // string are all accepted; text outside 0 to 65535 makes ushort.Parse
                        // throw, and null clears the value.
                        newVerify = ushort.Parse(propertyValue.ToString(), CultureInfo.InvariantCulture);
                    }
                    // The field is written directly here, so the timestamp is not refreshed on
                    // this path; only the Verify property setter updates it.
                    if (this.verify != newVerify)
                    {
                        this.verify = newVerify;
                        RaisePropertyChangeAndMarkDirty(VerifyProperty);
                    }
                    break;
                case "VerifyTimestamp":
                    oldValue = VerifyTimestamp;
                    DateTime? newTimestamp = null;
                    if (propertyValue != null)
                    {
                        // A non-null value must be a boxed DateTime, or the cast throws.
                        newTimestamp = (DateTime)propertyValue;
                    }
                    if (this.verifyTimestamp != newTimestamp)
                    {
                        this.verifyTimestamp = newTimestamp;
                        RaisePropertyChangeAndMarkDirty("VerifyTimestamp");
                    }
                    break;
                case NotesProperty:
                    oldValue = Notes;
                    // Convert.ToString turns null into an empty string, so clearing the notes this
                    // way stores empty text rather than null.
                    string newNotes = Convert.ToString(propertyValue, CultureInfo.InvariantCulture);
                    if (string.CompareOrdinal(Notes, newNotes) != 0)
                    {
                        this.notes = newNotes;
                        RaisePropertyChangeAndMarkDirty(NotesProperty);
                    }
                    break;
                default:
                    // Any other name is handled by the base class, whose return value becomes the
                    // old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Compiles the processors this daylighting region is transferred to.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // When the configured product-type check passes, only this region's own id is recorded
            // in ObjectToProcessorMap and the base processor compilation is skipped.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(Id);
                return;
            }
            base.CompileProcessorsToTransferTo();
        }

        #endregion

        #region Private Methods

        private static DaylightingRegion FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued for deletion resolve to null even when an instance is still in the cache.
            if (DeleteManager.IsContained(ObjectType.DaylightingRegion, id))
            {
                return null;
            }

            // A cached instance is returned as it is; a reader passed in is not read again.
            DaylightingRegion region = Cache.GetCache().Get(ObjectType.DaylightingRegion, id) as DaylightingRegion;
            if (region == null)
            {
                // To prevent cluttering of code the DomainObject creation is moved inside the if loop
                region = new DaylightingRegion();

                // If reader is null then fetch from DB else treat as a new region in round trip.
                if (reader == null)
                {
                    // With no reader, the region loads itself through its own database query.
                    region.DBFetch(id);
                }
                else
                {
                    // With a reader, the current row is used; on the
                    // CreateNewIfNotInCacheElseReturnCachedVersion path, the id was read from that
                    // same row.
                    region.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(region);
        }

        /// <summary>
        /// updates the BelridorParent area's corresponding property
        /// to show the daylighting calibration as done if all DaylightingRegion are Calibrated
        /// </summary>
        private void UpdateParentAreaDayTimeCalibration()
        {
            // Every region of the parent area is checked, this one with its new value. If all are
            // calibrated, DaytimeDaylightCommissioningDone is set to true, and the first
            // uncalibrated region found makes it false; an area with no regions counts as done.
            Area parentArea = this.BelridorParent as Area;
            bool isRouteCalibrationDone = true;
            foreach (DaylightingRegion daylightRegion in parentArea.GetDaylightingRegions())
            {
                if (!daylightRegion.IsCalibrated)
                {
                    isRouteCalibrationDone = false;
                    break;
                }
            }
            if (isRouteCalibrationDone)
            {
                parentArea.SetProperty("DaytimeDaylightCommissioningDone", true);
            }
            else
            {
                parentArea.SetProperty("DaytimeDaylightCommissioningDone", false);
            }
        }

        /// <summary>
        /// Assigns the default normalized value to gain group.
        /// </summary>
        /// <param name="gainGroup">The gain group.</param>
        private void AssignDefaultNormalizedValueToGainGroup(GainGroup gainGroup)
        {
            // Sort orders up to MINIMUM_CHILD_GAIN_GROUPS index the default table directly, and
            // any later group reuses entry 5, so the table needs at least six entries: sort order
            // 3 reads entry 3 and sort order 8 reads entry 5.
            if (gainGroup.SortOrder <= MINIMUM_CHILD_GAIN_GROUPS)
            {
                gainGroup.NormalizedValue =
                    DefaultDayLightingCommissioningValues.Instance.DefaultGainGroupNormalizedValues[
                        gainGroup.SortOrder];
            }
            else
            {
                gainGroup.NormalizedValue =
                    DefaultDayLightingCommissioningValues.Instance.DefaultGainGroupNormalizedValues[
                        (int)MINIMUM_CHILD_GAIN_GROUPS];
            }
        }

        /// <summary>
        /// Update Verify timestamp to the current time.
        /// </summary>
        private void UpdateVerifyTimestamp()
        {
            // The timestamp is taken in local time from DateTime.Now.
            SetProperty("VerifyTimestamp", DateTime.Now);
        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Creates gain group if the corresponding group is not created for the daylightrow number.
        /// </summary>
        /// <param name="daylightRowNumber">The daylight row number.</param>
        /// <returns></returns>
        internal GainGroup CreateGainGroupIfNotExists(uint daylightRowNumber)
        {
            // Looks for the group whose sort order equals the requested row number.
            var daylightGainGroup = this.GetChildGainGroups().FirstOrDefault(gain => gain.SortOrder == daylightRowNumber);
            if (daylightGainGroup == null)
            {
                // When none exists, groups are appended from the current count up to and including
                // the row number, and the last one added is returned: with 5 groups and row 7, the
                // loop runs for counts 5, 6 and 7 and adds three. When the list already holds more
                // groups than the row number, nothing is added and null is returned.
                for (int count = this.GetChildGainGroups().Count; count <= daylightRowNumber; count++)
                {
                    daylightGainGroup = AddNewGainGroup();
                }
            }
            return daylightGainGroup;
        }

        /// <summary>
        /// Takes every assigned load off its gain group, then unassigns a second sensor if there is
        /// one, so at most the first sensor remains.
        /// </summary>
        public void UnassignLoadsOnPrimarySensorUnassign()
        {
            //Unassign all loads 
            foreach (var daylightable in this.ObservableGainGroups.SelectMany(gain => gain.GetAssignedDaylightables()))
            {
                // Each daylightable is removed through the gain group it reports being assigned
                // to.
                daylightable.GainGroupAssignedTo.UnassignDaylightable(daylightable);
            }

            //If sensor 2 exists then the daylight sensor on daylight region should 
            //be set to primary sensor.
            if (Sensor2 != null)
            {
                UnassignSensor(Sensor2);
              
            }
        }
        #endregion
        #region Child Related Methods

        /// <summary>
        /// Adds the new child internal.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <returns>The gaingroup added</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Only gain groups can be children; any other type throws. The new group gets the
            // default normalized value for its sort order once it has been added.
            if (childObjectType == ObjectType.GainGroup)
            {
                GainGroup addedGainGroup = this.ChildGainGroups.AddNew();
                this.AssignDefaultNormalizedValueToGainGroup(addedGainGroup);
                return addedGainGroup;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAddedWithSpecifiedChildType, new object[] { typeof(DaylightingRegion).ToString() });
        }

        /// <summary>
        /// Adds the new child internal.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name">The name for the area being added.</param>
        /// <returns>The gaingroup added</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            // Named variant of the same rule, with the same default normalized value assigned
            // after the add.
            if (childObjectType == ObjectType.GainGroup)
            {
                GainGroup addedGainGroup = this.ChildGainGroups.AddNew(name);
                this.AssignDefaultNormalizedValueToGainGroup(addedGainGroup);
                return addedGainGroup;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAddedWithSpecifiedChildType, new object[] { typeof(DaylightingRegion).ToString() });
        }

        /// <summary>
        /// Adds the new child internal with index.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="index">The index.</param>
        /// <returns>The gaingroup added</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            // Inserted at the given index, then given the default normalized value for the sort
            // order it ends up with.
            if (childObjectType == ObjectType.GainGroup)
            {
                GainGroup addedGainGroup = this.ChildGainGroups.InsertNew(index);
                this.AssignDefaultNormalizedValueToGainGroup(addedGainGroup);
                return addedGainGroup;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAddedWithSpecifiedChildType, new object[] { typeof(DaylightingRegion).ToString() });
        }

        /// <summary>
        /// Adds the new child internal with index.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="index">The index.</param>
        /// <param name="name">The name of the area being added.</param>
        /// <returns>The gaingroup added</returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            // Indexed and named variant; defaults are applied the same way after the insert.
            if (childObjectType == ObjectType.GainGroup)
            {
                GainGroup addedGainGroup = this.ChildGainGroups.InsertNew(index, name);
                this.AssignDefaultNormalizedValueToGainGroup(addedGainGroup);
                return addedGainGroup;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAddedWithSpecifiedChildType, new object[] { typeof(DaylightingRegion).ToString() });
        }
        /// <summary>
        /// Moves the internal.
        /// </summary>
        /// <param name="child">The child.</param>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // Moving an existing group in keeps its normalized value; only newly added groups
            // receive defaults.
            if (child.ObjectType == ObjectType.GainGroup)
            {
                this.ChildGainGroups.Add((GainGroup)child);
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAddedWithSpecifiedChildType, new object[] { typeof(DaylightingRegion).ToString() });
        }

        /// <summary>
        /// Moves the internal.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="index">The index.</param>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            // Same as the previous overload, but the group is placed at the given index.
            if (child.ObjectType == ObjectType.GainGroup)
            {
                this.ChildGainGroups.Insert(index, (GainGroup)child);
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAddedWithSpecifiedChildType, new object[] { typeof(DaylightingRegion).ToString() });
        }

        /// <summary>
        /// Returns a read-only view of the list, triggering its first fetch when needed.
        /// </summary>
        public ReadOnlyCollection<GainGroup> GetChildGainGroups()
        {
            return ChildGainGroups.GetContents();
        }

        /// <summary>
        /// Gets the observable contents of current GainGroupList.
        /// </summary>
        /// <returns>An ObservableCollection copy of this GainGroupList's contents.</returns>
        public BelridorObservableReadOnlyCollection<GainGroup> ObservableGainGroups
        {
            // Observable view of the same list; reading it also triggers the first fetch when
            // needed.
            get { return ChildGainGroups.GetObservableContents(); }
        }

        /// <summary>
        /// Determines whether any gain group is in use.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if gain group is in use; otherwise, <c>false</c>.
        /// </returns>
        public bool InUse
        {
            get
            {
                // True as soon as any gain group has at least one assigned daylightable; a region
                // with no groups is not in use.
                return this.ObservableGainGroups.Any(gain => gain.GetAssignedDaylightables().Any());
            }
        }

        /// <summary>
        /// Add a new Child GainGroup.
        /// </summary>
        /// <returns>The created Daylighting Gain</returns>
        public GainGroup AddNewGainGroup()
        {
            //Have to pass it back to AddNewChildInternal or Command will not work
            DaylightingRegion parentObject = (DaylightingRegion)new AddNewChildCommand(this, ObjectType.GainGroup).Execute();
            // The command returns this region as the parent, and the new group is read back as the
            // last item of its list.
            return parentObject.ChildGainGroups[parentObject.ChildGainGroups.Count - 1];
        }

        /// <summary>
        /// Add a new Child GainGroup with an associated name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The created GainGroup</returns>
        public GainGroup AddNewGainGroup(string name)
        {
            //Have to pass it back to AddNewChildInternal or Command will not work
            DaylightingRegion parentObject = (DaylightingRegion)new AddNewChildCommand(this, ObjectType.GainGroup, name).Execute();
            return parentObject.ChildGainGroups[parentObject.ChildGainGroups.Count - 1];
        }

        /// <summary>
        /// Add a new Child GainGroup at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The created Daylighting Gain</returns>
        public GainGroup AddNewGainGroup(int index)
        {
            //Have to pass it back to AddNewChildInternal or Command will not work
            DaylightingRegion parentObject = (DaylightingRegion)new AddNewChildCommand(this, ObjectType.GainGroup, index).Execute();
            // The new group is read back from the index it was inserted at rather than from the
            // end.
            return parentObject.ChildGainGroups[index];
        }

        /// <summary>
        /// Add a new Child GainGroup at the specified index with an associated name.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="name">The name.</param>
        /// <returns>The created Daylighting Gain</returns>
        public GainGroup AddNewGainGroup(int index, string name)
        {
            //Have to pass it back to AddNewChildInternal or Command will not work
            DaylightingRegion parentObject = (DaylightingRegion)new AddNewChildCommand(this, ObjectType.GainGroup, name, index).Execute();
            // Read back from the given index, as in the unnamed indexed overload.
            return parentObject.ChildGainGroups[index];
        }

        /// <summary>
        /// Move a specific child DaylightingGain into the parent DaylightingRegion.
        /// </summary>
        /// <param name="child">The child DaylightingGain.</param>
        public void MoveGainGroup(GainGroup child)
        {
            new MoveChildCommand(this, child).Execute();
        }

        /// <summary>
        /// Move a specific child DaylightingGain into the parent DaylightingRegion at the appropriate index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="child">The child DaylightingGain.</param>
        public void MoveGainGroup(int index, GainGroup child)
        {
            new MoveChildCommand(this, child, index).Execute();
        }

        #endregion

        #region Sensor Associated Methods
        /// <summary>
        /// Assigns the sensor with Dayligh- Daylight Region.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        public void AssignSensor(Sensor sensor)
        {
            // Goes through AssignItemCommand, so the link-count rule registered in the static
            // constructor for that command on this type can apply.
            var args = new AssignItemCommand(this, sensor);
            args.Execute();
        }

        /// <summary>
        /// Internal use only.Performs the assignment of the given item to this instance of the object, 
        /// must be overriden in the DomainObject that wish to support Assignment of other items to them.
        /// </summary>
        /// <param name="child">The item to be assigned.</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Only sensors can be assigned, and anything else throws; this is an external
            // assignment, so links and change events are updated.
            var sensor = child as Sensor;
            if (sensor != null)
            {
                this.AssignSensor(sensor, true);
                return;
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAssignedToSpecifiedSourceType, new object[] { typeof(DaylightingRegion).ToString() });
        }

        /// <summary>
        /// Assigns the sensor to the first free sensor slot of the Daylighting Region.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <param name="calledExternally">if set to <c>true</c> [called externally].</param>
        private void AssignSensor(Sensor sensor, bool calledExternally)
        {
            // Anything other than a daylight sensor with SensorInfo is ignored without an error.
            if (sensor != null && sensor.SensorInfo != null && sensor.IsDaylightSensor)
            {
                // The first free slot is filled; when both slots are taken, the sensor is not
                // stored in either.
                if (this.LazyLoadedSensor1 == null)
                {
                    this.LazyLoadedSensor1 = sensor;
                    sensor.AddAssignedDaylightingRegion(this, calledExternally);
                    // Links and change notification are updated only for external assignments;
                    // loading from the database passes false and skips both.
                    if (calledExternally)
                    {
                        AssignDaylightingSensorOnLink(sensor);
                        RaisePropertyChangeAndMarkDirty("Sensor1");
                    }
                }
                else if (this.LazyLoadedSensor2 == null)
                {
                    this.LazyLoadedSensor2 = sensor;
                    sensor.AddAssignedDaylightingRegion(this, calledExternally);
                    if (calledExternally)
                    {
                        AssignDaylightingSensorOnLink(sensor);
                        RaisePropertyChangeAndMarkDirty("Sensor2");
                    }
                }

                //So that hash table gets updated
                sensor.PropertyChanged += new PropertyChangedEventHandler(Sensor_PropertyChanged);
            }
        }

        #region Helper Methods
        public void UnassignSensor(Sensor sensor)
        {
            if (sensor == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidInput, new object[] { "sensor" });
            }

            // When the first sensor leaves and a second exists, the second moves into the first
            // slot and both slots raise a change; otherwise only the emptied slot does. A sensor
            // in neither slot is ignored.
            if (this.LazyLoadedSensor1 != null && this.LazyLoadedSensor1 == sensor)
            {
                LazyLoadedSensor1 = null;
                if (this.LazyLoadedSensor2 != null)
                {
                    LazyLoadedSensor1 = LazyLoadedSensor2;
                    LazyLoadedSensor2 = null;
                    // The sensor's own back-reference and any link that no longer needs it are
                    // removed after the slots have been updated.
                    sensor.RemoveAssignedDaylightingRegion(this);
                    UnassignDaylightingSensorFromLink(sensor);
                    RaisePropertyChangeAndMarkDirty("Sensor2");
                    RaisePropertyChangeAndMarkDirty("Sensor1");
                }
                else
                {
                    sensor.RemoveAssignedDaylightingRegion(this);
                    UnassignDaylightingSensorFromLink(sensor);
                    RaisePropertyChangeAndMarkDirty("Sensor1");
                }

                //Handler gets added during Assignment 
                sensor.PropertyChanged -= new PropertyChangedEventHandler(Sensor_PropertyChanged);
            }
            else if (this.LazyLoadedSensor2 != null && this.LazyLoadedSensor2 == sensor)
            {
                LazyLoadedSensor2 = null;
                sensor.RemoveAssignedDaylightingRegion(this);
                UnassignDaylightingSensorFromLink(sensor);
                RaisePropertyChangeAndMarkDirty("Sensor2");

                //Handler gets added during Assignment 
                sensor.PropertyChanged -= new PropertyChangedEventHandler(Sensor_PropertyChanged);
            }
        }

        #endregion Helper Methods

        /// <summary>
        /// Unassign Sensors if I am deleted.
        /// </summary>
        private void UnassignSensorsWhenIAmDeleted()
        {
            // Sensor 2 is removed first. Removing sensor 1 first would move sensor 2 into slot 1,
            // the Sensor2 check would then find null, and that sensor would stay assigned.
            if (this.Sensor2 != null)
            {
                this.UnassignSensor(this.Sensor2);
            }
            if (this.Sensor1 != null)
            {
                this.UnassignSensor(this.Sensor1);
            }
        }

        /// <summary>
        /// Method to unassign Sensor(s) when no daylightable is assigned to the Daylight Region.
        /// </summary>
        internal void UnassignSensorsWhenNoDaylightableAssigned()
        {
            //Unassign sensors only if not deleted and not in use.
            if (!this.IsDeleted && !this.InUse)
            {
                // Reuses the deletion helper to drop both sensors, then asks the parent area to
                // update its unused regions unless the area is itself deleted.
                this.UnassignSensorsWhenIAmDeleted();
                if (!this.BelridorParent.IsDeleted)
                {
                    ((Area)BelridorParent).UpdateDaylightingForUnusedRegions(); 
                }
            }
        }

        /// <summary>
        /// Handles the DaylightingRegion and DaylightBank assignment to Links in case of multidimming load Assignment.
        /// There will be only one DaylightingRegion and DaylightingBank per link in case of multidimming load.
        /// </summary>
        private void AssignDaylightingSensorOnLink(Sensor sensor)
        {
            // Each distinct link among the loads assigned to the region gets the sensor once; the
            // list stops a link shared by several loads from being assigned twice.
            List<Link> links = new List<Link>();
            foreach (var daylightable in this.ObservableGainGroups.SelectMany(gg => gg.ObservableAssignedDaylightables))
            {
                Link link = daylightable.GetAssociatedLink();
                if (link != null && !links.Contains(link))
                {
                    link.AssignSensor(sensor);
                    links.Add(link);
                }
            }
        }

        /// <summary>
        /// Handles the DaylightingRegion and DaylightBank unassignment to Links in case of multidimming load unassignment.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        private void UnassignDaylightingSensorFromLink(Sensor sensor)
        {
            List<Link> associatedLinks = new List<Link>();

            // This is a deferred query, enumerated again by each Contains call below, so it always
            // reflects the region's current assignments.
            var daylightablesOnDaylightRegion =

            this.ObservableGainGroups.SelectMany(gg => gg.ObservableAssignedDaylightables);

            foreach (var daylightable in daylightablesOnDaylightRegion)
            {
                Link link = daylightable.GetAssociatedLink();
                if (link != null && !associatedLinks.Contains(link))
                {
                    // The sensor stays on a link while some load on that link outside this region
                    // is still assigned on the sensor; the link is unassigned only when no such
                    // load is left.
                    if (!DomainObjectUtilities.GetDaylightables(link)
                                                .Where(d => !daylightablesOnDaylightRegion.Contains(d))
                                                .Any(d => DomainObjectUtilities.IsDaylightableAssignedOnDaylightingSensor(d, sensor)))
                    {
                        link.UnassignSensor(sensor);
                    }

                    associatedLinks.Add(link);
                }
            }
        }

        #endregion Sensor Associated methods

        /// <summary>
        /// If one sensor is deleted then the other one will be unassigned automatically.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only deletion is acted on; any other property change of the sensor is ignored.
            if (e.PropertyName == "IsDeleted")
            {
                Sensor sensor = (Sensor)sender;

                // If the first sensor was deleted while a second existed, the second now sits in
                // slot 1, so Sensor1 is null below only when no sensor is left.
                UnassignSensor(sensor);

                // Raise event to update the Dimmer for the Switching, if Dimmer is alone in the region
                if (this.Sensor1 == null)
                {
                    // With no sensor left, every load is unassigned from its gain group.
                    UnassignSwitchLegOnSensorDelete();
                }
                
            }

        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written so a deleted region is still identified; every other field is
            // written only while the region is not deleted.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                //Set this object's WhereUsedId to the write objects BASE TEMPLATE ID if it's a template.
                writer.Write("WhereUsedId", GetWhereUsedId());

                //Write the template Id
                SetTemplateIDBasedOnParent();
                // Template ids are written after SetTemplateIDBasedOnParent has recomputed them
                // from the parent.
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write(nameof(TemplateReferenceID), TemplateReferenceID);
                writer.Write(nameof(TemplateInstanceNumber), TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);

                // The design revision is always sent as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                writer.Write("MasterGain", this.MasterGain);

                // Because a writer is passed, an assigned sensor's id is always written, whether
                // or not the sensor goes to a processor; an empty slot writes null.
                writer.Write("Sensor1Id", GetSensorID(Sensor1, writer));
                writer.Write("Sensor2Id", GetSensorID(Sensor2, writer));

                writer.Write("IsCalibrated", IsCalibrated);
                // The calibration type is written as a byte, while loading reads it from a 16-bit
                // column.
                writer.Write("DaylightingSetPointGainCalibrationType", (byte)this.DaylightingSetPointGainCalibrationType);

                // send as is to Processor
                writer.Write("IsDaylightCurveEstablished", this.IsDaylightCurveEstablished);

                writer.Write("PhotoSensorReadingOff", this.PhotoSensorReadingOff);
                writer.Write("PhotoSensorReadingOn", this.PhotoSensorReadingOn);

                writer.Write(DaylightingRegion.VerifyProperty, this.Verify);
                // Null notes are written as an empty string.
                writer.Write(NotesProperty, Notes ?? string.Empty);

                writer.Write("VerifyTimeStamp", this.VerifyTimestamp);
            }
        }
        #region Static Methods

        /// <summary>
        /// Determines whether the object is transferred to at least one processor.
        /// </summary>
        /// <param name="objectToCheck">The object to check.</param>
        /// <returns><c>true</c> if the object is sent to a processor; otherwise, <c>false</c>.</returns>
        private static bool IsObjectBeingSentToAProcessor(ProjectDomainObjectBase objectToCheck)
        {
            // An object counts as sent when at least one processor id is listed for transfer.
            return objectToCheck.ProcessorsToTransferToIds.Count > 0;
        }

        /// <summary>
        /// Gets the sensor ID.
        /// </summary>
        /// <param name="sensorObject">The sensor object.</param>
        /// <returns></returns>
        internal static uint? GetSensorID(Sensor sensorObject, IWriter writer = null)
        {
            uint? idToReturn = null;

            // No sensor gives null on both paths.
            if (sensorObject == null)
            {
                return idToReturn;
            }

            // Without a writer, the id is returned only when the sensor is transferred to at least
            // one processor; with a writer, it is always returned. A sensor with no processors to
            // transfer to thus gives null here but its id when writing.
            if (writer == null)
            {
                // Send the id only if daylight region is traveling down to a
                // processor as the daylight region might containt a photocell
                // object that doesn't traveling to the processor
                // eg. LRM is en-route to an indigo control
                if (DaylightingRegion.IsObjectBeingSentToAProcessor(sensorObject))
                {
                    idToReturn = sensorObject.Id;
                }
            }
            else
            {
                idToReturn = sensorObject.Id;
            }

            return idToReturn;
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            // Used during loading: LoadItem places the group in the list, and unlike the add
            // paths, no default normalized value is assigned.
            if (child.ObjectType == ObjectType.GainGroup)
            {
                this.ChildGainGroups.LoadItem((GainGroup)child);
                return;
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ItemWithTypeCannotBeAssignedToSpecifiedSourceType, new object[] { typeof(GainGroup).ToString() });
            }
        }

        /// <summary>
        /// Unassign the Switching Leg if one of the Sensor is deleted.
        /// </summary>
        private void UnassignSwitchLegOnSensorDelete()
        {
            // ToList takes a snapshot first, so unassigning loads does not change the sequence
            // being walked.
            foreach (var daylightable in this.ObservableGainGroups.SelectMany(gain => gain.GetAssignedDaylightables()).ToList())
            {
                daylightable.GainGroupAssignedTo.UnassignDaylightable(daylightable);
            }
        }
        #endregion
    }
}
