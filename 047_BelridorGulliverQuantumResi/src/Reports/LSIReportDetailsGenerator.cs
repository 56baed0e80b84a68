/*
 * The maker's details on the reports of a user whose channels are LSI only (ReportDetailsGeneratorClassFactory): as
 * the default ones, but with the full address string, the one the one-line drawing's title block prints for these
 * users (058 DSizeDrawingHelper).
 */
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    public class LSIReportDetailsGenerator : DefaultReportDetailsGenerator
    {
        public override string GetAddress()
        {
            return VisualIdManager.GetManager().GetString(I18NStringKey.AddressText, ReportUtilities.ReportCultureInfo);
        }
    }
}
