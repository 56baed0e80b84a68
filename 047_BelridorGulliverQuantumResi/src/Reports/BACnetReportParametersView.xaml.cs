/*
 * Code-behind for the BACnet report parameters control, keeping its UI context in its resources
 * and exposing its data context through the view interface.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for BACnetReportParametersView.xaml
    /// </summary>
    public sealed partial class BACnetReportParametersView : UserControl, IView, IUIContextAware
    {
        public BACnetReportParametersView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the "UIContext" entry already exists while the
            // markup loads; the getter returns null if the entry is missing or of another type.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
