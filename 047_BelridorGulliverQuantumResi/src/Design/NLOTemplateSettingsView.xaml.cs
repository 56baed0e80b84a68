/*
 * Code-behind for a WPF user control. When a combo box loses focus, it pushes the combo box's
 * current Text into the template's inner editable text box. It also exposes the control's
 * DataContext through IView, which is how the hosting framework attaches the bound model view.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for NLOTemplateSettingsView.xaml
    /// </summary>
    public partial class NLOTemplateSettingsView : UserControl, IView
    {
        public NLOTemplateSettingsView()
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
            var cb = sender as System.Windows.Controls.ComboBox;
            if (cb != null)
            {
                // The lookup uses the standard template part name, so it reaches the text box that
                // an editable ComboBox draws inside its control template.
                var edit = cb.Template.FindName("PART_EditableTextBox", cb) as TextBox;
                string newText = cb.Text;
                // The combo box's Text is treated as the truth: the inner editor is overwritten
                // only when what it shows has drifted from it.
                if (edit.Text != newText)
                {
                    edit.Text = newText;
                }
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
