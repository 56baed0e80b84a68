/*
 * Supplies the narrow first column of the RFI report, printing each row's RFIID value beside the
 * question text, with no column heading.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class RFISerialNumberColumnAccessor : ReportColumnAccessor
    {
        #region Properties :: PUBLIC

        public override string Name
        {
            get
            {
                // A name is set, but both GetIfColumnHeaderRequired overloads return false, so no
                // header is requested for this column.
                return "Questions";
            }
        }
        public override bool GetIfColumnHeaderRequired()
        {
            return false;
        }

        public override bool GetIfColumnHeaderRequired(ReportGroupBy reportGroupBy)
        {
            return false;
        }
        #endregion

        #region Methods :: PUBLIC

        public override string Style
        {
            get
            {
                return "DataCellBaseStyle";
            }
        }

        public override object GetValue(object parameter)
        {
            // Anything other than a DataRow yields null. A DataRow without an RFIID column makes
            // the indexer throw.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["RFIID"];
            }
            return null;
        }

        public override GridLength GetColumnWidth(object parameter)
        {
            // Fixed width of 40 for every row.
            return new GridLength(40);
        }

        public override Thickness Margin(object parameter)
        {
            return new Thickness(15, 3, 0, 0);
        }
        #endregion
    }
}
