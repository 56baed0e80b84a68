/*
 * Warning recorded when no database modification was found; logging it writes an information-level
 * line, not a warning-level one.
 */
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SyncingWarnings;

[BelridorLogging]
public record NoModificationFoundWarning : IWarning
{
    private static ILogger<NoModificationFoundWarning> Log => BelridorLogging<NoModificationFoundWarning>.Log;

    public void LogWarning()
    {
        Log.LogInformation("No db modification found.");
    }
}
