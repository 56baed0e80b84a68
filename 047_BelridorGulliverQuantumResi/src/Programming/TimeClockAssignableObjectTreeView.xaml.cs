/*
 * Hosts the tree control for time clock assignable objects and stores its UI context in its own
 * resources under "UIContext". The context is set before InitializeComponent, so the resource
 * already exists while the markup loads.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TimeClockAssignableObjectTreeView.xaml
    /// </summary>
    public partial class TimeClockAssignableObjectTreeView : UserControl, IView, IUIContextAware
    {
        public TimeClockAssignableObjectTreeView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
