/*
 * Written here (not in the first commit): the view holding the floor plan's palettes, one content
 * region per palette, in the form of the other floor-plan palette views. The UIContext is kept in the
 * control's resources under the "UIContext" key.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class FloorPlanPalettesView : UserControl, IView
    {
        public FloorPlanPalettesView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
