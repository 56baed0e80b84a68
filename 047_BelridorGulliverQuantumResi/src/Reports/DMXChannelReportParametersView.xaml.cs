/*
 * Code-behind for the DMX channel report parameter view, a user control that keeps its UIContext
 * in its own Resources.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for DMXChannelReportParametersView.xaml
    /// </summary>
    public partial class DMXChannelReportParametersView : UserControl, IView, IUIContextAware
    {
        public DMXChannelReportParametersView(UIContext uiContext)
        {
            // Set before InitializeComponent so the UIContext resource already exists while the
            // markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
    }
}
