/*
 * Device control sized by the base constructor with 4 and 3. It records a button count: 5 by
 * default, or the length of the model's ButtonInfoList.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    internal class PICOseeTouchKeypad : ControlStationDeviceControl
    {
        private int numberOfButtons;

        public PICOseeTouchKeypad()
            : base(4, 3)
        {
            numberOfButtons = 5;
        }

        public PICOseeTouchKeypad(ModelInfo deviceModelInfo)
            : base(4, 3)
        {
            numberOfButtons = deviceModelInfo.ButtonInfoList.Count;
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
