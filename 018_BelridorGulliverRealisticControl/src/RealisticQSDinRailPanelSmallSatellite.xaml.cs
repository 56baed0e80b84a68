/*
 * Shows the small DIN-rail panel satellite from XAML alone, with a Rectangle drawn over a Viewbox
 * in one grid cell.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQSDinRailPanelSmallSatellite.xaml
    /// </summary>
    public partial class RealisticQSDinRailPanelSmallSatellite : RealisticControlBase
    {
        /// <summary>
        /// Uses the parameterless base constructor.
        /// </summary>
        public RealisticQSDinRailPanelSmallSatellite()
        {
            InitializeComponent();
        }
    }
}
