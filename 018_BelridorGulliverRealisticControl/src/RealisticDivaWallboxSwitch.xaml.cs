/*
 * Loads the markup layout for this preview on construction: one named Rectangle scaled by a
 * Viewbox.
 */
namespace Belridor.Gulliver.RealisticControls
{

    public partial class RealisticDivaWallboxSwitch : RealisticControlBase
    {
        public RealisticDivaWallboxSwitch()
        {
            this.InitializeComponent();
        }
    }
}
