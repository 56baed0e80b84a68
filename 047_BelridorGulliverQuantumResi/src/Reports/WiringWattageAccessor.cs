/*
 * Shows the row's Wattage cell in the WattageCellStyle style, with a column width measured from
 * the translated header plus 30 and kept as a running maximum.
 * WiringWattageAccessorForSpecGradePanel derives from this class and changes only the header,
 * which this GetColumnWidth then measures because Name is virtual.
 */
using System.Data;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Wiring Wattage Accessor.
    /// </summary>
    public class WiringWattageAccessor : ReportColumnAccessor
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
                return VisualIdManager.GetManager().GetString(I18NStringKey.QUOTE_BOM_CORE_WATTAGE, ReportUtilities.ReportCultureInfo);
            }
        }

        /// <summary>
        /// Gets the style.
        /// </summary>
        /// <value>The style.</value>
        public override string Style
        {
            get
            {
                // The spec-grade panel subclass inherits this style name unchanged.
                return "WattageCellStyle";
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
            // Null or non-row input gives null; the Wattage value is returned as stored, with no
            // formatting here.
            if (parameter is DataRow)
            {
                return (parameter as DataRow)["Wattage"];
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
            // A header measuring 75 needs 105; if columnWidth already holds 120, the call returns
            // 120.
            reqWidth += 30;

            if (columnWidth < reqWidth)
            {
                columnWidth = reqWidth;
            }

            return new GridLength(columnWidth);
        }
        #endregion
    }
}
