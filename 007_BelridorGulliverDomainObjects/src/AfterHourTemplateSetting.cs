/*
 * Holds an area template's after-hours settings: the blink-warning and sensor timeouts it
 * persists, a fixed flash count and sensor-timeout bounds, and a set-to level that is read and
 * written on the parent template's begin-after-hours time-clock event instead of being stored
 * here. Objects enter memory through FetchInternal, which skips deleted IDs, returns a cached
 * instance when one exists, and otherwise builds one either from a supplied reader row or from its
 * own stored-procedure query. InitializeFromDatabase fills the fields with events suppressed,
 * marks the object unchanged and adds it to the cache, so later fetches of the same ID return that
 * instance. Edits flow through SetProperty into SetPropertyInternal, which notifies and marks the
 * object dirty, and WriteProperties later emits the saved columns.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class AfterHourTemplateSetting : ProjectDomainObjectBase
    {
        #region LifeCycle

        static AfterHourTemplateSetting()
        {
        }

        /// <summary>
        /// Defaults for a newly created setting; a fetched object overwrites both timeouts from its
        /// row in InitializeFromDatabase.
        /// </summary>
        private UInt16 blinkWarnTimeout = 5; //Minutes
        private UInt16 sensorTimeout = 60;

        /// <summary>
        /// Flash count and sensor-timeout bounds are set only here and exposed through read-only
        /// properties; nothing in this class changes them or writes them out.
        /// </summary>
        private UInt16 flashCount = 3;
        private UInt16 minimumSensorTimeout = 5;
        private UInt16 maximumSensorTimeout = 240;

        /// <summary>
        /// Used only by FetchInternal. It sets just the object type and leaves every stored field
        /// for DBFetch or InitializeFromDatabase to fill.
        /// </summary>
        private AfterHourTemplateSetting()
        {
            ObjectType = ObjectType.AfterHourTemplateSettings;
        }

        /// <summary>
        /// Reached through Create for a brand-new setting. The base constructor takes the type,
        /// name and parent, and the timeouts keep their field defaults of 5 and 60.
        /// </summary>
        private AfterHourTemplateSetting(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.AfterHourTemplateSettings, name, belridorParent) { }

        public UInt16 BlinkWarnTimeout
        {
            get => blinkWarnTimeout;

            // Routed through SetProperty so the value reaches SetPropertyInternal, where it is
            // pre-validated and compared with the current value before being stored and flagged
            // dirty.
            set => SetProperty(nameof(BlinkWarnTimeout), value);
        }

        public UInt16 SensorTimeout
        {
            get => sensorTimeout;

            set => SetProperty(nameof(SensorTimeout), value);
        }

        public UInt16 MinimumSensorTimeout => minimumSensorTimeout;

        public UInt16 MaximumSensorTimeout => maximumSensorTimeout;

        public UInt16 FlashCount => flashCount;

        /// <summary>
        /// The level lives on the parent area template. Both accessors find the parent's single
        /// time-clock event template whose command is GoToBeginAfterHoursState and read or write
        /// its Level. Single throws if there is no such template or more than one, so the parent
        /// must hold exactly one.
        /// </summary>
        public int SetToLevel
        {
            get => (BelridorParent as AreaTemplate).ObservableTimeClockEventTemplates.Single(timeClockEventTemplate => timeClockEventTemplate.CommandType == TimeClockEventCommandType.GoToBeginAfterHoursState).Level;
            set => (BelridorParent as AreaTemplate).ObservableTimeClockEventTemplates.Single(timeClockEventTemplate => timeClockEventTemplate.CommandType == TimeClockEventCommandType.GoToBeginAfterHoursState).Level = value;
        }

        #endregion

        #region Novapro Creation and Fetch

        /// <summary>
        /// Creates an unsaved setting under the given parent; it is not added to the cache here.
        /// </summary>
        internal static AfterHourTemplateSetting Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new AfterHourTemplateSetting(name, belridorParent);
        }

        /// <summary>
        /// Takes the ID from the current row and passes the same row on, so an instance already in
        /// the cache is returned as it is and the row's contents are ignored.
        /// </summary>
        internal static AfterHourTemplateSetting CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            UInt32 id = GetAfterHoursSettingsIdFromReader(reader);
            return FetchInternal(id, reader);           
        }

        /// <summary>
        /// Passes a null reader so FetchInternal falls back to querying the database for this ID.
        /// </summary>
        public static AfterHourTemplateSetting Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The order of steps matters. The delete check comes first, so an object pending deletion
        /// is never returned even if it is still cached. The cache check comes before any database
        /// work, so each ID maps to one in-memory instance.
        /// </summary>
        private static AfterHourTemplateSetting FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.AfterHourTemplateSettings, id))
            {
                return null;
            }

            var cachedObject = Cache.GetCache().Get(ObjectType.AfterHourTemplateSettings, id) as AfterHourTemplateSetting; 
            if (cachedObject == null)
            {
                cachedObject = new AfterHourTemplateSetting();

                if (reader == null) // Fetch from database.
                {
                    cachedObject.DBFetch(id);
                }
                else // Initialize from passed in reader.
                {
                    cachedObject.InitializeFromDatabase(reader);
                } // if-else
            } // if

            return DomainObjectBase.ValidateAndReturn(cachedObject);
        }

        private static UInt32 GetAfterHoursSettingsIdFromReader(IBelridorDataReader reader)
        {
            return (UInt32) reader.GetUInt32("AfterHoursTemplateSettingsID");
        }

        #endregion
        #region Novapro Database Fetch

        /// <summary>
        /// Runs sel_AfterHrsTempSetting for one ID and initializes only from the first row. When no
        /// row comes back, the object keeps its defaults and is not added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            var idClosure = id;
            using (var provider = DataAccessManager.NewProjectProvider("sel_AfterHrsTempSetting"))
            {
                provider.Add("@InpAfterHoursTemplateSettingsID", idClosure);
                var reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                } // if
            } // using
        } // DBFetch

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly while events are suppressed, so loading does not look
            // like user edits. Events are switched back on only after MarkOld and caching.
            SuppressEvent = true;

            id = GetAfterHoursSettingsIdFromReader(reader);

            UInt32 whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = (int)reader.GetInt32("SortOrder");

            // The parent is held as a lazy reference resolved through AreaTemplate.Fetch, so
            // loading a setting does not load its area template until the parent is first used.
            SetParent(new ReferenceLazyLoad<UInt32, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(
                reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));

            blinkWarnTimeout = reader.GetNotNullUInt16("BlinkWarnTimeout");
            sensorTimeout = reader.GetNotNullUInt16("SensorTimeout");
            // The object is marked unchanged and cached only after every field is set, so the
            // cached instance is always fully filled.
            MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        } // InitializeFromDatabase

        #endregion
        #region Novapro DomainObject Overrides

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Only an AreaTemplate parent yields a clone: the parent adds a fresh setting and the
        /// timeouts are copied onto it. Any other parent returns null.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ProjectDomainObjectBase cloneDomainObject = null;
            if (parent is AreaTemplate)
            {
                cloneDomainObject = ((AreaTemplate)parent).AddNewAfterHourTemplateSetting();
                CopySingleChildPropertyInternal(cloneDomainObject);
            }
            return cloneDomainObject;
        }

        /// <summary>
        /// Copies through the public setters, so each value goes through SetPropertyInternal and
        /// marks the target dirty when it differs.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            var cloneDomainObject = (AfterHourTemplateSetting)target;
            cloneDomainObject.BlinkWarnTimeout = BlinkWarnTimeout;
            cloneDomainObject.SensorTimeout = SensorTimeout;
        }

        /// <summary>
        /// Two settings count as clones when both timeouts match; name, set-to level and parent are
        /// not compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            var aht = (AfterHourTemplateSetting)cloneDomainObject;
            
            if (aht.BlinkWarnTimeout == BlinkWarnTimeout && aht.SensorTimeout == SensorTimeout)
                return true;

            return false;
        }

        /// <summary>
        /// Business-rule pre-validation runs before the switch for every property name, including
        /// names the base class handles. Each case returns the previous value, and it stores,
        /// notifies and marks dirty only when the new value differs.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName,
                propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case nameof(BlinkWarnTimeout):
                    // Convert.ToUInt16 accepts any convertible value but throws OverflowException
                    // outside 0 to 65535, for example for 70000 or -1, before the field changes.
                    var blinkWarnTimeoutVal = Convert.ToUInt16(propertyValue);
                    oldValue = blinkWarnTimeout;
                    if (blinkWarnTimeoutVal != (ushort)oldValue)
                    {
                        blinkWarnTimeout = blinkWarnTimeoutVal;
                        RaisePropertyChangeAndMarkDirty(nameof(BlinkWarnTimeout));
                    }
                    break;

                case nameof(SensorTimeout):
                    var sensorTimeoutVal = Convert.ToUInt16(propertyValue);
                    oldValue = sensorTimeout;
                    if (sensorTimeoutVal != (ushort)oldValue)
                    {
                        sensorTimeout = sensorTimeoutVal;
                        RaisePropertyChangeAndMarkDirty(nameof(SensorTimeout));
                    }
                    break;

                default:
                    // Any other property name is handled by the base class, whose return value
                    // becomes the old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;

            } // switch
            return oldValue;
        } // SetPropertyInternal

        #endregion
        #region Pro III Database Write

        /// <summary>
        /// The ID is always written. A deleted object writes nothing else, so only its ID reaches
        /// the writer.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());

                // SetTemplateIDBasedOnParent runs just before the four template columns are
                // written, so they carry whatever values it leaves in place.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                
                writer.Write("Name", Name);
                // DesignRevision is always written as 1, while DatabaseRevision is written as
                // loaded.
                var designRevision = (ushort)1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);

                writer.Write("SortOrder", SortOrder);
                writer.Write("ParentAreaTemplateId", BelridorParent.Id);
                // The timeouts are widened to int for the writer. Flash count and the sensor
                // bounds are never persisted.
                writer.Write("BlinkWarnTimeout", (int)BlinkWarnTimeout);
                writer.Write("SensorTimeout", (int)SensorTimeout);              
            } // if
        } // WriteProperties

        #endregion
        #region Pro III Database Fetch

        /// <summary>
        /// Given a reader read all object data for that object from the current reader and prepare object for use. Loads all objects found into memory.
        /// Returns when data has been read for all objects in read set provided.
        /// Post condition reader will have read all rows and be advanced to next view.
        /// </summary>
        /// <param name="reader">Reader that must have the view set for the object.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new Belridor.Gulliver.Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Belridor.Gulliver.Infrastructure.I18N.I18NStringKey.DomainObject_FetchingFromDbFailed, new object[] { "reader" });
            }
            // The outer loop moves through every remaining result set and the inner loop through
            // every row. Sensors already cached are left as they are, all others are loaded and
            // cached, and the reader ends with no result sets left.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion
    }
}
