/*
 * Code-behind for the popup's inner user control; it only loads the XAML.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class RFIPopupView : UserControl, IView
    {
        public RFIPopupView()
        {
            InitializeComponent();
        }
    }
}
