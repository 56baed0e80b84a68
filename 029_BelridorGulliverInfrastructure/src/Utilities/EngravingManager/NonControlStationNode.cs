/*
 * A station that is not a control station, grouping the devices DeviceNode attaches to it.
 * Initialize finds the owning room by its "area \ room" path, creates the empty DeviceList and
 * registers the station in ProjectNode.NonControlStations and in that room's list through the
 * overridable AddToParentNode. On export it writes a NonControlStation element containing its
 * devices.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    public class NonControlStationNode : BaseObjectNode
    {
        protected NonControlStationNode(string name, string areaName, string roomName, uint id)
        {
            this.Initialize(name, areaName, roomName, id);
        }

        public static NonControlStationNode Create(string name, string areaName, string roomName, uint id)
        {
            return new NonControlStationNode(name, areaName, roomName, id);
        }

        /// <summary>
        /// The room must already be registered in ProjectNode.Rooms under the trimmed "area \ room"
        /// path, for example "Lobby \ Main".
        /// </summary>
        private void Initialize(string name, string areaName, string roomName, uint id)
        {
            this.Id = id;
            this.ObjectName = name.Trim();
            this.Room = ProjectNode.Rooms.Get(areaName.Trim() + " \\ " + roomName.Trim());
            this.DeviceList = new NodeObjectCollection<DeviceNode>();
            // A virtual call made during construction. An override runs before the derived class's
            // own constructor body.
            this.AddToParentNode();
        }

        protected virtual void AddToParentNode()
        {
            ProjectNode.NonControlStations.Add(this);
            this.Room.NonControlStationList.Add(this);
        }

        /// <summary>
        /// Joins the room's display name and the station name with " \ " only when both are
        /// non-empty. Room "Lobby \ Main" with name "Panel" gives "Lobby \ Main \ Panel", and an
        /// empty room name gives just "Panel".
        /// </summary>
        public override string DisplayName
        {
            get
            {

                string displayName = this.Room.DisplayName;
                if (displayName != null && displayName != string.Empty && this.ObjectName != null && this.ObjectName != string.Empty)
                {
                    displayName += " \\ ";
                }

                if (this.ObjectName != null)
                {
                    displayName += this.ObjectName;
                }
                return displayName;
            }
        }

        protected RoomNode Room { get; set; }

        public NodeObjectCollection<DeviceNode> DeviceList { get; set; }

        #region INodeObject Members

        public override void WriteToExport(XmlNode parentNode)
        {
            if (parentNode != null)
            {
                XmlNode node = parentNode.OwnerDocument.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.NonControlStation));
                parentNode.AppendChild(node);
                parentNode = node;

                // Each device writes its own element inside the NonControlStation element.
                this.DeviceList.WriteToExport(parentNode);

                node = null;

                parentNode = null;
            }
        }

        #endregion
    }
}
