/*
 * Code-behind for a popup with three text boxes for shade properties. It keeps the supplied
 * UIContext in the control's resources under the "UIContext" key, where the XAML can reach it, and
 * selects all the text in a box when that box gets focus.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for EditShadePropertiesView.xaml
    /// </summary>
    public partial class EditShadePropertiesView : UserControl, IView
    {
        public EditShadePropertiesView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }
    }
}
