/*
 * Query side of a connection owner. It fetches connections of one connection type through
 * GetConnections or GetAllConnections, both wrapped in a ConnectionResult, and also returns its
 * connected items and its assigned graphical object.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    //A ConectionOwner provides IConnection objects. An IConnection object contains zero-to-many IConnectables
    //e.g. Area provides a IConnection object called LinkConnection. LinkConnection in turn contains IConnectable
    //object provided by Zone(s) called Link1
    public interface IConnectionOwner
    {
        ConnectionResult GetConnections(Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType);
        ConnectionResult GetAllConnections(Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType connectionType);
        IEnumerable<IConnectable> GetConnectedObjects();
        GraphicalDomainObjectBase GetAssignedGraphicalObject();
    }
}
