/*
 * Hosts the activate screen's left pane, storing the UI context in the control's resources under
 * "UIContext" before InitializeComponent runs, so it is present while the markup loads.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    public partial class ActivateProcessorsLeftView : UserControl, IView, IUIContextAware
    {
        public ActivateProcessorsLeftView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
