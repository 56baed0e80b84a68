/*
 * Shows the row's Feed cell under a translated header. The column is sized from the header text
 * plus 30, and this instance keeps the widest result it has computed.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring feed.
    /// </summary>
    public class WiringFeedAccessor : ReportColumnAccessor
    {
        #region "properties"
        /// <summary>
        /// The column width.
        /// </summary>
        private double columnWidth;

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.WIRING_COLUMN_HEADER_FEED_NUM, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width { get; set; }

        #endregion

        #region "Public Methods"
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Only a DataRow yields a value; null or any other object yields null, and the Feed
            // cell is returned as stored.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["Feed"];
            }

            return null;
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // calculate Width required by this column, add extra padding.
            double reqWidth = ReportUtility.GetTextWidth(Name);
            // A header width of 45 gives 75; once columnWidth reaches 75, a later and narrower
            // measurement does not shrink it.
            reqWidth += 30;

            // The header is looked up again on every call, so a change of
            // ReportUtilities.ReportCultureInfo can change the measured width, but a narrower
            // result never replaces a wider stored one.
            if (columnWidth < reqWidth)
            {
                columnWidth = reqWidth;
            }

            return new GridLength(columnWidth);
        }

        #endregion
    }
}
