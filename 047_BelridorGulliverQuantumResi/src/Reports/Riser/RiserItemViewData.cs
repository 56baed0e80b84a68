/*
 * Supplies the view data for the riser report: device, legend, network and link entries, and the
 * connections that join networks to processors. A device entry ranks itself by device kind, then
 * composes its drawing once into the shared page-model cache and recurses into its children. A
 * network entry builds one connection for each matching enclosure in the project the first time
 * its connections are read. It then reports the geometry of a chosen connection from its own
 * drawing data and its parent's margins. Link and connection data classes wrap either a real link
 * or a placeholder so that both can be sorted and drawn the same way.
 */
using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.OneLineDrawLibrary;
using Belridor.Gulliver.OneLineDrawLibrary.ControlIntentReport;
using Belridor.Gulliver.OneLineDrawLibrary.Factory;
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows;
using System;
using OneLine = Belridor.Gulliver.DomainObjects.OneLine;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserItemViewData : RiserViewData
    {
        /// <summary>
        /// Null means the rank has not been worked out yet; after the first read it holds the
        /// computed value.
        /// </summary>
        private int? sortOrder;

        public RiserItemViewData(DeviceLocationControlIntentItem deviceLocationItem, IRiserViewData parentViewData)
            : base(RiserViewType.DeviceView, parentViewData)
        {
            DeviceData = deviceLocationItem;
        }

        /// <summary>
        /// Worked out on the first read and cached. GetSortInfo always returns a number, so the
        /// getter never reaches it a second time.
        /// </summary>
        public override int? SortOrder
        {
            get
            {
                if(sortOrder == null)
                {
                    sortOrder = GetSortInfo();
                }

                return sortOrder;
            }
        }

        /// <summary>
        /// Larger than every rank GetSortOrder gives out (0 to 17), so devices whose kind goes
        /// unrecognised rank after all the others.
        /// </summary>
        private const int invalidSortOrder = 18;

        public DeviceLocationControlIntentItem DeviceData { get; private set;}

        /// <summary>
        /// Uses the item's own ModelInfo when there is one; otherwise it takes the model from the
        /// domain object if that is an enclosure, an enclosure device or a control station. Any
        /// other object type, or no object at all, gets invalidSortOrder.
        /// </summary>
        private int GetSortInfo()
        {
            if (DeviceData.ModelInfo != null)
            {                
                return GetSortOrder(DeviceData.ModelInfo);
            }

            if (DeviceData.DomainObject != null)
            {
                var domObj = DeviceData.DomainObject;

                if (domObj.ObjectType == ObjectType.Enclosure)
                {
                    var enclosure = domObj as Enclosure;
                    return GetSortOrder(enclosure.ModelInfo);
                }
                    
                else if (domObj.ObjectType == ObjectType.EnclosureDevice)
                {
                    var enclosureDevice = domObj as EnclosureDevice;
                    return GetSortOrder(enclosureDevice.ModelInfo);
                }                    
                else if (domObj.ObjectType == ObjectType.ControlStation)
                {
                    var controlStation = domObj as ControlStation;
                    // Ranks a control station by its first device only; First throws
                    // InvalidOperationException when the station has no devices.
                    var controlStationDevice = controlStation.ObservableControlStationDevices.First();
                    return GetSortOrder(controlStationDevice.ModelInfo);                    
                }
            }

            return invalidSortOrder;
        }

        /// <summary>
        /// Checks run top to bottom and the first match wins, so the order of the tests decides the
        /// rank and not the size of the numbers. For example, a model that carries ProcessorInfo
        /// and is also a power panel gets 0. Any model with ControlStationDeviceInfo that matched
        /// none of the earlier tests gets 15 before the checks for ranks 9, 10 and 11 are reached.
        /// </summary>
        private int GetSortOrder(ModelInfo modelInfo)
        {
            // A model also counts as a processor when any model it contains holds ProcessorInfo,
            // so a panel that ships with a processor ranks 0.
            if (modelInfo.ProcessorInfo != null || modelInfo.ContainedModelInfoList.Any(mi => mi.HeldModelInfo.ProcessorInfo != null))
            {
                return 0;
            }
            else if (modelInfo.EnclosureInfo != null && modelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel())
            {
                return 1;
            }            
            else if (modelInfo.IsContainer())
            {                
                return 2;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsQSMDevice())
            {
                return 3;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNDevice())
            {
                return 4;
            }
            else if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.DeviceClassType.IsDeviceClassForQSG())
            {
                return 5;
            }
            else if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsWallControl())
            {
                return 6;
            }
            else if (modelInfo.ControlStationDeviceInfo != null && modelInfo.ControlStationDeviceInfo.ControlStationDeviceType.IsSlider())
            {
                return 7;
            }
            else if (modelInfo.FamilyCategoryInfoList.Any() && modelInfo.FamilyCategoryInfoList[0].FamilyType.IsPowPack())
            {
                return 12;
            }
            else if (modelInfo.FamilyCategoryInfoList.Any() && modelInfo.FamilyCategoryInfoList[0].FamilyType.IsMaestro())
            {
                return 13;
            }
            else if (modelInfo.IsPico())
            {
                return 14;
            }
            else if (modelInfo.ControlStationDeviceInfo != null)
            {
                return 15;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QspModule_____Quantum_DC_Powered_2_PanelQsp))
            {
                return 9;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && (modelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.LpESpDmx16_____Lumagen_Station_Pro))
            {
                return 10;
            }
            else if (modelInfo.IsFanCoilUnitController())
            {
                return 11;
            }            
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsPowerPackDevice())
            {
                return 12;
            }
            else if (modelInfo.LoadInterfaceInfo != null && !modelInfo.IsInterfaceContainedInDevice())
            {
                return 16;
            }
            else if (modelInfo.EnclosureDeviceInfo != null && modelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType)
            {
                return 17;
            }            
            else
            {
                return invalidSortOrder;
            }
        }

        /// <summary>
        /// True only when the device has two or more child devices; with zero or one child the
        /// drawing keeps its default IO-direction layers.
        /// </summary>
        internal bool ShouldOverrideIODirections()
        {
            bool status = false;

            if (DeviceData.ChildDevices.Count > 1)
            {
                status = true;
            }
            
            return status;
        }

        /// <summary>
        /// Composes this device's drawing only when its unique key is not yet cached; on a cache
        /// hit the stored decorator and page model are kept. In both cases the method then recurses
        /// into every child, so a single call on the top entry fills the cache for the whole
        /// subtree.
        /// </summary>
        public override void FetchDxfPageModel()
        {
            var riserItemKey = DeviceData.GetUniqueKey();
            if (!Singleton<RiserDataDxfPageModelsCache>.Instance.ContainsKey(riserItemKey))
            {
                var configurationProvider = new RiserDxfConfigurationProvider();
                // Must run before the decorator is built, because the decorator takes the
                // configuration provider at construction.
                if (ShouldOverrideIODirections())
                {
                    configurationProvider.OverrideLayers(false, RiserDxfConfigurationProvider.GetIODirectionlayers());
                }
                   
                //Oblania Fan Out Overrides
                if (DeviceData.ShowOblaniaWiring)
                {
                    configurationProvider.OverrideLayers(false, RiserDxfConfigurationProvider.GetIOWiringLayer());
                }
                else if (ReportUtilities.IsOblaniaLayerPresentInBlock(DeviceData.ModelNumber))
                {
                    configurationProvider.OverrideLayers(false, RiserDxfConfigurationProvider.GetOblaniaWiringLayer());                    
                }
                //Oblania Fan Out Overrides

                var decorator = new DeviceControlIntentDecorator(DeviceData,
                                                                 XMLModelNumberToBlockMapper.Instance,
                                                                 configurationProvider,DeviceDecoratorStyle);
                var pageModel = DxfDrawFactory.GetInstance().CreatePageModel();
                // Negating the bound minimums moves the composed drawing so that its lowest corner
                // sits at the origin; for example, a bound with MinX -40 and MinY 10 gives an
                // offset of (40, -10).
                var offset = new Point((-decorator.Bound.MinX), (-decorator.Bound.MinY));

                DxfDrawFactory.GetInstance().InsertComponentInPageModel(decorator.ComposeComponent(pageModel), pageModel, offset);
                Singleton<RiserDataDxfPageModelsCache>.Instance.Add(riserItemKey, decorator, pageModel);
            }

            // Runs even on a cache hit, so children that were added since the last fetch still get
            // their page models.
            ChildViewData.ForEach(rd => { rd.FetchDxfPageModel(); });
        }

       /// <summary>
       /// Given to the decorator during FetchDxfPageModel, so it has to be set before the first
       /// fetch for this device key; once that key is cached, later changes have no effect on the
       /// cached drawing.
       /// </summary>
       public DeviceDecoratorStyle DeviceDecoratorStyle { get; set; }
    }

    /// <summary>
    /// Legend entry that carries the report parameters down to wherever the legend is drawn.
    /// </summary>
    public class RiserLegendViewData : RiserViewData
    {
        public RiserLegendViewData(RiserViewData parentViewData, RiserReportParameters riserReportParameters)
            : base(RiserViewType.Legend, parentViewData)
        {
            this.RiserReportParameters = riserReportParameters;
        }

        public RiserReportParameters RiserReportParameters { get; set; }

    }

    /// <summary>
    /// Wraps a real link from the model; its type and sort order both come from that link.
    /// </summary>
    public class RiserActualLinkData : IRiserLinkData
    {
        private Link link;

        public RiserActualLinkData(Link link)
        {
            this.link = link;
        }

        public Link Link
        {
            get
            {
                return link;
            }
        }

        public RiserLinkConnectionType LinkConnecitonType
        {
            get { return RiserLinkConnectionType.Actual; }
        }

        public InfoObjects.ModelInfo.LinkType LinkType
        {
            get
            {
                return link.LinkInfo.LinkType;
            }
        }
        public int SortOrder
        {
            get { return link.Order; }
        }
    }

    /// <summary>
    /// Stands in for a link of a given type that has no real link behind it.
    /// </summary>
    public class RiserPlaceholderLinkData : IRiserLinkData
    {
        private InfoObjects.ModelInfo.LinkType linkType;

        public RiserPlaceholderLinkData(InfoObjects.ModelInfo.LinkType linkType)
        {
            this.linkType = linkType;
        }

        public RiserLinkConnectionType LinkConnecitonType
        {
            get { return RiserLinkConnectionType.PlaceHolder; }
        }

        public InfoObjects.ModelInfo.LinkType LinkType
        {
            get
            {
                return linkType;
            }
        }

        /// <summary>
        /// Always 0, whatever the link type.
        /// </summary>
        public int SortOrder
        {
            get
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// All five network kinds are built from the same parent, ConnectionType.Input, so the
    /// constructor argument alone does not tell them apart; each static field is a separate
    /// instance.
    /// </summary>
    public class NetworkConnectionType : ConnectionType
    {
        public static NetworkConnectionType MyRoomNetwork = new NetworkConnectionType(ConnectionType.Input);
        public static NetworkConnectionType GulliverNetwork = new NetworkConnectionType(ConnectionType.Input);
        public static NetworkConnectionType CellularNetwork = new NetworkConnectionType(ConnectionType.Input);
        public static NetworkConnectionType ViveNetwork = new NetworkConnectionType(ConnectionType.Input);
        public static NetworkConnectionType OblaniaNetwork = new NetworkConnectionType(ConnectionType.Input);

        public NetworkConnectionType(ConnectionType parentConnectionType)
            : base(parentConnectionType)
        {
        }
    }

    /// <summary>
    /// Carries the view entry that a network connection should attach to; its Connectable member is
    /// not supported and throws.
    /// </summary>
    public class NetwrokConnectionParameter : IConnectionParameters
    {
        public NetwrokConnectionParameter(IRiserConnectedItem riserViewData)
        {
            this.RiserViewData = riserViewData;
        }

        public IConnectable Connectable
        {
            get { throw new System.NotSupportedException(); }
        }

        public IRiserConnectedItem RiserViewData
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// A single-target connection from a network to one connection owner view, carrying exactly the
    /// one network type it was created with.
    /// </summary>
    public class RiserNetworkConnection : IConnection
    {
        private IList<NetworkConnectionType> connectionTypes = new List<NetworkConnectionType>();
        private IRiserViewData connectedItem;

        public RiserNetworkConnection(NetworkConnectionType connectionType)
        {
            connectionTypes.Add(connectionType);
        }

        /// <summary>
        /// True only until a Connect call attaches an item; after that the connection reports
        /// itself as full.
        /// </summary>
        public bool AllowMoreConnectable
        {
            get
            {
                return connectedItem == null;
            }
        }

        public IConnectionOwner ConnectionOwner
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A riser drawing's connection is made for the report and is never a deleted domain object.
        /// </summary>
        public bool IsDeleted => false;

        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                return connectionTypes;
            }
        }

        public int Order
        {
            get; private set;
        }

        /// <summary>
        /// Acts only when the parameter is a NetwrokConnectionParameter whose view is a
        /// RiserConnectionOwnerViewData; any other input is ignored, and the connection stays open.
        /// </summary>
        public void Connect(IConnectionParameters connectionParameters)
        {
            if (connectionParameters is NetwrokConnectionParameter)
            {
                var riserViewData = (connectionParameters as NetwrokConnectionParameter).RiserViewData as RiserConnectionOwnerViewData;
               
                if (riserViewData != null)
                {
                    // The owner is told about this connection before it is recorded here, so both
                    // sides refer to each other once the call returns.
                    riserViewData.SetNetwrokConnection(this);
                    connectedItem = riserViewData;
                }
            }
        }

        /// <summary>
        /// Disconnecting, reconnecting and refreshing connected items are not supported for network
        /// connections and always throw.
        /// </summary>
        public void Disconnect(IConnectable item)
        {
            throw new NotSupportedException();
        }

        public ReConnectResult ReConnect(IConnection targetConnection)
        {
            throw new NotSupportedException();
        }

        public void UpdateConnectedConnectables()
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Network entry in the riser whose outgoing connections are built lazily from the project's
    /// enclosures and whose drawing is cached under its network type.
    /// </summary>
    public class RiserNetworkViewData : RiserViewData, IRiserConnectionOwner
    {
        private IList<IConnection> connections;
        /// <summary>
        /// Distance by which the network's connection bounds reach to the right of its drawing,
        /// before scaling by the renderer's X scale factor.
        /// </summary>
        public const double ConnectionOffset = 100;


        public RiserNetworkViewData(OneLine.NetworkType networkType, IRiserViewData parentViewData)
            : base(RiserViewType.Network, parentViewData)
        {
            NetworkType = networkType;
        }

        public RiserNetworkViewData()
            : base(RiserViewType.Network, null)
        {
        }

        /// <summary>
        /// A network entry is not placed by grid row and column; reading either id throws.
        /// </summary>
        public uint RowId
        {
            get { throw new NotSupportedException(); }
        }

        public uint ColumnId
        {
            get { throw new NotSupportedException(); }
        }

        public OneLine.NetworkType NetworkType
        {
            get;
            private set;
        }

        /// <summary>
        /// The first read builds the list, so the project's enclosures are scanned when connections
        /// are first requested, not when the entry is constructed.
        /// </summary>
        private IList<IConnection> Connections
        {
            get
            {
                if (connections == null)
                {
                    CreateConnections();
                }

                return connections;
            }
        }

        public IEnumerable<IConnection> GetConnections()
        {
            return Connections;
        }

        private void CreateConnections()
        {
            connections = new List<IConnection>();


            // Quantum and Gulliver both give processor-style connections. Both adds four kinds in
            // a fixed order, so indexes run over all processor-style connections first, then the
            // hub, cellular and Oblania hub ones. Any other network type leaves the list empty.
            switch (NetworkType)
            {
                case OneLine.NetworkType.Quantum:
                case OneLine.NetworkType.Gulliver:
                    AddGulliverConnections();
                    break;
                case OneLine.NetworkType.MyRoom:
                    AddMyRoomNetworkConnection();
                    break;
                case OneLine.NetworkType.Both:
                    AddGulliverConnections();
                    AddViveConnections();
                    AddCellularConnections();
                    AddOblaniaConnections();
                    break;
                case OneLine.NetworkType.Cellular:
                    AddCellularConnections();
                    break;
                case OneLine.NetworkType.Vive:
                    AddViveConnections();
                    break;
                case OneLine.NetworkType.Oblania:
                    AddOblaniaConnections();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds one connection per matching enclosure, following the enclosure order of
        /// GetAllEnclosures. A DIN rail panel counts only when it holds at least one processor, and
        /// cellular gateways are left out because AddCellularConnections covers them.
        /// </summary>
        private void AddGulliverConnections()
        {
            Project.Fetch().GetRootArea().GetAllEnclosures().Where(enclosure =>
                enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQuantumOrPhoenixProc()
                || (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel() &&
                    enclosure.ObservableProcessors.Count > 0)
                || (enclosure.ModelInfo.IsLimelightGateway() && !enclosure.IsLimelightCellularGateway())
                ).ForEach((proc) => 
                    connections.Add(new RiserNetworkConnection(NetworkConnectionType.GulliverNetwork)));
        }

        /// <summary>
        /// One connection for each enclosure that IsLimelightCellularGateway reports true for.
        /// </summary>
        private void AddCellularConnections()
        {
            Project.Fetch().GetRootArea().GetAllEnclosures().Where(enclosure => enclosure.IsLimelightCellularGateway()).ForEach((proc) =>
                connections.Add(new RiserNetworkConnection(NetworkConnectionType.CellularNetwork)));
        }

        private void AddViveConnections()
        {
            Project.Fetch().GetRootArea().GetAllEnclosures().Where(enclosure => enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsEnergyTriPakHub()).ForEach(proc => 
                connections.Add(new RiserNetworkConnection(NetworkConnectionType.ViveNetwork)));
        }

        private void AddOblaniaConnections()
        {
            Project.Fetch().GetRootArea().GetAllEnclosures().Where(enclosure => enclosure.ModelInfo.IsOblaniaHub()).ForEach(proc => 
                connections.Add(new RiserNetworkConnection(NetworkConnectionType.OblaniaNetwork)));
        }

        /// <summary>
        /// One connection for each enclosure that has a MyRoom processor.
        /// </summary>
        private void AddMyRoomNetworkConnection()
        {
            Project.Fetch().GetRootArea().GetAllEnclosures().Where(enclosure => enclosure.HasMyRoomProcessor).ForEach(proc =>
                connections.Add(new RiserNetworkConnection(NetworkConnectionType.MyRoomNetwork)));
        }

        /// <summary>
        /// Index i selects both connection i and the i-th right-side connection point in this
        /// entry's drawing data, so the two sequences must line up. Connections must already have
        /// been built, for example through GetConnections, because the connections field is read
        /// directly.
        /// </summary>
        public RiserConnectionInfo GetConnectionInfo(int connectionIndex, bool isCrossCellConnection)
        {
            if(connectionIndex >= connections.Count || connectionIndex < 0)
            {
                throw new IndexOutOfRangeException("Connection Index is out of Range");
            }

            var connectionInfo = new RiserConnectionInfo
            {
                IsCrossCellConnection = isCrossCellConnection,
                IsConnectionOwner =  true
            };

            var drawingData = this.GetDrawingData();
            var parentCollData = this.ParentViewData.GetDrawingData();
            // ElementAt throws if the drawing holds fewer right-side points than the requested
            // index plus one.
            connectionInfo.ConnectionPoint = drawingData.ConnectionPoints.Where(p => p.PointType == EndPointType.Right).ElementAt(connectionIndex).Point;

            double offsetBy = ConnectionOffset.GetScaledValue(Singleton<RiserRenderer>.Instance.RiserNetworkItemScaleFactor.X);

            connectionInfo.VerticalWiringPipes = Singleton<RiserConnectionViewData>.Instance.GetVerticalWiringPipes(0);
            // The bounds grow to the right by the scaled offset, and the right margin taken from
            // the parent's drawing data shrinks by the same amount, so the extra width stays
            // within the parent's margin.
            connectionInfo.Bounds = new Rect(drawingData.Bounds.TopLeft, new Point(drawingData.Bounds.Right + offsetBy, drawingData.Bounds.Bottom));
            connectionInfo.BoundsOffset = new Thickness(parentCollData.Margin.Left, parentCollData.Margin.Top, parentCollData.Margin.Right - offsetBy, parentCollData.Margin.Bottom);
            return connectionInfo;
        }

        /// <summary>
        /// Unlike a device entry, this does not check the cache first, so each call composes the
        /// network drawing again and replaces the stored one. The same negated-minimum offset puts
        /// the drawing's lowest corner at the origin.
        /// </summary>
        public override void FetchDxfPageModel()
        {
            var networkDecorators = new NetworkDeviceDecorator(NetworkType, new RiserDxfConfigurationProvider());            
            var pageModel = DxfDrawFactory.GetInstance().CreatePageModel();
            var composite = networkDecorators.ComposeComponent(pageModel);
            DxfDrawFactory.GetInstance().InsertComponentInPageModel(composite, pageModel, new Point(-networkDecorators.Bound.MinX, -networkDecorators.Bound.MinY));

            // The cache key is the network type's hash code, so every network entry of the same
            // type shares one cached drawing.
            Singleton<RiserDataDxfPageModelsCache>.Instance.Add(NetworkType.GetHashCode(), networkDecorators, pageModel);
        }


        public bool IsWiredConnection
        {
            get { return true; }
        }
    }

    /// <summary>
    /// Holds the points, side and connection type for one typical connection.
    /// </summary>
    public class RiserTypicalConnectionData : IRiserConnectionData
    {
        protected IList<Point> points;
        public IEnumerable<Point> Points
        {
            get { return points; }
        }

        public ConnectionPosition ConnectionPosition
        {
            get;
            private set;
        }

        public ConnectionType ConnectionType
        {
            get;
            private set;
        }

        public RiserTypicalConnectionData(IEnumerable<Point> connectionPoints, ConnectionPosition connectionPosition, ConnectionType connectionType)
        {
            // The points are copied into a new list, so later changes to the caller's sequence do
            // not change this data.
            points = new List<Point>(connectionPoints);
            this.ConnectionPosition = connectionPosition;
            this.ConnectionType = connectionType;
        }
    }
}
