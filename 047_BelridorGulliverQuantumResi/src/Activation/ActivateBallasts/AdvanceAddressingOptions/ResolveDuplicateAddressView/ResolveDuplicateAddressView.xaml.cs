/*
 * Code-behind for the duplicate-address resolution view. The constructor loads its XAML, and the
 * IView marker lets ResolveDuplicateAddressViewComposer return it from CreateView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions.ResolveDuplicateAddressView
{
    /// <summary>
    /// Interaction logic for ResolveDuplicateAddressView.xaml
    /// </summary>
    public partial class ResolveDuplicateAddressView : UserControl, IView
    {
        public ResolveDuplicateAddressView()
        {
            InitializeComponent();
        }
    }
}
