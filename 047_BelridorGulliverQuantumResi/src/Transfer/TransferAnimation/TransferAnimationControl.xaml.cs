/*
 * Code-behind for a transfer animation control that only loads its XAML layout.
 */
namespace Belridor.Gulliver.QuantumResi.Transfer.TransferAnimation
{
    using System.Windows.Controls;

    public partial class TransferAnimationControl : UserControl
    {
        public TransferAnimationControl()
        {
            this.InitializeComponent();
        }
    }
}
