/*
 * Shows the initials column of the myRoom checklist, using the base accessor's text lookup in a
 * fixed 80-pixel column that ignores GridWidth.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    internal class PreStartupCheckListInitialsColumnAccessor : PreStartupmyRoomPlusColumnAccessor
    {
        public PreStartupCheckListInitialsColumnAccessor(string columnName, bool isColumnHeader) : base(columnName, isColumnHeader)
        {
        }
        public override GridLength GetColumnWidth(object parameter)
        {
            return new GridLength( 80);
        }
    }
}
