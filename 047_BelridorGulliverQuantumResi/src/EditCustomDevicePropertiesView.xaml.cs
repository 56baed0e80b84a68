/*
 * Code-behind for the custom device editing view. It keeps the UIContext in the control's
 * resources, selects a text box's whole text when it gains focus, and keeps Ctrl-clicks from
 * reaching the list boxes. On load it makes the enclosing popup fit its height to the content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for EditCustomDevicePropertiesView.xaml
    /// </summary>
    public partial class EditCustomDevicePropertiesView : UserControl, IView
    {
        public EditCustomDevicePropertiesView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        /// <summary>
        /// Stored under the "UIContext" resource key; the getter returns null if that entry is
        /// missing or of another type.
        /// </summary>
        public UIContext UIContext { get => Resources["UIContext"] as UIContext; private set => Resources["UIContext"] = value; }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled stops a Ctrl-click from reaching the ListBox and changing
            // its selection.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }
        }

        private void ContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            Popup popup = UtilityFunctions.FindParent<Popup>(this);
            if (popup != null)
            {
                // Setting Manual before Height makes the popup apply the Height setting anew, even
                // if it already held that value.
                popup.SizeToContent = SizeToContent.Manual;
                popup.SizeToContent = SizeToContent.Height;
            }
        }
    }
}
