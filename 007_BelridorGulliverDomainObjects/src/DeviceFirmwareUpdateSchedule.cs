/*
 * Stores, for one domain, whether automatic CCX device firmware upgrades are enabled and the time
 * offset they use. New objects take their values from static defaults; loaded objects take them
 * from a database row and are then added to the cache. Writes pass through SetPropertyInternal,
 * which runs business-rule pre-validation and marks the object dirty only when the value really
 * changes. The static constructor creates a range rule for the offset property. FetchInternal
 * resolves instances through the delete manager and the cache before reading the database, and
 * WriteProperties saves the columns that InitializeFromDatabase reads.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

using Belridor.Gulliver.DomainObjects.BusinessRules;

namespace Belridor.Gulliver.DomainObjects
{
    public class DeviceFirmwareUpdateSchedule : ProjectDomainObjectBase
    {
        #region Class Fields


        /// <summary>
        /// Upper bound passed to OffsetRangeValidationRule for
        /// CCXDeviceAutoFirmwareUpgradeTimeOffset.
        /// </summary>
        private const int MaxDeviceAutoFirmwareUpgradeTimeOffset = 1439;

        private bool isCCXDeviceAutoFirmwareUpgradeEnabled;
        private int ccxDeviceAutoFirmwareUpgradeTimeOffset;

        /// <summary>
        /// Assigned in the static constructor (enabled true, offset 180); the protected constructor
        /// copies them into each new object.
        /// </summary>
        public static readonly bool DefaultIsCCXDeviceAutoFirmwareUpgradeEnabled;
        public static readonly int DefaultCCXDeviceAutoFirmwareUpgradeTimeOffset;



        #endregion

        #region Static Constructor for Defaults


        /// <summary>
        /// Runs once per type before first use, so the offset rule is created only once however
        /// many schedules exist.
        /// </summary>
        static DeviceFirmwareUpdateSchedule()
        {
            DefaultIsCCXDeviceAutoFirmwareUpgradeEnabled = true;
            DefaultCCXDeviceAutoFirmwareUpgradeTimeOffset = 180;

            OffsetRangeValidationRule.Create(typeof(DeviceFirmwareUpdateSchedule), nameof(CCXDeviceAutoFirmwareUpgradeTimeOffset), MaxDeviceAutoFirmwareUpgradeTimeOffset);
        }

        #endregion

        #region Class Ctor's and Initialize


        /// <summary>
        /// Used only by FetchInternal for objects about to be filled from the database, so it sets
        /// the object type but not the defaults.
        /// </summary>
        private DeviceFirmwareUpdateSchedule()
        {
            this.ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DeviceFirmwareUpdateSchedule;
        }

        /// <summary>
        /// New schedules start from the static defaults: enabled, with an offset of 180.
        /// </summary>
        protected DeviceFirmwareUpdateSchedule(string name, Domain belridorParent)
            : base(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DeviceFirmwareUpdateSchedule, name, belridorParent)
        {
            this.isCCXDeviceAutoFirmwareUpgradeEnabled = DefaultIsCCXDeviceAutoFirmwareUpgradeEnabled;
            this.ccxDeviceAutoFirmwareUpgradeTimeOffset = DefaultCCXDeviceAutoFirmwareUpgradeTimeOffset;
        }

        #endregion

        #region Public Properties


        /// <summary>
        /// Indicates whether the CCX device's firmware should be automatically upgraded by OS whenever a new version is available on OS upgrade.
        /// </summary>
        public bool IsCCXDeviceAutoFirmwareUpgradeEnabled
        {
            get { return this.isCCXDeviceAutoFirmwareUpgradeEnabled; }
            // Always calls SetProperty. The unchanged-value check lives in SetPropertyInternal
            // after pre-validation, so validation still runs for equal values; the offset setter
            // below works the same way.
            set
            {
                SetProperty(nameof(IsCCXDeviceAutoFirmwareUpgradeEnabled), value);
            }
        }
        public int CCXDeviceAutoFirmwareUpgradeTimeOffset
        {
            get { return this.ccxDeviceAutoFirmwareUpgradeTimeOffset; }
            set
            {
                SetProperty(nameof(CCXDeviceAutoFirmwareUpgradeTimeOffset), value);
            }
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Rejects a null parent with BelridorInvalidArgumentException before any object is built.
        /// </summary>
        internal static DeviceFirmwareUpdateSchedule Create(string name, Domain belridorParent)
        {
            if (belridorParent == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.OwnerOnObjectCreationCannotBeNull);
            }
            DeviceFirmwareUpdateSchedule mon = new DeviceFirmwareUpdateSchedule(name, belridorParent);
            return mon;
        }

        public static DeviceFirmwareUpdateSchedule Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Queries by ID; if no row comes back, the object keeps the state set by the parameterless
        /// constructor.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_DeviceFirmwareUpdateSchedule"))
            {
                dataAccess.Add("@InpDeviceFirmwareUpdateScheduleID", id);
                IBelridorDataReader reader = dataAccess.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Throws on a null reader, then walks every row of every result set; schedules that are
        /// already cached are returned untouched.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ParameterCannotBeNull, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    DeviceFirmwareUpdateSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        internal static DeviceFirmwareUpdateSchedule CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Takes the ID from the DeviceFirmwareUpdateScheduleID column of the current row.
            return FetchInternal(reader.GetUInt32("DeviceFirmwareUpdateScheduleID").Value, reader);
        }

        /// <summary>
        /// Queued deletions return null and a cached instance is returned as is. Only a cache miss
        /// reads the database, by ID when reader is null or from the current row otherwise.
        /// </summary>
        private static DeviceFirmwareUpdateSchedule FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Do not return objects that are in the DeleteManager.
            if (DeleteManager.IsContained(ObjectType.DeviceFirmwareUpdateSchedule, id))
            {
                return null;
            }

            DeviceFirmwareUpdateSchedule obj = Cache.GetCache().Get(ObjectType.DeviceFirmwareUpdateSchedule, id) as DeviceFirmwareUpdateSchedule;

            // Not in the cache.
            if (obj == null)
            {
                obj = new DeviceFirmwareUpdateSchedule();

                if (reader == null)
                {
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }
            // Make sure everything goes thru validation.
            return ValidateAndReturn(obj);
        }


        /// <summary>
        /// Initialize this object from the database.
        /// Expects the whole row returned from the DB assumes one row per this object. 
        /// </summary>
        /// <param name="reader">DataReader instantiated at the desired row in the DB.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Suppresses events while the fields are filled and restores the earlier flag before
            // caching, so loading raises no change notifications.
            bool tmpSuppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            // Set the global properties.
            this.id = reader.GetNotNullUInt32("DeviceFirmwareUpdateScheduleID");
            this.name = reader.GetNotNullString("Name");

            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            this.isCCXDeviceAutoFirmwareUpgradeEnabled = reader.GetBool("IsCCXDeviceAutoFirmwareUpgradeEnabled");
            this.ccxDeviceAutoFirmwareUpgradeTimeOffset = reader.GetNotNullInt32("CCXDeviceAutoFirmwareUpgradeTimeOffset");

            // Set the parent.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Domain.Fetch));

            // The WhereUsedId column must be non-null; WriteProperties writes it back from
            // GetWhereUsedId.
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(whereUsedId);

            // Called after every field is set, so the object counts as loaded; the cache add that
            // follows lets later fetches by ID reuse this instance.
            this.MarkOld();
            this.SuppressEvent = tmpSuppressEvent;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Empty because the schedule owns no child objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
            //no descendants
        }




        #endregion

        #region IDomainObject



        public override bool CanBeDeletedExternally()
        {
            return false;
        }


        /// <summary>
        /// Id is always written; the other columns are written only for objects that are not
        /// deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("Name", this.Name);
                writer.Write("SortOrder", SortOrder);
                writer.Write("IsCCXDeviceAutoFirmwareUpgradeEnabled", this.IsCCXDeviceAutoFirmwareUpgradeEnabled);
                writer.Write("CCXDeviceAutoFirmwareUpgradeTimeOffset", this.CCXDeviceAutoFirmwareUpgradeTimeOffset);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("WhereUsedId", this.GetWhereUsedId());
            }
        }

        /// <summary>
        /// Pre-validation runs first with the proposed value. Each case then records the old value
        /// and assigns and marks dirty only on a real change, so writing true over true returns
        /// true and marks nothing dirty.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue = null;

            switch (propertyName)
            {
                case nameof(IsCCXDeviceAutoFirmwareUpgradeEnabled):
                    oldValue = IsCCXDeviceAutoFirmwareUpgradeEnabled;

                    // The (bool) cast unboxes, so any other boxed type throws
                    // InvalidCastException; the offset case likewise needs a boxed int.
                    if (IsCCXDeviceAutoFirmwareUpgradeEnabled != (bool)propertyValue)
                    {
                        this.isCCXDeviceAutoFirmwareUpgradeEnabled = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty(nameof(IsCCXDeviceAutoFirmwareUpgradeEnabled));
                    }
                    break;

                case nameof(CCXDeviceAutoFirmwareUpgradeTimeOffset):
                    oldValue = CCXDeviceAutoFirmwareUpgradeTimeOffset;

                    if (CCXDeviceAutoFirmwareUpgradeTimeOffset != (int)propertyValue)
                    {
                        this.ccxDeviceAutoFirmwareUpgradeTimeOffset = (int)propertyValue;
                        RaisePropertyChangeAndMarkDirty(nameof(CCXDeviceAutoFirmwareUpgradeTimeOffset));
                    }
                    break;

                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        #endregion
    }
}
