/*
 * Stores an area template's guest-presence detection settings: whether property management is on,
 * whether day/night welcome is on, and a timeout. The public setters pass only real changes to
 * SetProperty. SetPropertyInternal applies them after business-rule pre-validation, and for the
 * two switches it also revalidates the parent template's assigned areas. Loading goes through the
 * delete list, then the cache, then the database in FetchInternal. InitializeFromDatabase fills
 * the fields and caches the object, and WriteProperties saves them. Copying and clone comparison
 * cover only the three settings.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;


namespace Belridor.Gulliver.DomainObjects
{
    public class GuestPresenceDetectionTemplateSetting : ProjectDomainObjectBase
    {
        #region Constructors & Destructor


        private GuestPresenceDetectionTemplateSetting()
        {
            ObjectType = ObjectType.GuestPresenceDetectionTemplate;
        }

        private GuestPresenceDetectionTemplateSetting(string name, ProjectDomainObjectBase belridorParent) : base(ObjectType.GuestPresenceDetectionTemplate, name, belridorParent)
        {
        }

        #endregion

        /// <summary>
        /// Registers, once for the type, a range rule for TimeoutPeriod from MinTimeout to
        /// MaxTimeout, that is 0 to 60.
        /// </summary>
        static GuestPresenceDetectionTemplateSetting()
        {
            RangeValidationRules<uint>.Create(typeof(GuestPresenceDetectionTemplateSetting), "TimeoutPeriod", MinTimeout, MaxTimeout);
        }

        #region Generic Properties that work on data on this object in the object infrastructure

        private bool isPropertyManagementEnabled;

        public bool IsPropertyManagementEnabled
        {
            get
            {
                return isPropertyManagementEnabled;
            }
            set
            {
                if (isPropertyManagementEnabled != value)
                {
                    // The field is not written here. SetPropertyInternal sets it, revalidates the
                    // parent's areas and raises the change event.
                    SetProperty(nameof(IsPropertyManagementEnabled), value);
                }
            }
        }

        internal bool IsDoorLockLicensePresent
        {
            get
            {
               // Both conditions must hold: the door-lock license is enabled and a license type
               // other than None is selected.
               return (QuantumLicenseManager.Instance.IsDoorLockLicenseEnabled && QuantumLicenseManager.Instance.SelectedDoorLockLicenseType != RentaTiawareLicenseType.None);
            }
        }

        private bool isDayNightWelcomeEnabled;

        public bool IsDayNightWelcomeEnabled
        {
            get
            {
                return isDayNightWelcomeEnabled;
            }
            set
            {
                if (isDayNightWelcomeEnabled != value)
                {
                    SetProperty(nameof(IsDayNightWelcomeEnabled), value);
                }
            }
        }

        private const int MinTimeout = 0;
        private const int MaxTimeout = 60;
        /// <summary>
        /// New settings start at 15; loaded settings take the stored value.
        /// </summary>
        private uint timeoutPeriod = 15;

        public uint TimeoutPeriod
        {
            get
            {
                return timeoutPeriod;
            }
            set
            {
                if (timeoutPeriod != value)
                {
                    SetProperty("TimeoutPeriod", value);
                }
            }
        }
       
        #endregion

        #region Public Methods

        #region DO INTERFACE METHODS

        /// <summary>
        /// Fetches the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        private static GuestPresenceDetectionTemplateSetting FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Deleted settings are never returned, even if still cached, and a cache hit is
            // returned without reading the database again.
            if (DeleteManager.IsContained(ObjectType.GuestPresenceDetectionTemplate, id))
            {
                return null;
            }

            GuestPresenceDetectionTemplateSetting guestPresenceDetectionTemplatesetting = Cache.GetCache().Get(ObjectType.GuestPresenceDetectionTemplate, id) as GuestPresenceDetectionTemplateSetting;
            if (guestPresenceDetectionTemplatesetting == null)
            {
                guestPresenceDetectionTemplatesetting = new GuestPresenceDetectionTemplateSetting();
                if (reader == null)
                {
                    // Without a reader, the row is read by id through DBFetch. If it finds
                    // nothing, the empty object still goes to ValidateAndReturn.
                    guestPresenceDetectionTemplatesetting.DBFetch(id);
                }
                else
                {
                    guestPresenceDetectionTemplatesetting.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(guestPresenceDetectionTemplatesetting);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="T:Belridor.Gulliver.DomainObjects.GuestPresenceDetectionTemplateSetting"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        internal static GuestPresenceDetectionTemplateSetting Create(string name,  ProjectDomainObjectBase belridorParent)
        {
            return new GuestPresenceDetectionTemplateSetting(name, belridorParent);
        }

        #endregion

        protected override void DeleteInternal()
        {
            base.DeleteInternal();
        }

        internal static GuestPresenceDetectionTemplateSetting CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetGuestPresenceDetectionTemplateSettingIdFromReader(reader), reader);
        }

        public static GuestPresenceDetectionTemplateSetting Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static uint GetGuestPresenceDetectionTemplateSettingIdFromReader(IBelridorDataReader reader)
        {
            // .Value throws InvalidOperationException when the id column is null, so the reader
            // must be on a row that carries this id.
            return reader.GetUInt32("GuestPresenceDetectionTemplateSettingId").Value;
        }

        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GuestPresenceDetectionTemplateSetting"))
            {
                provider.Add("@GuestPresenceDetectionTemplateSettingID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        #endregion

        #region Arch Compliance

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Empty, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion Arch Compliance

        #region Properties that are loaded from the Database

        #region Overrides from domainobjectbase

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule pre-validation sees the incoming value before any field changes.
            Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue = null;

            switch (propertyName)
            {
                case "IsPropertyManagementEnabled":
                    bool propertyManagementEnabled = (bool)propertyValue;
                    oldValue = isPropertyManagementEnabled;
                    if (isPropertyManagementEnabled != propertyManagementEnabled)
                    {
                        // The field is set before ValidateAssignedAreas runs, so the parent
                        // template's check sees the new value. The parent must be an AreaTemplate,
                        // or the cast throws InvalidCastException. Each switch revalidates its own
                        // area item type.
                        isPropertyManagementEnabled = propertyManagementEnabled;
                        ((AreaTemplate)this.BelridorParent).ValidateAssignedAreas(AreaItemType.GPDPropertyManagement);
                        RaisePropertyChangeAndMarkDirty("IsPropertyManagementEnabled");
                    }

                    break;

                case "IsDayNightWelcomeEnabled":
                    bool nightWelcomeEnabled = (bool)propertyValue;
                    oldValue = isDayNightWelcomeEnabled;
                    if (isDayNightWelcomeEnabled != nightWelcomeEnabled)
                    {
                        isDayNightWelcomeEnabled = nightWelcomeEnabled;
                        ((AreaTemplate)this.BelridorParent).ValidateAssignedAreas(AreaItemType.GPDDayNightWelcomScene);
                        RaisePropertyChangeAndMarkDirty(nameof(IsDayNightWelcomeEnabled));
                    }
                    break;

                case nameof(TimeoutPeriod):
                    uint newTimeOut = (uint)propertyValue;
                    oldValue = timeoutPeriod;
                    if (timeoutPeriod != newTimeOut)
                    {
                        // A timeout change revalidates no areas; it only raises the change event
                        // and marks the object dirty.
                        timeoutPeriod = newTimeOut;
                        RaisePropertyChangeAndMarkDirty(nameof(TimeoutPeriod));
                    }
                    break;

                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            // Every branch returns the value held before the call, even when nothing changed.
            return oldValue;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off while the fields are loaded and are switched on at the end, whatever
            // their state was before the call.
            this.SuppressEvent = true;
            id = GetGuestPresenceDetectionTemplateSettingIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            // SortOrder must not be null, because .Value throws otherwise.
            sortOrder = reader.GetInt32("SortOrder").Value;
            // The parent is kept as a lazy reference to ParentAreaTemplateId and is fetched
            // through AreaTemplate.Fetch on first use.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentAreaTemplateId"), AreaTemplate.Fetch));
            isPropertyManagementEnabled = reader.GetBool("IsPropertyManagementEnabled");
            isDayNightWelcomeEnabled = reader.GetBool("IsDayNightWelcomeEnabled");
            // The timeout is read as a byte, which covers the 0 to 60 range.
            timeoutPeriod = reader.GetByte("TimeoutPeriod");
            this.MarkOld();
            // The object is cached only after all fields are set, so later lookups by this id get
            // a complete object.
            Cache.GetCache().Add(this);
            this.SuppressEvent = false;
        }
        #endregion

        #region Overrides from domainobject

        internal override void WriteProperties(IWriter writer)
        {
            // A deleted setting writes only its Id.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are recomputed by SetTemplateIDBasedOnParent just before they are
                // written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("Name", this.Name);
                const ushort designRevision = 1;
                // DesignRevision is always written as 1 and is not read back in
                // InitializeFromDatabase.
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("ParentAreaTemplateId", this.BelridorParent.Id);

                writer.Write("IsPropertyManagementEnabled", this.IsPropertyManagementEnabled);
                writer.Write("IsDayNightWelcomeEnabled", this.IsDayNightWelcomeEnabled);
                writer.Write("TimeoutPeriod", this.TimeoutPeriod);
            }
        }

        /// <summary>
        /// This object has no children, so there is nothing further to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The target must be another GuestPresenceDetectionTemplateSetting, or the cast
            // throws. Values go through the public setters, so unchanged values are skipped and
            // changed switches revalidate the areas of the target's parent.
            GuestPresenceDetectionTemplateSetting targetGPTS = (GuestPresenceDetectionTemplateSetting)target;

            targetGPTS.IsPropertyManagementEnabled = this.IsPropertyManagementEnabled;
            targetGPTS.IsDayNightWelcomeEnabled = this.IsDayNightWelcomeEnabled;
            targetGPTS.TimeoutPeriod = this.TimeoutPeriod;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            // Two settings count as clones when all three settings match. Name, id, sort order and
            // parent are not compared.
            GuestPresenceDetectionTemplateSetting cloneGPTS = (GuestPresenceDetectionTemplateSetting)cloneDomainObject;
            if (cloneGPTS.IsPropertyManagementEnabled == this.IsPropertyManagementEnabled
                && cloneGPTS.IsDayNightWelcomeEnabled == this.IsDayNightWelcomeEnabled
                && cloneGPTS.TimeoutPeriod == this.TimeoutPeriod
                )
            {
                return true;
            }
            return false;
        }

        #endregion

        #endregion
    }
}
