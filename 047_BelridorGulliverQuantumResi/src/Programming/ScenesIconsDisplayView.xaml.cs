/*
 * Closes the scene icon picker dialog as soon as the user double-clicks the icons control or
 * releases the Enter key inside it, so picking an icon ends the dialog without using the done button.
 */
using Belridor.Gulliver.CoreInfrastructure;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class ScenesIconsDisplayView : UserControl
    {
        public ScenesIconsDisplayView()
        {
            InitializeComponent();
        }
        private void IconsDisplayControlMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Singleton<ServiceLocator>.Instance.GetDialogService().Close("ScenesIconsDisplayView");
        }

        private void IconsDisplayControlPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // PreviewKeyUp is a tunneling event raised for every key, so only the Enter key
            // closes the picker; arrow keys and Tab still move between icons.
            if (e.Key != Key.Enter)
            {
                return;
            }
            Singleton<ServiceLocator>.Instance.GetDialogService().Close("ScenesIconsDisplayView");
        }
    }
}
