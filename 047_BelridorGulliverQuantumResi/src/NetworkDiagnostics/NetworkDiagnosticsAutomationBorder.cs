/*
 * A border that always creates a framework-element automation peer, so UI Automation tools can see
 * it.
 */
using System.Windows.Automation.Peers;
using WpfBorder = System.Windows.Controls.Border;

namespace Belridor.Gulliver.QuantumResi.NetworkDiagnostics
{
    public class NetworkDiagnosticsAutomationBorder : WpfBorder
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
