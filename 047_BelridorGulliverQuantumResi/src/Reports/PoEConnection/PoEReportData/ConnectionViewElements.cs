/*
 * Holds the data objects that describe a report page. A page owns floors, a floor owns
 * power-sourcing devices and power-drawing devices, a device owns ports, and a port points at
 * whatever it is connected to. Each class returns a fixed DataType, which the view generator
 * switches on to decide which view to build and which interface to cast to, so that value must
 * stay consistent with the interface the class implements. Parent links are set only through
 * constructors and cannot be reassigned from outside; everything else is plainly settable. A
 * connected item has no parent link, and its ConnectionType decides whether it becomes a device
 * view, a cross-page reference or part of the building-network cloud.
 */
namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    using System.Collections.Generic;

    /// <summary>
    /// This class has all the properties of device view.
    /// </summary>
    public class PoEDeviceData : IPoEDeviceData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoEDeviceData"/> class.
        /// </summary>
        /// <param name="parentFloor">Parent floor for the device.</param>
        public PoEDeviceData(IPoEFloorData parentFloor)
        {
            // The parent floor is fixed at construction, and the other properties are set
            // afterwards. ConnectionLevel picks the device's column and its left margin in the
            // page layout. Ports are scanned for building-network connections when the page's
            // cloud is built.
            ParentFloor = parentFloor;
        }

        /// <summary>
        /// Gets Parent floor.
        /// </summary>
        public IPoEFloorData ParentFloor { get; private set; }

        /// <summary>
        /// Gets or sets Panel Id.
        /// </summary>
        public uint PanelId { get; set; }

        /// <summary>
        /// Gets or sets Panel name.
        /// </summary>
        public string PanelName { get; set; }

        /// <summary>
        /// Gets or sets Panel path.
        /// </summary>
        public string PanelFullPath { get; set; }

        /// <summary>
        /// Gets or sets Panel ID.
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        /// Gets or sets Panel name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets full path.
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// Gets or sets connection level.
        /// </summary>
        public byte ConnectionLevel { get; set; }

        /// <summary>
        /// Gets or sets report page number.
        /// </summary>
        public ushort ReportPageNumber { get; set; }

        /// <summary>
        /// Gets or set ordered list of port data.
        /// </summary>
        public IEnumerable<IPoEPortData> Ports { get; set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        public PoEViewDataType DataType
        {
            get
            {
                // A PoEDevice value sends this object through CreateView to CreateDeviceView,
                // which wraps it in a device-group view.
                return PoEViewDataType.PoEDevice;
            }
        }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public PoEDeviceType DeviceType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether device requires power.
        /// </summary>
        public bool IsPowerRequired { get; set; }
    }

    /// <summary>
    /// This class has all properties of floor view.
    /// </summary>
    public class PoEFloorData : IPoEFloorData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoEFloorData"/> class.
        /// </summary>
        /// <param name="parentPage">Parent page for the report view.</param>
        public PoEFloorData(IPoEPageData parentPage)
        {
            // The floor is placed on the page as the floor-name cell of its own block. Its
            // PoEDevices are grouped by ConnectionLevel into columns and stacked from the bottom
            // row up.
            ParentPage = parentPage;
        }

        /// <summary>
        /// Gets or sets floor ID.
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        /// Gets  parent page.
        /// </summary>
        public IPoEPageData ParentPage { get; private set; }

        /// <summary>
        /// Gets or sets floor name.
        /// </summary>
        public string FloorName { get; set; }

        /// <summary>
        /// Gets or sets PoE devices data.
        /// </summary>
        public IEnumerable<IPoEDeviceData> PoEDevices { get; set; }

        /// <summary>
        /// Gets or sets connected devices data.
        /// </summary>
        public IEnumerable<IPoEPowerDrawingDeviceData> ConnectedDevices { get; set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        public PoEViewDataType DataType
        {
            get
            {
                // A Floor value sends this object through CreateView to CreateFloorView.
                return PoEViewDataType.Floor;
            }
        }
    }

    /// <summary>
    /// Has properties of Legend view.
    /// </summary>
    public class PoELegendViewData : IPoELegendData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoELegendViewData"/> class.
        /// </summary>
        /// <param name="parent">Parent page for the report.</param>
        public PoELegendViewData(IPoEPageData parent)
        {
            // The legend is given the page it belongs to. The generator creates it only after that
            // page's floors and cloud have been laid out.
            ParentPage = parent;
        }

        /// <summary>
        /// Gets parent page.
        /// </summary>
        public IPoEPageData ParentPage { get; private set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        public PoEViewDataType DataType
        {
            get
            {
                // A Legend value sends this object through CreateView to CreateLegendView.
                return PoEViewDataType.Legend;
            }
        }
    }

    /// <summary>
    /// Has all the property of page view.
    /// </summary>
    public class PoEPageData : IPoEPageData
    {
        /// <summary>
        /// Gets or sets floor data.
        /// </summary>
        public IEnumerable<IPoEFloorData> Floors { get; set; }

        /// <summary>
        /// Gets or sets page number.
        /// </summary>
        public ushort PageNumber { get; set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        public PoEViewDataType DataType
        {
            get
            {
                // A Page value makes CreateView build the whole page, including every entry of
                // Floors in enumeration order, the cloud and the legend.
                return PoEViewDataType.Page;
            }
        }
    }

    /// <summary>
    /// Has all Properties of port view.
    /// </summary>
    public class PoEPortData : IPoEPortData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoEPortData"/> class.
        /// </summary>
        /// <param name="id">ID for the port.</param>
        /// <param name="parentDevice">Parent device.</param>
        public PoEPortData(uint id, IPoEDeviceData parentDevice)
        {
            // Id and ParentDevice are fixed here; PortNumber, ConnectedTo and the other settable
            // values are filled in later. ConnectedTo may stay null, and the cloud scan then
            // treats the port as unconnected. A ConnectedTo whose ConnectionType is
            // BuildingNetwork adds the port to the page's cloud.
            Id = id;
            // The port's DataType, PoEPort, has no case in CreateView, so passing a port there
            // reaches the default branch and throws. The generator hands ports only to the cloud
            // view, as a list.
            ParentDevice = parentDevice;
        }

        /// <summary>
        /// Gets the port ID.
        /// </summary>
        public uint Id { get; private set; }

        /// <summary>
        /// Gets the parent device.
        /// </summary>
        public IPoEDeviceData ParentDevice { get; private set; }

        /// <summary>
        /// Gets or sets the port number.
        /// </summary>
        public byte PortNumber{ get; set; }

        /// <summary>
        /// Gets or sets the device to which port is connected.
        /// </summary>
        public IPoEConnectedItem ConnectedTo { get; set; }

        /// <summary>
        /// Gets or sets PoE connectable.
        /// </summary>
        public IPoEConnectedItem PoEConnectable { get; set; }

        /// <summary>
        /// Gets the data type.
        /// </summary>
        public PoEViewDataType DataType { get { return PoEViewDataType.PoEPort; } }

        /// <summary>
        /// Gets or sets a value indicating whether port is emergency port.
        /// </summary>
        public bool IsEmergencyPort { get; set; }
    }

    /// <summary>
    /// Has all Properties of Power drawing device.
    /// </summary>
    public class PoEPowerDrawingDeviceData : IPoEPowerDrawingDeviceData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PoEPowerDrawingDeviceData"/> class.
        /// </summary>
        /// <param name="parentFloor">Parent folor for the device.</param>
        public PoEPowerDrawingDeviceData(IPoEFloorData parentFloor)
        {
            // The parent floor is fixed here, and ConnectionLevel, PoEPortAssignTo and the rest
            // are set afterwards. A PowerDrawingDevice DataType sends this object through
            // CreateProcView to PoEDeviceView. That is the same view type CreateConnectedItemView
            // builds for a connected item whose ConnectionType is PowerDrawingDevice.
            ParentFloor = parentFloor;
        }

        /// <summary>
        /// Gets parent floor.
        /// </summary>
        public IPoEFloorData ParentFloor { get; private set; }

        /// <summary>
        /// Gets or sets device ID.
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        ///  Gets or sets Model number.
        /// </summary>
        public string ModelNumber { get; set; }

        /// <summary>
        /// Gets or sets device name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets full path.
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// Gets or sets parent id.
        /// </summary>
        public uint ParentId { get; set; }

        /// <summary>
        /// Gets or sets parent name.
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// Gets or sets parent path.
        /// </summary>
        public string ParentFullPath { get; set; }

        /// <summary>
        /// Gets the type of data.
        /// </summary>
        public PoEViewDataType DataType { get { return PoEViewDataType.PowerDrawingDevice; } }

        /// <summary>
        /// Gets or sets PoE port assigned to.
        /// </summary>
        public IPoEConnectedItem PoEPortAssignTo { get; set; }

        /// <summary>
        /// Gets or sets page number.
        /// </summary>
        public ushort PageNumber { get; set; }

        /// <summary>
        /// Gets or sets connection level.
        /// </summary>
        public byte ConnectionLevel { get; set; }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public PoEDeviceType DeviceType { get; set; }
    }

    /// <summary>
    /// Has all the Properties of connected items.
    /// </summary>
    public class PoEConnectedItemData : IPoEConnectedItem
    {
        /// <summary>
        /// Gets or sets ID of the connected item.
        /// </summary>
        public uint Id { get; set; }

        /// <summary>
        /// Gets or sets Model number of the connetced item.
        /// </summary>
        public string ModelNumber { get; set; }

        /// <summary>
        /// Gets or sets name of the connected item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets ID of the parent.
        /// </summary>
        public uint ParentId { get; set; }

        /// <summary>
        /// Gets or sets full path of the Connected item parent item.
        /// </summary>
        public string ParentFullPath { get; set; }

        /// <summary>
        /// Gets or sets full path of the connected item.
        /// </summary>
        public string FullPath { get; set; }

        /// <summary>
        /// Gets or sets the connection type for the connected item.
        /// </summary>
        public PoEReportConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Gets data type.
        /// </summary>
        public PoEViewDataType DataType { get { return PoEViewDataType.PoEConnectedItem; } }

        /// <summary>
        /// Gets or sets page number for the item on which it is to be shown.
        /// </summary>
        public int PageNumber { get; set; }

        /// <summary>
        /// Gets or sets floor name on which conected item is to be shown.
        /// </summary>
        public string FloorName { get; set; }

        /// <summary>
        /// Gets or sets connection level for the connected item.
        /// </summary>
        public byte ConnectionLevel { get; set; }

        /// <summary>
        /// Gets or sets port number.
        /// </summary>
        public byte PortNumber { get; set; }

        /// <summary>
        /// Gets or sets ID of the connected device.
        /// </summary>
        public uint ConnectedToId { get; set; }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        public PoEDeviceType DeviceType { get; set; }
    }
}
