/*
 * Code-behind for a WPF control meant to be bound to a TimeClockEventTemplateModelView. The first
 * time its DataContext changes, it calls that model view's
 * HideDisplayErrorMessageForCurrentLevelValue, then stops listening. Its text box and combo box
 * lost-focus handlers re-read their Text bindings from the source, so hand-typed values give way
 * to what the model view holds. Unlike the sibling settings views, it does not implement IView.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Threading;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for TimeclockEventTemplateControl.xaml
    /// </summary>
    public partial class TimeclockEventTemplateControl : UserControl
    {
        public TimeclockEventTemplateControl()
        {
            InitializeComponent();
            DataContextChanged += TimeclockEventTemplateControl_DataContextChanged;
        }

        private void TimeclockEventTemplateControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var timeclockEventTemplateModelView = this.DataContext as TimeClockEventTemplateModelView;
            if (timeclockEventTemplateModelView != null)
            {
                timeclockEventTemplateModelView.HideDisplayErrorMessageForCurrentLevelValue();
            }

            // The handler removes itself, so it runs once. That single run happens even when the
            // first new DataContext is null or of another type, and later DataContext changes do
            // nothing here.
            DataContextChanged -= TimeclockEventTemplateControl_DataContextChanged;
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
            // Reads TextBox.Text back from its binding source, so the box shows the model view's
            // value after the user leaves it. The text box must have Text bound in XAML.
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
            System.Windows.Data.BindingExpression bindingExp = System.Windows.Data.BindingOperations.GetBindingExpression(sender as System.Windows.DependencyObject, System.Windows.Controls.ComboBox.TextProperty);
            bindingExp.UpdateTarget();
        }
    }
}
