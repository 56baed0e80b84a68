/*
 * Shows the date column of the myRoom checklist at a fixed 80 pixels, the same as initials,
 * ignoring GridWidth. Values come from the named DataRow column as text.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    internal class PreStartupCheckListDateAccessor : PreStartupmyRoomPlusColumnAccessor
    {
        public PreStartupCheckListDateAccessor(string columnName, bool isColumnHeader) : base(columnName, isColumnHeader)
        {
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength( 80);
        }
    }
}
