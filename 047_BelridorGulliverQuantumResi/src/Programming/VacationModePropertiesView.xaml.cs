/*
 * Code-behind for the vacation mode properties panel. It stores the UI context in the control's
 * resources, and makes the time text boxes re-read their bound text when they load and when they
 * lose focus.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for VacationModePropertiesView.xaml
    /// </summary>
    public partial class VacationModePropertiesView : UserControl, IView
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public VacationModePropertiesView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent so the "UIContext" resource already
            // exists when the markup is loaded.
            UIContext = uiContext;
            InitializeComponent();
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TimeTextBox_Loaded(sender, e);
        }

        private void TimeTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The sender's Text property must be bound, because GetBindingExpression returns null
            // otherwise. UpdateTarget copies the source value back into the box.
            System.Windows.Data.BindingOperations.GetBindingExpression((DependencyObject)sender, TextBox.TextProperty).UpdateTarget();
        }
    }
}
