/*
 * Code-behind for a WPF user control that keeps its combo boxes in step with their bindings. On
 * load, the combo box's Text is copied into the inner editable text box. On lost focus, the Text
 * binding is re-read from its source, so a hand-typed value is replaced by what the bound model
 * view now holds. DataContext is exposed through IView for the hosting framework.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.QuantumResi.Design;
using System.Windows.Threading;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews;


namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for OccupancyTemplateSettingsView.xaml
    /// </summary>
    public partial class  OccupancyTemplateSettingsView : System.Windows.Controls.UserControl, Belridor.Gulliver.UIFramework.WpfCore.IView
    {
        public OccupancyTemplateSettingsView()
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
        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // UpdateTarget copies the source value back into ComboBox.Text, so the box shows the
            // model view's value whether or not the typed text was accepted. The combo box must
            // have Text bound in XAML for a binding expression to exist.
            System.Windows.Data.BindingExpression bindingExp = System.Windows.Data.BindingOperations.GetBindingExpression(sender as System.Windows.DependencyObject, System.Windows.Controls.ComboBox.TextProperty);
            bindingExp.UpdateTarget();
        }

        /// <summary>
        /// Copies the text of the combo box into its editable text box once the combo box is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // Loaded fires after the control template is applied, so the named part can be found
            // by then. The null check covers a template that has no such part.
            var edit = (TextBox)comboBox.Template.FindName("PART_EditableTextBox", comboBox);
            if(edit!=null)
            {
                edit.Text = comboBox.Text;

            }
            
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
