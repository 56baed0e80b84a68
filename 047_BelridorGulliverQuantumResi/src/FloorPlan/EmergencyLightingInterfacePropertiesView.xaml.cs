/*
 * Hosts the device-name text box for the emergency lighting interface popup. The constructor
 * stores the UIContext in the control's resources before InitializeComponent, so XAML resource
 * lookups can resolve it while the markup loads. Focusing the name box selects its text, so typing
 * replaces the whole name.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for EmergencyLightingInterfacePropertiesView.xaml
    /// </summary>
    public partial class EmergencyLightingInterfacePropertiesView : UserControl, IView
    {
        public EmergencyLightingInterfacePropertiesView(UIContext uiContext)
        {
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get
            {
                return this.Resources["UIContext"] as UIContext;
            }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

    }
}
