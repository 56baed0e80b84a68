/*
 * Code-behind for the occupancy preset assignment grid, which holds an extended data grid inside a
 * named container. The control keeps its UIContext in its own resources under the key "UIContext".
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for OccupancyPresetAssignmentGridView.xaml
    /// </summary>
    public partial class OccupancyPresetAssignmentGridView : UserControl, IView, IUIContextAware
    {
        #region Constructor
        public OccupancyPresetAssignmentGridView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource is present when the markup loads.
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
