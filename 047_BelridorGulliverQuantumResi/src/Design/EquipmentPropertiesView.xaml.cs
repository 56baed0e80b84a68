/*
 * Hosts the equipment properties panel for one UI context, keeps that context in the "UIContext"
 * resource, and restores combo-box selections whose index has dropped to -1.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows.Controls;
    using Belridor.Gulliver.UIFramework.WpfCore;

    public partial class EquipmentPropertiesView : UserControl, IView, IUIContextAware
    {
        public EquipmentPropertiesView(UIContext uiContext)
        {
            // Set before InitializeComponent so the resource already exists when the markup loads
            // and looks it up.
            this.UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return (UIContext)this.Resources["UIContext"]; }
            private set { this.Resources["UIContext"] = value; }
        }
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            var combo = sender as ComboBox;

            // IndexOf returns -1 when SelectedValue is not in the list, and then the index stays
            // -1.
            if (combo != null && combo.ItemsSource != null && combo.SelectedIndex == -1)
            {
                // When enter is being pressed, an update will be forced only when the selected index is -1
                combo.SelectedIndex = (combo.ItemsSource as System.Collections.IList).IndexOf(combo.SelectedValue);
            }
        }
    }
}
