/*
 * Models a network switch mounted in a panel enclosure and persisted in the project database. It
 * owns a lazily fetched list of PoE ports, a lazily resolved model-info reference and a position
 * that is saved as the sort order. Switches are built in two ways. Create builds the ports from
 * the model info. FetchInternal loads a switch only after checking the delete manager and the
 * cache, and InitializeFromDatabase then registers it in the cache. Connectivity queries walk the
 * ports and follow port assignments from switch to switch. Deletion cascades to the ports and
 * notifies certain parent panels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Collections.ObjectModel;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
namespace Belridor.Gulliver.DomainObjects
{
    public class PoESwitch : ProjectDomainObjectBase, IConnectableOwner, IPanelComponent
    {
        #region internal fields

        /// <summary>
        /// Set in one of two ways: directly from the info object at creation, or from an id that
        /// PoESwitchInfo.Fetch resolves on first access. It stays null until one of those happens.
        /// </summary>
        private ReferenceLazyLoad<uint, ModelInfoObjectType, PoESwitchInfo> poESwitchInfo = null;
        /// <summary>
        /// Built on first access through the PoEPortList property, never in the constructors.
        /// </summary>
        private PoEPortList poEPortList = null; 
        /// <summary>
        /// Saved and loaded as the SortOrder column. It is separate from the inherited sortOrder
        /// field behind the SortOrder property.
        /// </summary>
        private uint position;
        

        #endregion

        #region Constructor

        /// <summary>
        /// Used only on the load path, where DBFetch or InitializeFromDatabase fills the fields
        /// afterwards. The object type is set here because this constructor does not pass it to the
        /// base.
        /// </summary>
        private PoESwitch()
        {
            this.ObjectType = (ObjectType)ObjectType.PoESwitch;
        }

        /// <summary>
        /// PoESwitchInfo must be assigned before CreateChildPoEPorts, because that method reads its
        /// PoEPortInfos to decide which ports to create.
        /// </summary>
        private PoESwitch(string name, PoESwitchInfo poESwitchInfo, Enclosure belridorParent) : 
            base((ObjectType)ObjectType.PoESwitch, name, belridorParent)
        {
            this.PoESwitchInfo = poESwitchInfo;
            this.CreateChildPoEPorts(); 
        }

        #endregion

        private PoEPortList PoEPortList
        {
            get
            {
                // Runs once per instance. The first access creates the list and fetches its
                // contents, and later calls reuse it.
                if(this.poEPortList == null)
                {
                    this.poEPortList = new PoEPortList(this, nameof(PoEPortList));
                    this.poEPortList.Fetch();
                }
                return this.poEPortList;
            }
        }

        /// <summary>
        /// Returns the list's observable view of the ports for binding. Touching it may trigger the
        /// one-time port fetch.
        /// </summary>
        public BelridorObservableReadOnlyCollection<PoEPort> ObservablePoEPorts { get { return this.PoEPortList.GetObservableContents(); } }
        public PoESwitchInfo PoESwitchInfo
        {
            get
            {
                // Gives null when no reference was ever set. Otherwise reading Value may resolve
                // the info through its fetch delegate.
                if (null != this.poESwitchInfo)
                    return this.poESwitchInfo.Value;
                return null;
            }
            private set
            {
                // Reuses the existing reference holder when there is one, and wraps the value in a
                // new one only the first time.
                if (null != this.poESwitchInfo)
                    this.poESwitchInfo.Value = value;
                else
                    this.poESwitchInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, PoESwitchInfo>(value);
            }
        }

        /// <summary>
        /// Requires PoESwitchInfo to be set, since it dereferences it without a null check.
        /// </summary>
        public SwitchType SwitchType { get { return this.PoESwitchInfo.SwitchType; } }


        public bool IsRemotelyConnectedToBuildingNetwork { get => GetRemotelyConnectedToBuildingNetworkPanel() != null; }

        /// <summary>
        /// Searches for the enclosure whose switch has a port connected to the building network. If
        /// any port of this switch is building-connected, the result is this switch's own
        /// enclosure. Otherwise it takes the first port that is assigned to another port and
        /// repeats the search on the switch that owns that port. For example, if switch A has no
        /// building port but its port 3 is assigned to a port on switch B, and B has one, the
        /// result is B's enclosure. It returns null when no port qualifies. Only the first assigned
        /// port is followed.
        /// </summary>
        public Enclosure GetRemotelyConnectedToBuildingNetworkPanel()
        {
            return GetRemotelyConnectedToBuildingNetworkPanel(new HashSet<PoESwitch>());
        }

        private Enclosure GetRemotelyConnectedToBuildingNetworkPanel(HashSet<PoESwitch> visited)
        {
            if (!visited.Add(this))
                return null;
            IEnumerable<PoEPort> ports = GetPoEPorts();
            Enclosure panel = null;
            if (ports.Any( port => port.IsConnectedToBuildingNetwork))
            {
                panel = (Enclosure)this.BelridorParent;
            }
            else
            {
                PoEPort port = ports.FirstOrDefault(port => port.PoEPortAssignedTo != null);
                if (port != null)
                {
                    // The owner of the assigned port is cast to PoESwitch, so the cast throws if
                    // that owner is anything else.
                    PoESwitch switchConnectedTo = (PoESwitch)port.PoEPortAssignedTo.BelridorParent;
                    return switchConnectedTo.GetRemotelyConnectedToBuildingNetworkPanel(visited);
                }
            }
            return panel;
        }

        /// <summary>
        /// True if one of the ports of the poe switch are connected to an upstream device
        /// </summary>
        public bool HasIncomingConnection { get => GetPoEPorts().Any(port => port.HasIncomingConnection); }

        /// <summary>
        /// Uses the parent enclosure's path, and the cast requires the parent to be an Enclosure.
        /// </summary>
        public override string GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator
        {
            get
            {
                return ((Enclosure)this.BelridorParent).GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator;
            }
        }
        /// <summary>
        /// Delegates to the parent enclosure, so the switch shows the enclosure's graphic.
        /// </summary>
        public override GraphicalDomainObjectBase DefaultAssignedGraphicalObject
        {
            get
            {
                return ((Enclosure)this.BelridorParent).DefaultAssignedGraphicalObject;
            }
        }

        /// <summary>
        /// Property notifies sort order
        /// </summary>
        public uint Position
        {
            get => position;

            set
            {
                // Notifies and marks the object dirty only on a real change, so setting the same
                // value leaves it clean.
                if (position != value)
                {
                    position = value;
                    RaisePropertyChangeAndMarkDirty(nameof(Position));
                }
            }
        }
        public ModelInfo ComponentModelInfo
        {
            get
            {
                // The null-conditional gives null when PoESwitchInfo is null, instead of throwing.
                return ((ModelInfoComponentObjectBase)PoESwitchInfo)?.ModelInfo;
            }
        }

        public Enclosure ParentPanel
        {
            get
            {
                // Uses 'as', so this yields null for a non-Enclosure parent, whereas the casts
                // elsewhere in this class throw.
                return BelridorParent as Enclosure;
            }
        }

       /// <summary>
       /// Backed by the inherited sortOrder field, not by position. A change raises a property
       /// notification but does not mark the object dirty, and only this assembly can set it.
       /// </summary>
       public override int SortOrder
        {
            get { return this.sortOrder; }
            internal set
            {
                if (this.sortOrder != value)
                {
                    this.sortOrder = value;
                    OnPropertyChanged(nameof(SortOrder));
                }
            }
        }

        #region methods

        /// <summary>
        /// Returns a read-only view of the ports. The first call on an instance may query the
        /// database.
        /// </summary>
        public ReadOnlyCollection<PoEPort> GetPoEPorts()
        {
            return this.PoEPortList.GetContents();
        }
        #endregion

        #region Internal methods

        /// <summary>
        /// Creates a new PoE switch.
        /// </summary>
        /// <param name="name">The name for the new poe switch.</param>
        /// <param name="poESwitchInfo">The model info of the new poe switch.</param>
        /// <param name="belridorParent">The parent of the new poe switch, the enclosure.</param>
        /// <returns></returns>
        internal static PoESwitch Create(string name, PoESwitchInfo poESwitchInfo, Enclosure belridorParent)
        {
            return new PoESwitch(name, poESwitchInfo, belridorParent);
        }

        /// <summary>
        /// Reads the id from the current reader row, and '.Value' throws if that column is null.
        /// The same row then initializes the switch on a cache miss.
        /// </summary>
        internal static PoESwitch CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("PoESwitchID").Value, reader);
        }

        /// <summary>
        /// Checks run in this order. A switch pending deletion yields null. A cached instance is
        /// reused, so there is one object per id. Only on a cache miss is a new object built,
        /// either from the given row or, when no reader is given, through its own query in DBFetch.
        /// In both cases the result passes through ValidateAndReturn.
        /// </summary>
        private static PoESwitch FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained((ObjectType)ObjectType.PoESwitch, id))
                return null;
            PoESwitch poESwitch = Cache.GetCache().Get((ObjectType)ObjectType.PoESwitch, id) as PoESwitch;

            if (null == poESwitch)
            {

                poESwitch = new PoESwitch();

                if (reader == null)
                    poESwitch.DBFetch(id);
                else
                    poESwitch.InitializeFromDatabase(reader);
            }
            return DomainObjectBase.ValidateAndReturn<PoESwitch>(poESwitch);
        }
        internal static PoESwitch Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Runs sel_PoESwitch for the id and reads at most one row. If no row comes back, the new
        /// object is left unfilled and is not added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbTransactionProvider = DataAccessManager.NewProjectProvider("sel_PoESwitch"))
            {
                dbTransactionProvider.Add("@PoESwitchID", id);
                using (IBelridorDataReader reader = dbTransactionProvider.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        this.InitializeFromDatabase(reader);
                    }
                }
            }
        }
        
        /// <summary>
        /// Walks every row of every result set in the reader. Each row goes through the cache-aware
        /// path, so switches already loaded are kept and not rebuilt. A null reader raises an
        /// argument exception.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.NullOrEmpty, "reader");

            do
            {
                while (reader.Read())
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
            }
            while (reader.NextResult());
        }
        /// <summary>
        /// Events are suppressed while the fields are filled, so loading raises no change
        /// notifications. The model info and the parent are stored as lazy references and resolved
        /// only on first use. MarkOld flags the object as persisted, and it is cached only after
        /// all fields are set.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            this.id = reader.GetNotNullUInt32("PoESwitchId");
            this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            this.name = reader.GetNotNullString("Name");
            this.poESwitchInfo = new ReferenceLazyLoad<uint, ModelInfoObjectType, PoESwitchInfo>(reader.GetByte("PoeSwitchInfoId"), PoESwitchInfo.Fetch);
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentEnclosureId"), Enclosure.Fetch));
            this.position = reader.GetNotNullUInt32("SortOrder");
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// Deleting a switch deletes all of its ports.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.PoEPortList.DeleteAll();
        }
       
        /// <summary>
        /// The id is always written. The other columns are written only when the object is not
        /// deleted, so a delete record carries just the id. Position goes out under the same
        /// SortOrder column it is loaded from.
        /// </summary>
        internal override void WriteProperties(Belridor.Gulliver.Infrastructure.DomainObjectFramework.IWriter writer)
        {
            // Write out the PoESwitch properties
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("ParentEnclosureID", this.BelridorParent.Id);
                writer.Write("Name", this.Name);
                writer.Write("PoESwitchInfoID", this.PoESwitchInfo.Id);
                writer.Write("SortOrder", this.Position);
            }
        }
       

        #endregion Private methods

        #region Business Logic methods
        /// <summary>
        /// Business rules are pre-validated before any change. The previous value is returned so
        /// the caller can restore it. Unknown names fall through to the base class.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case nameof(Position):
                    var retVal = (object)Position;
                    // Convert.ToUInt32 throws OverflowException for negative or too-large numbers,
                    // and FormatException for non-numeric strings.
                    Position = Convert.ToUInt32(propertyValue);
                    return retVal;
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
                
            }
        }

        /// <summary>
        /// Base deletion runs first. Only when the parent enclosure type reports IsQSDinRailPanel
        /// is the panel notified and its solution recomputed.
        /// </summary>
        protected override void DeleteInternal()
        {
            base.DeleteInternal();
            if (this.ParentPanel.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
            {
                this.ParentPanel.OnPanelComponentDeleted(this);
                this.ParentPanel.UpdateQSPanelSolution();
            }

        }

        #endregion Business Logic methods

        /// <summary>
        /// Adds one port per port-info entry, in the model info's order.
        /// </summary>
        private void CreateChildPoEPorts()
        {
            foreach(var poePortInfo in this.PoESwitchInfo.PoEPortInfos)
            {
                this.PoEPortList.AddNewPoEPort(poePortInfo);
            }
        }


        #region IConnectableOwner Implementation
        /// <summary>
        /// Ports count as connectables only when the switch type supports incoming connections.
        /// Otherwise the result is an empty list. ToList takes a snapshot of the ports.
        /// </summary>
        public IEnumerable<IConnectable> GetConnectables()
        {
            IEnumerable<IConnectable> connectables = new List<IConnectable>();

            if (this.SwitchType.DoesSupportIncomingConnection())
                connectables = this.PoEPortList.ToList();

            return connectables;
        }
        #endregion

        #region IConnectionOwner implementation

        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, false);
        }

        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(connectionType, true);
        }

        /// <summary>
        /// The provider is chosen by connection type and by this owner, and getAll picks which
        /// query runs on it. With no provider, the result is an empty connection list with
        /// IncompatibleConnection, rather than an exception.
        /// </summary>
        private ConnectionResult GetConnectionsInternal(ConnectionType connectionType, bool getAll)
        {
            var connectionProvider = Singleton<ConnectionProviderFactory>.Instance.GetConnectionProvider(connectionType, this);
            if (connectionProvider != null)
            {
                if (getAll)
                    return connectionProvider.GetAllConnections(this, connectionType);
                else
                    return connectionProvider.GetConnections(this, connectionType);
            }
            else
            {
                return new ConnectionResult(new List<IConnection>(), ConnectionErrorCode.IncompatibleConnection);
            }
        }

        /// <summary>
        /// Skips unassigned ports. OfType then drops any assigned object that is not an
        /// IConnectable.
        /// </summary>
        public IEnumerable<IConnectable> GetConnectedObjects()
        {
            return GetPoEPorts()
                .Where(poePort => poePort.AssignedPoEPortConnectable != null)
                .Select(poePort => poePort.AssignedPoEPortConnectable)
                .OfType<IConnectable>();
        }

        /// <summary>
        /// Uses the parent enclosure's graphical object. The cast requires an Enclosure parent.
        /// </summary>
        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            return ((Enclosure)this.BelridorParent).GetAssignedGraphicalObject();
        }
        #endregion IConnectionOwner implementation
        /// <summary>
        /// Cloning of associations is handed to the port list.
        /// </summary>
        internal override void CloneAssociations()
        {
            this.PoEPortList.CloneAssociations();
        }

        /// <summary>
        /// The target must be a PoESwitch, or the cast throws. Port properties are copied from this
        /// list into the target's port list.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            this.PoEPortList.CopyChildrenProperties(((PoESwitch)target).PoEPortList);
        }
    }


}
