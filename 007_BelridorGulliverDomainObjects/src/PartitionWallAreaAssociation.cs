/*
 * Holds the link between one partition wall (its parent) and one adjacent area, tagged with an
 * AdjacentAreaNumber. Instances come from Create when a link is made, or from FetchInternal, which
 * checks the delete list and then the cache before reading from the database. The area side is
 * kept in a lazy reference that is wired through association callbacks, so the link can be
 * resolved without loading the area at once. BACnet ids are not stored on the object: every read
 * and write goes through BACNetIdManager. WriteProperties and CompileProcessorsToTransferTo
 * prepare the link for transfer to controllers.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using CultureInfo = Belridor.Gulliver.Infrastructure.I18N.I18NManager;

    /// <summary>
    /// This class represents an association between a PartitionWall and an Area.
    /// This is an end to end association and because of this we have Lazy loading to greatly improve performance. 
    /// The object is created by association, To create a PartitionWallAreaAssociation call CreateNew for either Area or PartitionWall with the respective Area number
    /// </summary>
    public class PartitionWallAreaAssociation : ConditionDomainObjectBase, IBACNetAssignableObject, IAssociationObject<PartitionWallAreaAssociation, Area>
    {
        #region Class private members and properties
        /// <summary>
        /// Reference to the Area this PW is assigned to. 
        /// It is logically related to the DomainObject ownerOfTheList though we need a separate reference 
        /// as the domainObjectList holds a reference to this object and if this object has a reference to it, then we would have a cycle here
        /// which would cause an exception in destroy while sending event
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Area> adjacentArea;

        /// <summary>
        /// Adjacent area number. Indicated where this is in the Area Number sequence
        /// </summary>
        private AdjacentAreaNumber adjacentAreaNumber;

        /// <summary>
        /// Column and property names, each used both when reading rows and when writing properties,
        /// so the reader columns and writer keys use the same names.
        /// </summary>
        private const string DefaultPartitionWallAreaAssociationName = "PartitionWallAreaAssociation";
        private const string IdPropertyName = "Id";
        private const string ObjectTypePropertyName = "ObjectType";
        private const string DesignRevisionPropertyName = "DesignRevision";
        private const string DatabaseRevisionPropertyName = "DatabaseRevision";
        private const string ParentIdPropertyName = "ParentPartitionWallID";
        private const string ParentTypePropertyName = "ParentObjectType";
        private const string SortOrderPropertyName = "SortOrder";
        private const string NeedsTransferPropertyName = "NeedsTransfer";
        private const string AdjacentAreaAssgndPropertyName = "AdjacentAreaID";
        private const string AdjacentAreaNumberPropertyName = "AdjacentAreaNumber";
        private const string BACNetIdProperty = "BACnetID";
        private const string HasBACNetIdProperty = "HasBACNetId";
        private const string BACNetIdReferenceProperty = "BACNetIDReference";
        #endregion

        #region Constructors
        /// <summary>
        /// Used only by FetchInternal. The new object stays empty until DBFetch or
        /// InitializeFromDatabase fills it from a row.
        /// </summary>
        private PartitionWallAreaAssociation() : base()
        {
            ObjectType = ObjectType.PartitionWallAreaAssociation;

        }

        /// <summary>
        /// The base constructor has already made the partition wall the parent by the time the null
        /// check runs. The adjacentArea field is not set here; the link to the area is made only
        /// through AssignItemInternal.
        /// </summary>
        private PartitionWallAreaAssociation(string name, Area adjacentArea, AdjacentAreaNumber areaNumber, PartitionWall partitionWall) :
            base(ObjectType.PartitionWallAreaAssociation, name, partitionWall)
        {
            if (adjacentArea == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.AssignPartitionAdjacentAreaCannotBeNull);
            }

            this.adjacentAreaNumber = areaNumber;
            adjacentArea.AssignItemInternal(this); // defer the setting of AssignedToPW property after adding to Associations collection
        }
        #endregion

        #region Public properties
        public AdjacentAreaNumber AdjacentAreaNumber
        {
            get
            {
                return adjacentAreaNumber;
            }
        }

        /// <summary>
        /// Gets the Area to which this PartitionWall participates in an adjacent Area Num Association
        /// </summary>
        public Area AdjacentArea
        {
            get
            {
                return LazyLoadedAdjacentAreaAssignedTo;
            }
        }

        /// <summary>
        /// The lazily loaded adjacent Area this association is assigned to.
        /// </summary>
        private Area LazyLoadedAdjacentAreaAssignedTo
        {
            get
            {
                // Returns null while no area has ever been set. Otherwise it asks the lazy
                // reference, which can load the area on demand.
                return this.adjacentArea == null ? null : this.adjacentArea.Value;
            }
            set
            {
                // The first assignment creates the lazy wrapper around an already loaded area.
                // Later assignments replace the value inside the existing wrapper.
                if (this.adjacentArea == null)
                {
                    this.adjacentArea = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
                else
                {
                    this.adjacentArea.Value = value;
                }
            }
        }
        #endregion

        #region Private Static methods

        /// <summary>
        /// Fetch object from Cache or create a new object from the reader
        /// </summary>
        /// <param name="id"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        static private PartitionWallAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // The delete list is checked before the cache, so an object waiting to be deleted is
            // never handed out, even when it is still cached.
            if (DeleteManager.IsContained(ObjectType.PartitionWallAreaAssociation, id))
            {
                // The object has been deleted. The delete Process will eventually remove it from the cache.
                return null;
            }
            else
            {
                PartitionWallAreaAssociation partitionWallAreaAssociation = Cache.GetCache().Get(ObjectType.PartitionWallAreaAssociation, id) as PartitionWallAreaAssociation;

                // Not Found in Cache
                if (partitionWallAreaAssociation == null)
                {
                    partitionWallAreaAssociation = new PartitionWallAreaAssociation();


                    // A null reader means a single fetch by id, which runs its own query.
                    // Otherwise the current row of a bulk read is used.
                    if (reader == null)
                    {
                        partitionWallAreaAssociation.DBFetch(id);
                    }
                    else
                    {
                        partitionWallAreaAssociation.InitializeFromDatabase(reader);
                    }
                }
                return ValidateAndReturn(partitionWallAreaAssociation);
            }
        }
        #endregion

        #region Static public members (including Factory methods)

        static internal PartitionWallAreaAssociation Create(Area adjacentArea, AdjacentAreaNumber number, PartitionWall partitionWall)
        {
            PartitionWallAreaAssociation partitionWallAreaAssoc = new PartitionWallAreaAssociation(DefaultPartitionWallAreaAssociationName, adjacentArea, number, partitionWall);
            return partitionWallAreaAssoc;
        }

        /// <summary>
        /// If the id from the row is already cached, the cached instance is returned and the rest
        /// of the row is ignored.
        /// </summary>
        static internal PartitionWallAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint partitionWallAreaAssootId = GetPartitionWallAreaAssociationIdFromReader(reader);
            PartitionWallAreaAssociation partitionWallAreaAssoc = FetchInternal(partitionWallAreaAssootId, reader);
            return partitionWallAreaAssoc;
        }

        static public PartitionWallAreaAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        static public uint GetPartitionWallAreaAssociationIdFromReader(IBelridorDataReader reader)
        {
            // Reads the id column through .Value, so it expects a non-null id in every row.
            return reader.GetUInt32("PartitionWallAreaAssnID").Value;
        }
        #endregion 

        #region Fetch
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PartitionWallAreaAssn"))
            {
                provider.Add("@InpPartitionWallAreaAssnID", (uint?)id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // If no row comes back, the object is left uninitialized and is not added to the
                // cache.
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed for the whole load, so filling the fields raises no change
            // notifications.
            SuppressEvent = true;

            //Id property is supposed to be set the last, because others have side
            //effects and call the delegate Users (UI or Client)
            this.id = GetPartitionWallAreaAssociationIdFromReader(reader);

            uint olObjectType = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(olObjectType);
            // The parent is stored as a lazy reference that PartitionWall.Fetch resolves later, so
            // loading a link does not load its wall.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(ParentIdPropertyName), PartitionWall.Fetch));
            this.databaseRevision = reader.GetNotNullUInt16(DatabaseRevisionPropertyName);

            this.sortOrder = reader.GetNotNullInt32(SortOrderPropertyName);

            MarkOld();

            // The object goes into the cache before its area is fetched. Any lookup of this id
            // while the area loads its associations then gets this instance from FetchInternal
            // instead of building a second one.
            Cache.GetCache().Add(this);

            Area adjacentArea = Area.Fetch(reader.GetUInt32(AdjacentAreaAssgndPropertyName).Value);

            // The stored byte is cast straight to the AdjacentAreaNumber enum.
            this.adjacentAreaNumber = (AdjacentAreaNumber)reader.GetByte(AdjacentAreaNumberPropertyName);

            this.name = DefaultPartitionWallAreaAssociationName;
            // Only an area that exists and is not deleted is asked for its associations.
            if (adjacentArea != null && !adjacentArea.IsDeleted)
            {
                adjacentArea.GetAssignedPartitionWallAreaAssociations(); // do not delete this call. Adding to DomainObjectCollection should be deferred. Do not change this lazyloading
            }

            // MarkOld is called again after the area, number and name are filled in, so the loaded
            // object ends unchanged.
            MarkOld();
            SuppressEvent = false;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Real Delete method where PartitionWallAreaAssociation is removed from DB.
        /// </summary>
        protected override void DeleteInternal()
        {
            // The BACnet id is released from the manager before the base delete runs.
            if (HasBACNetId)
            {
                BACNetIdManager.GetManager().RemoveBACNetAssignableObject(this);
            }
            base.DeleteInternal();
        }

        /// <summary>
        /// Empty on purpose, because this link owns no child objects.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Actually Sets the Property based on the Property name
        /// Developer calls <see cref="SetProperty(string, object)"/>
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns>Returns the old value of the property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before the switch, so it applies to every property, including
            // the rejected Name.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case BACNetIdProperty:
                    oldValue = BACNetId;
                    // Nothing happens when the new id equals the current one. The BACnetID change
                    // is raised for any real change. HasBACNetId is also raised when
                    // AssignBACNetId returns true.
                    if (!BACNetIdManager.GetManager().AreBACNetIdValuesSame(this.BACNetId, (uint?)propertyValue))
                    {
                        if (BACNetIdManager.GetManager().AssignBACNetId(this, (uint?)propertyValue))
                        {
                            RaisePropertyChangeAndMarkDirty(HasBACNetIdProperty);
                        }
                        RaisePropertyChangeAndMarkDirty(BACNetIdProperty);
                    }
                    break;
                case HasBACNetIdProperty:
                    oldValue = this.HasBACNetId;
                    // Only a real toggle reaches the manager. This branch raises no change event
                    // itself.
                    if (this.HasBACNetId != (bool)propertyValue)
                    {
                        BACNetIdManager.GetManager().SetBACNetId(this, (bool)propertyValue);
                    }
                    break;
                case BACNetIdReferenceProperty:
                    oldValue = BACNetIdReference;
                    // The value passed in is ignored. The manager works out the reference from
                    // this object, and the getter always returns AdjacentArea.
                    BACNetIdManager.GetManager().SetBACNetIdReference(this);
                    break;
                case "Name":
                    // Name is read-only and always equals the default name.
                    throw new BelridorException(stringManager.GetExceptionString(I18NStringKey.InvAttmptToChgPropRO, "Name", DefaultPartitionWallAreaAssociationName));
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        public override void CompileProcessorsToTransferTo()
        {
            List<uint> processorCollection = new List<uint>();

            // The processor list comes only from the adjacent area, so a link without an area gets
            // none.
            if (AdjacentArea != null)
            {
                AdjacentArea.CompileProcessorsToTransferToInternal(processorCollection);
            }

            // For example, if the area yields [7, 9] and the product is not RadioRa, the call is
            // Add(this, [7, 9], 7). An empty list, or a RadioRa product, records only the Id.
            if (processorCollection.Count > 0
                && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                ObjectToProcessorMap.Add(this, processorCollection, processorCollection[0]);
            }
            else
            {
                ObjectToProcessorMap.Add(Id);
            }
        }
        #endregion

        #region Transmit and Receive
        internal override void WriteProperties(IWriter writer)
        {
            // Id is always written. A deleted link writes nothing else.
            writer.Write(IdPropertyName, Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // The template id is set from the parent before it is written, so the value sent
                // matches the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write(ObjectTypePropertyName, (ushort)ObjectType);
                writer.Write(ParentIdPropertyName, this.BelridorParent.Id);
                writer.Write(ParentTypePropertyName, (ushort)this.BelridorParent.ObjectType);
                writer.Write(DatabaseRevisionPropertyName, DatabaseRevision);
                writer.Write(SortOrderPropertyName, (int?)SortOrder);

                // The design revision is always sent as 1.
                ushort object_design_revision = 1;
                writer.Write(DesignRevisionPropertyName, object_design_revision);

                writer.Write(AdjacentAreaAssgndPropertyName, this.AdjacentArea.Id);
                writer.Write(AdjacentAreaNumberPropertyName, (byte)this.adjacentAreaNumber);

                // Write the BACNet Id
                writer.Write(BACNetIdProperty, BACNetId);
            }
        }
        #endregion

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Reads every row of the first result set, then every row of each following set. Each
            // row goes through the cache-or-create path, and the results are kept only by the
            // cache.
            while (reader.Read())
            {
                CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult())
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
        }

        /// <summary>
        /// Wires up other intermediate objects to delegate methods contained in this object
        /// </summary>
        /// <param name="callbackMethods">AssociationObject of type PartitionWallAreaAssociation,Area on which callbacks are invoked</param>
        public void SetAssociationCallback(AssociationCallbackMethods<PartitionWallAreaAssociation, Area> callbackMethods)
        {
            // The unassign delegate is bound to the area present when this runs, or to the null
            // delegate if there is none. A later change of area does not update it unless this is
            // called again.
            callbackMethods.SetCallbackMethods(
                GetAssociatedAdjacentArea,
                SetAssociatedAdjacentArea,
                LazyLoadedAdjacentAreaAssignedTo != null
                    ? new AssociationBase<PartitionWallAreaAssociation, Area>.UnassignObjectMethod(LazyLoadedAdjacentAreaAssignedTo.UnassignItemInternal)
                    : callbackMethods.NullUnassignDelegate,
                LoadAssociatedAdjacentArea);
        }

        /// <summary>
        /// Delegate method called in AssociationObject to get the value of the property in this instance
        /// </summary>
        /// <returns>DomainObject of type IToApplicationObject</returns>
        private Area GetAssociatedAdjacentArea()
        {
            // Reading AdjacentArea here can trigger the lazy load of the area.
            return AdjacentArea;
        }

        /// <summary>
        /// Delegate method function to set the val of the property which is there in this instance
        /// </summary>
        /// <param name="adjacentArea">AdjacentArea DomainObject to be set</param>
        private void LoadAssociatedAdjacentArea(Area adjacentArea)
        {
            // Used for loading. It assigns without raising events or marking dirty, and does
            // nothing when the same instance is already set.
            if (!object.ReferenceEquals(LazyLoadedAdjacentAreaAssignedTo, adjacentArea))
            {
                LazyLoadedAdjacentAreaAssignedTo = adjacentArea;
            }
        }

        /// <summary>
        /// Same reference check as the load path, but a real change raises AdjacentArea and marks
        /// the object dirty.
        /// </summary>
        private void SetAssociatedAdjacentArea(Area adjacentAreaAssociatedTo)
        {
            // instead of a different property here and property on the container List, the property value is being compared here!
            // we can go for ListChanged event also. but we have a single list in the Area for all PWs. So cannot be captured.
            if (!object.ReferenceEquals(LazyLoadedAdjacentAreaAssignedTo, adjacentAreaAssociatedTo))
            {
                LazyLoadedAdjacentAreaAssignedTo = adjacentAreaAssociatedTo;
                this.RaisePropertyChangeAndMarkDirty("AdjacentArea");
            }
        }

        #region IBACNetAssignableObject Members

        uint IBACNetAssignableObject.Id
        {
            get
            {
                return this.Id;
            }
        }

        public uint? BACNetId
        {
            get
            {
                // Always asked from the manager for this object, so the value cannot go stale on
                // the object.
                return BACNetIdManager.GetManager().GetBACNetId(this);
            }
            set
            {
                // Goes through SetProperty, so validation and the manager logic in
                // SetPropertyInternal apply.
                this.SetProperty(BACNetIdProperty, value);
            }
        }

        public bool HasBACNetId
        {
            get
            {
                // True only when the manager judges the current id valid.
                return BACNetIdManager.GetManager().IsBACNetIdValid(this.BACNetId);
            }
            set
            {
                this.SetProperty(HasBACNetIdProperty, value);
            }
        }

        ObjectType IBACNetAssignableObject.ObjectType
        {
            get
            {
                return this.ObjectType;
            }
        }

        public IBACNetAssignableObject BACNetIdReference
        {
            // The reference always resolves to the adjacent area. The setter's value is not used
            // in SetPropertyInternal.
            get { return this.AdjacentArea; }
            set
            {
                this.SetProperty(BACNetIdReferenceProperty, value);
            }
        }

        public ReadOnlyCollection<ObjectType> RelatedBACNetAssignableObjects
        {
            get
            {
                // Builds a new read-only list on each call.
                return new List<ObjectType> { ObjectType.PartitionWallAreaAssociation }.AsReadOnly();
            }
        }

        #endregion
    }
}
