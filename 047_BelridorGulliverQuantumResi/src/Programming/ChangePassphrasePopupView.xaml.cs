/*
 * Code-behind for the change-passphrase popup content; on Loaded it finds the enclosing Popup, if
 * there is one, and makes it size to the content's height.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ChangePassphrasePopupView.xaml
    /// </summary>
    public partial class ChangePassphrasePopupView : UserControl, IView
    {
        public ChangePassphrasePopupView()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var popUp = UtilityFunctions.FindParent<Popup>(sender as FrameworkElement);
            if (popUp != null)
            {
                // Setting Manual first means the property really changes when Height is set, so
                // the popup resizes even when it was already set to Height.
                popUp.SizeToContent = SizeToContent.Manual;
                popUp.SizeToContent = SizeToContent.Height;
            }
        }
    }
}
