/*
 * Picks the DataTemplate for each connection overlay on the floor-plan canvas by testing the
 * overlay's first connection type against an ordered chain of rules, where the first match wins.
 * The templates are settable properties, typically filled from XAML, and an unset one yields null.
 * Only Power over Ethernet also inspects the overlay's actual connections, choosing the emergency
 * variant when any of them is a PoE port flagged as emergency.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Template selector for connection overlay items in the canvas.
    /// Selects the appropriate DataTemplate based on the connection type of the overlay.
    /// </summary>
    public class ConnectionOverlayTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LoopTemplate { get; set; }
        public DataTemplate LinkTemplate { get; set; }
        public DataTemplate OutputTemplate { get; set; }
        public DataTemplate PowerSupplyOutputTemplate { get; set; }
        public DataTemplate POEOutputTemplate { get; set; }
        public DataTemplate EmergencyPOEOutputTemplate { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var overlay = item as ConnectionOptionsOverlayData;
            // Only the first connection type decides the template; a null entry gives no template.
            var conn = overlay.ConnectionType[0];
            if (conn == null) return null;

            if (conn == InputConnection.Emergency) return LoopTemplate;
            else if (conn == OutputConnection.PowerSupplyOutput) return PowerSupplyOutputTemplate;
            else if (conn.IsWiredInputConnection() || conn.Parent == ConnectionType.Output) return OutputTemplate;
            else if (conn.IsEcoDaliLink()) return LoopTemplate;
            else if (conn.Parent == ConnectionType.Link) return LinkTemplate;
            else if (conn == ConnectionType.PowerOverEthernet)
            {
                if (overlay.Connections.Any(connection => (connection is PoEPort) && ((PoEPort)connection).IsEmergency))
                    return EmergencyPOEOutputTemplate;
                return POEOutputTemplate;
            }
                        
            // Types matching no rule fall back to the base selector.
            return base.SelectTemplate(item, container);
        }
    }
}
