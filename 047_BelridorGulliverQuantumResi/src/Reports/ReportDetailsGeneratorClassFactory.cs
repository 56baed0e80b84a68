/*
 * Picks the report details generator for the current user: the LSI one when the user's channel
 * types pass IsOnlyLSIChannel, otherwise the default one.
 */
using Belridor.Gulliver.Infrastructure.myBelridorService;

namespace Belridor.Gulliver.QuantumResi.Reports;

public static class ReportDetailsGeneratorClassFactory
{
    public static IReportDetailsGenerator GetReportDetailsGenerator()
    {
        if (UserManager.Instance.GetCurrentUser().ChannelTypes.IsOnlyLSIChannel())
        {
            return new LSIReportDetailsGenerator();
        }
        return new DefaultReportDetailsGenerator();
    }
}
