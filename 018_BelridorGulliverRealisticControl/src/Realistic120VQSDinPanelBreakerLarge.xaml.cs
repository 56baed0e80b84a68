/*
 * Shows the large DIN panel breaker through XAML holding one Viewbox, using the parameterless base
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class Realistic120VQSDinPanelBreakerLarge : RealisticControlBase
    {
        public Realistic120VQSDinPanelBreakerLarge()
        {
            InitializeComponent();
        }
    }
}
