/*
 * Code-behind for the occupancy group tree used with the HWQS composers. Its markup has an area
 * filter panel above a stretching tree, and the control keeps its UIContext in its resource
 * dictionary under the key "UIContext".
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for HWQSOccupancyAssignableObjectTreeView.xaml
    /// </summary>
    public partial class HWQSOccupancyAssignableObjectTreeView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        public HWQSOccupancyAssignableObjectTreeView(UIContext uiContext)
        {
            // The context is stored before the markup is loaded, so the resource exists while the
            // markup loads.
            UIContext = uiContext;
            InitializeComponent();
        }
        #endregion

        #region Public Properties
        // This property exists because we want to explicitly cast the value in a seperate location
        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }
        #endregion
    }
}
