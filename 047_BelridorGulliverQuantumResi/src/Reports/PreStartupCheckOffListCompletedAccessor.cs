/*
 * Supplies the completion column of the check-off list, returning each row's "Completed" value as
 * text. The constructor flag only switches the cell to the column-header style; the value lookup
 * is the same for header and data rows. Name is left to the base accessor.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PreStartupCheckOffListCompletedAccessor: ReportColumnAccessor
    {
        private readonly bool IsColumnHeader;
        private const string Completed = "Completed"; 
        
        public PreStartupCheckOffListCompletedAccessor(bool isColumnHeader)
        {
            IsColumnHeader = isColumnHeader;
        }

        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            if (row != null && row[Completed] != null)
            {
                return row[Completed].ToString();
            }
            return null;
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

        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 80 pixels, the same width as the initials and date columns of the myRoom
            // layout.
            return new GridLength(80);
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
