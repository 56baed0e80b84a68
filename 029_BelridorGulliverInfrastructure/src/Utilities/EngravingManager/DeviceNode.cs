/*
 * Represents one physical device and registers it in the shared project registry as soon as it is
 * built. Create builds the node, and Initialize copies the flags and attaches the device to
 * exactly one owning station: a control station, a sensor or a non-control station. That station
 * is found by its trimmed "area \ room \ station" path, and the device is also added to
 * ProjectNode.Devices. Button kits are added to ButtonKits afterwards. WriteToExport writes a
 * Device element, wrapped in a ControlStationDevice element for control-station devices, and then
 * writes either every button kit beside it or only the first kit's engraving details inside it,
 * depending on AddButtonKitNode.
 */
using System;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public class DeviceNode : BaseObjectNode
    {
        /// <summary>
        /// Chooses the export layout. True writes the whole ButtonKits collection as siblings of
        /// the Device element. False writes only the first kit's engraving details inside the
        /// Device element.
        /// </summary>
        public bool AddButtonKitNode = true;

        private string modelNumber;
        
        private DeviceNode(string csdName, string devicePartNo, uint gangNumber, string modelNumber, bool creditRedeemed, string areaName, string roomName, string csName, uint id, bool isEngravable, bool isControlStationDevice, bool isOrdered, bool isSensor)
        {
            this.Initialize(csdName, gangNumber, modelNumber, creditRedeemed, areaName, roomName, csName, id, isEngravable, isControlStationDevice, isOrdered, isSensor);
        }

        /// <summary>
        /// The only public way to build a device. isSensor defaults to false, so a caller that
        /// omits it gets a non-sensor device. The owning station must already be registered in the
        /// matching ProjectNode collection, because Initialize uses the station it looks up
        /// straight away.
        /// </summary>
        public static DeviceNode Create(string csdName, string devicePartNo, uint gangNumber, string modelNumber, bool creditRedeemed, string areaName, string roomName, string csName, uint id, bool isEngravable, bool isControlStationDevice, bool isOrdered, bool isSensor = false)
        {
            return new DeviceNode(csdName, devicePartNo, gangNumber, modelNumber, creditRedeemed, areaName, roomName, csName, id, isEngravable, isControlStationDevice, isOrdered, isSensor);
        }

        private void Initialize(string csdName, uint gangNumber, string modelNumber, bool creditRedeemed, string areaName, string roomName, string csName, uint id, bool isEngravable, bool isControlStationDevice, bool isOrdered, bool isSensor)
        {
            this.Id = id;
            this.ObjectName = csdName;
            // The gang number is kept as its decimal text, so 2 becomes "2", and is written
            // unchanged into the GangNumber element.
            this.GangNumber = gangNumber.ToString();
            this.IsControlStationDevice = isControlStationDevice;
            this.IsOrdered = isOrdered;
            
            this.IsEngravable = isEngravable;
            this.ModelNumber = modelNumber;
            this.IsSensor = isSensor;
            // This must come after the ModelNumber assignment. The setter resets CreditRedeemed to
            // false on the first assignment, because the backing field starts as null and never
            // equals a trimmed string; assigning afterwards keeps the caller's value.
            this.CreditRedeemed = creditRedeemed;
            // Creates the kit collection only once, so kits added earlier to this instance are not
            // discarded.
            if (this.ButtonKits == null)
            {
                this.ButtonKits = new NodeObjectCollection<ButtonKitNode>();
            }
            
            // The three branches are exclusive and tested in this order, so a device flagged as
            // both a control-station device and a sensor is filed only under the control station.
            // The lookup key joins the trimmed names with " \ ": area " Lobby", room "Main " and
            // station "Keypad" give "Lobby \ Main \ Keypad".
            if (this.IsControlStationDevice)
            {
                // Only this branch sets ControlStation, and DisplayName depends on it.
                this.ControlStation = ProjectNode.ControlStations.Get(areaName.Trim() + " \\ " + roomName.Trim() + " \\ " + csName.Trim());
                this.ControlStation.DeviceList.Add(this);
            }
            else if (this.IsSensor)
            {
               // Sensors are stored in the same NonControlStation property as non-control
               // stations.
               this.NonControlStation = ProjectNode.Sensors.Get(areaName.Trim() + " \\ " + roomName.Trim() + " \\ " + csName.Trim());
               this.NonControlStation.DeviceList.Add(this);
            }
            else
            {
                this.NonControlStation = ProjectNode.NonControlStations.Get(areaName.Trim() + " \\ " + roomName.Trim() + " \\ " + csName.Trim());
                this.NonControlStation.DeviceList.Add(this);
            }
            // Every device joins the project-wide device list after it has been attached to its
            // station.
            ProjectNode.Devices.Add(this);
        }

        private bool IsOrdered { get; set;}

        private bool IsControlStationDevice { get; set; }

        private bool IsEngravable { get; set; }

        private bool IsSensor { get; set; }

        /// <summary>
        /// The numeric Id as text. NodeObjectCollection indexes this value for Get(string).
        /// </summary>
        public override string Key
        {
            get
            {
                return this.Id.ToString();
            }
        }

        /// <summary>
        /// Returns the owning control station's display name. Devices filed under a sensor or a
        /// non-control station get an empty string.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                string displayName = string.Empty;

                if (this.ControlStation != null)
                {
                    displayName = this.ControlStation.DisplayName;
                }

                return displayName;
            }
        }

        private string GangNumber { get; set; }

        public string ModelNumber
        {
            get
            {
                return this.modelNumber;
            }
            // Trims the incoming value and clears CreditRedeemed only when the trimmed value
            // differs from the stored one. Setting " ABC" after "ABC" therefore keeps the credit
            // flag. value must not be null, because Trim is called on it.
            private set
            {
                if (this.ModelNumber != value.Trim())
                {
                    this.modelNumber = value.Trim();
                    this.CreditRedeemed = false;
                }
            }
        }

        private bool CreditRedeemed { get; set; }

        private NonControlStationNode NonControlStation { get; set; }

        private ControlStationNode ControlStation { get; set; }

        public NodeObjectCollection<ButtonKitNode> ButtonKits { get; private set; }

        #region INodeObject Members

        /// <summary>
        /// Writes nothing when the parent is null. parentNode is repointed at each wrapper element,
        /// so later children nest inside it.
        /// </summary>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (parentNode != null)
            {
                XmlDocument mdoc = parentNode.OwnerDocument;
                XmlNode node;
                // Control-station devices produce parent > ControlStationDevice > Device. Other
                // devices produce parent > Device.
                if (this.IsControlStationDevice)
                {
                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationDevice));
                    parentNode.AppendChild(node);
                    parentNode = node;
                }
                node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Device));
                parentNode.AppendChild(node);
                parentNode = node;

                // The two branches write different field sets in different orders. Control-station
                // devices also export Engravable and CreditRedeemed and use
                // ControlStationDeviceID. Other devices use DeviceId instead.
                if (this.IsControlStationDevice)
                {
                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationDeviceName));
                    node.InnerText = this.ObjectName;
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Engravable));
                    node.InnerText = this.IsEngravable.ToString();
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationDeviceID));
                    node.InnerText = this.Id.ToString();
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.GangNumber));
                    node.InnerText = this.GangNumber;
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ModelNumber));
                    node.InnerText = this.ModelNumber;
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.CreditRedeemed));
                    // Convert.ToInt16 writes this flag as "1" or "0", while Engravable and Order
                    // use bool.ToString and read "True" or "False".
                    node.InnerText = Convert.ToInt16(this.CreditRedeemed).ToString();
                    parentNode.AppendChild(node);


                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Order));
                    node.InnerText = this.IsOrdered.ToString();
                    parentNode.AppendChild(node);
                }
                else
                {
                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.DeviceId));
                    node.InnerText = this.Id.ToString();
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationDeviceName));
                    node.InnerText = this.ObjectName;
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ModelNumber));
                    node.InnerText = this.ModelNumber;
                    parentNode.AppendChild(node);
                    
                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Order));
                    node.InnerText = this.IsOrdered.ToString();
                    parentNode.AppendChild(node);

                    node = mdoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.GangNumber));
                    node.InnerText = this.GangNumber;
                    parentNode.AppendChild(node);

                }
                if (AddButtonKitNode)
                {
                    // Steps back from the Device element to its parent, so the kits become
                    // siblings of Device. For control-station devices that is inside
                    // ControlStationDevice; otherwise it is directly under the caller's parent.
                    parentNode = parentNode.ParentNode;
                    XmlNode tempParentNode = parentNode;
                    this.ButtonKits.WriteToExport(parentNode);
                    parentNode = tempParentNode;
                }
                else
                {
                    // In this layout only the first kit is written, inside the Device element. An
                    // empty ButtonKits collection writes nothing here.
                    if (this.ButtonKits.Count > 0)
                        this.ButtonKits[0].WriteEngravingDetails(parentNode);
                }
                node = null;
                mdoc = null;

                parentNode = null;
            }
        }

        #endregion
    }
}
