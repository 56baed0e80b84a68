/*
 * Defines the sensor kind of non-control station. Create forwards the name, area, room and id to
 * the base constructor, and the AddToParentNode override puts the sensor in ProjectNode.Sensors
 * and in its room's Sensors list. RoomNode.WriteToExport later exports it from that list.
 */
namespace Belridor.Gulliver.Infrastructure.Utilities.EngravingManager
{
    /// <summary>
    /// Defines the <see cref="SensorNode" />
    /// </summary>
    public class SensorNode : NonControlStationNode
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SensorNode"/> class.
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="areaName">The areaName<see cref="string"/></param>
        /// <param name="roomName">The roomName<see cref="string"/></param>
        /// <param name="id">The id<see cref="uint"/></param>
        protected SensorNode(string name, string areaName, string roomName, uint id) :
            base(name, areaName, roomName, id)
        {

        }

        /// <summary>
        /// The Create
        /// </summary>
        /// <param name="name">The name<see cref="string"/></param>
        /// <param name="areaName">The areaName<see cref="string"/></param>
        /// <param name="roomName">The roomName<see cref="string"/></param>
        /// <param name="id">The id<see cref="uint"/></param>
        /// <returns>The <see cref="SensorNode"/></returns>
        public static SensorNode Create(string name, string areaName, string roomName, uint id)
        {
            // The constructor is protected, so outside code must use Create while subclasses can
            // still chain to it.
            SensorNode sensor = new SensorNode(name, areaName, roomName, id);
            return sensor;
        }

        /// <summary>
        /// The AddToParentNode
        /// </summary>
        protected override void AddToParentNode()
        {
            // The sensor goes into the project-wide list first, then into the list of the Room the
            // base class holds.
            ProjectNode.Sensors.Add(this);
            Room.Sensors.Add(this);
        }
    }
}
