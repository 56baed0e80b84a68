/*
 * Shows the row's AFCI cell under a translated header in a column fixed at 60, whatever the length
 * of the header or cell text.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring AFCI.
    /// </summary>
    public class WiringAFCIAccessor : ReportColumnAccessor
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get { return VisualIdManager.GetManager().GetString(I18NStringKey.ARC_FAULT_CIRCUIT_INTERRUPTER, ReportUtilities.ReportCultureInfo); }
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
            if (parameter is DataRow)
            {
                // The AFCI cell is returned as stored; input that is not a DataRow returns null.
                return (parameter as DataRow)["AFCI"];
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
            // A fixed pixel width of 60; the header is not measured, so a longer translation does
            // not change it.
            return new GridLength(60);
        }

        #endregion Public Methods
    }
}
