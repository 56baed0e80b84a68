/*
 * Shows a device wiring column whose width the caller can fix through GridWidth.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{    
    internal class PreStartupChecklistDeviceWiringAccessor : PreStartupmyRoomPlusColumnAccessor
    {        
        public PreStartupChecklistDeviceWiringAccessor(string columnName, bool isColumnHeader) : base(columnName, isColumnHeader)
        {
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // A GridWidth of 0, the base default, means Auto sizing to content. Any other value is
            // a pixel width, so a GridWidth of 200 gives 200 pixels.
            if (this.GridWidth == 0)
            {
                return new GridLength(1.0, GridUnitType.Auto);
            }
            else
            {
                return new GridLength(this.GridWidth, GridUnitType.Pixel);
            }
        }
    }
}
