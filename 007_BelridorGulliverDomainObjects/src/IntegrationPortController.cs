/*
 * Models a controller that sits on a device and can be assigned to one integration port, with its
 * model data held in an IntegrationPortControllerInfo. Instances load through FetchInternal, which
 * skips ids pending deletion, reuses cached objects and otherwise loads from a reader row or a
 * query. The parent device is resolved lazily through a fetch method chosen by the stored parent
 * type. The assigned port is resolved through an association that queries the database for it.
 * WriteProperties writes the columns back, including component numbers taken from the model info
 * and the parent device's communications master.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class IntegrationPortController : ProjectDomainObjectBase, IComponent
    {
        #region Fields

        // Model Info
        private bool doesPortRequireLogin = false;
        /// <summary>
        /// Model data for this controller; it supplies the component number, and its id is written
        /// on save.
        /// </summary>
        private IntegrationPortControllerInfo integrationPortControllerInfo;
        /// <summary>
        /// Created lazily by AssignedIntegrationPortRef, or at the end of InitializeFromDatabase;
        /// its item is filled by FetchAssignedIntegrationPort.
        /// </summary>
        private Association<IntegrationPort, IntegrationPortController> assignedIntegrationPortRef;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Used only by loading; fields are filled by InitializeFromDatabase.
        /// </summary>
        private IntegrationPortController()
            : base()
        {
            ObjectType = ObjectType.IntegrationPortController;
        }

        /// <summary>
        /// Builds a new, unsaved controller under the given device with its model data; no port is
        /// assigned yet.
        /// </summary>
        private IntegrationPortController(string name, IntegrationPortControllerInfo integrationPortControllerInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.IntegrationPortController, name, belridorParent)
        {
            this.integrationPortControllerInfo = integrationPortControllerInfo;
        }

        #endregion Constructors

        #region Properties

        #region Public Properties

        public bool DoesPortRequireLogin
        {
            get { return this.doesPortRequireLogin; }
            // Only a real change updates the field, raises the change event and marks the
            // controller dirty; outside code changes it through SetPropertyInternal.
            private set
            {
                if (this.doesPortRequireLogin != value)
                {
                    this.doesPortRequireLogin = value;
                    this.RaisePropertyChangeAndMarkDirty("DoesPortRequireLogin");
                }
            }
        }

        public IntegrationPortControllerInfo IntegrationPortControllerInfo
        {
            get
            {
                return this.integrationPortControllerInfo;
            }
        }

        public IntegrationPort AssignedIntegrationPort
        {
            get
            {
                return AssignedIntegrationPortRef.AssociationItem;
            }
        }

        #endregion Public Properties

        #region Private or Protected Properties

        /// <summary>
        /// Creates the association on first access, so callers never see a null reference.
        /// </summary>
        private Association<IntegrationPort, IntegrationPortController> AssignedIntegrationPortRef
        {
            get
            {
                if (this.assignedIntegrationPortRef == null)
                {
                    this.CreateAssignedIntegrationPort();
                }

                return this.assignedIntegrationPortRef;
            }
        }

        /// <summary>
        /// The association is named after the AssignedIntegrationPort property and is given
        /// FetchAssignedIntegrationPort as the method that loads its item.
        /// </summary>
        private void CreateAssignedIntegrationPort()
        {
            this.assignedIntegrationPortRef = new Association<IntegrationPort, IntegrationPortController>(this, "AssignedIntegrationPort",
                                                                                          new AssociationBase<IntegrationPort, IntegrationPortController>.FetchItemsMethod(FetchAssignedIntegrationPort));
        }

        /// <summary>
        /// Looks up the port assigned to this controller by the controller's id and loads it into
        /// the association with LoadItem. Only the first row is used. A null port id, or a port
        /// pending deletion for which Fetch returns null, leaves the association empty. A
        /// controller that was never saved skips the query.
        /// </summary>
        private void FetchAssignedIntegrationPort()
        {
            if (!this.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntegrationPortByController"))
                {
                    dbProvider.Add("@InpIntgrnPortControllerAsndToID", this.Id);

                    IBelridorDataReader reader = dbProvider.ExecuteReader();

                    if (reader.Read())
                    {
                        if (reader.GetUInt32("IntegrationPortID").HasValue)
                        {
                            var integrationPort = IntegrationPort.Fetch(reader.GetNotNullUInt32("IntegrationPortID"));

                            if (integrationPort != null)
                            {
                                AssignedIntegrationPortRef.LoadItem(integrationPort);
                            }
                        }
                    }
                }
            }
        }

        #endregion Private or Protected Properties

        #endregion Properties

        #region Methods

        #region Static Methods

        /// <summary>
        /// Cache-first lookup shared by Fetch and the reader-based factory; a null reader means the
        /// row is queried by id.
        /// </summary>
        private static IntegrationPortController FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Controllers queued for deletion are reported as missing with null.
            if (DeleteManager.IsContained(ObjectType.IntegrationPortController, id))
            {
                return null;
            }

            var intgrnPortController = Cache.GetCache().Get(ObjectType.IntegrationPortController, id) as IntegrationPortController;
            if (intgrnPortController == null)
            {
                intgrnPortController = new IntegrationPortController();

                if (reader == null)
                {
                    intgrnPortController.DBFetch(id);
                }
                else
                {
                    intgrnPortController.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(intgrnPortController);
        }

        #region Internal and Factory Methods

        internal static IntegrationPortController Create(string name, IntegrationPortControllerInfo integrationPortControllerInfo, DomainDeviceBase belridorParent)
        {
            return new IntegrationPortController(name, integrationPortControllerInfo, belridorParent);
        }

        internal static IntegrationPortController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            var id = GetIntegrationPortControllerIdFromReader(reader);

            return FetchInternal(id, reader);
        }

        #endregion Internal and Factory Methods

        #region Public Methods

        public static IntegrationPortController Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The column is read as a nullable value and cast, so a null id throws
        /// InvalidOperationException instead of returning zero.
        /// </summary>
        public static uint GetIntegrationPortControllerIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("IntegrationPortControllerID");
        }

        #endregion Public Methods

        #endregion Static Methods

        #region Private or Protected Instance Methods

        #region Protected Methods

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntegrationPortController"))
            {
                dbProvider.Add("@InpIntegrationPortControllerID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Fills every stored field from the current row with change events suppressed, then
        /// registers the object in the cache and sets up the port association.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;

            id = GetIntegrationPortControllerIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);

            name = reader.GetString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            doesPortRequireLogin = reader.GetBool("DoesPortRequireLogin");
            // The model info is fetched through its own id column, which must not be null.
            integrationPortControllerInfo = IntegrationPortControllerInfo.Fetch(reader.GetNotNullUInt32("IntegrationPortControllerInfoID"));

            // Goes through the SetParent override below, which picks the parent's fetch method
            // from the stored type and throws for unsupported types.
            this.SetParent((ObjectType)reader.GetUInt16("ParentDeviceType"), reader.GetUInt32("ParentDeviceID"));

            MarkOld();
            SuppressEvent = false;

            // The object is cached only after all fields are filled. The association is created
            // after the id is set, because FetchAssignedIntegrationPort passes that id to its
            // query.
            Cache.GetCache().Add(this);
            //load other items
            this.CreateAssignedIntegrationPort();
        }

        protected override void DeleteDescendants()
        {
            //IntegrationPortController is not having descendants
        }

        /// <summary>
        /// Runs business-rule pre-validation first. For DoesPortRequireLogin it applies the value
        /// and returns the previous one; other names go to the base class and return whatever it
        /// returns. Example: if the flag is false and true is passed, false is returned and the
        /// flag becomes true. A non-bool value for this name fails at the cast.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object valueToRef;
            switch (propertyName)
            {
                case "DoesPortRequireLogin":
                    valueToRef = this.DoesPortRequireLogin;
                    this.DoesPortRequireLogin = (bool)propertyValue;
                    break;
                default:
                    valueToRef = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return valueToRef;
        }

        /// <summary>
        /// Anything that is not an IntegrationPort reaches the association as null because of the
        /// as cast.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            this.AssignedIntegrationPortRef.AssignItem(itemToAssign as IntegrationPort);
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            this.AssignedIntegrationPortRef.UnassignItem(itemToUnassign as IntegrationPort);
        }

        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        #endregion Protected Methods

        #region WriteProperties

        /// <summary>
        /// Id is always written; every other column is written only while the controller is not
        /// deleted. Template ids are refreshed from the parent before they are written.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)this.ObjectType);

                // Write parent data
                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)this.BelridorParent.ObjectType);

                const ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                // Both component numbers come from the model info, and the in-master number equals
                // the plain one.
                writer.Write("ComponentNumber", this.CalculateComponentNumber());
                writer.Write("ComponentNumberInCommunicationsMaster", this.CalculateComponentNumberInCommunicationsMaster());

                // Without a communications master, the column is written as a null int.
                if (this.CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", this.CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                }

                // Write properties as per specific device
                writer.Write("DoesPortRequireLogin", DoesPortRequireLogin);
                writer.Write("Name", Name);
                writer.Write("IntegrationPortControllerInfoID", this.IntegrationPortControllerInfo.Id);
            }
        }

        #endregion WriteProperties

        #region Loading

        /// <summary>
        /// Reads every row of every result set, loading or reusing each controller through the
        /// cache.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        #endregion Loading

        /// <summary>
        /// Delegates to the parent device; the cast throws InvalidCastException if the parent is
        /// not a DomainDeviceBase.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                return ((DomainDeviceBase)BelridorParent).CommunicationsMasterDevice;
            }
        }

        #region IComponent Members

        /// <summary>
        /// The model info's component number, narrowed to ushort.
        /// </summary>
        public ushort CalculateComponentNumber()
        {
            return (ushort)this.IntegrationPortControllerInfo.ComponentNumber;
        }

        /// <summary>
        /// A controller uses its own component number as its number inside its communications
        /// master.
        /// </summary>
        public ushort CalculateComponentNumberInCommunicationsMaster()
        {
            return this.CalculateComponentNumber();
        }

        #endregion

        /// <summary>
        /// Maps the stored parent type to the fetch method for the lazy parent reference. The three
        /// control-station types and OccupancySensor all use ControlStationDevice.Fetch, enclosures
        /// use EnclosureDevice.Fetch, and processors use Processor.FetchProcessor. Any other type
        /// throws, naming both the parent type and this object's type.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.RetrofitSeeTouchMourningControlStationDevice:
                case ObjectType.RetrofitSeeTouchControlStationDevice:
                case ObjectType.OccupancySensor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    return;

                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    return;

                case ObjectType.Processor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    return;
            }

            throw new BelridorInvalidArgumentException(I18NStringKey.Exception_ParentTypeObjectTypeCombinationBasedOnAssociationIsNotAllowed, parentObjectType, ObjectType);
        }

        #endregion

        #endregion Methods

    }
}
