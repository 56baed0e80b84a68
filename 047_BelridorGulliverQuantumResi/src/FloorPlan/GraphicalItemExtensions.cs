/*
 * Answers two yes/no questions about a graphical item type and links a PoE port to the building
 * network. Connecting sets the port's flag, gathers ports on the enclosure's switches that are
 * assigned outside that enclosure, and hands them to a private step that draws lines on the
 * selected floor's canvas.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public static class GraphicalItemExtensions
    {
        public static bool CanEditProperties(this GraphicalItemType graphicalItemType)
        {
            // Only the seven listed types return true; any other value falls through to false.
            switch (graphicalItemType)
            {
                case GraphicalItemType.Closet: 
                case GraphicalItemType.Zone: 
                case GraphicalItemType.Room: 
                case GraphicalItemType.Closet2: 
                case GraphicalItemType.Label: 
                case GraphicalItemType.BuildingArea: 
                case GraphicalItemType.UnparentedAfterDismantleItem: 
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsAssignmentOwner(this GraphicalItemType graphicalItemType)
        {
            // Room and Closet2 are the only owners, so Closet can be edited but does not own
            // assignments.
            if (graphicalItemType == GraphicalItemType.Room || graphicalItemType == GraphicalItemType.Closet2)
                return true;
            return false;
        }

        public static void ConnectPortToBuildingNetworkAndRedrawConectionLine(this PoEPort poEPortToConnect)
        {
            // A port counts as linked to the building network when it is assigned and its
            // assignment is not within its own parent enclosure.
            var portsConnetedWithBuildingNetwork = poEPortToConnect != null ? poEPortToConnect.ParentEnclosure.ObservablePoESwitches.SelectMany(sw => sw.GetPoEPorts()).Where(port => port.PoEPortAssignedTo != null && !port.IsAssignedToSameParentEnclosure).ToList() : null;

            if (poEPortToConnect != null)
                poEPortToConnect.IsConnectedToBuildingNetwork = true;
            // The redraw is skipped when no port qualifies, which also keeps the First call in the
            // redraw from running on an empty list.
            if (portsConnetedWithBuildingNetwork != null && portsConnetedWithBuildingNetwork.Any())
            {
                ReDrawPoECoonectionOnCanvas(portsConnetedWithBuildingNetwork);
            }
        }

        private static void ReDrawPoECoonectionOnCanvas(IEnumerable<PoEPort> poEPorts)
        {
            var canvas = FloorPlanRenderer.Instance.GetDrawingCanvasFor(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            var shapeConnectionPairsToAdd = new List<KeyValuePair<IShape, IConnection>>();
            // Only assignments to another PoEPort produce a line, and a remote enclosure without a
            // default graphical object is left out.
            foreach (var port in poEPorts.Where(port => port.AssignedPoEPortConnectable is PoEPort))
            {
                var graphicalDomainObject = (port.AssignedPoEPortConnectable as PoEPort).ParentEnclosure.DefaultAssignedGraphicalObject;
                if (graphicalDomainObject != null)
                {
                    shapeConnectionPairsToAdd.Add(new KeyValuePair<IShape, IConnection>(canvas.GetShape<CompositeShape>(graphicalDomainObject), port));
                }
            }
            // The first port's enclosure shape is the one source for every pair collected above;
            // if it has no shape on this canvas, no connections are added.
            var currentShape = canvas.GetShape<CompositeShape>(poEPorts.First().ParentEnclosure.DefaultAssignedGraphicalObject);
            if (currentShape != null)
            {
                canvas.AddConnections(currentShape, shapeConnectionPairsToAdd);
            }
        }
    }
}
