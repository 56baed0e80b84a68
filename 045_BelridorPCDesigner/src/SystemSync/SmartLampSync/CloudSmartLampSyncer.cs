/*
 * Processes a batch of staged smart-lamp entries one by one. Deleted entries go to the
 * domain-object deleter, and every other entry is created through SmartLampCreator. A failure on
 * one entry is logged and recorded as an ObjectSyncFailedError, and the loop moves on to the next
 * entry.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.SmartLampSync;

[BelridorLogging]
sealed class CloudSmartLampSyncer : IDomainObjectSyncer
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    IDomainObjectLoader domainObjectLoader;
    SystemSyncCommon.IDiagnosticCollector diagnosticCollector;

    public CloudSmartLampSyncer(
        IDomainObjectLoader domainObjectLoader,
        SystemSyncCommon.IDiagnosticCollector diagnosticCollector)
    {
        this.domainObjectLoader = domainObjectLoader;
        this.diagnosticCollector = diagnosticCollector;
    }

    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (var stagedObject in stagedObjects)
        {
            if (stagedObject is ObjectSyncCommon.DeletedStagedObject deviceToDelete)
            {
                // The deleter is constructed and not kept, and continue skips the creation path
                // for this entry.
                new ObjectSyncCommon.ObjectDeletion.DomainObjectDeleter(deviceToDelete, domainObjectLoader, diagnosticCollector);
                continue;
            }

            // Every entry that is not a deletion must be MatchedDeviceData. This cast sits outside
            // the try, so any other type throws out of Sync and ends the batch.
            var stagedSmartLamp = (SyncFromCloud.MatchedDeviceData)stagedObject;
            try
            {
                CreateSmartLamp(stagedSmartLamp);
            }
            catch(Exception ex)
            {
                Log.LogError(ex);
                diagnosticCollector.AddNonRecoverableError(
                    new SyncingErrors.ObjectSyncFailedError(stagedSmartLamp, Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SmartLamp, ex));
            }
        }
    }

    void CreateSmartLamp(SyncFromCloud.MatchedDeviceData stagedSmartLamp)
    {
        SmartLampCreator.Create(stagedSmartLamp, domainObjectLoader, diagnosticCollector);
    }
}
