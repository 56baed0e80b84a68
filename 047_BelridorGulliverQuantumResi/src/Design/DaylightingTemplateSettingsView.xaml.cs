/*
 * Code-behind for the daylighting settings editor. It loads the XAML and refreshes a combo box's
 * text from its binding whenever the box loses focus.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for DaylightingTemplateSettingsView.xaml
    /// </summary>
    public partial class DaylightingTemplateSettingsView : UserControl, IView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="DaylightingTemplateSettingsView" /> class.
        /// </summary>
        public DaylightingTemplateSettingsView()
        {
            this.InitializeComponent();
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Typed text the source did not accept is replaced by the source value once focus
            // leaves.
            var binding = BindingOperations.GetBindingExpression((DependencyObject)sender, ComboBox.TextProperty);
            binding.UpdateTarget();
        }
    }
}
