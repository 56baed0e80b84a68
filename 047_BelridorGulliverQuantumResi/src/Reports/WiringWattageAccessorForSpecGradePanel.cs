/*
 * Reuses WiringWattageAccessor's Wattage value, WattageCellStyle and growing width, and changes
 * only the header to a different translated string. The inherited GetColumnWidth measures that
 * string because Name is virtual.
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
    public class WiringWattageAccessorForSpecGradePanel : WiringWattageAccessor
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
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.WIRING_COLUMN_HEADER_WATT_NUM, ReportUtilities.ReportCultureInfo);
            }
        }
        #endregion
    }
}
