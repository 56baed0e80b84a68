/*
 * Code-behind for the color temperature control settings editor. It loads the XAML, and its
 * LostFocus handlers refresh a text box or combo box from its bound source, so leftover typed text
 * is replaced by the source value.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    /// <summary>
    /// Interaction logic for ColorTemperatureControlTemplateSettingsView.xaml
    /// </summary>
    public partial class ColorTemperatureControlTemplateSettingsView : UserControl
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ColorTemperatureControlTemplateSettingsView" /> class.
        /// </summary>
        public ColorTemperatureControlTemplateSettingsView()
        {
            InitializeComponent();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The text box shows the source value again after editing ends, including any rounding
            // or rejection the source applied.
            var binding = BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty);
            binding.UpdateTarget();
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // This does the same refresh for the combo box text.
            var binding = BindingOperations.GetBindingExpression((DependencyObject)sender, ComboBox.TextProperty);
            binding.UpdateTarget();
        }
    }
}
