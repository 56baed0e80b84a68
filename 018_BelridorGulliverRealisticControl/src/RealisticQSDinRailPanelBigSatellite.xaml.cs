/*
 * Shows the big DIN-rail panel satellite from XAML alone, with a Rectangle drawn over a Viewbox in
 * one grid cell.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticQSDinRailPanelBigSatellite.xaml
    /// </summary>
    public partial class RealisticQSDinRailPanelBigSatellite : RealisticControlBase
    {
        public RealisticQSDinRailPanelBigSatellite()
        {
            // Loads that layout and fills the named fields.
            InitializeComponent();
        }
    }
}
