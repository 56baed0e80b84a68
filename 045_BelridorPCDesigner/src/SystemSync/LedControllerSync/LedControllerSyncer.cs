/*
 * Routes each staged LED controller entry in a sync batch to deletion, attachment of a new
 * controller, or update of an existing one. Deleted entries go to DomainObjectDeleter. Other
 * entries are cast to StagedLedController and split on IsNewObject: new ones go to
 * LedControllerCreator, and existing ones are fetched and passed to LedControllerPropertySetter.
 * The loader and diagnostic collector given to the constructor are shared with every helper. A
 * failure inside the try is recorded, and the loop moves on to the next entry.
 */
using System;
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
using System.Collections.Generic;

namespace Belridor.PCDesigner.SystemSync.LedControllerSync
{
    [BelridorLogging]
    internal sealed class LedControllerSyncer : IDomainObjectSyncer
    {
        private IDomainObjectLoader loader;
        private IDiagnosticCollector diagnosticCollector;

        public LedControllerSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            loader = domainObjectLoader;
            this.diagnosticCollector = diagnosticCollector;
        }

        public void Sync(IEnumerable<IStagedObject> stagedObjects)
        {
            foreach (IStagedObject stagedObject in stagedObjects)
            {
                // Constructing the deleter is the only step taken for a deleted entry, and the
                // instance is not kept. This branch sits outside the try, so its exceptions are
                // not recorded here.
                if (stagedObject is DeletedStagedObject)
                {
                    new DomainObjectDeleter(stagedObject as DeletedStagedObject, loader, diagnosticCollector);
                }
                else
                {
                    // Every non-deleted entry must be a StagedLedController. The cast comes before
                    // the try, so any other type ends the whole loop with an InvalidCastException.
                    StagedLedController stagedLedController = (StagedLedController)stagedObject;
                    try
                    {
                        if (stagedLedController.IsNewObject)
                        {
                            CreateLedController(stagedLedController);
                        }
                        else
                        {
                            UpdateLedController(stagedLedController);
                        }
                    }
                    catch (Exception error)
                    {
                        // This catch mainly sees what the update path throws, such as setter
                        // failures. The creator catches and records its own errors.
                        Log.LogError(error);
                        diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedLedController, ObjectType.LedController, error));
                    }
                }
            }
        }

        private void UpdateLedController(StagedLedController stagedLedController)
        {
            // The lookup uses the staged ObjectId, so this path relies on the domain object
            // already carrying that id.
            var ledController = (LedController)loader.Fetch(stagedLedController.ObjectId, ObjectType.LedController);
            if (ledController == null)
            {
                // A missing controller counts only as recoverable. It is reported and the entry is
                // skipped, with no attempt to create it.
                diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedLedController>(stagedLedController, ObjectType.LedController));
                return;
            }
            LedControllerPropertySetter.SetAll(ledController, stagedLedController, diagnosticCollector);
        }

        private void CreateLedController(StagedLedController stagedLedController)
        {
            LedControllerCreator.Create(stagedLedController, loader, diagnosticCollector);
        }

        private static ILogger<LedControllerSyncer> Log => BelridorLogging<LedControllerSyncer>.Log;
    }
}
