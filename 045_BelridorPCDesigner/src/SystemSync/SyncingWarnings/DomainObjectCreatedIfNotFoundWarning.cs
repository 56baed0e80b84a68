/*
 * Warning that a domain object of the given type and ID was missing and was created at the
 * recorded path instead. Logging writes all three values at warning level with a ProcSync prefix.
 */
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.PCDesigner.SystemSync.SyncingWarnings;

[BelridorLogging]
public record DomainObjectCreatedIfNotFoundWarning<T>(T ObjectId, ObjectType ObjectType, string ObjectPath) : IWarning
{
    private static ILogger<DomainObjectCreatedIfNotFoundWarning<T>> Log => BelridorLogging<DomainObjectCreatedIfNotFoundWarning<T>>.Log;

    public void LogWarning()
    {
        Log.LogWarning(
            "ProcSync | Domain Object of type {ObjectType} with object ID {ObjectId} not found, so created at {ObjectPath}",
            ObjectType, ObjectId, ObjectPath);
    }
}
