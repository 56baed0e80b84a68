/*
 * Draws a lamp dimmer as one rectangle, sized to this control's Width and Height and filled with
 * the brush resource found under that name; gangableWidth is not read.
 */
using System.Windows.Media;
using System.Windows.Shapes;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    class StanzaLampDimmer : ControlStationDeviceControl
    {
        public StanzaLampDimmer() : base(4, 3)
        {

        }

        public override void Draw(double gangableWidth)
        {
            Rectangle stanzaLampDimmer = new Rectangle();
            stanzaLampDimmer.Fill = TryFindResource("StanzaLampDimmer") as Brush;
            stanzaLampDimmer.Width = Width;
            stanzaLampDimmer.Height = Height;
            Children.Add(stanzaLampDimmer);
        }
    }
}
