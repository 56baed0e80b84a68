/*
 * Supplies the narrow item-number column of the check-off list. One class serves two roles, chosen
 * at construction. A header instance shows the row's "Item" text with the column-header style,
 * while a data instance shows "SerialNumber" with the base style.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PreStartupCheckOffListSerialNumberAccessor: ReportColumnAccessor
    {
        private const string SerialNumber  = "SerialNumber";
        private const string Item = "Item";
        private readonly bool IsColumnHeader;

        public PreStartupCheckOffListSerialNumberAccessor(bool isColumnHeader)
        {
            IsColumnHeader = isColumnHeader;
        }
        public override string Style
        {
            get
            {
                if (IsColumnHeader)
                {
                    return "PreStartUpChecklistReportColumnStyle";
                }
                return base.Style;
            }
        }

        public override string Name
        {
            get
            {
                return SerialNumber;
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                // Header instances read a different column, so the header row's data must carry an
                // "Item" value, while data rows must carry "SerialNumber".
                if (IsColumnHeader)
                {
                    return row[Item].ToString();
                }
                return row[SerialNumber].ToString();
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {            
            // A fixed width of 50 pixels, since GridLength's single-value constructor uses pixel
            // units.
            return new GridLength( 50);
        }

        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }
    }
}
