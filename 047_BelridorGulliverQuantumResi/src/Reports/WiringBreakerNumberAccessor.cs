/*
 * Reuses the serial number column's values, kit-based labels and growing width, and supplies only
 * a translated header, which the inherited GetColumnWidth measures through the virtual Name.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports 
{
    /// <summary>
    /// Wiring's Breaker number class
    /// </summary>
    public class WiringBreakerNumberAccessor : WiringSerialNumberAccessor
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.WIRING_COLUMN_HEADER_NUMBER_NUM, ReportUtilities.ReportCultureInfo);
            }
        }
    }
}
