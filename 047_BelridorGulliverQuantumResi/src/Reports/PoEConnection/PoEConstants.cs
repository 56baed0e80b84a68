/*
 * Holds fixed ids for the page, legend and cloud data, plus the localized notes header.
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public static class PoEConstants
    {
        public const uint PoEPageDataId = 0;
        public const uint PoELegendDataId = 1;
        public const uint PoECloudId = 2;
        /// <summary>
        /// Computed once when the type initializes and upper-cased with the report culture in
        /// effect at that moment.
        /// </summary>
        public static string NoteHeader = VisualIdManager.GetManager().GetString(I18NStringKey.StringRess_Reports_PoEReport_Notes, ReportUtilities.ReportCultureInfo).ToUpper(ReportUtilities.ReportCultureInfo);
    }
}
