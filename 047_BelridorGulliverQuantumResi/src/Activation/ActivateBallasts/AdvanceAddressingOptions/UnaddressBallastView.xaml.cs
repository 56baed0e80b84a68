/*
 * Code-behind for the un-addressing ballast view; it only loads its XAML and marks the control as
 * an IView for its composer.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    /// <summary>
    /// Interaction logic for UnaddressBallastView.xaml
    /// </summary>
    public partial class UnaddressBallastView : UserControl, IView
    {
        public UnaddressBallastView()
        {
            InitializeComponent();
        }
    }
}
