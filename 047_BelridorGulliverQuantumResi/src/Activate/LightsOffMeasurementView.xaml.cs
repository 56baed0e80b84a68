/*
 * Hosts the lights-off measurement page as a WPF user control. It keeps its UIContext as a
 * "UIContext" resource and exposes DataContext through the IView interface.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activate
{
    /// <summary>
    /// Interaction logic for LightsOffMeasurementView.xaml
    /// </summary>
    public partial class LightsOffMeasurementView : UserControl, IView, IUIContextAware
    {
        public LightsOffMeasurementView(UIContext uiContext)
        {
            // Set before InitializeComponent, so the resource already exists when the XAML loads.
            UIContext = uiContext;

            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
