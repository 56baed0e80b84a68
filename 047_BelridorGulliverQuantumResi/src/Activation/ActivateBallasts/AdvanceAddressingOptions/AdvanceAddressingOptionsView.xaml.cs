/*
 * Code-behind for the advanced addressing options view; it only loads its markup, and its
 * behaviour comes from the view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Activation.ActivateBallasts.AdvanceAddressingOptions
{
    public partial class AdvanceAddressingOptionsView : UserControl, IView
    {
        #region Constructors

        public AdvanceAddressingOptionsView()
        {
            InitializeComponent();
        }

        #endregion Constructors
    }
}
