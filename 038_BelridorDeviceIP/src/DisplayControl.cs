/*
 * Drives a three-step installer screen. The adapter list is filled from the PC's non-loopback
 * interfaces, and an adapter with a usable IPv4 address is selected automatically. Selecting an
 * adapter runs CommunicationManager.Discover from its address with the TTL from the combo box and
 * fills the device list, and selecting a device fills the properties grid from its tags.
 * Value-column edits are checked by the tag's own Validate call before StoreDisplayValue records
 * them, and any dirty tag enables the update button, which sends the device through
 * CommunicationManager.UpdateDevice and then rediscovers. selectedNicAddress and
 * selectedDiscoveredDevice carry the current choices between handlers, and the TTL combo box must
 * be filled before the first adapter selection because discovery unboxes its selected item as a
 * short.
 */
namespace Belridor.DeviceIP
{
    using System;   
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Windows.Forms;

    public partial class DisplayControl : UserControl
    {
        /// <summary>
        /// TTL preselected for discovery and update. It is used as a 1-based position in the combo
        /// box, so 32 selects the 32nd item, which holds the value 32.
        /// </summary>
        private const short defaultTimeToLiveValue = 32;
        /// <summary>
        /// Upper bound of the TTL combo box, which lists the values 1 through 64.
        /// </summary>
        private const short maxTimeToLiveValue = 64;
        /// <summary>
        /// Column keys double as ColumnHeader names, so the resize methods can look columns up by
        /// key. columnKeyIPAddress is used by both list views.
        /// </summary>
        private const string columnKeyName = "name";
        private const string columnKeyDescription = "description";
        private const string columnKeyStatus = "status";
        private const string columnKeyIPAddress = "ipaddress";       
        private const string columnKeySubnetMask = "subnetmask";
        private const string columnKeyGateway = "gateway";
        private const string columnKeyDeviceType = "devicetype";
        private const string columnKeyMacAddress = "macaddress";
        private const string columnKeyDeviceAddress = "deviceaddress";
        /// <summary>
        /// IPv4 address taken from the chosen adapter row's Tag when discovery runs. The update
        /// reuses it, so the update goes out through the same adapter the device was found on.
        /// </summary>
        private IPAddress selectedNicAddress;
        /// <summary>
        /// Names of the four properties-grid columns. Every row built below must add its cells in
        /// this order: tag name, description, value, reset.
        /// </summary>
        private const string columnNameTag = "Tag";
        private const string columnNameDescription = "Description";
        private const string columnNameValue = "Value";
        private const string columnNameReset = "Reset";
        /// <summary>
        /// Set when a tag reports itself dirty after an edit or reset. While it is true, any later
        /// edit that passes validation enables the update button again.
        /// </summary>
        private bool dirtyRows;
        /// <summary>
        /// Index of the device list column last sorted on. -1 means none yet, so the first click on
        /// any column sorts ascending.
        /// </summary>
        private int lastColumnClicked = -1;
        /// <summary>
        /// Lock taken only by the adapter refresh handler.
        /// </summary>
        private object refreshLockObject = new object();
        /// <summary>
        /// Device whose tags fill the properties grid. It is set when a device row is selected and
        /// is the device the update button sends.
        /// </summary>
        private DiscoveredDevice selectedDiscoveredDevice;

        /// <summary>
        /// Sets the localized captions and builds the columns of both list views and the grid. No
        /// data is shown until Load runs.
        /// </summary>
        public DisplayControl()
        {
            this.InitializeComponent();

            this.stepOneLabel.Text = Resources.StepOneLabel;
            this.refreshNicListViewButton.Text = Resources.RefreshNicListViewButton;
            // The device count reads zero until a discovery completes.
            this.numberOfDevicesFoundLabel.Text = string.Format(CultureInfo.InvariantCulture, Resources.NumberOfDevicesFoundLabel, 0);
            this.stepTwoLabel.Text = string.Format(CultureInfo.InvariantCulture, "{0}\r\n{1}", Resources.StepTwoLabelLine1, Resources.StepTwoLabelLine2);
            this.refreshDeviceListViewButton.Text = Resources.RefreshDeviceListViewButton;
            this.propertiesGroupBox.Text = string.Empty;
            this.updateDeviceButton.Text = Resources.UpdateDeviceButton;

            this.SetupNicListView();
            this.SetupDeviceListView();
            this.SetupPropertiesDataGridView();
        }

        private void DisplayControl_Load(object sender, EventArgs e)
        {
            // The TTL items must exist before RefreshNicListView runs, because selecting an
            // adapter there can start discovery, which unboxes ttlComboBox.SelectedItem as a
            // short.
            this.PopulateTimeToLiveComboBox();
            this.RefreshNicListView();
        }

        /// <summary>
        /// Keeps the description and device type columns filling whatever space the fixed-width
        /// columns leave after a resize.
        /// </summary>
        private void DisplayControl_Resize(object sender, EventArgs e)
        {
            this.ResizeNicListView();
            this.ResizeDeviceListView();
        }

        /// <summary>
        /// Rebuilds the adapter list from every non-loopback interface, one row each with name,
        /// description, status, first IPv4 address, its mask and the first IPv4 gateway. Each row's
        /// Tag holds that IPv4 address, or IPAddress.Any when there is none, which IsIPAddressValid
        /// later rejects. Afterwards the first adapter that is Up and has an address is selected.
        /// </summary>
        private void RefreshNicListView()
        {
            this.nicListView.Items.Clear();
            // Device discovery stays unavailable until an adapter with a usable address is
            // selected; the selection handler then turns the button back on.
            this.refreshDeviceListViewButton.Enabled = false;

            var selectNicIndex = -1;

            foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    var name = networkInterface.Name;
                    var description = networkInterface.Description;
                    var status = networkInterface.OperationalStatus.ToString();

                    IPAddress ipAddressTemp = null;
                    IPAddress ipAddressSubnetMaskTemp = null;

                    var ipProperties = networkInterface.GetIPProperties();
                    if (ipProperties.UnicastAddresses != null)
                    {
                        foreach (var unicastIpAddressInformation in ipProperties.UnicastAddresses)
                        {
                            // Only the first IPv4 unicast address is kept and IPv6 addresses are
                            // skipped, so an adapter with only IPv6 addresses shows "---".
                            if (unicastIpAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                ipAddressTemp = unicastIpAddressInformation.Address;
                                ipAddressSubnetMaskTemp = unicastIpAddressInformation.IPv4Mask;
                                break;
                            }
                        }
                    }

                    string ipAddress;
                    string subnetMask;

                    if (ipAddressTemp == null)
                    {
                        // IPAddress.Any in the Tag marks a row with no IPv4 address, so the
                        // selection handler can tell it apart from a row with a real address.
                        ipAddressTemp = IPAddress.Any;
                        ipAddress = "---";
                        subnetMask = "---";
                    }
                    else
                    {
                        ipAddress = ipAddressTemp.ToString();
                        if (ipAddressSubnetMaskTemp == null)
                        {
                            subnetMask = "---";
                        }
                        else
                        {
                            subnetMask = ipAddressSubnetMaskTemp.ToString();
                        }
                    }

                    IPAddress gatewayAddressTemp = null;

                    if (ipProperties.GatewayAddresses != null)
                    {
                        foreach (var gatewayIpAddressInformation in ipProperties.GatewayAddresses)
                        {
                            // Same first-IPv4-only rule as for unicast addresses; an adapter
                            // without an IPv4 gateway shows "---".
                            if (gatewayIpAddressInformation.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                gatewayAddressTemp = gatewayIpAddressInformation.Address;
                                break;
                            }
                        }
                    }

                    string gatewayAddress;

                    if (gatewayAddressTemp == null)
                    {
                        gatewayAddress = "---";
                    }
                    else
                    {
                        gatewayAddress = gatewayAddressTemp.ToString();
                    }

                    // The sub-item order must match the column order added in SetupNicListView.
                    var listViewItem = new ListViewItem(new[] { name, description, status, ipAddress, subnetMask, gatewayAddress});

                    listViewItem.Tag = ipAddressTemp;

                    this.nicListView.Items.Add(listViewItem);

                    // Only the first adapter that is Up and has an IPv4 address is remembered;
                    // later matches are listed but not selected.
                    if (selectNicIndex == -1 && networkInterface.OperationalStatus == OperationalStatus.Up &&
                        IsIPAddressValid(ipAddressTemp))
                    {
                        selectNicIndex = this.nicListView.Items.Count - 1;
                    }
                }
            }

            // Resizing after filling lets the name column fit its new content.
            this.ResizeNicListView();

            if (selectNicIndex >= 0)
            {
                // Selecting the row raises SelectedIndexChanged, which starts device discovery for
                // that adapter.
                this.nicListView.Items[selectNicIndex].Selected = true;
                this.nicListView.Update();
            }          
        }

        /// <summary>
        /// Auto-sizes the name column to its text and gives the description column the client width
        /// the other columns leave. Example: with a client width of 800, a 120-wide name column and
        /// four 85-wide columns leave 800 − 460 = 340 for the description.
        /// </summary>
        private void ResizeNicListView()
        {
            var widthOutOfDescriptionColumn = 0;

            foreach (ColumnHeader header in this.nicListView.Columns)
            {
                switch (header.Name)
                {
                    case columnKeyName:
                        header.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                        widthOutOfDescriptionColumn += header.Width;
                        break;

                    case columnKeyDescription:
                        // ignore this column, it takes the remaining width below.
                        break;
                    default:
                        widthOutOfDescriptionColumn += header.Width;
                        break;
                }
            }

            // The lookup by key returns null until SetupNicListView has added the columns.
            if (this.nicListView.Columns[columnKeyDescription] != null)
            {
                this.nicListView.Columns[columnKeyDescription].Width = this.nicListView.ClientRectangle.Width - widthOutOfDescriptionColumn;
            }
        }

        /// <summary>
        /// Adds the six columns in the order the rows' sub-items are built; the widths of the name
        /// and description columns come from the resize step.
        /// </summary>
        private void SetupNicListView()
        {
            this.nicListView.Items.Clear();

            this.nicListView.View = View.Details;
            this.nicListView.Columns.Add(columnKeyName, Resources.NicListViewColumnNameName);
            this.nicListView.Columns.Add(columnKeyDescription, Resources.NicListViewColumnNameDescription);
            this.nicListView.Columns.Add(columnKeyStatus, Resources.NicListViewColumnNameStatus, 85);           
            this.nicListView.Columns.Add(columnKeyIPAddress, Resources.NicListViewColumnNameIPAddress, 85);
            this.nicListView.Columns.Add(columnKeySubnetMask, Resources.NicListViewColumnNameSubnetMask, 85);
            this.nicListView.Columns.Add(columnKeyGateway, Resources.NicListViewColumnNameGateway, 85);
            this.ResizeNicListView();              
        }

        private void refreshNicListViewButton_Click(
            object sender, 
            EventArgs e)
        {
            lock (this.refreshLockObject)
            {
                // The list is rebuilt whenever the adapter refresh button is enabled, whether or
                // not an adapter with a usable address is currently selected.
                if (this.refreshNicListViewButton.Enabled)
                {
                    this.RefreshNicListView();
                }
            }
        }

        /// <summary>
        /// Starts discovery whenever a row with a real IPv4 address is selected. An empty
        /// selection, or an adapter without an address, empties the device list and disables its
        /// refresh button.
        /// </summary>
        private void nicListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedItems = this.nicListView.SelectedItems;

            if (selectedItems.Count > 0 && IsIPAddressValid((IPAddress)selectedItems[0].Tag))
            {
                this.refreshDeviceListViewButton.Enabled = true;
                this.RefreshDeviceListView();               
            }
            else
            {
                this.deviceListView.Items.Clear();
                this.refreshDeviceListViewButton.Enabled = false;
                this.propertiesDataGridView.Visible = false;
                this.updateDeviceButton.Visible = false;
            }                 
        }

        private static bool IsIPAddressValid(IPAddress ipAddress)
        {
            return ipAddress.ToString() != IPAddress.Any.ToString();
        }

        /// <summary>
        /// Runs discovery from the selected adapter's address with the chosen TTL and lists each
        /// device found, so an adapter row must be selected. The refresh button is off while this
        /// runs and back on at the end. The properties area is hidden because clearing the list
        /// drops the device selection.
        /// </summary>
        private void RefreshDeviceListView()
        {
            this.selectedNicAddress = (IPAddress)this.nicListView.SelectedItems[0].Tag;

            this.refreshDeviceListViewButton.Enabled = false;
            this.deviceListView.Items.Clear();
            this.numberOfDevicesFoundLabel.Text = string.Format(CultureInfo.InvariantCulture, Resources.NumberOfDevicesFoundLabel, 0);

            // Discover runs on the calling thread, so the UI waits for it. The TTL cast works only
            // because the combo box items are boxed shorts.
            var discoveredDevices = CommunicationManager.Discover(this.selectedNicAddress, (short)this.ttlComboBox.SelectedItem);

            foreach (DiscoveredDevice discoveredDevice in discoveredDevices)
            {
                ListViewItem listViewItem;

                // A device that failed validation gets a single-cell row with a fixed error text.
                // Its object is still stored in the Tag, so selecting the row shows its errors.
                if (!string.IsNullOrEmpty(discoveredDevice.ValidationErrors))
                {
                    listViewItem = new ListViewItem(new[] { Resources.ErrorValidatingDevice });
                }
                else
                {
                    // Four sub-items in column order: type, MAC, IP and device address. A missing
                    // tag or an empty display value shows "??".
                    var subItems = new string[4];

                    if (discoveredDevice.DeviceTypeInfo == null || string.IsNullOrEmpty(discoveredDevice.DeviceTypeInfo.Description))
                    {
                        subItems[0] = "??";
                    }
                    else
                    {
                        subItems[0] = discoveredDevice.DeviceTypeInfo.Description;
                    }

                    if (!discoveredDevice.DiscoveredDeviceTags.ContainsKey("MACADDR") ||
                        string.IsNullOrEmpty(discoveredDevice.DiscoveredDeviceTags["MACADDR"].DisplayValue))
                    {
                        subItems[1] = "??";
                    }
                    else
                    {
                        subItems[1] = discoveredDevice.DiscoveredDeviceTags["MACADDR"].DisplayValue;
                    }

                    if (!discoveredDevice.DiscoveredDeviceTags.ContainsKey("IPADDR") ||
                        string.IsNullOrEmpty(discoveredDevice.DiscoveredDeviceTags["IPADDR"].DisplayValue))
                    {
                        subItems[2] = "??";
                    }
                    else
                    {
                        subItems[2] = discoveredDevice.DiscoveredDeviceTags["IPADDR"].DisplayValue;
                    }

                    if (!discoveredDevice.DiscoveredDeviceTags.ContainsKey("DEVADDR") ||
                        string.IsNullOrEmpty(discoveredDevice.DiscoveredDeviceTags["DEVADDR"].DisplayValue))
                    {
                        subItems[3] = "??";
                    }
                    else
                    {
                        subItems[3] = discoveredDevice.DiscoveredDeviceTags["DEVADDR"].DisplayValue;
                    }

                    listViewItem = new ListViewItem(subItems);
                }

                // The Tag carries the device object to RefreshPropertiesDataGridView.
                listViewItem.Tag = discoveredDevice;

                this.deviceListView.Items.Add(listViewItem);
            }

            this.ResizeDeviceListView();

            this.numberOfDevicesFoundLabel.Text = string.Format(CultureInfo.InvariantCulture, Resources.NumberOfDevicesFoundLabel, this.deviceListView.Items.Count);
            this.refreshDeviceListViewButton.Enabled = true;

            this.deviceErrorTextBox.Visible = false;

            this.propertiesDataGridView.Visible = false;
            this.propertiesGroupBox.Text = string.Empty;
            this.updateDeviceButton.Visible = false;
        }

        /// <summary>
        /// Gives the device type column the width left by the other columns. Example: a client
        /// width of 800 minus 110, 90 and 60 leaves 540.
        /// </summary>
        private void ResizeDeviceListView()
        {
            var widthOutOfCreationLocationColumn = default(int);

            foreach (ColumnHeader header in this.deviceListView.Columns)
            {
                if (header.Name != columnKeyDeviceType)
                {
                    widthOutOfCreationLocationColumn += header.Width;
                }
            }

            if (this.deviceListView.Columns[columnKeyDeviceType] != null)
            {
                this.deviceListView.Columns[columnKeyDeviceType].Width = this.deviceListView.ClientRectangle.Width -
                                                                              widthOutOfCreationLocationColumn;
            }
        }

        /// <summary>
        /// Adds the columns in the sub-item order RefreshDeviceListView builds; the width of the
        /// type column comes from the resize step.
        /// </summary>
        private void SetupDeviceListView()
        {
            this.refreshDeviceListViewButton.Enabled = false;
            this.deviceListView.Items.Clear();

            this.deviceListView.View = View.Details;
            this.deviceListView.Columns.Add(columnKeyDeviceType, Resources.DeviceListViewColumnNameDeviceType);
            this.deviceListView.Columns.Add(columnKeyMacAddress, Resources.DeviceListViewColumnNameMacAddress, 110);            
            this.deviceListView.Columns.Add(columnKeyIPAddress, Resources.DeviceListViewColumnNameIPAddress, 90);
            this.deviceListView.Columns.Add(columnKeyDeviceAddress, Resources.DeviceListViewColumnNameDeviceAddress, 60);
            this.deviceListView.Columns[columnKeyDeviceAddress].TextAlign = HorizontalAlignment.Center;
        
            this.ResizeDeviceListView();
        }

        /// <summary>
        /// Clicking the same column again flips the Sorting flag, while a new column records its
        /// index and starts ascending. A fresh comparer for that column is installed each time, and
        /// BeginUpdate/EndUpdate wrap the sort so the list redraws once.
        /// </summary>
        private void deviceListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (this.lastColumnClicked == e.Column)
            {
                if (this.deviceListView.Sorting == SortOrder.Ascending)
                {
                    this.deviceListView.Sorting = SortOrder.Descending;
                }
                else
                {
                    this.deviceListView.Sorting = SortOrder.Ascending;
                }
            }
            else
            {
                this.lastColumnClicked = e.Column;
                this.deviceListView.Sorting = SortOrder.Ascending;
            }

            this.deviceListView.ListViewItemSorter = new DeviceListViewItemComparer(this.lastColumnClicked);
            this.deviceListView.BeginUpdate();
            this.deviceListView.Sort();
            this.deviceListView.EndUpdate();
        }

        /// <summary>
        /// Compares two list rows by the text of one sub-item column, ordinally, so "10" sorts
        /// before "9" and uppercase letters before lowercase. Null items sort after non-null ones.
        /// </summary>
        private class DeviceListViewItemComparer : System.Collections.IComparer
        {
            private int column;

            /// <summary>
            /// Without a column argument the comparer uses column 0.
            /// </summary>
            public DeviceListViewItemComparer()
            {               
            }

            public DeviceListViewItemComparer(int column)
            {
                this.column = column;
            }

            public int Compare(
                object x, 
                object y)
            {
                if (x == null)
                {
                    return y == null ? 0 : 1;
                }

                if (y == null)
                {
                    return x == null ? 0 : -1;
                }

                var result = string.Compare(GetSubItemText(x, this.column), GetSubItemText(y, this.column), StringComparison.Ordinal);

                return ((ListViewItem)x).ListView.Sorting == SortOrder.Descending ? -result : result;
            }

            private static string GetSubItemText(object item, int column)
            {
                var subItems = ((ListViewItem)item).SubItems;
                return column < subItems.Count ? subItems[column].Text : string.Empty;
            }
        }

        /// <summary>
        /// Every selection change rebuilds the grid. When the selection becomes empty, the rebuild
        /// returns early and the grid keeps its last contents.
        /// </summary>
        private void deviceListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.RefreshPropertiesDataGridView();
        }

        private void refreshDeviceListViewButton_Click(
            object sender, 
            EventArgs e)
        {
            this.RefreshDeviceListView();
        }

        /// <summary>
        /// Adds a read-only four-cell row in the given colour, used as a separator above the
        /// unrecognized tags. Its Tag stays null, which the grid handlers allow because none of its
        /// cells is editable or a button.
        /// </summary>
        private void DisplayEmptyLine(Color backColor)
        {
            var row = new DataGridViewRow();

            var className = new DataGridViewTextBoxCell();

            row.Cells.Add(className);
            className.ReadOnly = true;
            className.Style.BackColor = backColor;

            var classDescription = new DataGridViewTextBoxCell();

            row.Cells.Add(classDescription);
            classDescription.ReadOnly = true;
            classDescription.Style.BackColor = backColor;

            DataGridViewCell value = new DataGridViewTextBoxCell();

            row.Cells.Add(value);
            value.ReadOnly = true;
            value.Style.BackColor = backColor;

            DataGridViewCell reset = new DataGridViewTextBoxCell();

            row.Cells.Add(reset);
            reset.ReadOnly = true;
            reset.Style.BackColor = backColor;

            this.propertiesDataGridView.Rows.Add(row);
        }

        /// <summary>
        /// Adds one grid row for a known tag unless its info hides it. The value cell follows the
        /// tag info: a text box for integer, hex, MAC, string and IP types, a True/False drop-down
        /// for booleans, and a drop-down of descriptions for enumerations; any other kind adds no
        /// row. Writable tags get an editable value and a reset button, and all other tags get grey
        /// read-only cells.
        /// </summary>
        private void DisplayOneDiscoveredDeviceTag(DiscoveredDeviceTag discoveredDeviceTag)
        {
            if (!discoveredDeviceTag.DeviceTagInfo.ShowThisTagInTheGrid)
            {
                return;
            }

            using (var row = new DataGridViewRow())
            {
                // Store the device information in the row
                row.Tag = discoveredDeviceTag;

                // Name column
                var className = new DataGridViewTextBoxCell();
                row.Cells.Add(className);
                className.Value = discoveredDeviceTag.DeviceTagInfo.Name;
                className.ReadOnly = true;
                className.Style.BackColor = SystemColors.Control;

                // Description column
                var classDescription = new DataGridViewTextBoxCell();
                row.Cells.Add(classDescription);
                classDescription.Value = discoveredDeviceTag.DeviceTagInfo.Description;
                classDescription.ReadOnly = true;
                classDescription.Style.BackColor = SystemColors.Control;

                // Value column
                DataGridViewCell value;

                if (discoveredDeviceTag.DeviceTagInfo is IntegerDeviceTagInfo ||
                    discoveredDeviceTag.DeviceTagInfo is MacAddressDeviceTagInfo ||
                    discoveredDeviceTag.DeviceTagInfo is StringDeviceTagInfo ||
                    discoveredDeviceTag.DeviceTagInfo is Hex8BitIntegerDeviceTagInfo ||
                    discoveredDeviceTag.DeviceTagInfo is Hex16BitIntegerDeviceTagInfo ||
                    discoveredDeviceTag.DeviceTagInfo is Hex32BitIntegerDeviceTagInfo ||
                    discoveredDeviceTag.DeviceTagInfo is IPAddressDeviceTagInfo)
                {
                    value = new DataGridViewTextBoxCell();
                    row.Cells.Add(value);

                    // The text box is editable only for writable tags.
                    value.ReadOnly = !discoveredDeviceTag.IsTagWritable;
                    value.Value = discoveredDeviceTag.DisplayValue;
                }
                else if (discoveredDeviceTag.DeviceTagInfo is BooleanDeviceTagInfo)
                {
                    var valueComboBoxCell = new DataGridViewComboBoxCell();

                    value = valueComboBoxCell;
                    row.Cells.Add(value);
                    // The items are the bool.ToString texts "True" and "False", so the tag's
                    // display value must use the same texts to appear selected.
                    valueComboBoxCell.Items.Add(true.ToString());
                    valueComboBoxCell.Items.Add(false.ToString());
                    valueComboBoxCell.Value = discoveredDeviceTag.DisplayValue;
                }
                else if (discoveredDeviceTag.DeviceTagInfo is EnumeratedValueDeviceTagInfo)
                {
                    var valueComboBoxCell = new DataGridViewComboBoxCell();

                    value = valueComboBoxCell;
                    row.Cells.Add(value);

                    // The drop-down lists the descriptions, not the keys. The current value is
                    // selected only when a description equals the display value exactly; otherwise
                    // the cell starts empty.
                    foreach (var valueString in ((EnumeratedValueDeviceTagInfo)discoveredDeviceTag.DeviceTagInfo).ValueDescriptionDictionary.Values)
                    {
                        valueComboBoxCell.Items.Add(valueString);
                        if (valueString == discoveredDeviceTag.DisplayValue)
                        {
                            valueComboBoxCell.Value = valueString;
                        }
                    }
                }
                else
                {
                    // Unknown tag type, so leave it out of the grid
                    return;
                }

                // This applies to every cell type above, so the boolean and enumeration drop-downs
                // of read-only tags are locked here.
                if (!discoveredDeviceTag.IsTagWritable)
                {
                    value.Style.BackColor = SystemColors.Control;
                    value.ReadOnly = true;
                }

                // Reset column       
                DataGridViewCell reset;

                // Only writable tags get a button cell, and the CellClick handler relies on this
                // to ignore every other row.
                if (discoveredDeviceTag.IsTagWritable)
                {
                    reset = new DataGridViewButtonCell();
                    row.Cells.Add(reset);
                    reset.Value = Resources.SetToDefaultButton;
                    reset.Style.BackColor = SystemColors.ButtonFace;
                }
                else
                {
                    reset = new DataGridViewTextBoxCell();
                    row.Cells.Add(reset);
                    reset.ReadOnly = true;
                    reset.Style.BackColor = SystemColors.Control;
                    reset.Value = string.Empty;
                }

                // done
                this.propertiesDataGridView.Rows.Add(row);
            }
        }

        /// <summary>
        /// Adds a read-only row for a tag the device sent but whose info is unknown, showing its
        /// raw name and value with a fixed description. The row's Tag stays null.
        /// </summary>
        private void DisplayOneUnrecognizedDeviceTag(DiscoveredDeviceTag discoveredDeviceTag)
        {           
            var row = new DataGridViewRow();

            // Name column
            var className = new DataGridViewTextBoxCell();
            row.Cells.Add(className);
            className.Value = discoveredDeviceTag.Name;
            className.ReadOnly = true;
            className.Style.BackColor = SystemColors.Control;

            // Description column
            var classDescription = new DataGridViewTextBoxCell();
            row.Cells.Add(classDescription);
            classDescription.Value = Resources.UnrecognizedTagDescription;
            classDescription.ReadOnly = true;
            classDescription.Style.BackColor = SystemColors.Control;

            // Value column
            DataGridViewCell value;

            value = new DataGridViewTextBoxCell();
            row.Cells.Add(value);

            value.Value = discoveredDeviceTag.Value;
            value.ReadOnly = true;
            value.Style.BackColor = SystemColors.Control;

            // Reset column                 
            DataGridViewCell reset;

            reset = new DataGridViewTextBoxCell();
            row.Cells.Add(reset);
            reset.ReadOnly = true;
            reset.Style.BackColor = SystemColors.Control;

            // done
            this.propertiesDataGridView.Rows.Add(row);
        }

        /// <summary>
        /// Rebuilds the grid for the selected device, or shows the device's validation errors in
        /// place of the grid and the update button. The update button starts disabled after each
        /// rebuild and is enabled only through UpdateDeviceTagValue.
        /// </summary>
        private void RefreshPropertiesDataGridView()
        {
            if (this.deviceListView.SelectedItems.Count == 0)
            {
                return;
            }

            this.selectedDiscoveredDevice = (DiscoveredDevice)this.deviceListView.SelectedItems[0].Tag;

            if (string.IsNullOrEmpty(this.selectedDiscoveredDevice.ValidationErrors))
            {
                this.deviceErrorTextBox.Visible = false;             

                this.propertiesDataGridView.Visible = true;
                this.propertiesGroupBox.Text = Resources.Step3Text;
                this.updateDeviceButton.Visible = true;
                // Rows are cleared before the known tags are added. A red separator and the
                // unrecognized tags follow only when the device has any.
                this.propertiesDataGridView.Rows.Clear();
                foreach (var discoveredDeviceTag in this.selectedDiscoveredDevice.DiscoveredDeviceTags.Values)
                {
                    this.DisplayOneDiscoveredDeviceTag(discoveredDeviceTag);
                }

                if (this.selectedDiscoveredDevice.HasUnrecognizedDeviceTags)
                {
                    this.DisplayEmptyLine(Color.Red);

                    foreach (var unrecognizedDiscoveredDeviceTag in this.selectedDiscoveredDevice.UnrecognizedDeviceTags)
                    {
                        this.DisplayOneUnrecognizedDeviceTag(unrecognizedDiscoveredDeviceTag);
                    }
                }

                this.updateDeviceButton.Enabled = false;
            }
            else
            {
                this.deviceErrorTextBox.Visible = true;               

                this.propertiesDataGridView.Visible = false;
                this.propertiesGroupBox.Text = string.Empty;
                this.updateDeviceButton.Visible = false;

                this.deviceErrorTextBox.Text = this.selectedDiscoveredDevice.ValidationErrors;
            }
        }

        /// <summary>
        /// Builds the four columns in the order every row adds its cells; only the value column
        /// fills spare width and is editable at column level. The handlers are attached here, so
        /// this must run exactly once, from the constructor.
        /// </summary>
        private void SetupPropertiesDataGridView()
        {
            this.deviceErrorTextBox.Visible = false;
           
            this.propertiesDataGridView.Visible = false;
            this.propertiesGroupBox.Text = string.Empty;
            this.updateDeviceButton.Visible = false;

            var nameColumn = new DataGridViewColumn();

            nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            nameColumn.Tag = columnNameTag;
            nameColumn.Name = columnNameTag;
            nameColumn.ReadOnly = true;
            nameColumn.Width = 80;
            this.propertiesDataGridView.Columns.Add(nameColumn);

            var descriptionColumn = new DataGridViewColumn();

            descriptionColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            descriptionColumn.Tag = columnNameDescription;
            descriptionColumn.Name = columnNameDescription;
            descriptionColumn.ReadOnly = true;
            descriptionColumn.Width = 160;
            this.propertiesDataGridView.Columns.Add(descriptionColumn);

            var valueColumn = new DataGridViewColumn();

            valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            valueColumn.Tag = columnNameValue;
            valueColumn.MinimumWidth = 80;
            valueColumn.Name = columnNameValue;
            valueColumn.ReadOnly = false;
            valueColumn.Width = 160;
            this.propertiesDataGridView.Columns.Add(valueColumn);

            var resetColumn = new DataGridViewColumn();

            resetColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resetColumn.Tag = columnNameReset;
            resetColumn.Name = columnNameReset;
            resetColumn.ReadOnly = true;
            resetColumn.Width = 80;
            this.propertiesDataGridView.Columns.Add(resetColumn);

            this.propertiesDataGridView.CellClick += this.propertiesDataGridView_CellClick;
            this.propertiesDataGridView.CellValidating += this.propertiesDataGridView_CellValidating;
        }

        /// <summary>
        /// Checks a value-column edit before the grid commits it; read-only cells pass without
        /// checks. The tag validates the formatted text and reports through ValidationError. A
        /// non-empty error cancels the edit so the cell keeps focus, is shown as the row's error
        /// text, and disables the update button. A valid value is stored through
        /// UpdateDeviceTagValue and clears the row error.
        /// </summary>
        private void propertiesDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.ColumnIndex == this.propertiesDataGridView.Columns[columnNameValue].Index)
            {
                // The cast also runs for separator and unrecognized rows, whose Tag is null. Their
                // value cells are read-only, so the method returns before the tag is used.
                var discoveredDeviceTag = (DiscoveredDeviceTag)this.propertiesDataGridView.Rows[e.RowIndex].Tag;

                var cell = this.propertiesDataGridView.Rows[e.RowIndex].Cells[columnNameValue];

                var newValue = e.FormattedValue.ToString();

                // is it even editable...
                if (cell.ReadOnly)
                {
                    e.Cancel = false;
                    return;
                }

                discoveredDeviceTag.Validate(ValidationType.UI, newValue);

                var error = discoveredDeviceTag.ValidationError;

                var validated = string.IsNullOrEmpty(error);

                e.Cancel = !validated;

                this.propertiesDataGridView.Rows[e.RowIndex].ErrorText = error;

                if (validated)
                {
                    this.UpdateDeviceTagValue(cell, discoveredDeviceTag, newValue);
                }
                else
                {
                    this.updateDeviceButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Handles clicks on reset buttons. Header clicks (row -1), clicks in other columns and
        /// rows with a text reset cell are ignored. After the user confirms, the tag's default
        /// value is stored without calling Validate, and the value cell is rewritten with the
        /// display value the tag then holds.
        /// </summary>
        private void propertiesDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != this.propertiesDataGridView.Columns[columnNameReset].Index || e.RowIndex < 0)
            {
                return;
            }

            var cell = this.propertiesDataGridView.Rows[e.RowIndex].Cells[columnNameReset] as DataGridViewButtonCell;

            if (cell != null)
            {
                var discoveredDeviceTag = (DiscoveredDeviceTag)this.propertiesDataGridView.Rows[e.RowIndex].Tag;

                if (MessageBox.Show(
                        string.Format(CultureInfo.InvariantCulture, Resources.SetToDefaultMessageBoxPrompt, discoveredDeviceTag.DefaultValue),
                        Resources.SetToDefaultMessageBoxCaption,
                        MessageBoxButtons.YesNo, 
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1, GetRightToLeftMessageBoxOptions(this.propertiesDataGridView)) == DialogResult.Yes)
                {
                    this.UpdateDeviceTagValue(
                        this.propertiesDataGridView.Rows[e.RowIndex].Cells[columnNameValue],
                        discoveredDeviceTag,
                        discoveredDeviceTag.DefaultValue);

                    this.propertiesDataGridView.Rows[e.RowIndex].Cells[columnNameValue].Value = discoveredDeviceTag.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Sends the selected device through the adapter used for discovery and the TTL currently
        /// selected, shows the returned message, then rediscovers. Rediscovery clears and hides the
        /// grid until a device is selected again.
        /// </summary>
        private void updateDeviceButton_Click(
            object sender, 
            EventArgs e)
        {
            var message = CommunicationManager.UpdateDevice(
                this.selectedDiscoveredDevice, 
                this.selectedNicAddress, 
                (short)this.ttlComboBox.SelectedItem);

            MessageBox.Show(
                string.Format(CultureInfo.InvariantCulture, Resources.UpdateDeviceMessageBoxPrompt, message),
                Resources.UpdateDeviceMessageBoxCaption,
                MessageBoxButtons.OK, 
                MessageBoxIcon.Information, 
                MessageBoxDefaultButton.Button1, GetRightToLeftMessageBoxOptions(this.updateDeviceButton));

            this.RefreshDeviceListView();
        }

        /// <summary>
        /// Records the new text on the tag. Once the tag reports itself dirty, the value cell is
        /// marked and the update button enabled. A value that leaves the tag clean still enables
        /// the button when an earlier edit has already set dirtyRows.
        /// </summary>
        private void UpdateDeviceTagValue(
            DataGridViewCell dataGridViewCell, 
            DiscoveredDeviceTag discoveredDeviceTag, 
            string newValue)
        {
            discoveredDeviceTag.StoreDisplayValue(newValue);

            if (discoveredDeviceTag.IsDirty)
            {
                dataGridViewCell.Tag = true;
                this.dirtyRows = true;
            }

            if (this.dirtyRows)
            {
                this.updateDeviceButton.Enabled = true;
            }
        }

        /// <summary>
        /// Walks up the parent chain until a control states RightToLeft Yes or No. Yes gives
        /// right-to-left reading with right alignment. No, an unknown value, or reaching the top
        /// while still on Inherit gives no options (0).
        /// </summary>
        private static MessageBoxOptions GetRightToLeftMessageBoxOptions(Control control)
        {
            while (true)
            {
                if (control == null)
                {
                    return 0;
                }

                switch (control.RightToLeft)
                {
                    case RightToLeft.No:
                        return 0;

                    case RightToLeft.Yes:
                        return MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;

                    case RightToLeft.Inherit:
                        control = control.Parent;
                        continue;

                    default:
                        return 0;
                }             
            }
        }

        /// <summary>
        /// Items are added as short so the casts in discovery and update unbox correctly. Selecting
        /// index defaultTimeToLiveValue − 1 = 31 picks the value 32.
        /// </summary>
        private void PopulateTimeToLiveComboBox()
        {
            for (short index = 1; index <= maxTimeToLiveValue; index++)
            {
                this.ttlComboBox.Items.Add(index);
            }

            this.ttlComboBox.SelectedItem = this.ttlComboBox.Items[defaultTimeToLiveValue - 1];
        }
    }
}
