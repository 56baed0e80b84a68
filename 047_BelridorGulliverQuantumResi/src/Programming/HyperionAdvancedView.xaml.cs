/*
 * Hosts the zone tree and the override-time controls, and keeps its UIContext in Resources so that
 * markup can look it up.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class HyperionAdvancedView : UserControl, IView, IUIContextAware
    {
        public UIContext UIContext
        {
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        public HyperionAdvancedView(UIContext uiContext)
        {
            // This is set before InitializeComponent, so the resource exists while the markup
            // loads.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        private void overrideTime_LostFocus(object sender, RoutedEventArgs e)
        {
            // Pushes the typed value to its source on leaving the box.
            overrideTime.GetBindingExpression(TextBox.TextProperty).UpdateSource();
        }
    }
}
