/*
 * Supplies the notes column of the check-off list, returning each row's "Notes" value as text. The
 * constructor flag only chooses the cell style: the column-header style for header instances and
 * the base style otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PreStartupCheckOffListNotesAccessor: ReportColumnAccessor
    {
        private readonly bool IsColumnHeader;
        private const string Notes = "Notes";

        public PreStartupCheckOffListNotesAccessor(bool isColumnHeader)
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

        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            // Header rows and data rows both read the "Notes" column.
            if (row != null && row[Notes] != null )
            {
                return row[Notes].ToString();
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed at 300 pixels, the widest fixed column in this list; the Auto-sized Content
            // column takes only what its text needs.
            return new GridLength(300);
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
