/*
 * Represents one area of the project in the export. Create is the only way to make one, and its
 * constructor adds the new node to the shared ProjectNode.Areas collection. So ProjectNode.Clear
 * must have run first, and each Create call registers exactly one area. On save, the area writes
 * an Area element with its name and id, then lets its RoomList write the rooms inside that
 * element.
 */
using System.Xml;

namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>Class containing area information</summary>
    [System.Serializable]
    public class AreaNode : BaseObjectNode
    {
        //Constructor
        private AreaNode(string name, uint areaId, bool isRootArea)
        {
            // The shared collection is fetched first, but the node is added to it only after its
            // id, name, root flag and RoomList are in place.
            NodeObjectCollection<AreaNode> areas = ProjectNode.Areas;
            Id = areaId;
            ObjectName = name;
            IsRootArea = isRootArea;
            RoomList = new NodeObjectCollection<RoomNode>();
            areas.Add(this);
        }

        //Method to create Area node
        /// <summary>Creates the area node with the specified attributes</summary>
        /// <returns>Newly create instance of AreaNode</returns>
        public static AreaNode Create(string areaName, uint areaId, bool isRootArea)
        {
            return new AreaNode(areaName, areaId, isRootArea);
        }

        //Read-Only
        /// <summary>IsRootArea member</summary>
        private bool IsRootArea { get; set; }

        /// <summary>Collection of rooms in this area</summary>
        public NodeObjectCollection<RoomNode> RoomList { get; private set; }

        /// <summary>To write the area node to export</summary>
        /// <param name="parentNode">Parent node to which it should be written to</param>
        public override void WriteToExport(XmlNode parentNode)
        {
            if (!ReferenceEquals(objA: parentNode, objB: null))
            {
                XmlNode node;
                XmlDocument xmlDoc = parentNode.OwnerDocument;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.Area));
                parentNode.AppendChild(node);
                parentNode = node;
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.AreaName));
                // A root area still gets an AreaName element, but with no text, so the element is
                // always present.
                if (!IsRootArea)
                {
                    node.InnerText = ObjectName;
                }

                parentNode.AppendChild(node);
                node = xmlDoc.CreateElement(EngravingManagerLibraryFunctions.GetStringFromInformationType(InformationType.AreaId));
                // Id holds the uint passed to Create, so the text is a plain non-negative number;
                // for example, 12 gives "12".
                node.InnerText = Id.ToString();
                parentNode.AppendChild(node);
                // Rooms are written as children of this Area element, not of the outer parent.
                RoomList.WriteToExport(parentNode);
                parentNode = parentNode.ParentNode;
                node = null;
            }
        }
    }
}
