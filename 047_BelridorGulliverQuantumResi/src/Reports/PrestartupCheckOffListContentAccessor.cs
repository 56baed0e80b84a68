/*
 * Supplies the main text column of the check-off list, returning each row's "Content" value as a
 * string. Header and data instances read the same column and differ only in cell style.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Data;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class PreStartupCheckOffListContentAccessor: ReportColumnAccessor
    {
        private readonly bool IsColumnHeader;
        private const string Content = "Content";

        public PreStartupCheckOffListContentAccessor(bool isColumnHeader)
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
                // Data cells here always use the content column style, rather than falling back to
                // the base style as the sibling accessors do.
                return "CheckOffListContentColumnStyle";
            }
        }

        public override object GetValue(object parameter)
        {
            DataRow row = parameter as DataRow;
            if (row != null)
            {
                return row[Content].ToString();
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto width, so the column sizes itself to its widest text.
            return new GridLength(1.0, GridUnitType.Auto); 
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
