/*
 * Inherits all row values, kit labelling and width logic from WiringSerialNumberAccessor and
 * overrides only the header, with the same string key as WiringBreakerNumberAccessor, so both
 * columns show the same heading.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports 
{
    /// <summary>
    /// Wiring's Output number class
    /// </summary>
    public class WiringOutputNumberAccessor : WiringSerialNumberAccessor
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
