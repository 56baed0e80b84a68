/*
 * Shows the row's FeedCircuit cell and sizes its column from the translated header text plus
 * padding, keeping the largest width this instance has seen.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring's FEEDCIRCUIT item class
    /// </summary>
    public class WiringFeedCircuitAccessor : ReportColumnAccessor
    {
        #region "properties"
        /// <summary>
        /// Starts at 0 and is raised only by GetColumnWidth, so it holds the widest requirement
        /// measured so far.
        /// </summary>
        private double columnWidth;
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.WIRING_COLUMN_HEADER_FEEDCIRCUIT_NUM, ReportUtilities.ReportCultureInfo); }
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
            // Null or non-DataRow input gives null; for a row the cell value is passed through
            // untouched, DBNull included.
            DataRow dataRow = parameter as DataRow;
            if (dataRow != null)
            {
                return dataRow["FeedCircuit"];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override GridLength GetColumnWidth(object parameter)
        {

            // A header measuring 70 needs 100 after the 30 of padding; if columnWidth already
            // holds 110 from an earlier call, 110 is returned instead.
            double requiredWidth = ReportUtility.GetTextWidth(Name);
            requiredWidth += 30;

            if (columnWidth < requiredWidth)
            {
                columnWidth = requiredWidth;
            }

            return new GridLength(columnWidth);
        }
        #endregion
    }
}
