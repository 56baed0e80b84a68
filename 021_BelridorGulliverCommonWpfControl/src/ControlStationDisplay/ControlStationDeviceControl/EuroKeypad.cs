/*
 * Draws the European keypad at a fixed 3.375 size. Draw stores the gang reduction, narrows the
 * width by it, draws the opening, and adds an infrared window only when the model reports one.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    internal class EuroKeypad : ControlStationDeviceControl
    {
        private OpeningType openingType;

        public EuroKeypad(OpeningType openingType) : base(3.375, 3.375)
        {
            this.openingType = openingType;
        }

        public override void Draw(double gangableWidth)
        {
            this.gangableWidth = gangableWidth;
            // The gang width is subtracted before scaling, so a gangableWidth of 0.375 gives a 3.0
            // width.
            Width = ScreenDpiInfo.CalculateDpiX((Convert.ToDouble(3.375)) - gangableWidth);

            DrawOpening();

            if (DeviceInfo.ModelInfo.HasIRButton)
            {
                IRWindow(2.0625, 1.875);
            }
        }
    }
}
