/*
 * Ties one device property, described by a ShortFormPropertyAddressMapInfo, to a byte property
 * address and, optionally, to an assigned Link, and stores the result in the project database. New
 * instances come from Create with a parent device. Stored instances come from FetchInternal, which
 * checks the delete manager, then the cache, and then reads a row through DBFetch or a supplied
 * reader. InitializeFromDatabase fills the fields and adds the object to the cache. The Link side
 * is driven by the association framework through the delegates passed to SetAssociationCallback.
 * WriteProperties sends the state to a writer, and ShortFormPropertyAddressMapList loads and
 * creates the maps that belong to one device.
 */
using System;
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
    #region ShortFormPropertyAddressMap

    /// <summary>
    /// ShortFormPropertyAddressMap object.
    /// 
    /// </summary>
    public class ShortFormPropertyAddressMap : ProjectDomainObjectBase, IAssociationObject<ShortFormPropertyAddressMap, Link>, IComponent
    {
        #region Instance Members

        /// <summary>
        /// Set directly by the constructor. After a database load only
        /// shortFormPropertyAddressMapInfoId is known, and the ShortFormPropertyAddressMapInfo
        /// property fetches the info on first access.
        /// </summary>
        private ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfo;
        /// <summary>
        /// Written as the property address whenever no link is assigned, whatever value
        /// propertyAddress holds.
        /// </summary>
        internal const byte DEFAULT_PROPERTY_ADDRESS = 255;
        private uint shortFormPropertyAddressMapInfoId;
        private byte propertyAddress;
        /// <summary>
        /// Stays null until a link is first assigned. LazyLoadedLinkAssignedTo wraps all access to
        /// it.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Link> linkAssignedTo;
        #endregion

        #region Constructor

        /// <summary>
        /// Used only by FetchInternal. It sets ObjectType and leaves every other field to be filled
        /// from the database.
        /// </summary>
        private ShortFormPropertyAddressMap()
        {
			ObjectType = ObjectType.ShortFormPropertyAddressMap;
        }

        /// <summary>
        /// A null info throws at once. Its Id is copied as well, so the same info can be fetched
        /// again by id.
        /// </summary>
        private ShortFormPropertyAddressMap(string name, ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfo, DomainDeviceBase belridorParent) : base( ObjectType.ShortFormPropertyAddressMap, name, belridorParent)
		{
            if (shortFormPropertyAddressMapInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStrings.PSL_BelridorInvalidArgsException);
            }
            this.shortFormPropertyAddressMapInfo = shortFormPropertyAddressMapInfo;
            shortFormPropertyAddressMapInfoId = shortFormPropertyAddressMapInfo.Id;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Utility method to Get or load the LinkAssignedTo
        /// </summary>
        private Link LazyLoadedLinkAssignedTo
        {
            // Returns null when no link was ever set, without creating the wrapper.
            get
            {
                return (linkAssignedTo != null) ? linkAssignedTo.Value : null;
            }
            set
            {
                // The wrapper is created on the first assignment. Later assignments replace its
                // value instead of creating a new wrapper.
                if (linkAssignedTo == null)
                    linkAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Link>(value);  
                else
                    linkAssignedTo.Value = value;
            }
        }
        public ShortFormPropertyAddressMapInfo ShortFormPropertyAddressMapInfo
        {
            get 
            {
                // Fetched once by the stored id and then kept for later reads.
                if (shortFormPropertyAddressMapInfo == null)
                {
                    shortFormPropertyAddressMapInfo = ShortFormPropertyAddressMapInfo.Fetch(shortFormPropertyAddressMapInfoId);
                }
                return shortFormPropertyAddressMapInfo;
           }
        }

        public byte PropertyAddress
        {
            get { return propertyAddress; }
            set { 
                	propertyAddress = value;
                	// Marks the object dirty on every assignment, even when the value is
                	// unchanged, unlike SetAssignedLink.
                	RaisePropertyChangeAndMarkDirty("PropertyAddress");
	            }
        }

        public Link LinkAssignedTo
        {
            get
            {
                // Returns whatever the lazy holder yields, or null when no link was ever assigned.
                return GetAssignedLink(); 
            }
        }
        #endregion
        #region "Static Methods"

        /// <summary>
        /// The delete-manager check comes first, so a deleted id returns null even when a cached
        /// instance exists. Only a cache miss creates a new object.
        /// </summary>
        private static ShortFormPropertyAddressMap FetchInternal(uint id, IBelridorDataReader reader)
		{
			if (DeleteManager.IsContained(ObjectType.ShortFormPropertyAddressMap, id))
			{
				return null;
			}

			ShortFormPropertyAddressMap shortFormPropertyAddressMap = Cache.GetCache().Get(ObjectType.ShortFormPropertyAddressMap, id) as ShortFormPropertyAddressMap;
			if (shortFormPropertyAddressMap == null)
			{
				shortFormPropertyAddressMap = new ShortFormPropertyAddressMap();
				// A null reader means the Fetch(id) path, which runs its own single-row query.
				// Otherwise the reader's current row is used.
				if (reader==null)
				{ 
                    shortFormPropertyAddressMap.DBFetch(id);
                }
				else
                {
                    shortFormPropertyAddressMap.InitializeFromDatabase(reader);
                }

			}
			return ValidateAndReturn(shortFormPropertyAddressMap);
		}

        internal static ShortFormPropertyAddressMap Create(string name, ShortFormPropertyAddressMapInfo ShortFormPropertyAddressMapInfo, DomainDeviceBase belridorParent)
        {
            return new ShortFormPropertyAddressMap(name, ShortFormPropertyAddressMapInfo, belridorParent);
        }

        /// <summary>
        /// The reader must already be positioned on a row, because the id is read from that row
        /// before any lookup.
        /// </summary>
        internal static ShortFormPropertyAddressMap CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetShortFormPropertyAddressMapIdFromReader(reader), reader);
        }

        public static ShortFormPropertyAddressMap Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetShortFormPropertyAddressMapIdFromReader(IBelridorDataReader reader)
        {
            // GetUInt32 returns a nullable here (HasValue is tested on it elsewhere), so a NULL ID
            // column makes .Value throw.
            return reader.GetUInt32("ShortFormPropertyAddressMapID").Value;
        }
		/// <summary>
		/// Loads every row of every result set into the cache through
		/// CreateNewIfNotInCacheElseReturnCachedVersion and discards the returned objects. Rows
		/// whose ids are already cached or deleted are skipped.
		/// </summary>
		public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStrings.UOW_LoadAllParamNull_MessageFormat, "reader");
            }

            // A do-while loop is used so that the first result set is read before NextResult moves
            // to the next one.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion
        #region Methods

        /// <summary>
        /// With no matching row the object keeps its default field values and is not added to the
        /// cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ShortFormPropertyAddressMap"))
            {

                dbProvider.Add("@InpShrtFrmPropAddrMapID", id);
            	IBelridorDataReader dataReader = dbProvider.ExecuteReader(); //The query returns a single row, No Need to use Multi DataReader
                if (dataReader.Read())
                {
                    InitializeFromDatabase(dataReader);
                }
			}
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while the fields are filled and are turned back on just
            // before the object is added to the cache.
            SuppressEvent = true;
            this.id = GetShortFormPropertyAddressMapIdFromReader(reader);
            uint WhereUsedId = reader.GetNotNullUInt32("WhereUsedId");

			this.templateID = reader.GetUInt32("TemplateID");
			this.templateUsedID = reader.GetUInt32("TemplateUsedID");
			this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
			this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
			SetWhereUsed(WhereUsedId);

            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            // The stored parent type picks the fetch method in the SetParent override below. A
            // NULL ParentDeviceType makes .Value throw.
            ObjectType parentObjectType = (ObjectType)reader.GetUInt16("ParentDeviceType").Value;
            SetParent(parentObjectType, reader.GetUInt32("ParentDeviceID"));

            this.shortFormPropertyAddressMapInfoId = reader.GetNotNullUInt32("ShrtFrmPropAddrMapInfoID");
            this.propertyAddress = reader.GetByte("PropertyAddress");

            MarkOld();
            SuppressEvent = false;
            // The cache add comes after every field is set, so instances cached through this path
            // are fully populated.
            Cache.GetCache().Add(this);

            // Dependecny Cleanup by design scenario. There should be no more cross-graph connections from here on to whatever objects this
            // is associated. So this is the last chance for this object to clean up the DB by something like a delete if it needs
            // so, the dependecny from this object should be walked.

            if (reader.GetUInt32("LinkAssignedToID").HasValue)
            {
                // The link id is not stored on this object, because LinkAssignedTo is set only
                // through the association delegates. The link is fetched only for the call below,
                // whose result is discarded. That call is skipped when the link is missing or
                // deleted.
                Link assignedLink = Link.Fetch(reader.GetNotNullUInt32("LinkAssignedToID"));
                if ((assignedLink != null) && (!assignedLink.IsDeleted))
                { 
                    assignedLink.GetAssignedShortFormPropertyAddressMaps();
                }
            }
        }
        
        /// <summary>
        /// Has no child objects, so there is nothing to delete.
        /// </summary>
        protected override void DeleteDescendants()
        { }
        #endregion

        #region Data Manipulation Overrides

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs the registered business-rule pre-validation for this type and property before
            // the base stores the value.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #endregion

        #region Database Operations for Insert and Update Operations
        internal override void WriteProperties(IWriter writer)
        {
            // The ID is written even for a deleted object. Every other column is written only when
            // the object is not deleted.
            writer.Write(ImportExportConstants.ID, this.Id);

            if (!IsDeleted)
            {
                writer.Write(ImportExportConstants.WHERE_USED_ID, GetWhereUsedId());

                // Template IDs are refreshed from the parent before they are written.
                SetTemplateIDBasedOnParent();
				writer.Write(ImportExportConstants.TEMPLATE_ID, this.TemplateID);
				writer.Write(ImportExportConstants.TEMPLATEUSED_ID, this.TemplateUsedID);
				writer.Write(ImportExportConstants.TEMPLATEREFERENCE_ID, this.TemplateReferenceID);
				writer.Write(ImportExportConstants.TEMPLATEINSTANCENUMBER, this.TemplateInstanceNumber);
                writer.Write(ImportExportConstants.OBJECT_TYPE, (ushort)(this.ObjectType));

                writer.Write(ImportExportConstants.PARENT_ID, this.BelridorParent.Id);
                writer.Write(ImportExportConstants.PARENT_TYPE, (ushort)this.BelridorParent.ObjectType);

                // The design revision is always written as 1.
                ushort designRevision = 1;
                writer.Write(ImportExportConstants.DESIGN_REVISION, designRevision);
                writer.Write(ImportExportConstants.DATABASE_REVISION, DatabaseRevision);
                writer.Write(ImportExportConstants.SORTORDER, SortOrder);
                //Component Number
                writer.Write(ImportExportConstants.COMPONENT_NUMBER, CalculateComponentNumber());
                // This branch runs only for objects that are not deleted, so the value here always
                // equals CalculateComponentNumber.
                writer.Write(ImportExportConstants.COMPONENT_NUMBER_IN_COMMUNICATIONS_MASTER, CalculateComponentNumberInCommunicationsMaster());

                // A missing communications master is written as a null int?.
                if (this.CommunicationsMasterDevice != null)
                    writer.Write(ImportExportConstants.COMMUNICATION_MASTER_DEVICE_ID, this.CommunicationsMasterDevice.Id);
                else
                    writer.Write(ImportExportConstants.COMMUNICATION_MASTER_DEVICE_ID, (int?)null);

                // With no link, the link id is written as 0 and the address as 255. For example, a
                // stored propertyAddress of 7 is still written as 255.
                if (this.LinkAssignedTo != null)
                {
                    writer.Write(ImportExportConstants.LINK_ASSIGNED_TO_ID, this.LinkAssignedTo.Id);
                    writer.Write(ImportExportConstants.PROPERTY_ADDRESS, propertyAddress);
                }
                else
                {
                    writer.Write(ImportExportConstants.LINK_ASSIGNED_TO_ID, (uint)0);
                    writer.Write(ImportExportConstants.PROPERTY_ADDRESS, (byte)ShortFormPropertyAddressMap.DEFAULT_PROPERTY_ADDRESS);
                }

                // These casts truncate silently. For example, a PropertySize of 300 is written as
                // 44.
                writer.Write(ImportExportConstants.PROPERTY_TYPE, (byte)(shortFormPropertyAddressMapInfo.RuntimePropertyNumber));
                writer.Write(ImportExportConstants.PROPERTY_SIZE, (byte)(shortFormPropertyAddressMapInfo.PropertySize));
                writer.Write(ImportExportConstants.REFERENCE_COMPONENT_NUMBER, (ushort)(this.ShortFormPropertyAddressMapInfo.ReferenceComponentNumber));
                writer.Write(ImportExportConstants.SHORT_FORM_PROPERTY_ADDRESS_MAP_INFO_ID, this.shortFormPropertyAddressMapInfoId);

                writer.Write(ImportExportConstants.NAME, this.Name);
            }
        }
        #endregion

        /// <summary>
        /// Can this object be deleted externally via a direct call or via a parent's delete or via a reset if so all dependecies
        /// pointing to this object needs to be deleted etc.
        /// </summary>
        /// <returns></returns>
        public override bool CanBeDeletedExternally()
        {
            // Always refuses external deletion.
            return false;
        }

        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // Throws InvalidCastException when the parent is not a DomainDeviceBase.
                return ((DomainDeviceBase)BelridorParent).CommunicationsMasterDevice;
            }
        }

        public UInt16 CalculateComponentNumber()
        {
            // In an unchecked context the int-to-ushort cast wraps, so 65536 becomes 0 and 65537
            // becomes 1.
            int Address = (int)(ShortFormPropertyAddressMapInfo.ComponentNumber);
            return (ushort)Address;
        }

        /// <summary>
        /// Returns Zero if deleted (VTeam requirement for DiagnosticCommunicationTool)
        /// </summary>
        /// <returns>0 if deleted, correct value otherwise</returns>
        public UInt16 CalculateComponentNumberInCommunicationsMaster()
        {
            if (IsDeleted)
            {
                return 0;
            }

            return this.CalculateComponentNumber();
        }


        #region IAssociationObject<ShortFormPropertyAddressMap, Link> Members

        private Link GetAssignedLink()
        {
            return LazyLoadedLinkAssignedTo;
        }

        /// <summary>
        /// Sets the assigned link object.
        /// When the link differs from the current one, it is stored and the object is marked dirty.
        /// </summary>
        /// <param name="newLink">The link to assign</param>
        private void SetAssignedLink(Link newLink)
        {
            // Marks the object dirty only when the link actually changes, so assigning the same
            // link twice raises nothing.
            if (LazyLoadedLinkAssignedTo != newLink)
            {
                LazyLoadedLinkAssignedTo = newLink;
                RaisePropertyChangeAndMarkDirty("LinkAssignedTo");
            }                       
        }

        /// <summary>
        /// Stores the link without raising a change or marking the object dirty, for use while the
        /// association is loaded from storage.
        /// </summary>
        private void LoadAssignedLink(Link newLink)
        {
            if (LazyLoadedLinkAssignedTo != newLink)
                LazyLoadedLinkAssignedTo = newLink;
        }

        /// <summary>
        /// The unassign delegate is bound to the link held at the time of this call. When no link
        /// is held yet, callbackMethods.NullUnassignDelegate is passed, so a link assigned later is
        /// not reflected until this method is called again.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<ShortFormPropertyAddressMap, Link> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(
                                                new AssociationBase<ShortFormPropertyAddressMap, Link>.GetAssignedObjectMethod(GetAssignedLink),
                                                new AssociationBase<ShortFormPropertyAddressMap, Link>.SetAssignedObjectMethod(SetAssignedLink),
                                                LazyLoadedLinkAssignedTo != null ? new AssociationBase<ShortFormPropertyAddressMap, Link>.UnassignObjectMethod(LazyLoadedLinkAssignedTo.UnassignShortFormPropertyAddressMap) : callbackMethods.NullUnassignDelegate,
                                                new AssociationBase<ShortFormPropertyAddressMap, Link>.LoadAssignedObjectMethod(LoadAssignedLink)
                                              );
        }
        
        #endregion

		protected override void SetParent(ObjectType parentObjectType, uint? parentID)
		{
			// Each accepted parent type gets a lazy reference bound to its own fetch method. Every
			// control-station-like type shares ControlStationDevice.Fetch, and any other type
			// throws.
			switch (parentObjectType)
			{
				case ObjectType.ControlStationDevice:
				case ObjectType.ControlStationDeviceUsedInDesign:
				case ObjectType.IrPollingDevice:
				case ObjectType.IrDevice:
				case ObjectType.IrReceiverDevice:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
					break;
				case ObjectType.EnclosureDevice:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
					break;
				case ObjectType.ThirdPartyDevice:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ThirdPartyDevice.FetchThirdPartyDevice));
					break;
				case ObjectType.BelridorConnectBridge:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, BelridorConnectBridge.FetchBelridorConnectBridge));
					break;
				case ObjectType.Processor:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
					break;				
				default:
                    throw new BelridorInvalidArgumentException(I18NStrings.DBO_InvalidAsParent_MessageFormat, parentObjectType, ObjectType);
			}
		}
    }
    #endregion

    #region ShortFormPropertyAddressMapList

    /// <summary>
    /// ShortFormPropertyAddressMap object.
    /// 
    /// </summary>
    internal class ShortFormPropertyAddressMapList : DomainObjectListBase<ShortFormPropertyAddressMap, DomainDeviceBase>
    {
        #region Constructor
        /// <summary>
        /// The default item name is the localized string looked up through the I18N reader.
        /// </summary>
        public ShortFormPropertyAddressMapList(DomainDeviceBase parent, string listName) : base(parent, listName)
        {
            DefaultItemBaseName = Belridor.Gulliver.Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStrings.SFPangeAddressMap,null);

        }
        #endregion

        #region Data Fetch

        /// <summary>
        /// Resolves the owner's device by its type, loads the maps using the current owner's id and
        /// type, and only then replaces the owner with the fetched device. An unlisted owner type
        /// throws before anything is loaded.
        /// </summary>
        public override void Fetch()
        {
            DomainDeviceBase parentDevice = null;
            switch (this.OwnerOfTheList.ObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.ControlStationDeviceUsedInDesign:
                case ObjectType.IrPollingDevice:
                case ObjectType.IrDevice:
                case ObjectType.IrReceiverDevice:
                    parentDevice = ControlStationDevice.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.EnclosureDevice:
                    parentDevice = EnclosureDevice.Fetch(OwnerOfTheList.Id);
                    break;
                case ObjectType.ThirdPartyDevice:
                    parentDevice = ThirdPartyDevice.FetchThirdPartyDevice(OwnerOfTheList.Id);
                    break;
                case ObjectType.BelridorConnectBridge:
                    parentDevice = BelridorConnectBridge.FetchBelridorConnectBridge(OwnerOfTheList.Id);
                    break;
                case ObjectType.Processor:
                    parentDevice = Processor.FetchProcessor(OwnerOfTheList.Id);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStrings.DBO_InvalidAsParent_MessageFormat, this.OwnerOfTheList.ObjectType, DefaultItemBaseName);
            }

            FetchShortFormPropertyAddressMapList((uint)OwnerOfTheList.Id, OwnerOfTheList.ObjectType);
            OwnerOfTheList = parentDevice; 
        }

        private void FetchShortFormPropertyAddressMapList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            // A new owner has no rows in the database, so the query is skipped. List-changed
            // events are suppressed while the rows are added one by one.
            if (!OwnerOfTheList.IsNew)
            {
                OwnerOfTheList.SuppressListChangedEvent = true;

                using (IDBProvider dboProvider = DataAccessManager.NewProjectProvider("sel_ShrtFrmPropAddrMapsInDevice"))
                {
                    dboProvider.Add("@InpParentDeviceID", parentDeviceId);
                    dboProvider.Add("@InpParentDeviceType", (ushort)parentDeviceType);

                    IBelridorDataReader dataReader = dboProvider.ExecuteReader();
                    while (dataReader.Read())
                    {
                        // Cached instances are reused, so a map already in memory is added as that
                        // same object and is not created again.
                        ShortFormPropertyAddressMap shortFormPropertyAddressMap = ShortFormPropertyAddressMap.CreateNewIfNotInCacheElseReturnCachedVersion(dataReader);
                        base.Add(shortFormPropertyAddressMap);
                    }
                }

                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }
        #endregion
        #region Collection Members

        /// <summary>
        /// Generates the next name from ObjectName.SFPA and appends the new map to the end of the
        /// list. InsertNew does the same but inserts at the given index.
        /// </summary>
        public ShortFormPropertyAddressMap AddNew(ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfo)
        {
            ShortFormPropertyAddressMap shortFormPropertyAddressMaps = ShortFormPropertyAddressMap.Create(GetNextObjectName(ObjectName.SFPA), shortFormPropertyAddressMapInfo, OwnerOfTheList);

            base.Add(shortFormPropertyAddressMaps);
            return shortFormPropertyAddressMaps;

        }

        public ShortFormPropertyAddressMap InsertNew(int index, ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfo)
        {
            ShortFormPropertyAddressMap shortFormPropertyAddressMaps =  ShortFormPropertyAddressMap.Create(GetNextObjectName(ObjectName.SFPA),shortFormPropertyAddressMapInfo, OwnerOfTheList);
            base.Insert(index, shortFormPropertyAddressMaps);
            return shortFormPropertyAddressMaps;
        }

        /// <summary>
        /// Uses the caller's name as given, and this method does not check it for uniqueness.
        /// </summary>
        public ShortFormPropertyAddressMap AddNew(string name, ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfo)
        {
            ShortFormPropertyAddressMap shortFormPropertyAddressMaps = ShortFormPropertyAddressMap.Create(name, shortFormPropertyAddressMapInfo, OwnerOfTheList);

            base.Add(shortFormPropertyAddressMaps);
            return shortFormPropertyAddressMaps;

        }

        public ShortFormPropertyAddressMap InsertNew(int index, string name, ShortFormPropertyAddressMapInfo shortFormPropertyAddressMapInfo)
        {
            ShortFormPropertyAddressMap shortFormPropertyAddressMaps = ShortFormPropertyAddressMap.Create(name, shortFormPropertyAddressMapInfo, OwnerOfTheList);
            base.Insert(index, shortFormPropertyAddressMaps);
            return shortFormPropertyAddressMaps;
        }
        #endregion
    }
    #endregion
}
