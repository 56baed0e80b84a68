/*
 * Represents one control station, with its box details and multiplier count, and ties it into the
 * project. Construction looks up the station's room in ProjectNode.Rooms by a combined area and
 * room key. It then registers the station both in ProjectNode.ControlStations and in that room's
 * ControlStationList, so the room must already exist and ProjectNode.Clear must have run. Devices
 * and wallplates are held in the station's own lists and written inside its ControlStation element
 * on export.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>Class containing control station information</summary>
    public class ControlStationNode : BaseObjectNode
    {
        //Constructor
        private ControlStationNode(string name, string boxNumber, string boxSize, string areaName, string roomName, uint id, int multiplierCount)
        {
            Initialize(name, boxNumber, boxSize, areaName, roomName, id, multiplierCount);
        }

        //Method to create control station node
        /// <summary>To create control station node with the specified attributes</summary>
        ///  <returns>Newly create instance of ControlStationNode</returns>
        public static ControlStationNode Create(string name, string boxNumber, string boxSize, string areaName, string roomName, uint id, int multiplierCount)
        {
            return new ControlStationNode(name, boxNumber, boxSize, areaName, roomName, id, multiplierCount);
        }

        //Method to initialize
        private void Initialize(string name, string boxNumber, string boxSize, string areaName, string roomName, uint id, int multiplierCount)
        {
            NodeObjectCollection<ControlStationNode> controlStations = ProjectNode.ControlStations;
            Id = id;
            // The name is trimmed. BoxNumber and BoxSize are trimmed when present and stay null
            // when passed null.
            ObjectName = name.Trim();
            BoxNumber = boxNumber?.Trim(); 
            BoxSize = boxSize?.Trim();
            // The room key is the trimmed area name, then a space, a backslash and a space, then
            // the trimmed room name. For example, area "Lobby " and room " Main" give "Lobby \
            // Main". The key must match the one under which the room was stored.
            Room = ProjectNode.Rooms.Get(areaName.Trim() + " \\ " + roomName.Trim());
            DeviceList = new NodeObjectCollection<DeviceNode>();
            // The station goes into the project-wide list before the room's list, and both hold
            // the same instance.
            controlStations.Add(this);
            Room.ControlStationList.Add(this);

            if (ReferenceEquals(Wallplates, null))
            {
                Wallplates = new NodeObjectCollection<WallplateNode>();
            }

            MultiplierCount = multiplierCount;
        }

        //Read-Only
        public override string DisplayName
        {
            get
            {
                // The display name nests under the room's: room "Lobby \ Main" and station "Keypad
                // 1" give "Lobby \ Main \ Keypad 1". The separator is added only when both parts
                // are non-empty, so a station with an empty name shows just the room.
                string Key;
                Key = Room.DisplayName;

                if (!string.IsNullOrEmpty(Key) && !string.IsNullOrEmpty(ObjectName))
                {
                    Key += " \\ ";
                }

                if (ObjectName != null)
                {
                    Key += ObjectName;
                }

                return Key;
            }
        }

        //Read-Only
        /// <summary>Box number of the control station</summary>
        private string BoxNumber { get; set; }

        /// <summary>Box size of the control station</summary>
        private string BoxSize { get; set; }

        /// <summary>Room node instance associated with this control station</summary>
        private RoomNode Room { get; set; }

        /// <summary>Multiplier Count</summary>
        private int MultiplierCount { get; set; }

        /// <summary>Collection of devices</summary>
        public NodeObjectCollection<DeviceNode> DeviceList { get; set; }

        /// <summary>Collection of wallplates</summary>
        public NodeObjectCollection<WallplateNode> Wallplates { get; private set; }

        /// <summary>To write node information to export</summary>
        /// <param name="parentNode">Parent node to which it should be written to</param>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (!ReferenceEquals(objA: parentNode, objB: null))
            {
                XmlNode node;
                XmlDocument xmlDoc = parentNode.OwnerDocument;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStation));
                parentNode.AppendChild(node);
                parentNode = node;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationName));
                node.InnerText = ObjectName;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationId));
                node.InnerText = Id.ToString();
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.BoxNumber));
                node.InnerText = BoxNumber;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.BoxSize));
                node.InnerText = BoxSize;
                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.MultiplierCount));
                // MultiplierCount is written as a plain integer, such as "2".
                node.InnerText = MultiplierCount.ToString();
                parentNode.AppendChild(node);
                // Wallplates are written directly under ControlStation, after MultiplierCount and
                // before the ControlStationDevices wrapper.
                Wallplates.WriteToExport(parentNode);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.ControlStationDevices));
                parentNode.AppendChild(node);
                // Devices go inside the ControlStationDevices wrapper rather than directly under
                // the station.
                parentNode = node;
                DeviceList.WriteToExport(parentNode);
                parentNode = parentNode.ParentNode;
                node = null;
            }
        }
    }
}
