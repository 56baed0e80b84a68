/*
 * Code-behind for the integration report parameters control. It stores the UIContext in its own
 * Resources before loading the markup, and exposes its DataContext through the IView interface.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for IntegrationReportParametersView.xaml
    /// </summary>
    public partial class IntegrationReportParametersView : UserControl, IView, IUIContextAware
    {
        public IntegrationReportParametersView(UIContext uiContext)
        {
            // Set before InitializeComponent so that the UIContext resource already exists while
            // the markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext 
        { 
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
