/*
 * Value holding background, emergency-background and foreground colours for one plan label.
 */
using System.Windows.Media;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    public struct SwitchLegStyleVO
    {
        public Color Background { get; set; }
        public Color EmergencyBackground { get; set; }
        public Color Foreground { get; set; }
    }
}
