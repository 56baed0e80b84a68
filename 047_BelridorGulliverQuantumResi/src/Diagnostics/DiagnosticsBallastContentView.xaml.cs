/*
 * WPF user control for the ballast diagnostics content; it keeps its UI context in its own
 * resources and exposes its data context through IView.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public partial class DiagnosticsBallastContentView : UserControl, IView, IUIContextAware
    {
        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        public DiagnosticsBallastContentView(UIContext uiContext)
        {
            // Set before InitializeComponent so the "UIContext" resource already exists while the
            // markup loads.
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
