/*
 * Shows the row's InterfaceQuantity cell under a translated quantity header in a column fixed at
 * 96.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring Interface Quantity.
    /// </summary>
    public class WiringInterfaceQuantityAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.PART_NUMBER_QUANTITY_HEADER_TEXT, ReportUtilities.ReportCultureInfo); }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns></returns>
        public override object GetValue(object parameter)
        {
            if (parameter is DataRow)
            {
                // The InterfaceQuantity cell is returned as stored; null or non-row input returns
                // null.
                return (parameter as DataRow)["InterfaceQuantity"];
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
            // A fixed pixel width of 96, independent of the header's measured length, so it stays
            // the same from call to call.
            return new GridLength(96);
        }

        #endregion Public Methods
    }
}
