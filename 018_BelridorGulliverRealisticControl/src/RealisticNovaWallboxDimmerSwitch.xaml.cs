/*
 * Shows the Nova wallbox dimmer switch. It calls the parameterless base constructor and relies
 * only on its layout: an insert-colour rectangle under the switch rectangle, plus a selection
 * highlight.
 */
using System.Windows;
using System;
using SystemObjects = System.Object;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticNovaWallboxDimmerSwitch.xaml
    /// </summary>
    public partial class RealisticNovaWallboxDimmerSwitch : RealisticControlBase
    {
        public RealisticNovaWallboxDimmerSwitch()
        {
            this.InitializeComponent();
        }
    }
}
