/*
 * Creates a room in the shared project tree and writes it into the export XML. The private
 * constructor, reached only through Create, numbers the room one past the last room in
 * ProjectNode.Rooms and finds its area by trimmed name. It then registers the room in both the
 * project's room collection and that area's RoomList. Its control station, non-control station and
 * sensor collections start empty; sensors add themselves through SensorNode.AddToParentNode.
 * WriteToExport emits a room element holding the name, followed by each collection's output.
 */
using System;
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// Defines the <see cref="RoomNode" />
    /// </summary>
    public class RoomNode : BaseObjectNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoomNode"/> class.
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="areaName">The areaName<see cref="string"/></param>
        private RoomNode(string name, string areaName)
        {
            // The id comes from the last room in the collection, not the largest one. Rooms with
            // ids 1, 2, 5 give the new room id 6, and an empty collection gives id 1.
            Int64 id = 0;
            NodeObjectCollection<RoomNode> roomNodeCollection = ProjectNode.Rooms;
            if (roomNodeCollection.Count > 0)
            {
                id = roomNodeCollection[roomNodeCollection.Count - 1].Id;
            }
            Id = id + 1;
            ObjectName = name.Trim();
            // The lookup must find an area, because Area.RoomList is used a few lines below and
            // DisplayName reads Area on every call.
            Area = ProjectNode.Areas.Get(areaName.Trim());
            ControlStationList = new NodeObjectCollection<ControlStationNode>();
            NonControlStationList = new NodeObjectCollection<NonControlStationNode>();
            Sensors = new NodeObjectCollection<SensorNode>();
            // The room is added to the project and area lists only after its own three collections
            // exist.
            roomNodeCollection.Add(this);
            Area.RoomList.Add(this);
        }

        /// <summary>
        /// The Create
        /// </summary>
        /// <param name="roomName">The roomName<see cref="string"/></param>
        /// <param name="areaName">The areaName<see cref="string"/></param>
        /// <returns>The <see cref="RoomNode"/></returns>
        public static RoomNode Create(string roomName, string areaName)
        {
            // The constructor is private, so this is the only way to make a room. Every call
            // registers a new room, so two calls with the same names give two rooms with
            // consecutive ids.
            RoomNode room = new RoomNode(roomName, areaName);
            return room;
        }

        /// <summary>
        ///  Gets the area name and room name i.e. concatenation of areaname, room and object name separated by "\".
        /// </summary>
        ///<value>The DisplayName<see cref="string"/></value>
        public override string DisplayName
        {
            get
            {
                // An area display name "Floor 1" and room "Lobby" give "Floor 1 \ Lobby". An empty
                // area name gives just "Lobby", and an empty room name gives just the area name
                // with no separator.
                string displayedName = Area.DisplayName; // Get name of this area object      
                if (!string.IsNullOrEmpty(displayedName) && !string.IsNullOrEmpty(ObjectName))
                {
                    displayedName += " \\ "; // Append room and object name with " \ " notation.  
                }

                if (null != ObjectName)
                {
                    displayedName += ObjectName; // Concatenate the object name.
                }

                return displayedName; // Return area name and object name appended with "\"
            }
        }
        /// <summary>
        /// Gets or sets the Area
        /// </summary>
        private AreaNode Area { get; set; }

        /// <summary>
        /// Gets the ControlStationList
        /// </summary>
        public NodeObjectCollection<ControlStationNode> ControlStationList { get; private set; }

        /// <summary>
        /// Gets the NonControlStationList
        /// </summary>
        public NodeObjectCollection<NonControlStationNode> NonControlStationList { get; private set; }

        /// <summary>
        /// Gets the Sensors
        /// </summary>
        public NodeObjectCollection<SensorNode> Sensors { get; private set; }

        /// <summary>
        /// The WriteToExport
        /// </summary>
        /// <param name="parentNode">The parentNode<see cref="XmlNode"/></param>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (null != parentNode)
            {
                XmlDocument xmlDocument = parentNode.OwnerDocument;
                // Start of room element
                XmlNode xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Room));
                parentNode.AppendChild(xmlNode);

                // After this reassignment, every following child goes inside the room element
                // instead of beside it.
                parentNode = xmlNode;
                // room name element node
                xmlNode = xmlDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.RoomName));
                xmlNode.InnerText = ObjectName;
                parentNode.AppendChild(xmlNode);
                XmlNode parentNodeBackup = parentNode;
                // control station
                ControlStationList.WriteToExport(parentNode);
                parentNode = parentNodeBackup;
                // The children appear in the order name, control stations, non-control stations,
                // sensors.
                NonControlStationList.WriteToExport(parentNode);
                //sensors
                Sensors.WriteToExport(parentNode);

                xmlNode = null;
                parentNode = null;
            }
        }
    }
}
