/*
 * Shows a ceiling-mount occupancy sensor by taking the Viewbox resource of that name from
 * TryFindResource, sizing it to this control's Width and Height and adding it as a child;
 * gangableWidth is not read.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    class RFCeilingMountOccupancySensor : ControlStationDeviceControl
    {
        public RFCeilingMountOccupancySensor() : base(4, 4)
        {
        }

        public override void Draw(double gangableWidth)
        {
            Viewbox RFCeilingMountOccupancySensor = TryFindResource("RFCeilingMountOccupancySensor") as Viewbox;
            RFCeilingMountOccupancySensor.Width = Width;
            RFCeilingMountOccupancySensor.Height = Height;
            Children.Add(RFCeilingMountOccupancySensor);
        }
    }
}
