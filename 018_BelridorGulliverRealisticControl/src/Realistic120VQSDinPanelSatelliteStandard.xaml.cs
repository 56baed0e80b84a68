/*
 * Shows the standard DIN panel satellite through XAML with one Viewbox, using the parameterless
 * base constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class Realistic120VQSDinPanelSatelliteStandard : RealisticControlBase
    {
        public Realistic120VQSDinPanelSatelliteStandard()
        {
            InitializeComponent();
        }
    }
}
