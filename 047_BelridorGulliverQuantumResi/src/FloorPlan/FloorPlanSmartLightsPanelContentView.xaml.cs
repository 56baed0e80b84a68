/*
 * Code-behind for the smart-lights palette panel. The constructor loads the XAML, then stores the
 * UI context in the control's resources under the "UIContext" key; the getter reads it back and
 * returns null if that entry is missing or of another type.
 */
using System.Windows.Controls;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for FloorPlanSmartLightsPanelContentView.xaml
    /// </summary>
    public partial class FloorPlanSmartLightsPanelContentView : UserControl, IView
    {
        public FloorPlanSmartLightsPanelContentView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        #region IView Members

        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        #endregion
    }
}
