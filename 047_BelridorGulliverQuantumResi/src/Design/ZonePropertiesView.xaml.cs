/*
 * Code-behind for the zone properties view, which keeps its UIContext in its resources under the
 * key "UIContext".
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for ZonePropertiesView.xaml
    /// </summary>
    public partial class ZonePropertiesView : UserControl, IView, IUIContextAware
    {
        public ZonePropertiesView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so that the XAML loaded there can resolve the
            // UIContext resource.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }
    }
}
