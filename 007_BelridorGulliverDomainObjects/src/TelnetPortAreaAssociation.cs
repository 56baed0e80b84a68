/*
 * Links one area to its parent login port as a persistent record of its own. A new link needs a
 * non-null area and hands itself to that area through AssignItemInternal. The area side then
 * drives areaAssociatedTo through the getter, setter and unassign delegates handed out by
 * SetAssociationCallback; SetAssociatedArea is the only code that writes the field. Loading
 * follows the same deletion-list, cache and reader path as the port, with the parent port kept as
 * an id and fetch delegate, and WriteProperties saves the parent and area ids.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.DomainObjects.BusinessRules;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;

    /// <summary>
    /// Definition of Telnet port area association class
    /// </summary>
    public class TelnetPortAreaAssociation : ProjectDomainObjectBase, IAssociationObject<TelnetPortAreaAssociation, Area>
    {
        /// <summary>
        /// To hold the associated area for the telnet port area association
        /// </summary>
        private Area areaAssociatedTo;

        /// <summary>
        /// Prevents a default instance of the <see cref="TelnetPortAreaAssociation"/> class from being created.
        /// </summary>
        private TelnetPortAreaAssociation()
        {
            // Used only when loading. All other state is filled in by InitializeFromDatabase.
            this.ObjectType = ObjectType.TelnetPortAreaAssociation;
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="TelnetPortAreaAssociation"/> class from being created.
        /// </summary>
        /// <param name="name">Name of the telnet port area association</param>
        /// <param name="associatedArea">Area associated to the telnet port area association</param>
        /// <param name="belridorParent">belridor parent for the telnet port area association</param>
        private TelnetPortAreaAssociation(string name, Area associatedArea, TelnetPort belridorParent) : base(ObjectType.TelnetPortAreaAssociation, name, belridorParent)
        {
            // A null area throws ERR_2305 before any registration, so no link is ever constructed
            // without an area.
            if (associatedArea == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ERR_2305);
            }

            // The field is not assigned here. The area receives this object, and the field changes
            // only through SetAssociatedArea, which is reached via the delegates from
            // SetAssociationCallback.
            associatedArea.AssignItemInternal(this);
        }

        #region Properties
        
        /// <summary>
        /// Gets area associated to
        /// </summary>
        public Area AreaAssociatedTo
        {
            get
            {
                return this.areaAssociatedTo;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates Telnet Port Area Association object based on the following.
        /// 1. ID - Unique ID for Object
        /// 2. Reader - Object to read the Database where the Telnet Port Area Association object is stored
        /// </summary>
        /// <param name="id">Unique ID which identifies Telnet Port Area Association object</param>
        /// <param name="reader">An object to read the database where the Telnet Port Area Association object is stored.</param>
        /// <returns>TelnetPortAreaAssociation object</returns>
        private static TelnetPortAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // For an id that DeleteManager holds, the method returns null before it looks in the
            // cache or the database.
            if (DeleteManager.IsContained(ObjectType.TelnetPortAreaAssociation, id))
            {
                return null;
            }

            // A cached instance is returned as is, and the reader's row is not parsed.
            TelnetPortAreaAssociation telnetPortAreaAssociationBase = Cache.GetCache().Get(ObjectType.TelnetPortAreaAssociation, id) as TelnetPortAreaAssociation;

            /// If the same object is not present in the cache
            /// Read the values from the database and initiate the object.
            if (telnetPortAreaAssociationBase == null)
            {
                telnetPortAreaAssociationBase = new TelnetPortAreaAssociation();
                // A null reader from Fetch means the row is queried by id. The loaders pass a
                // reader already positioned on the row.
                if (reader == null)
                {
                    telnetPortAreaAssociationBase.DBFetch(id);
                }
                else
                {
                    telnetPortAreaAssociationBase.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(telnetPortAreaAssociationBase);
        }
        
        /// <summary>
        /// Creates TelnetPortAreaAssociation object
        /// </summary>
        /// <param name="name">Name of the telnet port area association that has been created.</param>
        /// <param name="associatedArea">Area for the telnet port area association that has been created.</param>
        /// <param name="belridorParent">belridor parent</param>
        /// <returns>Telnet port area association object</returns>
        internal static TelnetPortAreaAssociation Create(string name, Area associatedArea, TelnetPort belridorParent)
        {
            TelnetPortAreaAssociation telnetPortAreaAssociationBase = new TelnetPortAreaAssociation(name, associatedArea, belridorParent);
            return telnetPortAreaAssociationBase;
        }
        
        /// <summary>
        /// Gets called from LoadAll function internally.Called to get the object from DB if the object is not available 
        /// in cache otherwise get from cache
        /// </summary>
        /// <param name="reader">DBProvider</param>
        /// <returns>TelnetPortAreaAssociation object</returns>
        internal static TelnetPortAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reading the id first lets FetchInternal check deletions and the cache before the
            // rest of the row is parsed.
            uint telnetPortAreaAssociationID = GetTelnetPortAreaAssociationIdFromReader(reader);
            return FetchInternal(telnetPortAreaAssociationID, reader);
        }
        
        /// <summary>
        /// Creates Telnet Port Area Association object based on the following.
        /// 1. ID - Unique ID for Object
        /// </summary>
        /// <param name="id">Unique ID which identifies Telnet Port Area Association object</param>
        /// <returns>TelnetPortAreaAssociation object</returns>
        public static TelnetPortAreaAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the telnet port area association id from reader
        /// </summary>
        /// <param name="reader">reader containing telnet port area association id</param>
        /// <returns>TelnetPortAreaAssociationId</returns>
        public static uint GetTelnetPortAreaAssociationIdFromReader(IBelridorDataReader reader)
        {
            // Taking .Value throws InvalidOperationException if TelnetPortAreaAssociationID is
            // null.
            return reader.GetUInt32("TelnetPortAreaAssociationID").Value;
        }

        /// <summary>
        /// Gets called from Fetch function internally.Called to get the object from DB if the object is not available 
        /// in cache otherwise get from cache based on ID
        /// </summary>
        /// <param name="id">primary key has to pass for DBRead</param>
        protected void DBFetch(uint id)
        {
            // Queries one row by id through the provider named sel_TelnetPortAreaAssociation. With
            // no row, the object stays uninitialized and FetchInternal still passes it on.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TelnetPortAreaAssociation"))
            {
                dbProvider.Add("@InpTelnetPortAreaAssociationID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }
        
        /// <summary>
        /// Gets called from CreateNewIfNotInCacheElseReturnCachedVersion.Initialise the Object from database
        /// The Object will be initialised for attributes in the Database
        /// </summary>
        /// <param name="reader">BelridorDataReader object</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Change events stay off while fields are set directly, and are turned back on only at
            // the end.
            this.SuppressEvent = true;
            this.id = GetTelnetPortAreaAssociationIdFromReader(reader);

            uint whereUsed = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsed);
            this.name = reader.GetString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent port is not fetched now. Its id is stored with TelnetPort.Fetch as the
            // fetch delegate, and a null ParentTelnetPortID is passed through as it is.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentTelnetPortID"), TelnetPort.Fetch));
            this.MarkOld();
            // The object is cached before the area is fetched, so any lookup of this id during
            // that fetch returns this instance instead of building a second one.
            Cache.GetCache().Add(this);

            /// The object has to be fetched from DB here
            /// Because it will Assign the reference object to property lastly in database (No setter will be called)
            uint? areaAssociatedToId = reader.GetUInt32("AreaAssociatedToID");
            // The returned list is discarded, because this method has no assignment to
            // areaAssociatedTo. A null AreaAssociatedToID or a missing area loads no area.
            if (areaAssociatedToId.HasValue)
            {
                Area associatedArea = Area.Fetch(areaAssociatedToId.Value);
                if (associatedArea != null)
                {
                    associatedArea.GetAssignedTelnetPortAreaAssociations();
                }
            }
            this.MarkOld();
            this.SuppressEvent = false;
        }
        
        /// <summary>
        /// Called from any other domain object where they each store their own reference to the member object being moved.
        /// It will be called after the member object's references have been updated to reflect the new association
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Records only this object's id in ObjectToProcessorMap.
            ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Sets object's property based on the input parameters.
        /// 1. Property Name - Name of the property which needs to be updated
        /// 2. Property Value - Value of the property which needs to be updated
        /// This function will get called from ChangePropertyCommand for processing.
        /// </summary>
        /// <param name="propertyName">Property which has to be updated</param>
        /// <param name="propertyValue">Value to Update</param>
        /// <returns>PreviousValue of the property</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Rules run first. This class adds no properties of its own, so every name goes to the
            // base class.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            /// No Property to Set in Telnet Port Area Association
            return base.SetPropertyInternal(propertyName, propertyValue);
        }
        
       /// <summary>
        /// Deletes all descendants of a telnet port area association
        /// </summary>
        protected override void DeleteDescendants()
        {
            /// No Descendants for Telnet Port Area Association
        }
        
        /// <summary>
        /// Called internally by GetWhatsChanged()
        /// </summary>
        /// <param name="writer">To write to the database</param>
        internal override void WriteProperties(IWriter writer)
        {
            // A deleted association writes only its Id.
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
                // The parent port id is saved as ParentTelnetPortID, the same column
                // InitializeFromDatabase reads back.
                writer.Write("ParentTelnetPortID", this.BelridorParent.Id);
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);
                writer.Write("Name", this.Name);

                // With no area, the column is written as a null int?. A set area writes its Id
                // instead.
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
        
        /// <summary>
        /// Loads all the telnet port area association objects from DB by constructing objects from reader 
        /// </summary>
        /// <param name="reader">Reader to access the database.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every result set and every row in it. Cached or deleted ids produce no new
            // object.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Sets the Attribute of Association
        /// </summary>
        /// <param name="callbackMethods">Delegate Callback Methods</param>
        public void SetAssociationCallback(AssociationCallbackMethods<TelnetPortAreaAssociation, Area> callbackMethods)
        {
            // The unassign delegate is chosen at this moment: the current area's
            // UnassignItemInternal when an area is set, otherwise the NullUnassignDelegate from
            // callbackMethods. A method group binds to the area it is taken from, so a later
            // change of area does not change which area this delegate targets.
            callbackMethods.SetCallbackMethods(this.GetAssociatedArea, this.SetAssociatedArea, this.areaAssociatedTo != null ? this.areaAssociatedTo.UnassignItemInternal : callbackMethods.NullUnassignDelegate);
        }
        
        /// <summary>
        /// Gets Associated Area
        /// </summary>
        /// <returns>AreaAssociatedTo</returns>
        private Area GetAssociatedArea()
        {
            // Returns the field as it is, so it yields null until the area side has called
            // SetAssociatedArea.
            return this.areaAssociatedTo;
        }

        /// <summary>
        /// Sets the Associated Area
        /// </summary>
        /// <param name="areaAssociatedTo">Area Associated to the Telnet Port Area Association</param>
        private void SetAssociatedArea(Area areaAssociatedTo)
        {
            // Assigning the area already held does nothing. A different value, including null, is
            // stored, raises AreaAssociatedTo and marks the object dirty.
            if (this.areaAssociatedTo != areaAssociatedTo)
            {
                this.areaAssociatedTo = areaAssociatedTo;
                this.RaisePropertyChangeAndMarkDirty("AreaAssociatedTo");
            }
        }
        #endregion
    }
}
