/*
 * Supplies the C channel column of the DMX channel report: a localized header, the row's CChannel
 * value and a fixed width. The report document subtracts that width from the controllable-output
 * column, so a wider C column means less room for the output text.
 */
using RuntimeReports = Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports.RuntimeReports;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.Reports.DomainObjectReports;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    //<summary>
    //    Column accessor for the C channel of a DMX channel report row
    //</summary>
    public class DMXChannelReportCChannelAccessor : ReportColumnAccessor
    {
        /// <summary>
        /// Equal to the A and B widths; all three channel columns together use 360 of the content
        /// width.
        /// </summary>
        private const int CChannelWidth = 120;

        /// <summary>
        /// Get Name
        /// </summary>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.DMXChannelReportCChannelHeader, ReportUtilities.ReportCultureInfo); }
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
                return row.CChannel;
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
            // Returned regardless of the parameter, so the document can ask for it with null when
            // it computes the output column's width.
            return new GridLength(CChannelWidth);
        }
    }
}
