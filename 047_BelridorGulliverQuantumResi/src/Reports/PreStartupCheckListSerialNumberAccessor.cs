/*
 * Numbers the myRoom checklist rows in a fixed 30-pixel column. Its text is always centered, for
 * header and data cells alike, whatever CellTextAlignment is set to.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{    
    internal class PreStartupCheckListSerialNumberAccessor: PreStartupmyRoomPlusColumnAccessor
    {        
        public PreStartupCheckListSerialNumberAccessor(string columnName, bool isColumnHeader) : base(columnName , isColumnHeader)
        {
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(30d);
        }
        
        public override TextAlignment GetTextAlignment()
        {
            return TextAlignment.Center;       
        }
    }
}
