/*
 * Represents a link between one integration port and one area, loaded from and written back to the
 * project database. Instances come from FetchInternal, which returns null for ids queued for
 * deletion, returns the cached instance when one exists, and otherwise builds one from a reader
 * row or a single-row query. Loading registers the object in the cache before it fetches the area,
 * so the area's own loading finds this same instance. The area link is kept through association
 * callbacks: SetAssociatedArea handles user changes and marks the object dirty, and
 * LoadAssociatedArea fills the link silently during loading.
 */
using System.Text;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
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
    public class IntegrationPortAreaAssociation : ProjectDomainObjectBase, IAssociationObject<IntegrationPortAreaAssociation, Area>
    {
        #region Constructors

        /// <summary>
        /// Used only by the loading path; every stored field is filled afterwards by
        /// InitializeFromDatabase.
        /// </summary>
        private IntegrationPortAreaAssociation()
            : base()
        {
            ObjectType = ObjectType.IntegrationPortAreaAssociation;
        }

        /// <summary>
        /// Builds a new, unsaved association under the given port and registers it with the area
        /// through the area's AssignItemInternal, so the area side of the link is set up as the
        /// object is created.
        /// </summary>
        private IntegrationPortAreaAssociation(string name, ProjectDomainObjectBase associatedArea, IntegrationPort belridorParent)
            : base(ObjectType.IntegrationPortAreaAssociation, name, belridorParent)
        {
            // A null area throws before the area's registration is attempted.
            if (associatedArea == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Exception_ParameterCannotBeNullForObject);
            }

            associatedArea.AssignItemInternal(this);
        }

        #endregion Constructors

        #region Properties

        #region Public Properties

        public Area AreaAssociatedTo { get; private set; }

        #endregion Public Properties

        #endregion Properties

        #region Methods

        #region Static Methods

        /// <summary>
        /// Shared by Fetch and the reader-based factory. With a null reader the row is queried by
        /// id; otherwise the current reader row is used. A cache hit skips loading entirely, so
        /// repeated fetches of one id return one instance.
        /// </summary>
        private static IntegrationPortAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Objects pending deletion are treated as absent, so callers must handle a null
            // result.
            if (DeleteManager.IsContained(ObjectType.IntegrationPortAreaAssociation, id))
            {
                return null;
            }

            var intgrnPortAreaAssn = Cache.GetCache().Get(ObjectType.IntegrationPortAreaAssociation, id) as IntegrationPortAreaAssociation;

            if (intgrnPortAreaAssn == null)
            {
                intgrnPortAreaAssn = new IntegrationPortAreaAssociation();

                if (reader == null)
                {
                    intgrnPortAreaAssn.DBFetch(id);
                }
                else
                {
                    intgrnPortAreaAssn.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(intgrnPortAreaAssn);
        }

        #region Internal and Factory Methods

        internal static IntegrationPortAreaAssociation Create(string name, ProjectDomainObjectBase associatedArea, IntegrationPort belridorParent)
        {
            return new IntegrationPortAreaAssociation(name, associatedArea, belridorParent);
        }

        internal static IntegrationPortAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            var id = GetIntegrationPortAreaAssociationIdFromReader(reader);

            return FetchInternal(id, reader);
        }

        #endregion Internal and Factory Methods

        #region Public Methods

        public static IntegrationPortAreaAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetIntegrationPortAreaAssociationIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetNotNullUInt32("IntgrnPortAreaAssociationID");
        }

        #endregion Public Methods

        #endregion Static Methods

        #region Private or Protected Instance Methods

        #region Protected Methods

        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_IntegrationPortAreaAssn"))
            {
                dbProvider.Add("@InpIntgrnPortAreaAssociationID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled, so loading raises no property
            // changes; they are re-enabled only at the very end.
            SuppressEvent = true;

            id = GetIntegrationPortAreaAssociationIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);

            this.name = reader.GetString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent port is not loaded here; the lazy reference calls IntegrationPort.Fetch
            // with the stored id on first use.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentIntegrationPortID"), IntegrationPort.Fetch));

            this.MarkOld();

            // Add integration port area association object to cache as loading others (area etc..) below can reference it
            Cache.GetCache().Add(this);

            // The area is fetched only after the cache add above. Asking it for its assigned
            // associations makes the area load its side of the link, and any lookup of this id
            // during that load returns this instance from the cache. This method never assigns
            // AreaAssociatedTo directly.
            uint? areaAssociatedToId = reader.GetUInt32("AreaAssociatedToID");
            var areaAssociatedTo = areaAssociatedToId.HasValue ? Area.Fetch(areaAssociatedToId.Value) : null;
            areaAssociatedTo?.GetAssignedIntegrationPortAreaAssociations();

            // MarkOld runs a second time so the object finishes loading in the unchanged state,
            // even though the area load ran after the first call.
            this.MarkOld();
            SuppressEvent = false;
        }

        /// <summary>
        /// Every property change first passes the business-rule pre-validation for this type, and
        /// only then does the base class apply it.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        protected override void DeleteDescendants()
        {
            // no descendant to delete
        }

        #endregion Protected Methods

        #region WriteProperties

        /// <summary>
        /// Id is always written, so a deleted association still identifies its row; all other
        /// columns are written only while the object is not deleted.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are refreshed from the parent before they are written, so the
                // stored values follow the current parent.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("ObjectType_Processor", (ushort)this.ObjectType);

                // Write parent data
                writer.Write("ParentIntegrationPortID", ((ProjectDomainObjectBase)this.BelridorParent).Id);
                writer.Write("ParentDeviceType_Processor", (ushort)((ProjectDomainObjectBase)this.BelridorParent).ObjectType);

                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);

                // Write properties as per specific device
                writer.Write("Name", this.Name);

                // With no area linked, the column is still written, as a null int.
                if (this.AreaAssociatedTo != null)
                {
                    writer.Write("AreaAssociatedToID", this.AreaAssociatedTo.Id);
                }
                else
                {
                    writer.Write("AreaAssociatedToID", (int?)null);
                }
            }
        }

        #endregion WriteProperties

        #region Loading

        /// <summary>
        /// Walks every row of every result set, creating or reusing each association through the
        /// cache; the returned objects are not collected here.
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

        #region Association Methods

        /// <summary>
        /// Hands the association framework four delegates: get, set, unassign and load. The
        /// unassign delegate is chosen when this runs. It is the current area's
        /// UnassignItemInternal, or the framework's null delegate when no area is linked.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<IntegrationPortAreaAssociation, Area> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(this.GetAssociatedArea, this.SetAssociatedArea,
                 this.AreaAssociatedTo != null ? this.AreaAssociatedTo.UnassignItemInternal : callbackMethods.NullUnassignDelegate, this.LoadAssociatedArea);
        }

        private Area GetAssociatedArea()
        {
            return AreaAssociatedTo;
        }

        /// <summary>
        /// User-facing setter. Only an actual change of area updates the value, raises a change
        /// notification and marks the object dirty for saving.
        /// </summary>
        private void SetAssociatedArea(Area areaAssociatedTo)
        {
            if (this.AreaAssociatedTo != areaAssociatedTo)
            {
                this.AreaAssociatedTo = areaAssociatedTo;
                this.RaisePropertyChangeAndMarkDirty("AreaAssociatedTo");
            }
        }

        /// <summary>
        /// Loading counterpart of SetAssociatedArea: it updates the value without notifying or
        /// marking dirty, so filling the link from the database does not make the object look
        /// changed.
        /// </summary>
        private void LoadAssociatedArea(Area areaAssociatedTo)
        {
            if (this.AreaAssociatedTo != areaAssociatedTo)
            {
                this.AreaAssociatedTo = areaAssociatedTo;
            }
        }

        #endregion Association Methods

        #endregion Private or Protected Instance Methods

        #endregion Methods
    }
}
