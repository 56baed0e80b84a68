/*
 * Code-behind for the disclaimer view; it only loads its XAML, leaving text and actions to the
 * bound view model.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for DisclaimerView.xaml
    /// </summary>
    public partial class DisclaimerView : UserControl, IView
    {
        #region public methods

        #region constructor

        public DisclaimerView()
        {
            this.InitializeComponent();
        }
        #endregion constructor

        #endregion public methods
    }
}
