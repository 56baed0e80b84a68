/*
 * Records one link between a controllable domain object and the integration port it reports to,
 * together with the monitoring flags for that link. Loading runs through FetchInternal. It skips
 * anything the DeleteManager holds, prefers a cached instance, and otherwise builds a new object
 * from a supplied reader row or from its own DBFetch query. InitializeFromDatabase fills the
 * fields with events suppressed, attaches the parent port, then marks the object old and caches
 * it. Edits go through SetPropertyInternal, and WriteProperties serializes the object for saving.
 * PortSubscriptionList holds a port's subscriptions in order: it loads them from the database,
 * creates new ones with localized default names and reports their domain object ids.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /**
    * @class PortSubscription
    * @brief This class handles attaching a domain object to a port
    */
    public class PortSubscription : ProjectDomainObjectBase
    {
        /// <summary>
        /// Set by the creating constructor or by InitializeFromDatabase and never reassigned
        /// afterwards. WriteProperties and GetArrayOfDomainObjectsFromPortSubscriptionList read its
        /// Id, so it must not be null when those run.
        /// </summary>
        private DomainControlBase domainObject;
        /// <summary>
        /// Keeps its default value when the database column is null, or until SetPropertyInternal
        /// assigns it for a new subscription.
        /// </summary>
        private PortMonitoringFlags portMonitoringFlags;

        //---------------------------------------------------------------
        /** The default constructor (used internally to class to get a new object)
        *   @return none
        */
        private PortSubscription() : base()
        {
            // The base constructor here receives no object type, so it is set explicitly; every
            // other field is filled afterwards by InitializeFromDatabase.
            ObjectType = ObjectType.PortSubscription;
        }

        //---------------------------------------------------------------
        /** This constructor is used when a new object is created and added
        *   to the project
        *   @param name name of this port subscription
        *   @parem domainObject domain object to subscribe to port
        *   @param belridorParent my parent port
        *   @return none
        */
        private PortSubscription(string name, DomainControlBase domainObject, Port belridorParent)
        : base(ObjectType.PortSubscription, name, belridorParent)
        {
            // The monitoring flags are not set here, so a newly created subscription starts with
            // the enum's default value.
            this.domainObject = domainObject;
        }

        //--------------------------------------
        /** Returns the domain object this port subscription targets
        */
        public DomainControlBase DomainObject
        {
            get { return domainObject; }
        }

        //---------------------------------------------------------------
        /** PortMonitoringFlag rights to the port.
        */
        public PortMonitoringFlags PortMonitoringFlags
        {
            get { return portMonitoringFlags; }
            // Private so that changes arrive only through SetPropertyInternal, which runs the
            // business-rule prevalidation first.
            private set
            {
                // Assigning the current value again raises no change event and does not mark the
                // object dirty. Loading writes the backing field directly, so a freshly loaded
                // object is never dirtied.
                if (portMonitoringFlags != value)
                {
                    portMonitoringFlags = value;
                    RaisePropertyChangeAndMarkDirty("PortMonitoringFlags");
                }
            }
        }

        #region Create and Fetch Methods
        //----------------------------------------------------------
        /** This method fetches a port subscription from the cache or from the database.
        *   If the port subscription is marked deleted, it will not be fetched
        *   @param id the port subscription id
        *   @param reader the reader from which to pull data from.  A database fetch will occur if null
        *   @return the port subscription, or null if it is deleted
        */
        private static PortSubscription FetchInternal(uint id, IBelridorDataReader reader)
        {
            // The delete check comes before the cache lookup, so a subscription that has been
            // deleted but is still cached is never handed out; callers receive null instead.
            if (DeleteManager.IsContained(ObjectType.PortSubscription, id))
            {
                return null;
            }
            // The as-cast yields null both when nothing is cached under this type and id, and when
            // the cached entry is not a PortSubscription; either way a fresh object is built.
            PortSubscription portSubscription = Cache.GetCache().Get(ObjectType.PortSubscription, id) as PortSubscription;
            if (portSubscription == null)
            {
                portSubscription = new PortSubscription();
                {
                    // A null reader costs a database round trip through DBFetch; a non-null reader
                    // must already be positioned on this subscription's row.
                    if (reader == null)
                    {
                        // If the query returns no row, the object stays uninitialized and uncached
                        // but is still passed to ValidateAndReturn.
                        portSubscription.DBFetch(id);
                    }
                    else
                    {
                        portSubscription.InitializeFromDatabase(reader);
                    }
                }
            }
            return ValidateAndReturn(portSubscription);
        }

        //----------------------------------------------------------
        /** This method creates a new port subscription
        *   @param name the name of the subscription
        *   @param domainObject domain object to subscribe
        *   @param belridorParent the parent port
        *   @return the new port subscription
        */
        internal static PortSubscription Create(string name, DomainControlBase domainObject, Port belridorParent)
        {
            // The new object is not added to the cache here; it is only placed into the caller's
            // list.
            return new PortSubscription(name, domainObject, belridorParent);
        }

        /// <summary>
        /// The id comes from the current row. If that id is already cached, the rest of the row is
        /// ignored, so unsaved in-memory edits are not overwritten by database values.
        /// </summary>
        internal static PortSubscription CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetPortSubscriptionIdFromReader(reader), reader);
        }

        //-------------------------------------------------------------
        /** Static method used to fetch a specified port subscription.  If the
        *   port subscription is already in the cache, it will come from the
        *   cache, otherwise it will be fetched from the database
        *   @param id the port subscription id
        *   @return the requested port subscription
        */
        public static PortSubscription Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        //---------------------------------------------------------------
        /** this function fetches the PortSubscription id from a
        *   reader.  This will specify which port subscription to fetch from the database if not in cache.
        *   The design is structured this way so that the cache
        *   does not have to check the database to determine if an
        *   object exists
        *   @param reader the reader to get the id from
        *   @return the port subscription id
        */
        public static uint GetPortSubscriptionIdFromReader(IBelridorDataReader reader)
        {
            // The column is read as a nullable value, so a null id makes Value throw
            // InvalidOperationException rather than returning zero.
            return reader.GetUInt32("PortSubscriptionID").Value;
        }

        //-------------------------------------------------------------
        /** This method performs a database fetch of the specified port subscription
        *   @param id The port subscription id to fetch
        *   @return none
        */
        protected void DBFetch(uint id)
        {
            // The provider is disposed at the end of the using block, which also ends the reader's
            // use.
            using (var provider = DataAccessManager.NewProjectProvider("sel_PortSubscription"))
            {
                provider.Add("@InpPortSubscriptionID", id);
                var reader = provider.ExecuteReader();
                // Only the first row is used; if there is none, every field keeps its constructor
                // default.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        //---------------------------------------------------------------
        /** This method initializes a port subscription from a database reader
        *   @param dataReader contains the port subscription
        *   @return none
        */
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are assigned from the row, and are
            // re-enabled only after MarkOld, so loading raises no property changes.
            SuppressEvent = true;

            id = GetPortSubscriptionIdFromReader(reader);
            // WhereUsedId is read with a not-null accessor, so a null area id fails the load.
            uint areaId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(areaId);

            // set the  properties
            name = reader.GetString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            // The stored id and type together select the target object. The explicit casts throw
            // if either column is null, and the class cast throws if the object found is not a
            // DomainControlBase.
            domainObject = (DomainControlBase)DomainObjectUtilities.GetDomainObject((uint)reader.GetUInt32("DomainObjectID"), (ObjectType)reader.GetUInt32("DomainObjectType"));

            // A null column leaves the flags as they are, which for a freshly constructed object
            // means the default value.
            if (reader.GetUInt32("PortMonitoringFlags").HasValue)
            {
                portMonitoringFlags = (PortMonitoringFlags)reader.GetUInt32("PortMonitoringFlags");
            }

            //--- Set the parent port subscription
            if (reader.GetByte("ParentPortType") == (byte)ObjectType.IntegrationPort)
            {
                // Only the parent id and the IntegrationPort.Fetch method are handed over, so the
                // port itself is not fetched at this point.
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentPortID"), IntegrationPort.Fetch));
            }
            else
            {
                // Any parent type other than IntegrationPort aborts the load. MarkOld, the event
                // reset and the cache registration below are then skipped.
                throw new BelridorInvalidArgumentException(I18NStringKey.ProjectDomainObject_Error_InvalidObjectType_SpecifiedGot_, (ObjectType)reader.GetByte("ParentPortType"), ObjectType);
            }

            // The object is cached only after it is fully initialized and marked old, so other
            // fetches never see a half-filled instance.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /** This method deletes child objects.  We don't have any child objects to delete
        *   so this method does nothing.
        */
        protected override void DeleteDescendants()
        {
            // do nothing - it has no children
        }
        #endregion

        //---------------------------------------------------------------
        /** this method sets a property without disturbing any undo/redo lists
        *   @param propertyName name of the property to set
        *   @param propertyValue value of the property to set
        *   @return the old value (for undo/redo purposes)
        */
        public override object SetPropertyInternal(string propertyName, Object propertyValue)
        {
            // Prevalidation runs before the switch, so business rules see the proposed value
            // before anything is assigned.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                // The previous value is returned for undo. For example, changing the flags from A
                // to B returns A, and passing A back through this method restores the original
                // state.
                case "PortMonitoringFlags":
                    oldValue = PortMonitoringFlags;
                    PortMonitoringFlags = (PortMonitoringFlags)propertyValue;
                    break;
                default:
                    // Every property other than the flags, including the name, is handled by the
                    // base class, which also supplies its old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        //---------------------------------------------------------------
        /** this method writes the properties of an object to their table
        *   @param writer object that write to the table
        *   @return none
        */
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for a deleted object, so the record to remove can still be
            // identified.
            writer.Write("Id", Id);

            // Only write to client if it is not deleted, because the record will be deleted from the database
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Runs before the template fields are read, so the written template ids reflect
                // the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                // BelridorParent is dereferenced without a check, so the subscription must have a
                // parent port when it is saved.
                writer.Write("ParentPortID", BelridorParent.Id);
                writer.Write("ParentPortType", (uint)BelridorParent.ObjectType);

                // The design revision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);

                // Database Revision
                writer.Write("DatabaseRevision", DatabaseRevision);

                //--- Write properties
                writer.Write("SortOrder", SortOrder);
                writer.Write("DomainObjectID", DomainObject.Id);
                writer.Write("DomainObjectType", (uint)DomainObject.ObjectType);
                writer.Write("Name", Name);
                // The flags are written twice: as a 64-bit value and as a 32-bit copy for the
                // processor. The uint cast keeps only the low 32 bits.
                writer.Write("PortMonitoringFlags", (ulong)(PortMonitoringFlags));
                writer.Write("PortMonitoringFlagsForProcessor", (uint)(PortMonitoringFlags));
            }
        }

        //---------------------------------------------------------------
        /** This method loads all port subscriptions from the database.
        *   This is invoked by the Loader to bring over the entire project.
        *   A reader is passed in so it is clear that it only is reading
        *   objects for project cache.
        *   @param reader the ProjectLoader itself
        *   @return none
        */
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // The outer loop covers every result set the loader supplies. Each row goes through
            // the cache check, so already loaded objects are reused rather than duplicated.
            do
            {
                while (reader.Read())
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult());
        }
    }

    /**
      * @class PortSubscriptionList
      * @brief List for the Port class for subscribing to other modules
      *
      */
    internal class PortSubscriptionList : DomainObjectListBase<PortSubscription, Port>
    {
        //---------------------------------------------------------------
        /** One and only constructor for a Port Subscription List
        *   @param parent The actual parent of this collection.  This will usually be a Port
        *   @param listName Name of the list
        *   @return none
        */
        public PortSubscriptionList(Port parent, string listName)
            : base(parent, listName)
        {
            // GetNextObjectName uses this localized base name when generating default names for
            // new subscriptions.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PortSubscriptionList_New_Subscription);
        }

        //---------------------------------------------------------------
        /** this method loads this list
        *   @return none
        */
        public override void Fetch()
        {
            // The owning port's id selects which database rows belong to this list.
            uint portId = OwnerOfTheList.Id;
            FetchPortSubscriptionList(portId);
        }

        //---------------------------------------------------------------
        /** Fetch port subscriptions from the database.
        *   The idea is if they are already in the cache, we'll grab them
        *   from there, otherwise we will read them in from the db
        *   @param parentPortId which port id to fetch
        *   @return none
        */
        private void FetchPortSubscriptionList(uint parentPortId)
        {
            // Only fetch the port list if this port is not New.
            // When we do a SaveAs, we don't know the new ports id, and therefore there
            // are no port subscriptions in the db that will have this port as a parent.
            // Well there are, but their parent is parentPortId, not the real id of the new port.
            // The save will generate the id of the new port.
            if (!OwnerOfTheList.IsNew)
            {
                using (var provider = DataAccessManager.NewProjectProvider("sel_PortSubscriptionsInPort"))
                {
                    provider.Add("@PortID", parentPortId);
                    var reader = provider.ExecuteReader();
                    // List-changed events are suppressed on the owner during the bulk add and
                    // re-enabled after the loop. If an exception occurs inside the loop, the
                    // re-enable is skipped.
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // If the PortSubscription already exists in cache with the
                        // expected Parent & ReferenceLists, no need to Fetch it.
                        var portSubscription = PortSubscription.CreateNewIfNotInCacheElseReturnCachedVersion((IBelridorDataReader)reader);
                        // The returned value is null for a subscription held by the DeleteManager,
                        // and that null is passed to Add unchanged.
                        Add(portSubscription);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        //---------------------------------------------------------------
        /** this method adds a new object to this list
        *   @return the newly created object
        */
        public PortSubscription AddNew(DomainControlBase domainObject)
        {
            // The default name comes from GetNextObjectName, built on the localized
            // DefaultItemBaseName, so callers need not supply one.
            PortSubscription portSubscription = PortSubscription.Create(GetNextObjectName(3), domainObject, OwnerOfTheList);
            Add(portSubscription);
            return portSubscription;
        }

        //---------------------------------------------------------------
        /** this method adds a new object to this list (name specific)
        *   @param name name for the new PortSubscription. this needs to be unique
        *   @return the newly created PortSubscription
        */
        public PortSubscription AddNew(string name, DomainControlBase domainObject)
        {
            // The caller's name is used as given; no uniqueness check happens here.
            PortSubscription portSubscription = PortSubscription.Create(name, domainObject, OwnerOfTheList);
            Add(portSubscription);
            return portSubscription;
        }

        //---------------------------------------------------------------
        /** this method inserts a new object into this list
        *   @param index the index where to insert
        *   @return the newly created object
        */
        public PortSubscription InsertNew(int index, DomainControlBase domainObject)
        {
            PortSubscription portSubscription = PortSubscription.Create(GetNextObjectName(3), domainObject, OwnerOfTheList);
            // The subscription is placed at the given position instead of the end; the valid range
            // for index is whatever the base Insert accepts.
            Insert(index, portSubscription);
            return portSubscription;
        }

        //---------------------------------------------------------------
        /** this method inserts a new object into this list (name specific)
        *   @param index the index where to insert
        *   @param name name for the new PortSubscription. this needs to be unique
        *   @return the newly created PortSubscription
        */
        public PortSubscription InsertNew(int index, string name, DomainControlBase domainObject)
        {
            PortSubscription portSubscription = PortSubscription.Create(name, domainObject, OwnerOfTheList);
            Insert(index, portSubscription);
            return portSubscription;
        }

        /// <summary>
        /// Returns the target domain object ids in list order, so position i in the array matches
        /// the subscription at index i. An empty list yields an empty array.
        /// </summary>
        public uint[] GetArrayOfDomainObjectsFromPortSubscriptionList()
        {
            var PortSubscriptionDomainObjectArray = new uint[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                // A subscription whose DomainObject is null makes this line throw
                // NullReferenceException.
                PortSubscriptionDomainObjectArray[i] = this[i].DomainObject.Id;
            }
            return PortSubscriptionDomainObjectArray;
        }
    }
}
