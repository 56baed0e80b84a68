/*
 * Shows a check column in the myRoom checklist. Only the width differs from the base accessor: it
 * is always Auto, so the column fits its widest cell and GridWidth has no effect.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.QuantumResi.Reports
{    
    internal class PreStartupCheckListCheckAccessor: PreStartupmyRoomPlusColumnAccessor 
    {        
        public PreStartupCheckListCheckAccessor(string columnName, bool isColumnHeader): base(columnName, isColumnHeader)
        {
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(1.0, GridUnitType.Auto); 
        }
    }
}
