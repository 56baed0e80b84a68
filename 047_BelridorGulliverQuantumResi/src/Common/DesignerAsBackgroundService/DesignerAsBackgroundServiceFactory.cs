/*
 * Chooses the background operation from the command-line flags, each matched case-insensitively
 * against a whole argument, and builds it with the shared UserManager instance. When several flags
 * are present, the first in the order -rt, -rop, -report, -rqsf, -rorm wins; for example "-report
 * -rt" yields a remote transfer. With none of them present it returns null.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.QuantumResi.Reports;
using Belridor.Gulliver.QuantumResi.Transfer;

namespace Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;

internal static class DesignerAsBackgroundServiceFactory
{
    public static DesignerAsBackgroundServiceBase GetDesignerBackgroundService(string[] args)
    {
        bool isRemoteTransferViaBackgroundService = args.Contains("-rt", StringComparer.OrdinalIgnoreCase);
        bool isRemoteOnPremUploadViaBackgroundService = args.Contains("-rop", StringComparer.OrdinalIgnoreCase);
        bool isReportPDFGenerateViaBackgroundService = args.Contains("-report", StringComparer.OrdinalIgnoreCase);
        // A flag with a value attached, such as "-rqsf=1", matches none of these checks.
        bool isQSFirmwareUpgradeViaBackgroundService = Array.Exists(args, a => a.ToLower().Equals("-rqsf"));
        bool isUploadToBelridorConnectFromServerMode = args.Contains("-rorm", StringComparer.OrdinalIgnoreCase);

        if (isRemoteTransferViaBackgroundService)
        {
            return new RemoteTransferViaBackgroundService(args, UserManager.Instance);
        }

        if (isRemoteOnPremUploadViaBackgroundService)
        {
            return new RemoteOnPremUploadViaBackgroundService(args, UserManager.Instance);
        }

        if (isReportPDFGenerateViaBackgroundService)
        {
            return new ReportPDFGenerateViaBackgroundService(args, UserManager.Instance);
        }

        if (isQSFirmwareUpgradeViaBackgroundService)
        {
            return new QSFirmwareUpgradeViaBackgroundService(args, UserManager.Instance);
        }

        if (isUploadToBelridorConnectFromServerMode)
        {
            return new BulkMigrationToBelridorConnectFromServerModeViaBackgroundService(args, UserManager.Instance);
        }
        else
        {
            return null;
        }
    }
}
