/*
 * Code-behind for the shade schedule parameters view. It keeps the UI context as the "UIContext"
 * entry in the control's resources.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for ShadeScheduleReportParametersView.xaml
    /// </summary>
    public partial class ShadeScheduleReportParametersView : System.Windows.Controls.UserControl, IView, IUIContextAware
    {
        public ShadeScheduleReportParametersView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the resource key is already present while the
            // XAML content loads.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            // Returns null if the entry is missing or is not a UIContext.
            get { return this.Resources["UIContext"] as UIContext; }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }
    }
}
