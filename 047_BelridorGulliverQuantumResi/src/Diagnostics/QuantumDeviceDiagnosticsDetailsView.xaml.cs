/*
 * WPF user control for the device diagnostics details view; it keeps its UI context in its own
 * resources and exposes its data context through IView.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public partial class QuantumDeviceDiagnosticsDetailsView : UserControl, IView, IUIContextAware
    {
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        public QuantumDeviceDiagnosticsDetailsView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource already exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
