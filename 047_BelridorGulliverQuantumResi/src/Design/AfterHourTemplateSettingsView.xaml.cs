/*
 * Code-behind for the after-hours settings editor. It loads the XAML and, through two combo box
 * handlers, keeps the displayed text in line with the bound source value when the combo box loads
 * and when it loses focus.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for AfterHourTemplateSettingsView.xaml
    /// </summary>
    public partial class AfterHourTemplateSettingsView : UserControl, IView
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="AfterHourTemplateSettingsView" /> class.
        /// </summary>
        public AfterHourTemplateSettingsView()
        {
            this.InitializeComponent();
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // On losing focus, the bound source value is pushed back into the combo box text.
            // Typed text the source did not take is then replaced by what the source holds.
            var binding = BindingOperations.GetBindingExpression((DependencyObject)sender, ComboBox.TextProperty);
            binding.UpdateTarget();
        }

        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            // PART_EditableTextBox is the inner text box of an editable ComboBox template. It is
            // absent, giving null, when the template has no such part.
            var editableTextBox = (TextBox)comboBox.Template.FindName("PART_EditableTextBox", comboBox);
            if (editableTextBox != null)
            {
                // On load, the inner text box is seeded with the combo box's current text.
                editableTextBox.Text = comboBox.Text;
            }
        }
    }
}
