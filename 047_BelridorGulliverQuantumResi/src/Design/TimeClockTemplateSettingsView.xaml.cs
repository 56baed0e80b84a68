/*
 * Code-behind for a WPF user control that resynchronises its text boxes and combo boxes with their
 * bindings when they lose focus. It also exposes its DataContext through IView so the hosting
 * framework can attach the model view. Both handlers call UpdateTarget on the Text binding, which
 * overwrites the displayed text with the current source value. Each therefore needs the sender to
 * have Text bound in XAML.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Design;
using System.Windows.Threading;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    ///  Interaction logic for TimeClockTemplateSettingsView.xaml
    /// </summary>
    public partial class TimeClockTemplateSettingsView : UserControl, IView
    {
        public TimeClockTemplateSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// To resolve QUANTUM-43759
        /// even though user stops selecting value from combo , count down control adjust its value 
        /// when user manually sets value in combobox and focus lost from combobox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The sender is the text box itself, so its own TextProperty binding is the one
            // refreshed.
            System.Windows.Data.BindingExpression bindingExp = System.Windows.Data.BindingOperations.GetBindingExpression(sender as System.Windows.DependencyObject, System.Windows.Controls.TextBox.TextProperty);
            bindingExp.UpdateTarget();
        }
        /// <summary>
        /// To resolve QUANTUM-43759
        /// even though user stops selecting value from combo , count down control adjust its value 
        /// when user manually sets value in combobox and focus lost from combobox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // ComboBox.TextProperty is used here because the binding sits on the combo box's own
            // Text, not on its inner editor.
            System.Windows.Data.BindingExpression bindingExp = System.Windows.Data.BindingOperations.GetBindingExpression(sender as System.Windows.DependencyObject, System.Windows.Controls.ComboBox.TextProperty);
            bindingExp.UpdateTarget();
        }

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
