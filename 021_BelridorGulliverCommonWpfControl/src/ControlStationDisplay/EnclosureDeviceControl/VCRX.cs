/*
 * Enclosure view sized 4.0 by 3.00 inches. Unclicked resets buttons, LEDs, sensors and background,
 * as the base does. Clicked only restores the default background, so this device never shows a
 * highlighted state.
 */
using System.Windows.Controls;
using System.Windows;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.EnclosureDeviceControl
{
    public class VCRX : EnclosureDeviceControl
    {
        public VCRX()
            : base(4.0, 3.00)
        {
        }

        /// <summary>
        /// Draws the device picture (the VCRX resource) at the control's size.
        /// </summary>
        public override void Draw()
        {
            Viewbox device = TryFindResource("VCRX") as Viewbox;
            device.Width = Width;
            device.Height = Height;
            Children.Add(device);
        }

        public override void DrawAsUnclicked()
        {
            DrawAllButtonsAsUnclicked();
            DrawAllLedsOff();
            DrawAllSensorsAsUnclicked();
            Background = defaultBackground;
        }

        public override void DrawAsClicked()
        {
            Background = defaultBackground;
        }
    }
}
