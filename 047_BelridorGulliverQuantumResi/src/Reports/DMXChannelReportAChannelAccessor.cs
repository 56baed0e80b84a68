/*
 * Supplies the A channel column of the DMX channel report: a localized header, the row's AChannel
 * value and a fixed width. The report document subtracts that width from the controllable-output
 * column, so changing it also changes how much room the output text gets.
 */
using RuntimeReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    //<summary>
    //    Column accessor for the A channel of a DMX channel report row
    //</summary>
    public class DMXChannelReportAChannelAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Together with the B and C columns, which have the same width, the three channel columns
        /// take 360 of the content width.
        /// </summary>
        private const int AChannelWidth = 120;

        /// <summary>
        /// Get Name
        /// </summary>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.DMXChannelReportAChannelHeader, ReportUtilities.ReportCultureInfo); }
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
            // Any input that is not a DMX channel report row, including null, gives null.
            var row = parameter as RuntimeReports.ReportDataSet.DMXChannelReportRow;
            if (row != null)
            {
                return row.AChannel;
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
            // The same fixed width is returned whatever the parameter is, which is why the
            // document can call this with null.
            return new GridLength(AChannelWidth);
        }
    }
}
