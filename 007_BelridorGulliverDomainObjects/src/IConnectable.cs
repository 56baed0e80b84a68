/*
 * Contract for items that join connections supplied by a connection owner or by the group they
 * belong to. An item lists every connection it is in, or only those of one
 * ModelInfo.ConnectionType. It also states which connection types it supports and whether a type
 * allows several connections, and names the IConnectableOwner that provides it. Graphical lookups
 * map the item to the one graphical object of its top shared group, or to all its graphical
 * objects in one network. CanConnectOnCanvas gates use of the item on the drawing canvas.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    //Define an item that can be connected to a ConnectionOwner (see below). The implementing object can also be
    //part of a group. Both the ConnectionOwner and the group provides the Connections that the implementing object
    //would be connected to.
    //In the code below the term group refers to any ProjectDomainObjectBase type that has children and does not derive
    //from ConnectionOwner. e.g. DeviceType is a group and Area is a group of devices, zones, keypads etc.
    //HWUnitType is a ConnectedOwner.
    public interface IConnectable
    {
        // Written here: the floor plan skips deleted ones (every implementer is a domain object).
        bool IsDeleted { get; }

        ///<summary>
        ///Connections from the ConnectionOwner of the implementing object. If the object's ConnectionOwner is also inside a group
        ///the connections of that group is not returned, only the object's ConnectionOwner's connections are returned
        ///</summary>
        IEnumerable<IConnection> ConnectedTo();

        /// <summary>
        /// Narrows ConnectedTo() to one connection type. A caller can walk ConnectionTypes and call
        /// this once per entry to see the item's connections grouped by type, without filtering the
        /// unfiltered result itself.
        /// </summary>
        IEnumerable<IConnection> ConnectedTo(Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType);

        /// <summary>
        /// Lists the connection types the item takes part in. CanAllowMultipleConnections takes one
        /// such type, and IConnection.ConnectionTypes holds the same element type on the connection
        /// side, so the two lists can be matched by type.
        /// </summary>
        IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType> ConnectionTypes { get; }

        ///<summary>
        ///The object that provides its connection (e.g. keypad provides HWUnit connection, zone provides link connection etc.)
        ///</summary>
        IConnectableOwner ConnectableOwner { get; }

        /// <summary>
        /// Checks if a connectable can allow multiple connections
        /// </summary>
        /// <param name="connectionType">type of connection that is being validated</param>
        /// <returns>returns true if it can allow multiple connections</returns>
        bool CanAllowMultipleConnections(Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType);

        //return the view commanding object that this object is assigned to or the group object that
        //this object is a member of in the first group where all members are uint the same graphical network
        //This method is needed because the Graphical domain objects are assigned to the lowest group only, not to the every group 
        //that the object is a member of
        //think along the line of: SensorTypeGroup has two sensors of type SD-6WCog-WH and SD-6WHL-WH, a Sensor View Domain Object
        //is created for each of the sensors
        //now link the sensor type to another sensor type within the same group. If you do link this way you will see 2 graphical links
        //but when you perform any command on the Sensor Type Group (e.g. Open Devices to Link command) only one connection is returned
        //which connects the two graphical links. This is because SensorTypeGroup is the top level group that is shared by both the
        //SD-6WCog-WH and SD-6WHL-WH Sensors.
        //Although the group for SD-6WCog-WH is Sensor Type and SD-6WHL-WH is Sensor Type 1
        GraphicalDomainObjectBase GetAssignedGraphicalObject();

        //Returns all the graphical objects for a connectable object that are within the same graphical network
        //This is different from GetAssignedGraphicalObject(). This returns all the graphical objects that are connected
        //to the selected graphical objects within the same graphical network.
        //For example, you are creating a new Energy Save IQ link and you which to open the Add/Edit connections dialog for an E-7S Sensor
        //but the sensor has both a wired and RF Graphical object associated with it.
        //The E-7S Sensor does not need to enter into a Panel Connection (wired) network. Thus, the  Add/Edit Connections dialog should
        //only open for the RF Graphical Object and not the wired one. In this situation, this method calls GetAssignedGraphicalObject()
        //to determine the object in the selected graphic network.
        IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects();

        //check if this connectable's graphical object can be used in graphical connections
        bool CanConnectOnCanvas { get; }
    }

    
}
