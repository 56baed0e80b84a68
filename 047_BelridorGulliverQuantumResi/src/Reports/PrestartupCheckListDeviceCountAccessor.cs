/*
 * Shows a device count column for the myRoom checklist, with its own alignment and width rules on
 * top of the base accessor.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.QuantumResi.Reports
{    
    internal class PreStartupCheckListDeviceCountAccessor: PreStartupmyRoomPlusColumnAccessor 
    {        
        public PreStartupCheckListDeviceCountAccessor(string columnName, bool isColumnHeader): base(columnName, isColumnHeader)
        {
        }
        public override TextAlignment GetTextAlignment()
        {
            // Counts are centered in data cells while the header stays left-aligned;
            // CellTextAlignment is not consulted.
            if(!this.IsColumnHeader)
            {
                return TextAlignment.Center;
            }
            else
            {
                return TextAlignment.Left;
            }
        }

        
        public override GridLength GetColumnWidth(object parameter)
        {
            // An unset GridWidth (0) gives 140 pixels.
            if (this.GridWidth == 0)
            {
                return new GridLength(140, GridUnitType.Pixel);                
            }
            else
            {
                return new GridLength(this.GridWidth, GridUnitType.Pixel);
            }
        }


    }
}
