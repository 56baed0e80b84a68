/*
 * Shows the mini DIN-rail satellite panel; its XAML has one Viewbox and the base gets no
 * dictionary path.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class Realistic120VQSDinPanelSatelliteMini : RealisticControlBase
    {
        public Realistic120VQSDinPanelSatelliteMini()
        {
            InitializeComponent();
        }
    }
}
