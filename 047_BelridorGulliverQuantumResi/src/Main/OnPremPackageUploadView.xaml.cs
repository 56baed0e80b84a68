/*
 * Code-behind for the on-site package upload view. It only builds the controls defined in XAML: a
 * place combo box inside a grid.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for OnPremPackageUploadView.xaml
    /// </summary>
    public partial class OnPremPackageUploadView : UserControl, IView
    {
        public OnPremPackageUploadView()
        {
            InitializeComponent();
        }
    }
}
