/*
 * Device control sized by the base constructor with 4 and 3, with nothing else.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    internal class RadioRA2VCRX : ControlStationDeviceControl
    {
        public RadioRA2VCRX()
            : base(4, 3)
        {
        }

        /// <summary>
        /// Draws the device's opening (its OpeningType and class give the panel), shifted left by
        /// the gangable width.
        /// </summary>
        public override void Draw(double gangableWidth)
        {
            this.gangableWidth = gangableWidth;
            DrawOpening();
        }
    }
}
