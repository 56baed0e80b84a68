/*
 * Shows the row's ZoneNumber cell under a translated header and sizes the column from that header
 * plus 30, keeping the largest width this instance has computed.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// wiring zone number.
    /// </summary>
    public class WiringZoneNumberAccessor : ReportColumnAccessor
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
                return VisualIdManager.GetManager().GetString(I18NStringKey.ENERGY_MANAGEMENT_NUMBER_OF_ZONES_TEXT, ReportUtilities.ReportCultureInfo);
            }
        }

        #endregion

        #region "Public Methods"
        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // A DataRow yields its ZoneNumber cell as stored; null or any other type yields null.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["ZoneNumber"];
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
            // A header measuring 120 needs 150.
            reqWidth += 30;

            // The width is compared before it is assigned, so it only increases; the first call
            // raises it from 0, and a later and shorter header cannot narrow the column.
            if (columnWidth < reqWidth)
            {
                columnWidth = reqWidth;
            }

            return new GridLength(columnWidth);
        }
        #endregion
    }
}
