/*
 * Hosts the time clock preset assignment data grid and stores its UI context in its own resources
 * under "UIContext". The context is set before InitializeComponent, so the resource already exists
 * while the markup loads.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for TimeClockPresetAssignmentGridView.xaml
    /// </summary>
    public partial class TimeClockPresetAssignmentGridView : UserControl, IView, IUIContextAware
    {
        public TimeClockPresetAssignmentGridView(UIContext uiContext)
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
