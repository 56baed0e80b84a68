/*
 * Shows the row's Fixture cell beneath a translated fixture-type header. The column is sized from
 * the header plus 30 and does not shrink between calls.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring fixture.
    /// </summary>
    public class WiringFixtureAccessor : ReportColumnAccessor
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
                return VisualIdManager.GetManager().GetString(I18NStringKey.FIXTURE_TYPE_TEXT, ReportUtilities.ReportCultureInfo);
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
            // Returns the Fixture cell for a DataRow and null otherwise; a row that lacks that
            // column throws from the indexer instead of returning null.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["Fixture"];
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
            // calculate Width required by this column, add extra padding.
            double reqWidth = ReportUtility.GetTextWidth(Name);
            // A header measuring 100 needs 130.
            reqWidth += 30;

            // columnWidth starts at 0, so the first call always stores the requirement; later
            // calls replace it only with a larger value.
            if (columnWidth < reqWidth)
            {
                columnWidth = reqWidth;
            }

            return new GridLength(columnWidth);
        }
        #endregion
    }
}
