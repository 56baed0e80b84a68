/*
 * Shows the large DIN panel control through XAML with a single Viewbox, using the parameterless
 * base constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class Realistic120VQSDinPanelControlLarge : RealisticControlBase
    {
        public Realistic120VQSDinPanelControlLarge()
        {
            InitializeComponent();
        }
    }
}
