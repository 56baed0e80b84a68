/*
 * Hosts the report-parameters view and keeps its UIContext in the control's resources under the
 * key "UIContext".
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for FixtureAssumptionsReportParametersView.xaml
    /// </summary>
    public partial class FixtureAssumptionsReportParametersView : UserControl, IView, IUIContextAware
    {
        public FixtureAssumptionsReportParametersView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource already exists while the markup
            // loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext { 
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
