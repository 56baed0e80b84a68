/*
 * Shows the row's FeedType cell under a translated header and always leaves the column width to
 * the grid's automatic sizing.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring feed type.
    /// </summary>
    public class WiringFeedTypeAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.FEEDTYPE_LBL_TEXT, ReportUtilities.ReportCultureInfo); }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width { get; set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            // Only a DataRow produces a value; every other input, null included, returns null.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["FeedType"];
            }

            return null;
        }

        /// <summary>
        /// Gets the width of the column.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>GridLength.</returns>
        public override GridLength GetColumnWidth(object parameter)
        {
            // GridLength.Auto sizes the column to its content, so the header is not measured and
            // no width is stored between calls.
            return GridLength.Auto;
        }

        #endregion Public Methods
    }
}
