/*
 * Connection that a connection owner offers to connectables. Connect takes an
 * IConnectionParameters object while Disconnect takes the connectable itself, so attaching and
 * detaching use different inputs. AllowMoreConnectable tells whether another item may be added.
 * ReConnect takes a target connection and reports a ReConnectResult, and Order supplies an integer
 * for ordering.
 */
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    // Represents a connection object from an IConnectionOwner.
    // IConnectionOwner can provide zero-to-many IConnection objects
    // e.g. ConnectionOwner Area can provide IConnection object LinkConnection which can connect
    // IConnectable, Link1, that is provided by ConnectionOwner Zone
    // Another Example, iPhoneHub, which is a ConnectionOwner, provides IConnection called HomedKit
    // HomedKit IConnection connects to HomedKitEndpoint provided by a number of ConnectionOwners such as
    // Area, Zone, RA2 Room, Area-wide SCENE, Individual SCENE etc.
    public interface IConnection
    {
        // Written here: the floor plan skips deleted ones (every implementer is a domain object).
        bool IsDeleted { get; }

        void Connect(IConnectionParameters connectionParameters);
        void Disconnect(IConnectable item);

        IConnectionOwner ConnectionOwner { get; }

        // IConnection is typically one pair per InfoObjects.ConnectionType.
        // e.g. E-Sys QS standalone supports PowerPanelSource and PowerPanelSink then
        // it must create one connection per, PowerPanelSourceConnection and PowerPanelSinkConnection,
        // that supports connect to one InfoObjects.ConnectionType
        IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.ConnectionType> ConnectionTypes { get; }

        void UpdateConnectedConnectables();

        bool AllowMoreConnectable { get; }
        ReConnectResult ReConnect(IConnection targetConnection);

        int Order { get; }
    }
}
