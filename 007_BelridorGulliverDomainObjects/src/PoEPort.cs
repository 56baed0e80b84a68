/*
 * Represents one PoE port on a switch and the link it carries. The link can run downstream to a
 * processor, control station device or another port, held in a lazily loaded association, and can
 * come upstream from another port, held in a lazily loaded reference. A port can also be marked as
 * fed by the building network. Rows are loaded through the object cache, and loading fills in the
 * parent switch, the port info and both link ends lazily. Assign and unassign requests go through
 * commands into AssignItemInternal and UnassignItemInternal. These update the association,
 * follow-on processors in QS DIN rail panels and the enclosure's drawing.
 */
namespace Belridor.Gulliver.DomainObjects
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Data.Common;
	using System.ComponentModel;

    using Belridor.PCDesigner.DatabaseAccessServices;
    using Belridor.Gulliver.Infrastructure.CachingFramework;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
	using Belridor.Gulliver.DomainObjects.BusinessRules;
	using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    public class PoEPort : ProjectDomainObjectBase, IPoEPortConnectable, IAssociationObject<IPoEPortConnectable, PoEPort>, IConnection, IConnectable
    {
        #region Fields
        /// <summary>
        /// Downstream end: the connectable this port feeds. It is created on first use or right
        /// after loading, and its item is fetched by FetchAssignedPoEPortConnectable.
        /// </summary>
        private Association< IPoEPortConnectable, PoEPort> assignedPoEPortConnectableRef;
        private bool isConnectedToBuildingNetwork;
        /// <summary>
        /// Stored id and type of the downstream connectable, kept from the database row until the
        /// association lazy-loads the object. Both must be set for that load to happen.
        /// </summary>
        private uint? assignedPoEPortConnectableId;
        private ObjectType? assignedPoEPortConnectableType;
        private PoEPortInfo poePortInfo;
        /// <summary>
        /// Upstream end: the port that feeds this one. It stays null for a new port until the
        /// association first sets it.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, PoEPort> poEPortAssignedTo;
        #endregion

        #region Static Constructor
        static PoEPort()
        {
            // Registers the CanAssignToPoEPort rule for assign commands and for changes to
            // IsConnectedToBuildingNetwork, so SetPropertyInternal's PreValidate checks them.
            CanAssignToPoEPort.Create(typeof(PoEPort), typeof(AssignItemCommand), I18NStringKey.String_Port);
            CanAssignToPoEPort.Create(typeof(PoEPort), "IsConnectedToBuildingNetwork", I18NStringKey.String_Port);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Used only for database loads; InitializeFromDatabase fills in the remaining state.
        /// </summary>
        private PoEPort() : base()
        {
            ObjectType = ObjectType.PoEPort;
        }

        private PoEPort(string name, PoEPortInfo poePortInfo, PoESwitch belridorParent) : base(ObjectType.PoEPort, name, belridorParent)
        {
            this.poePortInfo = poePortInfo;
        }
        #endregion

        #region Properties
        public bool IsEmergency => poePortInfo.IsEmergencyPort;

        /// <summary>
        /// A reserved port accepts no new connection. It is reserved when it feeds a processor in
        /// its own enclosure. Failing that, inside a QS DIN rail panel the first port of its switch
        /// is reserved. A port feeding a processor in another enclosure is not reserved, even if it
        /// is that first port.
        /// </summary>
        public bool IsReserved
        {
            get
            {
                bool isReserved = false;
                if (AssignedPoEPortConnectable is Processor processor)
                {
                    isReserved = processor.GetAncestorObject(ObjectType.Enclosure) == ParentEnclosure;
                }
                else if (ParentEnclosure.IsQSDinRailPanel)
                {
                    isReserved = ((PoESwitch)BelridorParent).ObservablePoEPorts.FirstOrDefault() == this;
                }

                return isReserved;
            }
        }

        public string DisplayName
        {
            // Localized port label followed by the port number, so port 3 reads as the label text
            // then " 3".
            get => $"{VisualIdManager.GetManager().GetString(I18NStringKey.String_PoEPort)} {Number}";
        }

        public override string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            get
            {
                // The switch's parent is cast to Enclosure, so this assumes every switch sits
                // directly in an enclosure.
                Enclosure enclosure = (Enclosure)BelridorParent.BelridorParent;
                return $"{enclosure.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator} ({DisplayName})";
            }
        }

        public PoEPort PoEPortAssignedTo
        {
            get => this.poEPortAssignedTo != null ? this.poEPortAssignedTo.Value : null;

            // Reuses an existing lazy wrapper so its load callback is kept, and wraps the value in
            // a new one only when none exists yet.
            private set
            {
                if (this.poEPortAssignedTo != null)
                {
                    this.poEPortAssignedTo.Value = value;
                }
                else
                {
                    this.poEPortAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PoEPort>(value);
                }
            }
        }

        public IPoEPortConnectable AssignedPoEPortConnectable => this.AssignedPoEPortConnectableRef.AssociationItem;

        public byte Number => this.poePortInfo.Number;

        public bool IsConnectedToBuildingNetwork
        {
            get { return this.isConnectedToBuildingNetwork; }
            set
            {
                // Goes through SetProperty so business rules and dirty marking apply.
                // ReversePOEConnection runs whenever true is assigned, even if the value was
                // already true.
                SetProperty("IsConnectedToBuildingNetwork", value);

                if (value)
                {
                    ReversePOEConnection();
                }
            }
        }

        /// <summary>
        /// Created on demand because a new port never passes through InitializeFromDatabase, which
        /// is the only other place the association is built.
        /// </summary>
        private Association<IPoEPortConnectable, PoEPort> AssignedPoEPortConnectableRef
        {
            get
            {
                if (this.assignedPoEPortConnectableRef == null)
                {
                    CreateAssignedPoEPortConnectable();
                }

                return this.assignedPoEPortConnectableRef;
            }
        }

        /// <summary>
        /// A port has an incoming feed when the building network supplies it, or when a port in
        /// another enclosure feeds it. A feed from a port in the same enclosure does not count.
        /// </summary>
        public bool HasIncomingConnection => IsConnectedToBuildingNetwork || (PoEPortAssignedTo != null && !IsAssignedToSameParentEnclosure);
        public Enclosure ParentEnclosure => this.GetAncestorObject(ObjectType.Enclosure) as Enclosure;
        public bool IsAssignedToSameParentEnclosure => PoEPortAssignedTo != null && PoEPortAssignedTo.ParentEnclosure == ParentEnclosure;

        /// <summary>
        /// Raises SortOrder change notifications only when the value actually changes.
        /// </summary>
        public override int SortOrder
        {
            get => this.sortOrder;
            internal set
            {
                if (this.sortOrder != value)
                {
                    this.sortOrder = value;
                    OnPropertyChanged("SortOrder");
                }
            }
        }
        #endregion

        #region Methods
        internal static PoEPort Create(string name, PoEPortInfo poePortInfo, PoESwitch belridorParent)
        {
            return new PoEPort(name, poePortInfo, belridorParent);
        }

        /// <summary>
        /// Reads the id from the reader's current row and passes the reader along, so the row is
        /// used directly and no second query runs.
        /// </summary>
        internal static PoEPort CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("PoEPortID").Value, reader);
        }

        private static PoEPort FetchInternal(uint id, IBelridorDataReader reader)
        {
            PoEPort returnObj;

            // A port queued for deletion is treated as absent, so callers receive null instead of
            // a cached or reloaded object.
            if (DeleteManager.IsContained(ObjectType.PoEPort, id))
            {
                return null;
            }

            returnObj = Cache.GetCache().Get(ObjectType.PoEPort, id) as PoEPort;

            // If its not found in the cache then get it from the database
            if (returnObj == null)
            {
                returnObj = new PoEPort();
                // With a reader, the current row already holds the port's columns. Without one,
                // DBFetch queries the single row by id.
                if (reader != null)
                {
                    // This is multiobject case
                    returnObj.InitializeFromDatabase(reader);
                }
                else
                {
                    // This is single case object.
                    returnObj.DBFetch(id);
                }
            }

            return ValidateAndReturn(returnObj);
        }

        internal static PoEPort Fetch(uint id) { return FetchInternal(id, null); }

        /// <summary>
        /// Leaves the object uninitialized when no row matches the id.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PoEPort"))
            {
                dbProvider.Add("@PoEPortID", id);
                using (IBelridorDataReader liteDR = dbProvider.ExecuteReader())
                {
                    if (liteDR.Read())
                    {
                        InitializeFromDatabase(liteDR);
                    }
                }
            }
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Exception_NotNullArgumentIsNull, new object[] { "reader" });
            }

            // Walks every result set, not just the first, so one reader can return ports in
            // several batches.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are filled, so loading raises no change
            // notifications or dirty marks.
            this.SuppressEvent = true;

            // Initialize all the class specific properties
            this.id = reader.GetNotNullUInt32("PoEPortId");
            this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            this.name = reader.GetNotNullString("Name");
            this.isConnectedToBuildingNetwork = reader.GetBool("IsConnectedToBuildingNetwork");

            // Throws when no known port info has the stored PortNumber, because First finds no
            // match.
            this.poePortInfo = ModelInfoController.GetController().PoEPortInfos
                .First(info => info.Id == reader.GetUInt32("PortNumber"));

            this.assignedPoEPortConnectableId = reader.GetUInt32("AssignedPoEPortConnectableID");
            this.assignedPoEPortConnectableType = (ObjectType?)reader.GetUInt16("PoEPortConnectableObjectType");

            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentPoESwitchID"), PoESwitch.Fetch));

            // Lazy load connections
            if (!this.IsConnectedToBuildingNetwork && !this.assignedPoEPortConnectableId.HasValue)
            {
                this.poEPortAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PoEPort>(this.Id, FetchPoEPortOfPoEPortConnectable);
            }

            // Mark the Object as Old.
            MarkOld();

            // Turn Off Suppression of events when the reading of board from database is complete		
            this.SuppressEvent = false;

            Cache.GetCache().Add(this);

            // Create assigned poe port connectable after the port is placed in the cache, if it does not exist in the cache already,
            // then there may be cached PoE Port object with same id but different type and they will overwrite each other.
            CreateAssignedPoEPortConnectable();
        }

        /// <summary>
        /// Processor removal has a knock-on effect. When the processor sits in a QS DIN rail panel
        /// other than this port's enclosure, every other processor in that panel that still has a
        /// feeding port is unassigned from its port too. Drawings are refreshed after each
        /// unassignment. Any other child type throws.
        /// </summary>
        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            var assignChild = (IPoEPortConnectable)child;
            switch (child.ObjectType)
            {
                case ObjectType.Processor:
                    {
                        AssignedPoEPortConnectableRef.UnassignItem(assignChild);
                        Enclosure ownerEnclosure = child.GetAncestorObject(ObjectType.Enclosure) as Enclosure;

                        if (ownerEnclosure.IsQSDinRailPanel
                            && !ownerEnclosure.Equals(GetAncestorObject(ObjectType.Enclosure)))
                        {
                            foreach (Processor proc in ownerEnclosure.ObservableProcessors
                                .Where((Processor proc) => { return !proc.Equals(child) && proc.PoEPortAssignedTo != null; }))
                            {
                                proc.PoEPortAssignedTo.UnassignItemInternal(proc);
                            }
                        }

                        UpdateAssociatedGraphicalObject();
                        break;
                    }
                case ObjectType.ControlStationDevice:
                case ObjectType.PoEPort:
                    {
                        AssignedPoEPortConnectableRef.UnassignItem(assignChild);
                        UpdateAssociatedGraphicalObject();
                        break;
                    }
                default:
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Exception_InvalidChildObject, new object[] { typeof(PoEPort).ToString() });
                    }
            }
        }

        /// <summary>
        /// Mirrors UnassignItemInternal. Assigning a processor from another enclosure's QS DIN rail
        /// panel also spreads that panel's unfed processors over free ports of this switch, using
        /// GetNextAvailablePoEPort. A processor stays unfed when no port is free.
        /// </summary>
        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            var assignChild = (IPoEPortConnectable)child;
            switch (child.ObjectType)
            {
                case ObjectType.Processor:
                    {
                        AssignedPoEPortConnectableRef.AssignItem(assignChild);
                        Enclosure ownerEnclosure = child.GetAncestorObject(ObjectType.Enclosure) as Enclosure;

                        if (ownerEnclosure.IsQSDinRailPanel
                            && !ownerEnclosure.Equals(GetAncestorObject(ObjectType.Enclosure)))
                        {
                            //Assisgn processros in same qsdinrail which are unassigned
                            foreach (Processor proc in ownerEnclosure.ObservableProcessors
                                .Where((Processor proc) => { return !proc.Equals(child) && proc.PoEPortAssignedTo == null; }))
                            {
                                GetNextAvailablePoEPort()?.AssignItemInternal(proc);
                            }
                        }

                        UpdateAssociatedGraphicalObject();
                        break;
                    }
                case ObjectType.ControlStationDevice:
                case ObjectType.PoEPort:
                    {
                        AssignedPoEPortConnectableRef.AssignItem(assignChild);
                        UpdateAssociatedGraphicalObject();
                        break;
                    }
                default:
                    {
                        throw new BelridorInvalidArgumentException(I18NStringKey.Exception_InvalidChildObject, new object[] { typeof(PoEPort).ToString() });
                    }
            }
        }

        /// <summary>
        /// Searches the switch's ports round-robin, starting just after this port and never
        /// returning this port. Example with 4 ports and this port at index 2: i runs 3, 4, 5,
        /// which gives indices 3, 0, 1. Returns null when no other port has AllowMoreConnectable.
        /// </summary>
        internal PoEPort GetNextAvailablePoEPort()
        {
            PoEPort returnPort = null;
            BelridorObservableReadOnlyCollection<PoEPort> poEPorts = ((PoESwitch)this.BelridorParent).ObservablePoEPorts;
            int listSize = poEPorts.Count;
            int myIndex = poEPorts.IndexOf(this);
            // Check if any port has space, cycle through port list with the base of thisPort index
            for (int i = (myIndex + 1); i < (myIndex + listSize); i++)
            {
                PoEPort port = poEPorts[(i % listSize)];
                if (port.AllowMoreConnectable)
                {
                    returnPort = port;
                    break;
                }
            }

            return returnPort;
        }

        /// <summary>
        /// Releases the upstream link before deleting, so the feeding port no longer points at a
        /// deleted port.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (PoEPortAssignedTo != null)
                PoEPortAssignedTo.UnassignPoEPortConnectable(this);
                
            base.DeleteInternal();
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Only Id is written for a deleted port. Otherwise the connectable id and type are written
        /// together, both as values or both as nulls, so FetchAssignedPoEPortConnectable finds a
        /// matching pair on reload.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ParentPoESwitchID", BelridorParent.Id);
                writer.Write("Name", this.Name);
                writer.Write("PortNumber", poePortInfo.Id);
                if (AssignedPoEPortConnectable != null)
                {
                    writer.Write("AssignedPoEPortConnectableID", AssignedPoEPortConnectable.Id);
                    writer.Write("PoEPortConnectableObjectType", (uint)AssignedPoEPortConnectable.ObjectType);
                }
                else
                {
                    writer.Write("AssignedPoEPortConnectableID", (uint?)null);
                    writer.Write("PoEPortConnectableObjectType", (uint?)null);
                }
                writer.Write("IsConnectedToBuildingNetwork", this.IsConnectedToBuildingNetwork);
            }
        }

        /// <summary>
        /// Returns the previous value. IsConnectedToBuildingNetwork is raised and marked dirty only
        /// when the value differs, and other property names go to the base class. PreValidate runs
        /// first, so a failing rule stops the change.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object retObj;
            if (propertyName == "IsConnectedToBuildingNetwork")
            {
                retObj = this.isConnectedToBuildingNetwork;
                if ((bool)propertyValue != this.isConnectedToBuildingNetwork)
                {
                    this.isConnectedToBuildingNetwork = (bool)propertyValue;
                    RaisePropertyChangeAndMarkDirty("IsConnectedToBuildingNetwork");
                }
            }
            else
            {
                retObj = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return retObj;
        }

        /// <summary>
        /// Goes through UnassignItemCommand, the route CanAssignToPoEPort is registered for, rather
        /// than calling UnassignItemInternal directly.
        /// </summary>
        public void UnassignPoEPortConnectable(IPoEPortConnectable poEPortConnectable)
        {
            UnassignItemCommand unassignItemCommand = new UnassignItemCommand(this, (ProjectDomainObjectBase)poEPortConnectable);
            unassignItemCommand.Execute();
        }

        public void AssignPoEPortConnectable(IPoEPortConnectable poEPortConnectable)
        {
            AssignItemCommand assignItemCommand = new AssignItemCommand(this, (ProjectDomainObjectBase)poEPortConnectable);
            assignItemCommand.Execute();
        }

        /// <summary>
        /// The association receives this object and FetchAssignedPoEPortConnectable as its loader,
        /// so the connectable is fetched only when first read.
        /// </summary>
        private void CreateAssignedPoEPortConnectable()
        {
            this.assignedPoEPortConnectableRef = new Association<IPoEPortConnectable, PoEPort>(this, "AssignedPoEPortConnectable", FetchAssignedPoEPortConnectable);
        }

        /// <summary>
        /// Returns the port whose stored assigned connectable id equals the given id, loaded
        /// through the cache. Returns null when no row exists or the port is queued for deletion.
        /// </summary>
        internal static PoEPort FetchPoEPortOfPoEPortConnectable(uint poEPortConnectableId)
        {
            PoEPort result = null;
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_PoEPortFromAssignment"))
            {
                dbProvider.Add("@InpPoEPortConnectableId", poEPortConnectableId);
                using (IBelridorDataReader liteDR = dbProvider.ExecuteReader())
                {
                    if (liteDR.Read())
                    {
                        result = CreateNewIfNotInCacheElseReturnCachedVersion(liteDR);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Lazy loads the PoE port connectable
        /// </summary>
        private void FetchAssignedPoEPortConnectable()
        {
            // Check if both the type and the id are available else the PoE port connectable can not be lazy loaded
            if (this.assignedPoEPortConnectableId.HasValue && this.assignedPoEPortConnectableType.HasValue)
            {
                IPoEPortConnectable assignedPoEPortConnectable = null;
                // Call the appropriate fetch method based on the type of the ipoeport connectable.
                switch (this.assignedPoEPortConnectableType.Value)
                {
                    case ObjectType.Processor:
                        {
                            assignedPoEPortConnectable = Processor.Fetch(this.assignedPoEPortConnectableId.Value);
                            break;
                        }
                    case ObjectType.ControlStationDevice:
                        {
                            assignedPoEPortConnectable = ControlStationDevice.Fetch(this.assignedPoEPortConnectableId.Value);
                            break;
                        }
                    case ObjectType.PoEPort:
                        {
                            assignedPoEPortConnectable = Fetch(this.assignedPoEPortConnectableId.Value);
                            break;
                        }
                }

                if (assignedPoEPortConnectable != null)
                {
                    this.assignedPoEPortConnectableRef.LoadItem(assignedPoEPortConnectable);
                }
            }
        }
        #endregion

        #region Call Backs
        /// <summary>
        /// Getter method for the PoE port in the association.
        /// </summary>
        private PoEPort GetPoEPortAssignedTo()
        {
            return this.PoEPortAssignedTo;
        }

        /// <summary>
        /// Setter method for the PoE port in the association.
        /// </summary>
        private void SetPoEPortAssignedTo(PoEPort newPoEPort)
        {
            if (this.PoEPortAssignedTo != newPoEPort)
            {
                var oldPoEPort = this.PoEPortAssignedTo;
                this.PoEPortAssignedTo = newPoEPort;

                if (oldPoEPort != null)
                    oldPoEPort.UpdateConnectedConnectables();

                if (newPoEPort != null)
                {
                    var assignedPortGraphicalObj = (newPoEPort).GetAssignedGraphicalObject();
                    if (assignedPortGraphicalObj != null)
                        assignedPortGraphicalObj.AddOrRemoveReferenceNote();
                }
                RaisePropertyChangeAndMarkDirty("PoEPortAssignedTo");

                if (!IsDeleted)
                    UpdateAssociatedGraphicalObject();
                ParentEnclosure?.RefreshGraphicalDataIfRequired("IsProcessorConnectedToEmergencyPort");
            }
        }

        internal void UpdateAssociatedGraphicalObject()
        {
            GraphicalDomainObjectBase assignedPoEPortGraphicalObject = GetAssignedGraphicalObject();
            if (assignedPoEPortGraphicalObject != null)
            {
                assignedPoEPortGraphicalObject.UpdateGraphicalData(true);
                assignedPoEPortGraphicalObject.UpdateAllCrossSheetReferences();
            }
        }

        /// <summary>
        /// used when the PoE port is already there in the database and it is getting loaded 
        /// for any another object.
        /// there is no need to assing the parent this!
        /// </summary>
        /// <param name="newPoEPort">
        /// PoE port object to initialize the value .
        /// </param>
        private void LoadPoEPortAssignedTo(PoEPort newPoEPort)
        {
            // Sets the upstream port without events, dirty marking or redraws, unlike
            // SetPoEPortAssignedTo.
            this.PoEPortAssignedTo = newPoEPort;
        }

        void IAssociationObject<IPoEPortConnectable, PoEPort>.SetAssociationCallback(AssociationCallbackMethods<IPoEPortConnectable, PoEPort> callbackMethods)
        {
            // SetCallbackMethods: Set the callback methods in the callbackmethod object used by the association class.
            callbackMethods.SetCallbackMethods(GetPoEPortAssignedTo, SetPoEPortAssignedTo, this.PoEPortAssignedTo != null ? this.PoEPortAssignedTo.UnassignPoEPortConnectable : callbackMethods.NullUnassignDelegate, LoadPoEPortAssignedTo);
        }
        #endregion

        #region IConnectable
        public IConnectionOwner ConnectionOwner => this.BelridorParent as IConnectionOwner;

        public IEnumerable<ConnectionType> ConnectionTypes => new ConnectionType[] { ConnectionType.PowerOverEthernet };

		/// <summary>
		/// A port takes a new connection only when it is not reserved, has no incoming feed and
		/// feeds nothing yet.
		/// </summary>
		public bool AllowMoreConnectable => !IsReserved && !HasIncomingConnection && this.AssignedPoEPortConnectable == null;

		public int Order => this.SortOrder;

        /// <summary>
        /// The cast yields null for a connectable that is not an IPoEPortConnectable, and that null
        /// is passed on to the command.
        /// </summary>
        public void Connect(IConnectionParameters connectionParameters)
        {
			AssignPoEPortConnectable(connectionParameters.Connectable as IPoEPortConnectable);
		}

        public void Disconnect(IConnectable item)
		{
			UnassignPoEPortConnectable(item as IPoEPortConnectable);
		}

        public void UpdateConnectedConnectables()
        {
            OnPropertyChanged("Connectables");
        }

        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            throw new NotImplementedException("Reconnection is not supported for this type");
        }

        #endregion

        #region IConnection
        public IConnectableOwner ConnectableOwner => this.BelridorParent as IConnectableOwner;

        /// <summary>
        /// Unlike AllowMoreConnectable, an incoming feed does not block drawing a connection on the
        /// canvas.
        /// </summary>
        public bool CanConnectOnCanvas => !IsReserved && this.AssignedPoEPortConnectable == null;

        /// <summary>
        /// Holds at most one entry, the upstream feeding port. The port this one feeds is not
        /// included.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo()
        {
            List<IConnection> connection = new List<IConnection>();

            if (this.PoEPortAssignedTo != null)
                connection.Add(this.PoEPortAssignedTo);

            return connection;
        }

        /// <summary>
        /// The connection type is ignored, because a PoE port only carries PowerOverEthernet.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            return ConnectedTo();
        }

        public bool CanAllowMultipleConnections(ConnectionType connectionType) { return false; }
        #endregion

        #region IAssociationObject
        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            // The drawing shown for a port is the enclosure's default graphical object, so all
            // ports of one enclosure share it.
            return ((Enclosure)this.BelridorParent.BelridorParent).DefaultAssignedGraphicalObject;
        }
        public IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            List<GraphicalDomainObjectBase> assignedGraphicalObjects = new List<GraphicalDomainObjectBase>();
            GraphicalDomainObjectBase assignedGraphicalObject = GetAssignedGraphicalObject();

            if (assignedGraphicalObject != null)
                assignedGraphicalObjects.Add(assignedGraphicalObject);

            return assignedGraphicalObjects;
        }
        #endregion

        #region Cloning
        /// <summary>
        /// Recreates the downstream link between clones only when the connectable was copied along
        /// with this port. The assign command is skipped when the clone already holds that
        /// connectable.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Get the corresponding clone object from cache.
            PoEPort thisClone=(PoEPort)ClipboardContext.Instance.Cache[this];
            
            // Store the association object in a temp variable.
            IPoEPortConnectable associatedConnectable = this.AssignedPoEPortConnectable;

            // See if the association object is also part of the set of objects
            // that has been copied. Else no need to “recreate” the association object.
            if (associatedConnectable != null 
                && ClipboardContext.Instance.Cache.ContainsKey(associatedConnectable))
            {
                var poeAssociation = (IPoEPortConnectable)ClipboardContext.Instance.Cache[associatedConnectable];
                // Assign the clone of the association object to the clone object.
                if (poeAssociation != thisClone.AssignedPoEPortConnectable)
                    thisClone.AssignPoEPortConnectable(poeAssociation);
            }
        }

        internal override void CopySingleChildProperty(DomainObjectBase target)
        {
            ((PoEPort)target).poePortInfo = this.poePortInfo;
        }
        #endregion

        /// <summary>
        /// Runs when this port is switched to building network feed. Every port in this enclosure
        /// that is fed from another enclosure has that link broken. It then takes as its
        /// connectable the same-numbered port on the remote switch, which reverses the feed
        /// direction. Only the logical link is rebuilt; the drawn connection is left alone.
        /// </summary>
        private void ReversePOEConnection()
        {
            var matchingPorts = ParentEnclosure?.ObservablePoESwitches
                .SelectMany(sw => sw.ObservablePoEPorts)
                .Where(port => port.PoEPortAssignedTo != null && !port.IsAssignedToSameParentEnclosure);

            foreach (PoEPort matchingPort in matchingPorts)
            {
                PoESwitch poeSwitch = matchingPort.PoEPortAssignedTo.BelridorParent as PoESwitch;
                byte assingedPortNumber = matchingPort.PoEPortAssignedTo.Number;
                {
                    //Just Disconnect Connection and leave attaching to Graphical Connection 
                    matchingPort.PoEPortAssignedTo.UnassignInternal(matchingPort);
                    // Looks up the remote port by number on the original feeding switch, so the
                    // reversed link keeps the same port pairing.
                    matchingPort.AssignItemInternal(poeSwitch.ObservablePoEPorts.FirstOrDefault(port => port.Number == assingedPortNumber));
                }
            }
        }
    }
}
