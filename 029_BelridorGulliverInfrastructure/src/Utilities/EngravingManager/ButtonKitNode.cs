/*
 * Models one button kit on a control station device and writes it to the export. Create picks the
 * concrete subclass from the device class: PStore engraving when it is supported, carrying the
 * personalization id, and GUI engraving otherwise. The constructor copies the kit's attributes and
 * appends the kit to the owning device's ButtonKits list, numbering it by its position there.
 * WriteToExport writes the common ButtonKit fields, then calls the subclass's
 * WriteEngravingDetails to add its own content inside the same element.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>Class containing button kit information (Button Kit in UI, GUIEngraving in database)</summary>
    public abstract class ButtonKitNode : BaseObjectNode
    {
        //Constructor
        /// <summary>To create global type of button kit node</summary>
        /// <param name="device">Control device instance to which button kit is associated</param>
        /// <param name="modelNumber">Model number of the button kit</param>
        public static ButtonKitNode Create(DeviceNode device, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered, DeviceClass deviceClass, Guid? personalizationId)
        {

            // The personalization id reaches only the PStore variant; the GUI variant is created
            // without it.
            if (deviceClass.IsPStoreEngravingSupported())
            {
                return PStoreEngravedButtonKitNode.Create(device, gangNumber, modelNumber, creditRedeemed, isEngravable, isOrdered, personalizationId);

            }

            return GUIEngravedButtonKitNode.Create(device, gangNumber, modelNumber, creditRedeemed, isEngravable, isOrdered);
        }

        //To create local type of button kit node
        /// <summary>Constructor for button kit node with specified attributes</summary>
        /// <param name="device">Control device instance to which button kit is associated</param>
        /// <param name="modelNumber">Model number of the button kit</param>
        public ButtonKitNode(DeviceNode device, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered)
        {
            Initialize(device, gangNumber, modelNumber, creditRedeemed, isEngravable, isOrdered);
        }

        /// <summary>Initialialize the button kit node with specified attributes</summary>
        /// <param name="device">Device instance to which button kit is associated</param>
        /// <param name="modelNumber">Model number of the button kit</param>
        private void Initialize(DeviceNode device, string gangNumber, string modelNumber, bool creditRedeemed, bool isEngravable, bool isOrdered)
        {
            // The kit takes the device's name, and this is what the ControlStationDeviceName
            // element holds on export.
            ObjectName = device.ObjectName;
            GangNumber = gangNumber;
            IsOrdered = isOrdered;
            IsEngravable = isEngravable;
            ModelNumber = modelNumber;
            CreditRedeemed = creditRedeemed;
            ControlStationDevice = device;

            if (!ReferenceEquals(ControlStationDevice, null))
            {
                // Id is the kit count before this kit is added, which gives a zero-based position
                // within the device. For example, a device already holding two kits gives the new
                // one Id 2. Key returns this number as text, so keys are unique within one device
                // but repeat across devices.
                Id = ControlStationDevice.ButtonKits.Count;
                ControlStationDevice.ButtonKits.Add(this);
            }
        }

        //Members
        private string modelNumber;

        //Read-Only
        /// <summary>IsOrdered member</summary>
        private bool IsOrdered { get; set; }

        /// <summary>IsEngravable member</summary>
        internal bool IsEngravable { get; set; }

        //Read-Only
        public override string Key { get { return Id.ToString(); } }
        //Read-Only
        public override string DisplayName
        {
            // Taken from the owning device rather than from ObjectName, and empty when no device
            // is set.
            get
            {
                string displayName = string.Empty;

                if (!ReferenceEquals(ControlStationDevice, null))
                {
                    displayName = ControlStationDevice.DisplayName;
                }

                return displayName;
            }
        }

        private string GangNumber { get; set; }

        /// <summary>Model number</summary>
        public string ModelNumber
        {
            get { return modelNumber; }

            private set
            {
                // Values are stored trimmed, and the comparison uses the trimmed value, so "AB-1 "
                // after "AB-1" counts as unchanged.
                if (ModelNumber != value.Trim())
                {
                    modelNumber = value.Trim();

                    // The engraving positions collection is created on the first change of model
                    // number and kept afterwards. Because modelNumber starts null and the
                    // constructor always sets ModelNumber, the collection exists once construction
                    // finishes.
                    if (ReferenceEquals(EngravingPositions, null))
                    {
                        EngravingPositions = new NodeObjectCollection<EngravingPosingNode>();
                    }
                }
            }
        }
        /// <summary>CreditRedeemed member</summary>
        private bool CreditRedeemed { get; set; }

        /// <summary>Device reference to which this button kit is associated with</summary>
        private DeviceNode ControlStationDevice { get; set; }

        /// <summary>Collection of Engraving Positions assoiated with this button kit</summary>
        public NodeObjectCollection<EngravingPosingNode> EngravingPositions { get; private set; }

        /// <summary>To write the node information to export</summary>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (!ReferenceEquals(objA: parentNode, objB: null))
            {
                XmlNode node;
                XmlDocument xmlDoc = parentNode.OwnerDocument;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ButtonKit));
                parentNode.AppendChild(node);
                parentNode = node;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationDeviceName));
                node.InnerText = ObjectName;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Engravable));
                // Booleans are written with bool.ToString, giving "True" or "False".
                node.InnerText = IsEngravable.ToString();
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ButtonKitId));
                // The ButtonKitId element holds the owning device's Id, not the kit's own Id.
                node.InnerText = ControlStationDevice.Id.ToString();
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.GangNumber));
                node.InnerText = GangNumber;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ModelNumber));
                node.InnerText = ModelNumber;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.CreditRedeemed));
                // CreditRedeemed is written as 1 or 0, unlike the True/False text used for
                // Engravable and Order.
                node.InnerText = Convert.ToInt16(CreditRedeemed).ToString();
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Order));
                node.InnerText = IsOrdered.ToString();
                parentNode.AppendChild(node);
                // Subclass content comes last inside the ButtonKit element, after the Order
                // element.
                WriteEngravingDetails(parentNode);
                parentNode = parentNode.ParentNode;
                node = null;
            }
        }

        /// <summary>
        /// Each subclass writes its own engraving content under the ButtonKit element passed in.
        /// </summary>
        internal abstract void WriteEngravingDetails(XmlNode parentNode);
    }
}
