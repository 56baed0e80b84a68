/*
 * Code-behind for the sensor-modes editor: it keeps the UIContext it is built with in its
 * resources and exposes its DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for EditSensorModesView.xaml
    /// </summary>
    public partial class EditSensorModesView : UserControl, IView
    {
        public EditSensorModesView(UIContext uiContext)
        {
            // Stored before InitializeComponent so the "UIContext" resource already exists while
            // the XAML loads.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Backed by the Resources entry rather than by a field, which makes it reachable from
            // XAML by key.
            get { return base.Resources["UIContext"] as UIContext; }
            private set { base.Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }
    }
}
