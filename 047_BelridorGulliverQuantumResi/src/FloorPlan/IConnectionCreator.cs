/*
 * Written here (not in the first commit): what ConnectionStrategyFactory hands out for a drawn
 * connection shape, written from its implementers (DirectConnectionCreator, NewLinkCreator,
 * MergeLinkCreator, TTap*, PowerSupplyConnectionCreator, ...) and its caller ConnectionShapeActionHandler.
 */
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public interface IConnectionCreator
    {
        ConnectionActionResult Connect(ConnectionShape connectionShape);
    }
}
