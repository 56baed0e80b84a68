/*
 * Shows a wall-mount occupancy sensor by taking the Viewbox resource of that name from
 * TryFindResource, sizing it to this control's Width and Height and adding it as a child;
 * gangableWidth is not read.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.CommonWpfControls.ControlStationDisplay.ControlStationDeviceControl
{
    class RFWallMountOccupancySensor : ControlStationDeviceControl
    {
        public RFWallMountOccupancySensor() : base(2.89, 4)
        {
        }

        public override void Draw(double gangableWidth)
        {
            Viewbox RFWallMountOccupancySensor = TryFindResource("RFWallMountOccupancySensor") as Viewbox;
            RFWallMountOccupancySensor.Width = Width;
            RFWallMountOccupancySensor.Height = Height;
            Children.Add(RFWallMountOccupancySensor);
        }
    }
}
