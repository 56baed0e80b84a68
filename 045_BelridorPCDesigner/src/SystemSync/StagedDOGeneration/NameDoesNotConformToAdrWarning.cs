/*
 * Warning record for a staged object whose name breaks the name rules. It logs the object id and
 * the name, which may be null, at Warning level.
 */
namespace Belridor.PCDesigner.SystemSync.StagedDOGeneration;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

[BelridorLogging]
public record NameDoesNotConformToAdrWarning(
    uint ObjectId,
    string? Name) : IWarning
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    public void LogWarning()
    {
        Log.LogWarning(
            "ProcSync | Staged Object with object ID {ObjectId} has invalid name {Name}",
            ObjectId,
            Name);
    }
}
