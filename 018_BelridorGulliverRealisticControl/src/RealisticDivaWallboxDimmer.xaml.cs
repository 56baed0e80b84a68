/*
 * Loads the markup layout for this preview on construction: one named Rectangle scaled by a
 * Viewbox.
 */
namespace Belridor.Gulliver.RealisticControls
{

    public partial class RealisticDivaWallboxDimmer : RealisticControlBase
    {
        public RealisticDivaWallboxDimmer()
        {
            this.InitializeComponent();
        }
    }
}
