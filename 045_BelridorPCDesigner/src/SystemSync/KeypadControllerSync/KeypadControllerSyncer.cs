/*
 * Routes each staged keypad controller entry in a sync batch to deletion, attachment of a new
 * controller, or update of an existing one. Deleted entries are handed to DomainObjectDeleter.
 * Other entries are cast to StagedButtonController and split on IsNewObject: new ones go to
 * KeypadControllerCreator, and existing ones are fetched and passed to
 * KeypadControllerPropertySetter. The loader and diagnostic collector from the constructor are
 * shared with all these helpers. A failure inside the try is logged and recorded, and the loop
 * continues.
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

namespace Belridor.PCDesigner.SystemSync.KeypadControllerSync
{
    [BelridorLogging]
    internal sealed class KeypadControllerSyncer : IDomainObjectSyncer
    {
        private IDomainObjectLoader loader;
        private IDiagnosticCollector diagnosticCollector;

        public KeypadControllerSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            loader = domainObjectLoader;
            this.diagnosticCollector = diagnosticCollector;
        }

        public void Sync(IEnumerable<IStagedObject> stagedObjects)
        {
            foreach (IStagedObject stagedObject in stagedObjects)
            {
                // Creating the deleter is all this branch does, and the instance is discarded. It
                // sits outside the try, so an exception here is not turned into a diagnostic.
                if (stagedObject is DeletedStagedObject)
                {
                    new DomainObjectDeleter(stagedObject as DeletedStagedObject, loader, diagnosticCollector);
                }
                else
                {
                    // Non-deleted entries must be StagedButtonController instances. Because the
                    // cast precedes the try, any other type aborts the loop with an
                    // InvalidCastException.
                    StagedButtonController stagedKeypadController = (StagedButtonController)stagedObject;
                    try
                    {
                        if (stagedKeypadController.IsNewObject)
                        {
                            CreateKeypadController(stagedKeypadController);
                        }
                        else
                        {
                            UpdateKeypadController(stagedKeypadController);
                        }
                    }
                    catch (Exception error)
                    {
                        // Exceptions from the update path, including setter failures, are logged
                        // and then recorded as ObjectSyncFailedError for this entry.
                        Log.LogError(error);
                        diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedKeypadController, ObjectType.KeypadController, error));
                    }
                }
            }
        }

        private void UpdateKeypadController(StagedButtonController stagedKeypadController)
        {
            // The controller is found by the staged ObjectId, so an existing entry must already be
            // bound to a domain object with that id.
            var keypadController = (KeypadController)loader.Fetch(stagedKeypadController.ObjectId, ObjectType.KeypadController);
            if (keypadController == null)
            {
                // When the controller is absent, the entry is reported as recoverable and skipped.
                // It is not created.
                diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedButtonController>(stagedKeypadController, ObjectType.KeypadController));
                return;
            }
            KeypadControllerPropertySetter.SetAll(keypadController, stagedKeypadController, diagnosticCollector);
        }

        private void CreateKeypadController(StagedButtonController stagedKeypadController)
        {
            // New controllers go through the creator, which catches and records its own failures.
            KeypadControllerCreator.Create(stagedKeypadController, loader, diagnosticCollector);
        }

        private static ILogger<KeypadControllerSyncer> Log => BelridorLogging<KeypadControllerSyncer>.Log;
    }
}
