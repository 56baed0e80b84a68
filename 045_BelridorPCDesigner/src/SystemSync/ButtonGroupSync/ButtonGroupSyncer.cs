/*
 * Routes each staged button group in a batch to deletion, creation or update. Deleted entries go
 * to DomainObjectDeleter and new objects go to ButtonGroupCreator. Existing ones are fetched by
 * ObjectId and passed to ButtonGroupPropertySetter. All three paths share the loader and
 * diagnostic collector given to the constructor.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using System.Collections.Generic;

namespace Belridor.PCDesigner.SystemSync.ButtonGroupSync
{
    [BelridorLogging]
    internal sealed class ButtonGroupSyncer : IDomainObjectSyncer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private readonly IDomainObjectLoader domainObjectLoader;
        private readonly IDiagnosticCollector diagnosticCollector;

        public ButtonGroupSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            this.domainObjectLoader = domainObjectLoader;
            this.diagnosticCollector = diagnosticCollector;
        }

        public void Sync(IEnumerable<IStagedObject> stagedObjects)
        {
            foreach (var stagedObject in stagedObjects)
            {
                if (stagedObject is DeletedStagedObject stagedObjectToDelete)
                {
                    // The deleter instance is discarded, so only its constructor is invoked;
                    // continue then skips the button-group handling.
                    _ = new DomainObjectDeleter(stagedObjectToDelete, domainObjectLoader, diagnosticCollector);
                    continue;
                }

                // Every entry that is not a deletion must be a StagedButtonGroup. This cast sits
                // outside the try, so a mismatch escapes Sync instead of becoming a diagnostic.
                var stagedButtonGroup = (StagedButtonGroup)stagedObject;
                
                // Per-item try: a failing button group records an ObjectSyncFailedError, and the
                // loop moves on to the next entry.
                try
                {
                    if (stagedButtonGroup.IsNewObject)
                    {
                        CreateButtonGroup(stagedButtonGroup);
                        continue;
                    }

                    UpdateButtonGroup(stagedButtonGroup);
                }
                catch (System.Exception ex)
                {
                    Log.LogError(ex);
                    diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedButtonGroup, ObjectType.ButtonGroup, ex));
                }
            }
        }

        private void UpdateButtonGroup(StagedButtonGroup stagedButtonGroup)
        {
            var existingButtonGroup = (ButtonGroup)domainObjectLoader.Fetch(stagedButtonGroup.ObjectId, ObjectType.ButtonGroup);
            // A missing target on update is only a recoverable error, and its properties are
            // skipped. Exceptions from SetAll on this path are caught by Sync, whereas the create
            // path records them itself.
            if (existingButtonGroup == null)
            {
                diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedButtonGroup>(stagedButtonGroup, ObjectType.ButtonGroup));
                return;
            }
            ButtonGroupPropertySetter.SetAll(existingButtonGroup, stagedButtonGroup, diagnosticCollector);
        }

        private void CreateButtonGroup(StagedButtonGroup stagedButtonGroup)
        {
            ButtonGroupCreator.Create(stagedButtonGroup, domainObjectLoader, diagnosticCollector);
        }

    }
}
