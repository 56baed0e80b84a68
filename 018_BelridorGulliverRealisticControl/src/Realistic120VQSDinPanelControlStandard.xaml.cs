/*
 * Shows the standard DIN panel control; its XAML has one Viewbox and the base gets no dictionary
 * path.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class Realistic120VQSDinPanelControlStandard : RealisticControlBase
    {
        public Realistic120VQSDinPanelControlStandard()
        {
            InitializeComponent();
        }
    }
}
