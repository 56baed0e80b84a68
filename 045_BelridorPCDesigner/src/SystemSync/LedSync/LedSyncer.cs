/*
 * Routes each staged indicator entry to deletion, creation or update, so one call can process a
 * mixed batch. Deleted entries go to DomainObjectDeleter. All other entries are treated as
 * StagedLed and sent by IsNewObject either to LedCreator or to an in-place update through
 * LedPropertySetter. Exceptions are caught per entry, logged and recorded as non-recoverable sync
 * failures, so the remaining entries still run.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.LedSync
{
    [BelridorLogging]
    internal sealed partial class LedSyncer : IDomainObjectSyncer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private IDomainObjectLoader domainObjectLoader;
        private IDiagnosticCollector diagnosticCollector;

        public LedSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            this.domainObjectLoader = domainObjectLoader;
            this.diagnosticCollector = diagnosticCollector;
        }

        public void Sync(IEnumerable<IStagedObject> stagedObjects)
        {
            foreach (var stagedObj in stagedObjects)
            {
                if (stagedObj is DeletedStagedObject deletedObj)
                {
                    // The deleter is constructed and not kept, and the Led handling for this entry
                    // is skipped.
                    new DomainObjectDeleter(deletedObj, domainObjectLoader, diagnosticCollector);
                    continue;
                }

                // This cast sits outside the try, so an entry that is neither deleted nor a
                // StagedLed throws out of Sync and stops the rest of the batch.
                StagedLed stagedLed = (StagedLed)stagedObj;
                try
                {
                    if (stagedLed.IsNewObject)
                    {
                        CreateLed(stagedLed);
                    }
                    else
                    {
                        UpdateLed(stagedLed);
                    }
                }
                catch (Exception ex)
                {
                    Log.LogError(ex);
                    diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedLed, ObjectType.Led, ex));
                }
            }
        }

        private void UpdateLed(StagedLed stagedLed)
        {
            // An existing Led is fetched by its own staged ObjectId, unlike creation, which goes
            // through the parent device. A missing Led is a recoverable error, and nothing is
            // changed.
            Led? led = (Led?)domainObjectLoader.Fetch(stagedLed.ObjectId, ObjectType.Led);
            if (led == null)
            {
                diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedLed>(stagedLed, ObjectType.Led));
                return;
            }

            LedPropertySetter.SetAll(led, stagedLed, diagnosticCollector);
        }

        private void CreateLed(StagedLed stagedLed)
        {
            LedCreator.Create(stagedLed, domainObjectLoader, diagnosticCollector);
        }
    }
}
