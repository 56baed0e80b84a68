/*
 * Shows the large DIN panel satellite through XAML holding one Viewbox, with the parameterless
 * base constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class Realistic120VQSDinPanelSatelliteLarge : RealisticControlBase
    {
        public Realistic120VQSDinPanelSatelliteLarge()
        {
            InitializeComponent();
        }
    }
}
