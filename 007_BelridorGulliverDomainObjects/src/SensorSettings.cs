/*
 * Holds one motion sensor's sensitivity, timeout and mode as a project domain object, owned by a
 * project, area or enclosure device. Instances are built through Create for new objects, or
 * through FetchInternal, which returns the cached object or reads the database row and caches it.
 * Changes go through SetProperty into SetPropertyInternal, which runs business-rule prevalidation,
 * updates the field and raises change notifications that mark the object dirty. WriteProperties
 * emits the same columns that InitializeFromDatabase reads, so the two must stay in step. The
 * timeout is stored in tens of seconds and exposed in whole minutes.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Infrastructure.CachingFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.ReferenceLazyLoad;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.DatabaseFramework;
    using Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;

    /// <SUMMARY>
    /// Sensor-Sensor Settings Class
    /// </SUMMARY>
    public class SensorSettings : ProjectDomainObjectBase
    {
        #region Fields

        /// <summary>
        /// Field storing motion sensitivity
        /// </summary>
        private MotionSensitivityType sensitivity = MotionSensitivityType.Default;

        /// <summary>
        /// Field storing timeout in tens of seconds
        /// </summary>
        private ushort timeoutInTensOfSeconds = 90;
        /// <summary>
        /// Field storing Sensor Mode type
        /// </summary>
        private SensorModeType sensorModeType = SensorModeType.Automatic;

        #endregion

        #region Constants

        //maximum timeout in minutes
        public const ushort MaxTimeoutInMinutes = 30;

        #endregion

        #region Public Properties

        /// <summary>
        /// This property would provide the Motion Sensitivity of the Motion Sensor.
        /// </summary>
        public MotionSensitivityType Sensitivity
        {
            get
            {
                // Returns the stored field directly; the default is MotionSensitivityType.Default
                // until a row is loaded or a value is set.
                return sensitivity;
            }
            set
            {
                // Routed through SetPropertyInternal so the rule check, change event and dirty
                // marking all happen; the field is not assigned here.
                this.SetProperty("Sensitivity", value);
            }
        }

        /// <summary>
        /// This property would provide the Timeout value of the Motion Sensor.
        /// </summary>
        public ushort TimeoutInTensOfSeconds
        {
            get
            {
                // Raw stored value, which is also the unit persisted by WriteProperties; the
                // default 90 is 15 minutes.
                return timeoutInTensOfSeconds;
            }
        }

        /// <summary>
        /// This property would provide the Timeout value of the Motion Sensor.
        /// </summary>
        public ushort TimeoutInMinutes
        {
            get
            {
                // Integer division truncates, so a stored 95 reads as 15 minutes, the same as 90.
                // By the same unit, MaxTimeoutInMinutes of 30 corresponds to a stored 180.
                return (ushort)(timeoutInTensOfSeconds / 6);
            }

            set
            {
                // The minutes value is converted to tens of seconds inside SetPropertyInternal,
                // not here.
                this.SetProperty("TimeoutInMinutes", value);
            }
        }

        /// <summary>
        /// This property would provide the Sensor Mode of the Motion Sensor.
        /// </summary>
        public SensorModeType SensorModeType
        {
            get
            {
                return sensorModeType;
            }
            set
            {
                this.SetProperty("SensorModeType", value);
            }
        }

        /// <summary>
        /// This is an override for a read-only property called SortOrder.
        /// SensorSettings is assigned a sort order of 0 so that it always stays
        /// on top of its siblings in the left UI Pane.
        /// </summary>
        public override int SortOrder
        {
            get
            {
                return sortOrder;
            }

            internal set
            {
                // Raises SortOrder only on an actual change, so assigning the current value is
                // silent.
                if (sortOrder != value)
                {
                    sortOrder = value;
                    OnPropertyChanged("SortOrder");
                }
            }
        }

        #endregion

        #region Constructor

        /// <SUMMARY>
        /// Constructor
        /// </SUMMARY>
        private SensorSettings()
        {
            // Used only by FetchInternal, which fills the remaining state from a reader through
            // InitializeFromDatabase.
            this.ObjectType = ObjectType.SensorSettings;
        }

        /// <SUMMARY>
        /// Constructor used to create new SensorSettings instance
        /// </SUMMARY>
        /// <PARAM name="name">Name of the object</PARAM>
        /// <PARAM name="belridorParent">Parent object</PARAM>
        private SensorSettings(string name, ProjectDomainObjectBase belridorParent) :
            base(
            ObjectType.SensorSettings,
            name,
            belridorParent)
        {
        }

        #endregion

        #region Create

        /// <SUMMARY>
        /// Factory method to create new SensorSettings instance
        /// </SUMMARY>
        /// <PARAM name="name">Name of the object</PARAM>
        /// <PARAM name="belridorParent">Parent object</PARAM>
        /// <RETURNS></RETURNS>
        internal static SensorSettings Create(string name, ProjectDomainObjectBase belridorParent)
        {
            // The object is not read from or written to the database here; persistence happens
            // later through WriteProperties.
            return new SensorSettings(name, belridorParent);
        }

        #endregion

        #region MetaData

        #region OnObjectLoadedFromDB

        // This method is used to Load all the SensorSettings objects for a project at the time when parent objects are loaded.
        // This will create better performance since we need to load all the SensorSettings belonging to project.
        // This is used from LoadAllObjectsForProject method of ProjectDomainObject class.
        /// <SUMMARY>
        /// Method to load all objects from sql reader
        /// </SUMMARY>
        /// <PARAM name="reader"></PARAM>
        internal static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected before any looping, so callers get the argument exception
            // rather than a null dereference.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidParameterP0AppliedForMethodP1, "reader");
            }

            // Walks every result set the reader returns, not just the first, materialising each
            // row; rows already cached are returned from the cache and left unchanged.
            do
            {
                while (reader.Read())
                {
                    // The cache-or-create result is discarded; the call is made only so every row
                    // ends up in the cache.
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #endregion OnObjectLoadedFromDB

        #endregion MetaData

        #region Fetch

        /// <SUMMARY>
        /// Factory method to fetch existing SensorSettings object
        /// </SUMMARY>
        /// <PARAM name="id">Id of the object</PARAM>
        /// <RETURNS></RETURNS>
        public static SensorSettings Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <SUMMARY>
        /// Method to create new SensorSettings object if not already in cache whilst
        /// reading data from db reader
        /// </SUMMARY>
        /// <PARAM name="reader"></PARAM>
        /// <RETURNS></RETURNS>
        internal static SensorSettings CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetObjectIdFromReader(reader), reader);
        }

        /// <SUMMARY>
        /// Gets ObjectId from db reader
        /// </SUMMARY>
        private static uint GetObjectIdFromReader(IBelridorDataReader reader)
        {
            // Nullable.Value throws InvalidOperationException if the column is null, so every row
            // must carry an id.
            return reader.GetUInt32("SensorSettingsID").Value;
        }

        /// <SUMMARY>
        /// Private/internal method to fetch existing SensorSettings object
        /// </SUMMARY>
        /// <PARAM name="id">Id of the object</PARAM>
        /// <RETURNS></RETURNS>
        private static SensorSettings FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Objects waiting in the delete manager are treated as gone, so both Fetch and reader
            // loading return null for them, even if they are cached or still in the database.
            if (DeleteManager.IsContained(ObjectType.SensorSettings, id))
            {
                return null;
            }

            // A cached instance wins over the reader row, so repeated loads never replace an
            // object that may hold unsaved changes.
            SensorSettings objSensorSettings =
                (SensorSettings)Cache.GetCache().Get(ObjectType.SensorSettings,
                                                                   id);
            if (objSensorSettings == null)
            {
                objSensorSettings = new SensorSettings();

                // With no reader, one row is queried by id. With a reader, its current row is
                // used, so the caller must already have called Read.
                if (reader == null)
                {
                    using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_SensorSettings"))
                    {
                        db.Add("@SensorSettingsID", new uint?(id));
                        reader = db.ExecuteReader();
                        // If no row comes back, the new object is left uninitialised and is not
                        // added to the cache before being passed on.
                        if (reader.Read())
                        {
                            objSensorSettings.InitializeFromDatabase(reader);
                        }
                    } //End of Using
                } //End of if (reader == null)
                else
                {
                    objSensorSettings.InitializeFromDatabase(reader);
                }
            } //End of if (objSensorSettings == null)

            // Both the cached path and the freshly loaded path end here.
            return ValidateAndReturn(objSensorSettings);
        }

        #endregion Fetch

        #region Setter

        /// <SUMMARY>
        /// Overridden SetProperty method of DomainObjectBase
        /// </SUMMARY>
        /// <PARAM name="propertyName"></PARAM>
        /// <PARAM name="propertyValue"></PARAM>
        /// <RETURNS></RETURNS>
        /// <EXCEPTION cref="Infrastructure.ExceptionFramework.BelridorInvalidArgumentException">Thrown when given propertyName is invalid</EXCEPTION>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldVal;
            // Prevalidate the Property being Set to see if it has any business rules associated with it.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), (IDomainObject)this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "Sensitivity":
                    oldVal = this.Sensitivity;
                    // Equal values break out without events, so setting the current value never
                    // marks the object dirty; the old value is still returned.
                    if (this.sensitivity == (MotionSensitivityType)propertyValue)
                    {
                        break;
                    }

                    this.sensitivity = (MotionSensitivityType)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty("Sensitivity");
                    break;

                case "TimeoutInMinutes":
                    oldVal = this.TimeoutInMinutes;
                    // Minutes are scaled by six into tens of seconds, e.g. 20 minutes becomes 120.
                    // The unboxing cast requires a boxed ushort, and the product is narrowed to
                    // ushort, so inputs above 10922 wrap around.
                    if (this.timeoutInTensOfSeconds == (ushort)(((ushort)propertyValue) * 6))
                    {
                        break;
                    }

                    this.timeoutInTensOfSeconds = (ushort)(((ushort)propertyValue) * 6);
                    this.RaisePropertyChangeAndMarkDirty("TimeoutInMinutes");
                    // Both properties read the same field, so listeners of either name are
                    // notified.
                    this.RaisePropertyChangeAndMarkDirty("TimeoutInTensOfSeconds");
                    break;

                case "SensorModeType":
                    oldVal = this.SensorModeType;
                    if (this.sensorModeType == (SensorModeType)propertyValue)
                    {
                        break;
                    }

                    this.sensorModeType = (SensorModeType)propertyValue;
                    this.RaisePropertyChangeAndMarkDirty("SensorModeType");
                    break;

                default:
                    // Any other property name goes to the base class, which supplies the old
                    // value.
                    oldVal = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            // Returns the value from before the call whether or not anything changed.
            return oldVal;
        }

        /// <summary>
        /// Creates another motion sensor settings child under the same parent area
        /// </summary>
        /// <returns>Returns a clone of this motion sensor settings</returns>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            SensorSettings clone = null;
            // Only an Area or EnclosureDevice parent produces a clone; any other parent, including
            // a Project, gives null.
            Area parentArea = parent as Area;
            if (parentArea != null)
            {
                // The parent creates and attaches the new settings object itself, so the clone is
                // already owned by it before its values are copied.
                clone = parentArea.AddSensorSettingsInternal();
            }
            else
            {
                EnclosureDevice parentEnclosure = parent as EnclosureDevice;
                if (parentEnclosure != null)
                {
                    clone = parentEnclosure.AddSensorSettingsInternal();
                }
            }

            if (clone != null)
            {
                // Values are copied only after the parent has attached the clone.
                this.CopySingleChildProperty(clone);
            }

            return clone;
        }

        /// <summary>
        /// Copies the settings of this object to the given target.
        /// </summary>
        /// <param name="target">The sensor settings that receive the values.</param>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            SensorSettings cloneSensorSettings = target as SensorSettings;
            if (cloneSensorSettings != null)
            {
                // copy the state
                cloneSensorSettings.Sensitivity = this.Sensitivity;
                cloneSensorSettings.SensorModeType = this.SensorModeType;
                // Copying through minutes truncates the stored value to a multiple of six, e.g. a
                // stored 95 becomes 15 minutes and the clone stores 90.
                cloneSensorSettings.TimeoutInMinutes = this.TimeoutInMinutes;
            }
        }

        /// <summary>
        /// Used to determines whether motion sensor settings was cloned from special device.
        /// </summary>
        /// <param name="cloneDomainObject">Target object.</param>       
        /// <returns>True - if motion sensor settings was cloned from special device otherwise False.</returns>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            bool isCloneOf = false;
            SensorSettings originalObject = cloneDomainObject as SensorSettings;
            if (originalObject != null)
            {
                // The timeout is compared in minutes, so stored values of 90 and 95 count as
                // equal; names, ids and parents are not compared.
                isCloneOf = originalObject.Sensitivity == this.Sensitivity
                    && originalObject.TimeoutInMinutes == this.TimeoutInMinutes
                    && originalObject.SensorModeType == this.SensorModeType;
            }

            return isCloneOf;
        }
        /// <summary>
        /// Abstract method implemented by concrete domain object.
        /// When we are calling this method, we are actually trying to delete all child nodes.
        /// But, sensorsettings can't be deleted as its explicity select as per requirement.
        /// </summary>
        /// <returns></returns>
        public override bool CanBeDeletedExternally()
        {
            // Settings owned directly by the project refuse external deletion; under an area or
            // enclosure device they may be deleted.
            return !(this.BelridorParent is Project);
        }

        /// <summary>
        /// For motion sensor settings we need to override this method because it doesn't
        /// have any children.
        /// </summary>
        protected override void DeleteDescendants()
        {
            // There are no child objects, so nothing is cascaded before this object's own
            // deletion.
            return;
        }

        /// <SUMMARY>
        /// initializes from database
        /// </SUMMARY>
        /// <PARAM name="reader"></PARAM>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            bool saveSuppressEventFlag = SuppressEvent;
            // Events are suppressed while fields are assigned directly, bypassing SetProperty, so
            // loading neither raises changes nor runs rules. The previous flag is restored
            // afterwards.
            SuppressEvent = true;
            id = reader.GetUInt32("SensorSettingsID").Value;
            // ParentType selects which Fetch the lazy parent reference will use; an unsupported
            // value throws from SetParent.
            SetParent((ObjectType)reader.GetNotNullUInt16("ParentType"), reader.GetUInt32("ParentID"));
            // Enums are read as the byte values WriteProperties stores; the timeout is read in
            // tens of seconds, not minutes.
            sensitivity = (MotionSensitivityType)reader.GetByte("Sensitivity");
            timeoutInTensOfSeconds = reader.GetNotNullUInt16("TimeoutInTensOfSeconds");

            sensorModeType = (SensorModeType)reader.GetByte("SensorModeType");
            this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            // MarkOld is called before the flag is restored and the object is cached, so it enters
            // the cache as an already-persisted object.
            MarkOld();
            SuppressEvent = saveSuppressEventFlag;
            // Every initialised instance is registered here, which is what makes the later cache
            // lookups in FetchInternal find it.
            Cache.GetCache().Add(this);
        }

        /// <SUMMARY>
        /// Overridden SetParent method of DomainObjectBase
        /// </SUMMARY>
        /// <PARAM name="parentObjectType"></PARAM>
        /// <PARAM name="parentID"></PARAM>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The parent is not loaded here; each case stores its id with the matching Fetch
            // delegate so it is read on first use.
            switch (parentObjectType)
            {
                case ObjectType.Project:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID
                        , Project.Fetch));
                    break;

                case ObjectType.Area:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID
                        , Area.Fetch));
                    break;

                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID
                        , EnclosureDevice.Fetch));
                    break;

                default:
                    // Only Project, Area and EnclosureDevice are valid owners; other types fail
                    // while the row is still being read.
                    throw new BelridorInvalidArgumentException(
                        I18NStringKey.InvalidParentObjectTypeXForChildObjectTypeFY, parentObjectType, this.ObjectType);
            }
        }

        /// <SUMMARY>
        /// Overridden WriteProperties method
        /// </SUMMARY>
        /// <PARAM name="visitor"></PARAM>
        internal override void WriteProperties(IWriter visitor)
        {
            // The id is always written; for deleted objects it is the only value written.
            visitor.Write("Id", Id);
            if (!this.IsDeleted)
            {
                // BelridorParent must be resolvable here, which loads the lazy parent if it has not
                // been loaded yet.
                visitor.Write("ParentID", this.BelridorParent.Id);
                visitor.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                visitor.Write("Sensitivity", (byte)this.Sensitivity);
                // The raw tens-of-seconds value is written, not minutes, matching the column read
                // back by InitializeFromDatabase.
                visitor.Write("TimeoutInTensOfSeconds", this.TimeoutInTensOfSeconds);

                visitor.Write("SensorModeType", (byte)this.SensorModeType);
                visitor.Write("WhereUsedId", this.GetWhereUsedId());
                visitor.Write("TemplateID", this.TemplateID);
                visitor.Write("TemplateUsedID", this.TemplateUsedID);
                visitor.Write("TemplateReferenceID", this.TemplateReferenceID);
                visitor.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
            }
        }

        #endregion Setter
    }
}
