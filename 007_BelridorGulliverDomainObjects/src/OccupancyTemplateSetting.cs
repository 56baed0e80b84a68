/*
 * Stores the occupancy settings of an area template: occupied and unoccupied levels, timeout,
 * grace period, precondition and whether occupancy is enabled. Objects come from the cache when
 * present, otherwise from a reader row or a query by id, and each loaded object adds itself to the
 * cache. Public setters go through SetProperty into SetPropertyInternal, which prevalidates the
 * value, stores a change and raises it; switching occupancy also revalidates the parent template's
 * areas. Cloning creates a new setting under the target template and copies the six values, and
 * WriteProperties saves them with the template and parent columns.
 */
using System;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class OccupancyTemplateSetting : ProjectDomainObjectBase
    {
        //Initial value is set to 100 occupied level
        private int occupiedLevel = 100;
        private bool hasPreCondition;
        private int unOccupiedLevel;
        // Initial value is set to 15 min since 900 is default time out value for occsensor
        private ushort timeOut = 900;
        private bool hasGracePeriod;
        private bool isOccupancyEnabled;

        public int OccupiedLevel
        {
            get { return occupiedLevel; }
            // All setters go through SetProperty and reach SetPropertyInternal below, so the value
            // is prevalidated and a change marks the object dirty.
            set { SetProperty(BusinessRules.PropertyName.OccupiedLevel, value); }
        }

        public bool HasPreCondition
        {
            get { return hasPreCondition; }
            set { SetProperty(BusinessRules.PropertyName.HasPreCondition, value); }
        }

        public int UnOccupiedLevel
        {
            get { return unOccupiedLevel; }
            set { SetProperty(BusinessRules.PropertyName.UnOccupiedLevel, value); }
        }

        public ushort TimeOut
        {
            get { return timeOut; }
            set { SetProperty(BusinessRules.PropertyName.TimeOut, value); }
        }

        public bool HasGracePeriod
        {
            get { return hasGracePeriod; }
            set { SetProperty(BusinessRules.PropertyName.HasGracePeriod, value); }
        }

        public bool IsOccupancyEnabled
        {
            get { return isOccupancyEnabled; }
            set { SetProperty(BusinessRules.PropertyName.IsOccupancyEnabled, value); }
        }

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal; the object is filled from the database afterwards.
        /// </summary>
        private OccupancyTemplateSetting()
        {
            ObjectType = ObjectType.OccupancyTemplateSettings;
        }

        private OccupancyTemplateSetting(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.OccupancyTemplateSettings, name, belridorParent)
        {
            // Under a template with daylight harvesting, the occupied level starts at -2 instead
            // of 100. It is set through the property, so it is validated and marks the new object
            // dirty.
            if ((belridorParent is AreaTemplate) && (belridorParent as AreaTemplate).IsDaylightHarvestingEnabled)
                OccupiedLevel = -2;
        }

        #endregion Constructors

        #region Operations

        #region CRUD

        private static OccupancyTemplateSetting FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An object waiting to be deleted is never handed out again, and the call returns
            // null.
            if (DeleteManager.IsContained(ObjectType.OccupancyTemplateSettings, id))
            {
                return null;
            }
            OccupancyTemplateSetting item = Cache.GetCache().Get(ObjectType.OccupancyTemplateSettings, id) as OccupancyTemplateSetting;
            // A cached object is returned without reading the row, so unsaved changes in memory
            // are kept.
            if (item == null)
            {
                item = new OccupancyTemplateSetting();
                if (reader == null)
                {
                    // With no reader, the row is queried by id. If the query finds no row, the
                    // object stays uninitialized and is not added to the cache.
                    item.DBFetch(id);
                }
                else
                {
                    item.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(item);
        }

        internal static OccupancyTemplateSetting Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new OccupancyTemplateSetting(name, belridorParent);
        }

        internal static OccupancyTemplateSetting CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id is taken from the row first so the cache can be checked before the rest of
            // the row is read.
            return FetchInternal(GetOccupancySettingIdFromReader(reader), reader);
        }

        public static OccupancyTemplateSetting Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static uint GetOccupancySettingIdFromReader(IBelridorDataReader reader)
        {
            // A null id column makes Value throw InvalidOperationException.
            return reader.GetUInt32("OccupancyTemplateSettingsID")!.Value;
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.ArgumentIsInvalid, "reader");
            }

            // The do-while reads every row of the current result set and then moves to the next
            // one, so settings spread over several result sets all reach the cache.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_OccupancyTemplateSettings"))
            {
                dbProvider.Add("@InpOccupancyTemplateSettingsID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            // Fields are filled directly rather than through the property setters, so no rules run
            // and nothing is marked dirty.
            id = GetOccupancySettingIdFromReader(reader);

            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            // A null SortOrder makes Value throw InvalidOperationException.
            sortOrder = reader.GetInt32("SortOrder")!.Value;
            // The parent template is held as a lazy reference and fetched by id only when it is
            // first needed.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));
            occupiedLevel = reader.GetNotNullInt32("OccupiedLevel");
            hasPreCondition = reader.GetBool("HasPreCondition");
            unOccupiedLevel = reader.GetNotNullInt32("UnOccupiedLevel");
            timeOut = reader.GetNotNullUInt16("TimeOut");
            hasGracePeriod = reader.GetBool("HasGracePeriod");
            isOccupancyEnabled = reader.GetBool("IsOccupancyEnabled");

            // MarkOld makes the loaded object count as saved. Adding it to the cache here is what
            // lets later FetchInternal calls with the same id return this instance.
            MarkOld();

            Cache.GetCache().Add(this);

            SuppressEvent = false;
        }
        #endregion

        #region Clone

        /// <summary>
        /// No child objects are deleted along with this setting.
        /// </summary>
        protected override void DeleteDescendants()
        {
          
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ProjectDomainObjectBase newOccupancySetting = null;

            // Only an AreaTemplate parent gets a clone; for any other parent nothing is created
            // and null is returned.
            if (parent is AreaTemplate)
            {
               newOccupancySetting = (parent as AreaTemplate).AddNewOccupancyTemplateSettings();
               // Values are copied onto the setting that AddNewOccupancyTemplateSettings has just
               // created under the new template.
               CopySingleChildPropertyInternal(newOccupancySetting);
            }

            return newOccupancySetting;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            OccupancyTemplateSetting templateSettingsClone = (OccupancyTemplateSetting)target;

            // Each value goes through the public setter, so the clone's rules run and a change is
            // raised only when a copied value differs from the clone's current one.
            templateSettingsClone.OccupiedLevel = this.OccupiedLevel;
            templateSettingsClone.HasPreCondition = this.HasPreCondition;
            templateSettingsClone.UnOccupiedLevel = this.UnOccupiedLevel;
            templateSettingsClone.TimeOut = this.TimeOut;
            templateSettingsClone.HasGracePeriod = this.HasGracePeriod;
            templateSettingsClone.IsOccupancyEnabled = this.IsOccupancyEnabled;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            OccupancyTemplateSetting templateSettingsClone = (OccupancyTemplateSetting)cloneDomainObject;

            // Two settings count as clones when all six values match; name, id and parent are not
            // compared.
            if (templateSettingsClone.OccupiedLevel == this.OccupiedLevel &&
                templateSettingsClone.HasPreCondition == this.hasPreCondition &&
                templateSettingsClone.UnOccupiedLevel == this.UnOccupiedLevel &&
                templateSettingsClone.TimeOut == this.TimeOut &&
                templateSettingsClone.HasGracePeriod == this.HasGracePeriod &&
                templateSettingsClone.IsOccupancyEnabled == this.IsOccupancyEnabled)
                return true;

            return false;
        }
        #endregion
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Rules run before any field is touched.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            // Every case returns the value held before the call, also when the new value is equal
            // and nothing changes. For example, setting OccupiedLevel to 80 on a setting holding
            // 100 returns 100.
            object obj = null;
            switch (propertyName)
            {
                case BusinessRules.PropertyName.OccupiedLevel:

                    // The unboxing cast needs exactly a boxed int; a boxed long or short throws
                    // InvalidCastException. The bool cases below work the same way.
                    int occupiedLevel = (int)propertyValue;

                    obj = this.occupiedLevel;
                    if (this.occupiedLevel == occupiedLevel)
                        break;

                    this.occupiedLevel = occupiedLevel;
                    
                    RaisePropertyChangeAndMarkDirty(BusinessRules.PropertyName.OccupiedLevel);
                    break;

                case BusinessRules.PropertyName.HasPreCondition:

                    bool hasPreCondition = (bool)propertyValue;

                    obj = this.hasPreCondition;
                    if (this.hasPreCondition == hasPreCondition)
                        break;

                    this.hasPreCondition = hasPreCondition;

                    RaisePropertyChangeAndMarkDirty(BusinessRules.PropertyName.HasPreCondition);
                    break;

                case BusinessRules.PropertyName.UnOccupiedLevel:

                    int unOccupiedLevel = (int)propertyValue;

                    obj = this.unOccupiedLevel;
                    if (this.unOccupiedLevel == unOccupiedLevel)
                        break;

                    this.unOccupiedLevel = unOccupiedLevel;

                    RaisePropertyChangeAndMarkDirty(BusinessRules.PropertyName.UnOccupiedLevel);
                    break;

                case BusinessRules.PropertyName.TimeOut:

                    // Convert.ToUInt16 accepts any numeric type: a boxed int 900 becomes 900,
                    // while -1 or 70000 throws OverflowException.
                    ushort timeOut = Convert.ToUInt16(propertyValue);

                    obj = this.timeOut;
                    if (this.timeOut == timeOut)
                        break;

                    this.timeOut = timeOut;

                    RaisePropertyChangeAndMarkDirty(BusinessRules.PropertyName.TimeOut);

                    break;
                case BusinessRules.PropertyName.IsOccupancyEnabled:
                    bool isOccupancyEnabled = (bool)propertyValue;

                    obj = this.isOccupancyEnabled;
                    if (this.isOccupancyEnabled == isOccupancyEnabled)
                        break;

                    // The field is updated before the parent template revalidates its assigned
                    // areas, so the validation sees the new value. The parent must be an
                    // AreaTemplate here, or the null cast result leads to NullReferenceException.
                    this.isOccupancyEnabled = isOccupancyEnabled;

                    var areaTemplate = BelridorParent as AreaTemplate;
                    areaTemplate.ValidateAssignedAreas(AreaItemType.OccVacAdvancedSettings);

                    RaisePropertyChangeAndMarkDirty(BusinessRules.PropertyName.IsOccupancyEnabled);
                    // The template also raises a change for its sequence of operation summary and
                    // is marked dirty.
                    areaTemplate.RaisePropertyChangeAndMarkDirty(BusinessRules.PropertyName.SequenceOfOperationSummary);
                    break;

                case BusinessRules.PropertyName.HasGracePeriod:

                    bool hasGracePeriod = (bool)propertyValue;

                    obj = this.hasGracePeriod;
                    if (this.hasGracePeriod == hasGracePeriod)
                        break;

                    this.hasGracePeriod = hasGracePeriod;

                    RaisePropertyChangeAndMarkDirty(BusinessRules.PropertyName.HasGracePeriod);
                    break;

                default:
                    // Property names not handled in this switch are passed to the base class, and
                    // its result is returned.
                    obj = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return obj;

            
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written; a deleted object writes nothing else.
            writer.Write("Id", Id);

            if (IsDeleted == false)
            {
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("WhereUsedId", GetWhereUsedId());

                // Template ids are derived from the parent before they are written, so the row
                // carries values matching the current parent.
                SetTemplateIDBasedOnParent();

                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("Name", Name);

                // DesignRevision is always written as 1.
                ushort designRevision = 1;  
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", DatabaseRevision);

                writer.Write("SortOrder", SortOrder);

                // The parent id and type are read from BelridorParent at save time, so the setting
                // needs a parent when it is written.
                writer.Write("ParentAreaTemplateId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);

                writer.Write("OccupiedLevel", OccupiedLevel);
                writer.Write("HasPreCondition", HasPreCondition);
                writer.Write("UnOccupiedLevel", UnOccupiedLevel);
                writer.Write("TimeOut", TimeOut);
                writer.Write("HasGracePeriod", HasGracePeriod);
                writer.Write("IsOccupancyEnabled", IsOccupancyEnabled);
            }
        }
        public override void CompileProcessorsToTransferTo()
        {
            // Registers only this setting's own id in ObjectToProcessorMap.
            ObjectToProcessorMap.Add(Id);
        }


        #endregion Operations
    }
}
