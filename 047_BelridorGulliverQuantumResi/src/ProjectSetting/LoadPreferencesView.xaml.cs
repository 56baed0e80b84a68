/*
 * Hosts the load preferences UI, keeping its UI context in the resource dictionary and exposing
 * DataContext through IView. When the emergency combo box loses focus, its displayed text is
 * re-read from the bound source value. Any text the user left in the box is then replaced by the
 * source's current value.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Interaction logic for LoadPreferencesView.xaml
    /// </summary>
    public partial class LoadPreferencesView : UserControl, IView, IUIContextAware
    {
        public LoadPreferencesView(UIContext uiContext)
        {
            // The context is stored in the resource dictionary before InitializeComponent runs.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            // Returns null if the resource holds anything other than a UIContext.
            get => Resources["UIContext"] as UIContext;
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        object IView.DataContext
        {
            get => DataContext;
            set
            {
                DataContext = value;
            }
        }
        private void EmergencyComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var comboBox = (ComboBox)sender;

            //refresh the displayed text from the bound value:
            BindingExpression binding = BindingOperations.GetBindingExpression(comboBox, ComboBox.TextProperty);
            // Requires the Text property to be bound in XAML. If it is not, GetBindingExpression
            // returns null and this call throws NullReferenceException.
            binding.UpdateTarget();
        }
    }
}
