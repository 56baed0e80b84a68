/*
 * Chooses how a connection shape is drawn: with the Oblania labeled-load strategy, or with no
 * strategy (null) when the rule does not match. The source's parent item must support Oblania
 * label connections or be a Oblania load controller, KitKat power supply or Orvis floor wash
 * controller.
 */
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public class ConnectionDrawingStrategyProvider
    {
        public static IConnectionDrawingStrategy GetConnectionDrawingStrategyProvider(ConnectionShape connectionShape, 
            IDrawableShape connectionSource, IDrawableShape connectionDestination)
        {
            var shouldCreateOblaniaLabeledConnection = ShouldCreateOblaniaLabeledConnection(connectionSource, connectionDestination);
            if (shouldCreateOblaniaLabeledConnection) return new OblaniaLoadConnectionDrawingStrategy(connectionShape);
            
            return null;
        }

        private static bool ShouldCreateOblaniaLabeledConnection(IDrawableShape connectionSource, IDrawableShape connectionDestination)
        {
            // A null source never qualifies.
            if (connectionSource != null)            
                {
                    // A null destination is accepted. Otherwise the destination's parent item must
                    // support Oblania label connections; for example, a KitKat power supply
                    // joined to a fixture without that support gets null.
                    if (connectionSource.ParentGraphicalItem.DoesSupportOblaniaLabelConnection() ||
                        connectionSource.ParentGraphicalItem.IsOblaniaLoadController() ||
                        connectionSource.ParentGraphicalItem.IsKitKatPowerSupply() ||
                        connectionSource.ParentGraphicalItem.IsOrvisFloorWashController())
                            return (connectionDestination == null || connectionDestination.ParentGraphicalItem.DoesSupportOblaniaLabelConnection());
                }
           
            return false;
        }
    }
}
