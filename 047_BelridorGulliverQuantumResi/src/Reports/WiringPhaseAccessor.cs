/*
 * Shows the row's Phase cell under a translated header in a fixed column 25 units wide, whatever
 * the header's length.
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
    /// Wiring's Phase class
    /// </summary>
    public class WiringPhaseAccessor : ReportColumnAccessor
    {
        #region "properties"

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.PHASE_LBL_TEXT, ReportUtilities.ReportCultureInfo);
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
            // The as-cast makes null and any non-DataRow input return null instead of throwing; a
            // row with no Phase column would still throw from the indexer.
            DataRow dataRow = parameter as DataRow;
            if (dataRow != null)
            {
                return dataRow["Phase"];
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
            // This width is not measured from the header, unlike most wiring columns, so a long
            // translated header gets no extra room.
            return new GridLength(25);
        }

        #endregion
    }
}
