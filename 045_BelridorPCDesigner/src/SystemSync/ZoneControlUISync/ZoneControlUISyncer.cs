/*
 * Applies staged zone controller interface changes to the design model, one object at a time. Sync
 * walks the staged objects: deleted ones go to a DomainObjectDeleter, and new ones are built by
 * ZoneControlUICreator. Existing ones are fetched and have their properties overwritten by
 * ZoneControlUIPropertySetter, or are created again when the fetch finds nothing. A failure while
 * creating or updating one object is logged and recorded as a non-recoverable error, and the loop
 * then moves on to the next object.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;

namespace Belridor.PCDesigner.SystemSync.ZoneControlUISync;

[BelridorLogging]
internal sealed class ZoneControlUISyncer : IDomainObjectSyncer
{
    private IDomainObjectLoader _domainObjectLoader;
    private IDiagnosticCollector _diagnosticCollector;
    private static ILogger<ZoneControlUISyncer> Log => BelridorLogging<ZoneControlUISyncer>.Log;
    public ZoneControlUISyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        _domainObjectLoader = domainObjectLoader;
        _diagnosticCollector = diagnosticCollector;
    }
    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (IStagedObject stagedObject in stagedObjects)
        {
            if (stagedObject is DeletedStagedObject deletedStagedObject)
            {
                // The deleter instance is not kept. Deletion runs outside the try block, so an
                // exception from it leaves Sync instead of being recorded for this object.
                new DomainObjectDeleter(deletedStagedObject, _domainObjectLoader, _diagnosticCollector);
                continue;
            }

            // Every staged object that is not a deletion must be a
            // StagedZoneControllerUserInterface; any other type throws here, before the try block.
            var stagedZoneControlUI = (StagedZoneControllerUserInterface)stagedObject;
            try
            {
                if (stagedZoneControlUI.IsNewObject)
                {
                    CreateZoneControlUI(stagedZoneControlUI);
                }
                else
                {
                    UpdateZoneControlUI(stagedZoneControlUI);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                _diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedZoneControlUI, ObjectType.ZoneControlUI, ex));
            }
        }
    }

    private void CreateZoneControlUI(StagedZoneControllerUserInterface stagedZoneControlUI)
    {
        ZoneControlUICreator.Create(stagedZoneControlUI, _domainObjectLoader, _diagnosticCollector);
    }

    private void UpdateZoneControlUI(StagedZoneControllerUserInterface stagedZoneControlUI)
    {
        //Zone Controller UI does not have parent like subnet node or processor
        //So we can only use _domainObjectLoader.Fetch method to load the zone control UI
        var existingZoneControlUI = _domainObjectLoader.Fetch(stagedZoneControlUI.ObjectId, ObjectType.ZoneControlUI) as ZoneControlUI;
        // The as cast also yields null when the fetched object is not a ZoneControlUI, and that
        // case takes the same create path.
        if (existingZoneControlUI == null)
        {
            //If the existing zone control UI is not found we create one that matches the staged zone control UI and return
            ZoneControlUICreator.Create(stagedZoneControlUI, _domainObjectLoader, _diagnosticCollector);
            return;
        }
        ZoneControlUIPropertySetter.SetAll(existingZoneControlUI, stagedZoneControlUI, _diagnosticCollector);
    }
}
