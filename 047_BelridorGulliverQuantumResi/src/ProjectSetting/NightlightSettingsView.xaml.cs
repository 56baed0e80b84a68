/*
 * Code-behind for the nightlight settings view: it stores the UI context as a resource for the
 * XAML and handles text box focus and edits.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Interaction logic for NightlightSettingsView.xaml
    /// </summary>
    public partial class NightlightSettingsView : UserControl, IView
    {
        /// <summary>
        /// The context is stored before InitializeComponent so the XAML can resolve the UIContext
        /// resource while it loads.
        /// </summary>
        public NightlightSettingsView(UIContext uiContext)
        {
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
            // Pulls the bound source value back into the text box when focus leaves it, so the box
            // shows what the source holds after the edit.
            System.Windows.Data.BindingOperations.GetBindingExpression((TextBox)sender, TextBox.TextProperty).UpdateTarget();
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }
    }
}
