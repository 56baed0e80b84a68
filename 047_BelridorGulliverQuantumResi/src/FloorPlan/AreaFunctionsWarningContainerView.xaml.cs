/*
 * Code-behind for a container view that only forwards IView.DataContext to the control's WPF
 * DataContext, so a view model assigned through IView becomes the binding source.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for AreaFunctionsWarningContainerView.xaml
    /// </summary>
    public partial class AreaFunctionsWarningContainerView : System.Windows.Controls.UserControl, IView
    {
        public AreaFunctionsWarningContainerView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
