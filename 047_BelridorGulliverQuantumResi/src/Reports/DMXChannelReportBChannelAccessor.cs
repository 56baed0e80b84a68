/*
 * Supplies the B channel column of the DMX channel report: a localized header, the row's BChannel
 * value and a fixed width. The report document subtracts that width from the controllable-output
 * column, so raising it narrows the space left for the output text.
 */
using RuntimeReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    //<summary>
    //    Column accessor for the B channel of a DMX channel report row
    //</summary>
    public class DMXChannelReportBChannelAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Matches the A and C widths; the three channel columns together take 360 of the content
        /// width.
        /// </summary>
        private const int BChannelWidth = 120;

        /// <summary>
        /// Get Name
        /// </summary>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.DMXChannelReportBChannelHeader, ReportUtilities.ReportCultureInfo); }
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
                return row.BChannel;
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
            // The fixed width does not depend on the parameter, so the document's call with null
            // still returns the width.
            return new GridLength(BChannelWidth);
        }
    }
}
