/*
 * Supplies the controllable-output column of the DMX channel report: a localized header, the row's
 * ControllableOutput value and an Auto width. Its pixel width is held in Width instead, which the
 * report document sets to the space left after the fixed channel columns.
 */
using RuntimeReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    //<summary>
    //    Column accessor for the controllable output of a DMX channel report row
    //</summary>
    public class DMXChannelReportControllableOutputAccessor : ReportColumnAccessor
    {

        /// <summary>
        /// Get Name
        /// </summary>
        public override string Name
        {
            // The header text is looked up on every read in the report culture, so it follows that
            // culture rather than the UI's.
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.ControlableOutputsHeaderReportColumn, ReportUtilities.ReportCultureInfo); }
        }

        /// <summary>
        /// Gets or set the width.
        /// </summary>
        public double Width
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the value of the Desired Row
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Any input that is not a DMX channel report row, including null, yields null.
            var row = parameter as RuntimeReports.ReportDataSet.DMXChannelReportRow;
            if (row != null)
            {
                return row.ControllableOutput;
            }
            return null;
        }

        /// <summary>
        /// Returns column width
        /// </summary>
        /// <param name="parameter">Parameter</param>
        /// <returns>Column width</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // Auto marks this as the flexible column, and the document skips it when subtracting
            // fixed widths.
            return GridLength.Auto;
        }
    }
}
