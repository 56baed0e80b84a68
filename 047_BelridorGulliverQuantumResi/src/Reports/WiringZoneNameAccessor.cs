/*
 * Shows the row's ZoneName cell. Unlike the measured columns, its width is either left to the grid
 * when text wraps or taken from the Width property set from outside.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// wiring zone name.
    /// </summary>
    public class WiringZoneNameAccessor : ReportColumnAccessor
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
                return VisualIdManager.GetManager().GetString(I18NStringKey.EQUIPMENT_ZONE_TYPE, ReportUtilities.ReportCultureInfo);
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
            // Returns ZoneName for a DataRow and null for any other input, including null.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["ZoneName"];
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
            // Wrapping hands sizing to the grid through GridLength.Auto. Otherwise Width is used
            // as a pixel length, so a Width that was never assigned stays 0 and gives a zero-width
            // column; the header is never measured.
            if (IsWrapText)
            {
                return GridLength.Auto;
            }

            return new GridLength(Width);
        }

        #endregion
    }
}
