/*
 * Warning for a domain object that was marked for deletion but cannot be found in the designer; it
 * holds only the id and type, and LogWarning writes both at warning level.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion
{
    [BelridorLogging]
    public sealed partial record MissingDeletedDomainObjectWarning(uint ObjectId, ObjectType ObjectType) : IWarning
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        public void LogWarning()
        {
            Log.LogWarning("Could not find {ObjectType} with id = {ObjectId} in designer for deleting.", ObjectType, ObjectId);
        }
    }
}
