/*
 * Routes each staged button entry in a sync batch to deletion, creation or update of the matching
 * KeypadButton. Deleted entries go to DomainObjectDeleter and new ones go to KeypadButtonCreator.
 * Existing ones are fetched through the domain object loader and passed to
 * KeypadButtonPropertySetter. Failures are recorded in the shared diagnostic collector, so the
 * batch carries on past a bad entry.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.KeypadButtonSync;

[BelridorLogging]
internal sealed class KeypadButtonSyncer : IDomainObjectSyncer
{
    #region Private members

    private IDomainObjectLoader domainObjectLoader;
    private IDiagnosticCollector diagnosticCollector;

    private static ILogger<KeypadButtonSyncer> Log => BelridorLogging<KeypadButtonSyncer>.Log;

    #endregion Private members

    #region Constructor

    public KeypadButtonSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        this.domainObjectLoader = domainObjectLoader;
        this.diagnosticCollector = diagnosticCollector;
    }

    #endregion Constructor

    #region IDomainObjectSyncer

    /// <summary>
    /// Gets all the staged objects of type button and creates, updates or deletes the KeypadButton DomainObjects based on them.
    /// </summary>
    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (IStagedObject stagedObject in stagedObjects)
        {
            if (stagedObject is DeletedStagedObject deletedStagedObject)
            {
                // The deleter is given the loader and collector for the deleted entry, and the
                // create/update path below is skipped for that entry.
                new DomainObjectDeleter(deletedStagedObject, this.domainObjectLoader, this.diagnosticCollector);
                continue;
            }

            // Every entry that is not a deletion must be a StagedButton. This cast sits outside
            // the try, so an entry of another type leaves Sync instead of being recorded.
            var stagedButton = (StagedButton)stagedObject;
            try
            {
                if (stagedButton.IsNewObject)
                {
                    CreateKeypadButton(stagedButton);
                }
                else
                {
                    UpdateKeypadButton(stagedButton);
                }
            }
            catch (Exception ex)
            {
                // Any exception from creating or updating one button is logged and recorded as a
                // non-recoverable ObjectSyncFailedError, and then the loop moves on to the next
                // entry.
                Log.LogError(ex);
                diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedButton, Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Button, ex));
            }
        }
    }

    #endregion IDomainObjectSyncer

    private void UpdateKeypadButton(StagedButton stagedButton)
    {
        var watchDogTimerInfo = (KeypadButton)domainObjectLoader.Fetch(stagedButton.ObjectId, Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Button);

        // If the KeypadButton for an existing staged button cannot be fetched, this is reported as
        // a recoverable DomainObjectDoesNotExist error and the button is not recreated.
        if (watchDogTimerInfo is null)
        {
            diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedButton>(stagedButton, Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Button));
            return;
        }

        KeypadButtonPropertySetter.SetAll(watchDogTimerInfo, stagedButton, diagnosticCollector);
    }

    private void CreateKeypadButton(StagedButton StagedButton)
    {
        KeypadButtonCreator.Create(StagedButton, domainObjectLoader, diagnosticCollector);
    }
}
