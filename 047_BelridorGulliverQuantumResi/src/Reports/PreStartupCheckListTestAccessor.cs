/*
 * Shows a test column in the myRoom checklist, reading its named DataRow column as text through
 * the base accessor. It sizes to content with an Auto width that ignores GridWidth.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


namespace Belridor.Gulliver.QuantumResi.Reports
{    
    internal class PreStartupCheckListTestAccessor: PreStartupmyRoomPlusColumnAccessor 
    {       
        public PreStartupCheckListTestAccessor(string columnName, bool isColumnHeader): base(columnName, isColumnHeader)
        {
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength(1.0, GridUnitType.Auto); 
        }
    }
}
