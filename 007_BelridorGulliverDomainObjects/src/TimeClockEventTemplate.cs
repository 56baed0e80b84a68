/*
 * Represents one time clock event template under an area template. It holds a command type, a
 * level, the weekdays, a time of day and an offset. New templates get command-specific defaults at
 * creation. Loaded templates come from a data reader and are kept in the shared cache, so
 * FetchInternal returns the cached instance for an id instead of building a second one. All
 * property writes go through SetPropertyInternal, which checks business rules first and only
 * raises a change when a value actually differs. WriteProperties serialises the same fields for
 * saving, and LoadAllObjectsFromDB fills the cache in bulk from every result set of a reader.
 */
using System;
using System.Data.Common;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class TimeClockEventTemplate : ProjectDomainObjectBase
    {
        /// <summary>
        /// Backing fields are assigned directly when loading from the database and through
        /// SetPropertyInternal when edited. When loading, no change events are raised for them.
        /// </summary>
        private TimeClockEventCommandType commandType;
        private int level;
        private DayOfWeekTypes daysOfWeek;
        private uint timeOfDay;
        private int offset;

        static TimeClockEventTemplate()
        {
        }

        #region Constructor
        /// <summary>
        /// Used only by FetchInternal. The fields are filled afterwards by DBFetch or
        /// InitializeFromDatabase.
        /// </summary>
        private TimeClockEventTemplate()
        {
            this.ObjectType = ObjectType.TimeClockEventTemplate;
        }

        #endregion

        #region Constructor
        /// <summary>
        /// The command type is stored before SetDefaultValues runs, and the defaults are applied
        /// through the public setters. Fields a command does not set stay at their type defaults,
        /// for example Level 0 for EnableOccupancy.
        /// </summary>
        private TimeClockEventTemplate(TimeClockEventCommandType commandType, string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.TimeClockEventTemplate, name, belridorParent)
        {
            this.commandType = commandType;
            SetDefaultValues(commandType);
        }
        #endregion

        #region Properties

        /// <summary>
        /// No public setter exists. The value changes only through SetPropertyInternal, a database
        /// load or CopySingleChildPropertyInternal.
        /// </summary>
        public TimeClockEventCommandType CommandType
        {
            get { return this.commandType; }
        }
        public int Level
        {
            get
            {
                return this.level;
            }
            set
            {
                // SetProperty is called only for a real change, so assigning the current level
                // does nothing.
                if (this.level != value)
                {
                    this.SetProperty("Level", value);
                }
            }
        }

        public DayOfWeekTypes DaysOfWeek
        {
            get
            {
                return this.daysOfWeek;
            }
            set
            {
                if (this.daysOfWeek != value)
                {
                    this.SetProperty("DaysOfWeek", value);
                }
            }
        }

        public uint TimeOfDay
        {
            get
            {
                return this.timeOfDay;
            }
            set
            {
                if (this.timeOfDay != value)
                {
                    this.SetProperty("TimeOfDay", value);
                }
            }
        }

        public int Offset
        {
            get
            {
                return this.offset;
            }
            // Unlike the other setters, this one does not compare first. The Offset case in
            // SetPropertyInternal makes the comparison itself, so an equal value still raises no
            // change.
            set
            {
                this.SetProperty("Offset", value);
            }
        }
        #endregion

        #region Fetch
        /// <summary>
        /// Lookup order matters here. An id that DeleteManager is holding returns null even when it
        /// is cached. A cache hit is returned without touching the database or the reader. Only a
        /// cache miss builds a new object, from the reader when one is given and otherwise with its
        /// own query.
        /// </summary>
        private static TimeClockEventTemplate FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.TimeClockEventTemplate, id))
            {
                return null;
            }
            TimeClockEventTemplate obj = Cache.GetCache().Get(ObjectType.TimeClockEventTemplate, id) as TimeClockEventTemplate;
            if (obj == null)
            {
                obj = new TimeClockEventTemplate();
                if (reader == null)
                {
                    // If the query returns no row, the new object is passed on without being
                    // initialised and is not added to the cache.
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(obj);
        }
        #endregion

        #region Create
        internal static TimeClockEventTemplate Create(TimeClockEventCommandType commandType, string name, ProjectDomainObjectBase belridorParent)
        {
            return new TimeClockEventTemplate(commandType, name, belridorParent);
        }
        #endregion

        #region DeleteInternal
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }
        #endregion

        /// <summary>
        /// Reads the id from the reader's current row and then goes through FetchInternal, so a
        /// template already cached is reused and the rest of the row is ignored.
        /// </summary>
        internal static TimeClockEventTemplate CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(TimeClockEventTemplate.GetTimeClockEventTemplateIdFromReader(reader), reader);
        }

        #region CompileProcessorsToTransferTo
        public override void CompileProcessorsToTransferTo()
        {
            ObjectToProcessorMap.Add(Id);
        }
        #endregion CompileProcessorsToTransferTo

        #region Fetch

        public static TimeClockEventTemplate Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion

        #region Private Methods

        private static uint GetTimeClockEventTemplateIdFromReader(IBelridorDataReader reader)
        {
            // Takes .Value, so the TimeClockEventTemplateID column must hold a value for the
            // current row.
            return reader.GetUInt32("TimeClockEventTemplateID").Value;
        }
        /// <summary>
        /// Runs the single-template query by id and initialises from the first row only.
        /// </summary>
        protected void DBFetch(uint id)
        {
            uint inpId = id;

            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TimeClockEventTemplate"))
            {
                provider.Add("@InpTimeClockEventTemplateID", inpId);
                IBelridorDataReader reader = provider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Events are suppressed while the fields are loaded, and the object is marked old before
        /// it is cached. A loaded template therefore counts as unchanged, and later fetches of the
        /// same id return this instance.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            id = GetTimeClockEventTemplateIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);

            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetInt32("SortOrder").Value;
            // The parent is not fetched here. It is held as a lazy reference that resolves the
            // ParentAreaTemplateId through AreaTemplate.Fetch when first used.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));

            // CommandType and DaysOfWeek are read as bytes here, but WriteProperties writes them
            // as short and UInt16.
            this.commandType = (TimeClockEventCommandType)reader.GetByte("CommandType");
            this.level = reader.GetNotNullInt32("Level");
            this.daysOfWeek = (DayOfWeekTypes)reader.GetByte("DaysOfWeek");
            this.timeOfDay = reader.GetNotNullUInt32("TimeOfDay");
            this.offset = reader.GetNotNullInt32("Offset");
            
            this.MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// commandType has no public setter, so it is copied straight into the field. The other
        /// values go through the setters, so the target is marked changed only where a value
        /// differs.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            TimeClockEventTemplate dest = (TimeClockEventTemplate)target;
            dest.commandType = this.CommandType;
            dest.Level = this.Level;
            dest.DaysOfWeek = this.DaysOfWeek;
            dest.TimeOfDay = this.TimeOfDay;
            dest.Offset = this.Offset;
        }

        /// <summary>
        /// Compares only the five event values. Name, id and parent are not part of the check.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            TimeClockEventTemplate clone = (TimeClockEventTemplate)cloneDomainObject;
            if (clone.CommandType == this.CommandType &&
                clone.Level == this.Level &&
                clone.DaysOfWeek == this.DaysOfWeek &&
                clone.TimeOfDay == this.TimeOfDay &&
                clone.Offset == this.Offset)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region  SetPropertyInternal
        /// <summary>
        /// PreValidate runs before any field changes, so a rule that rejects the value leaves the
        /// object untouched. The return value is always the old value. For example, setting Level
        /// from 100 to 80 returns a boxed 100 and raises a "Level" change. Setting it to 100 again
        /// returns 100 and raises nothing. Numeric properties go through Convert, so any
        /// convertible numeric value is accepted, while enum properties are cast directly.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "CommandType":
                    TimeClockEventCommandType commandTypeValue = (TimeClockEventCommandType)propertyValue;
                    oldValue = this.commandType;
                    if ((TimeClockEventCommandType)oldValue != commandTypeValue)
                    {
                        commandType = commandTypeValue;
                        RaisePropertyChangeAndMarkDirty("CommandType");
                    }
                    break;

                case "DaysOfWeek":
                    DayOfWeekTypes daysOfWeekValue = (DayOfWeekTypes)propertyValue;
                    oldValue = this.daysOfWeek;
                    if ((DayOfWeekTypes)oldValue != daysOfWeekValue)
                    {
                        this.daysOfWeek = daysOfWeekValue;
                        this.RaisePropertyChangeAndMarkDirty("DaysOfWeek");
                    }
                    break;
                case "Level":
                    int levelValue = Convert.ToInt32(propertyValue);
                    oldValue = this.level;
                    if ((int)oldValue != levelValue)
                    {
                        this.level = levelValue;
                        this.RaisePropertyChangeAndMarkDirty("Level");
                    }
                    break;
                case "TimeOfDay":
                    uint timeOfDayValue = Convert.ToUInt32(propertyValue);
                    oldValue = this.timeOfDay;
                    if ((uint)oldValue != timeOfDayValue)
                    {
                        this.timeOfDay = timeOfDayValue;
                        this.RaisePropertyChangeAndMarkDirty("TimeOfDay");
                    }
                    break;
                case "Offset":
                    int offsetValue = Convert.ToInt32(propertyValue);
                    oldValue = this.offset;
                    if ((int)oldValue != offsetValue)
                    {
                        this.offset = offsetValue;
                        this.RaisePropertyChangeAndMarkDirty("Offset");
                    }
                    break;
                // Any property name not handled above, such as Name, is passed to the base class,
                // which supplies the old value.
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        #endregion

        #region WriteProperties
        /// <summary>
        /// Id is always written. A deleted template writes nothing else, so the writer sees only
        /// its Id.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!IsDeleted)
            {
                writer.Write("ObjectType", (UInt16)ObjectType);
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Called before the template ID fields are written, so the values written are the
                // ones after this call.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("Name", this.Name);
                // DesignRevision is always written as 1. It is not a stored property.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", SortOrder);
                // BelridorParent is read here without a null check, so a template that is not
                // deleted needs a parent when it is written.
                writer.Write("ParentAreaTemplateId", BelridorParent.Id);
                writer.Write("ParentType", (UInt16)BelridorParent.ObjectType);
                writer.Write("CommandType", (short)CommandType);
                writer.Write("Level", Level);
                writer.Write("DaysOfWeek", (UInt16)DaysOfWeek);
                writer.Write("TimeOfDay", TimeOfDay);
                writer.Write("Offset", Offset);
            }
        }
        #endregion WriteProperties

        #region LoadAllObjectsFromDB

        /// <summary>
        /// Loads all the Time Clock Event Templates in the reader object passed
        /// as a parameter, over all of its result sets, into the cache.
        /// </summary>
        /// <param name="reader">Data reader object containing the 
        /// TimeClockEventTemplate records.
        /// </param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // A null reader is rejected with BelridorInvalidArgumentException before any read.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ValidationConstants_InvalidArgument, "reader");
            }

            // The do/while reads the first result set before calling NextResult. Rows in every
            // later set are cached the same way, and cached or deleted ids are skipped by
            // FetchInternal.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion LoadAllObjectsFromDB


        #region private functions
        /// <summary>
        /// Every listed command gets DaysOfWeek All_Days and a fixed TimeOfDay, and some also get a
        /// Level. The numbers are used exactly as written. A command type not listed here gets no
        /// defaults, which leaves TimeOfDay 0 and Level 0.
        /// </summary>
        private void SetDefaultValues(TimeClockEventCommandType commandType)
        {
            switch (commandType)
            {
                case TimeClockEventCommandType.EnableOccupancy:
                    this.TimeOfDay = 420;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.DisableOccupancy:
                    this.TimeOfDay = 1140;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.GoToBeginAfterHoursState:
                    this.Level = 25;
                    this.TimeOfDay = 1140;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.GoToEndAfterHoursState:
                    this.TimeOfDay = 420;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.SetLightsOnLevel:
                    this.Level = 100;
                    this.TimeOfDay = 420;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.SetLightsOffLevel:
                    this.TimeOfDay = 1140;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.BeginDaylighting:
                    this.TimeOfDay = 2000;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.EndDaylighting:
                    this.TimeOfDay = 2001;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.StartHyperionSchedule:
                    this.TimeOfDay = 2000;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.EndHyperionSchedule:
                    this.TimeOfDay = 2001;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.RaiseColorTemperatureSchedule:
                    this.Level = 80;
                    this.TimeOfDay = 2000;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
                case TimeClockEventCommandType.LowerColorTemperatureSchedule:
                    this.Level = 20;
                    this.TimeOfDay = 2001;
                    this.DaysOfWeek = DayOfWeekTypes.All;
                    break;
            };
        }
        #endregion
    }
}
