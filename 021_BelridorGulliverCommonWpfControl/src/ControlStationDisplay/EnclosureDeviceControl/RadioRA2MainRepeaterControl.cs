/*
 * Shows the main repeater enclosure, 4.0 by 3.730 inches. Draw looks up a shared Viewbox resource,
 * stretches it to this control's size and adds it. If the key is missing, the lookup gives null
 * and setting Width throws.
 */
using Belridor.Gulliver.Infrastructure;
using System.Windows.Controls;
using Belridor.Gulliver.CommonWpfControls.ControlStationDisplay;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.EnclosureDeviceControl
{
    public class RadioRA2MainRepeaterControl : EnclosureDeviceControl
    {
        public RadioRA2MainRepeaterControl()
            : base(4.0, 3.730)
        {

        }

        public override void Draw()
        {
            Viewbox device = TryFindResource("RadioRA2MainRepeater") as Viewbox;
            device.Width = Width;
            device.Height = Height;
            Children.Add(device);
        }
    }
}
