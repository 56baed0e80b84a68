/*
 * Builds the relay module layout and calls the base's parameterless constructor, so no resource
 * dictionary path is supplied.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPowerPackRelayModule : RealisticControlBase
    {
        public RealisticPowerPackRelayModule()
        {
            this.InitializeComponent();
        }

    }
}
