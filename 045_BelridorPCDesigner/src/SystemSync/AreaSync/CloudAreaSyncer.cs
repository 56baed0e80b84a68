/*
 * Applies a batch of staged cloud changes to the project's areas. Sync walks the staged objects in
 * order. Deletions go to DomainObjectDeleter, new areas go to AreaCreator, and existing areas are
 * looked up by extended id and updated through AreaPropertySetter. The loader and collector given
 * to the constructor are shared by every step. Failures are recorded in the collector, so one bad
 * area does not stop the rest of the batch.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.Recovery;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.AreaSync;

[BelridorLogging]
internal sealed class CloudAreaSyncer : IDomainObjectSyncer
{
    private IDomainObjectLoader DomainObjectLoader;
    IDiagnosticCollector DiagnosticCollector;

    public CloudAreaSyncer(
        IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector
    )
    {
        DomainObjectLoader = domainObjectLoader;
        DiagnosticCollector = diagnosticCollector;
    }

    private static ILogger<CloudAreaSyncer> Log => BelridorLogging<CloudAreaSyncer>.Log;

    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (IStagedObject stagedObject in stagedObjects)
        {
            // Deleted entries are handed to DomainObjectDeleter and never reach the area cast
            // below.
            if (stagedObject is DeletedStagedObject deletedStagedObject)
            {
                _ = new DomainObjectDeleter(deletedStagedObject, DomainObjectLoader, DiagnosticCollector);
                continue;
            }

            // Every entry that is not a deletion must be a StagedCloudArea. The cast sits outside
            // the try, so any other type ends the whole Sync call with an InvalidCastException.
            StagedCloudArea stagedArea = (StagedCloudArea)stagedObject;
            try
            {
                if (stagedArea.IsNewObject)
                {
                    CreateArea(stagedArea);
                }
                else
                {
                    UpdateArea(stagedArea);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                DiagnosticCollector.AddNonRecoverableError(
                    new ObjectSyncFailedError(stagedArea, ObjectType.DOT_Area, ex)
                );
            }
        }
    }

    private void UpdateArea(StagedCloudArea stagedArea)
    {
        var domainObject = (Area?)DomainObjectLoader.FetchXid(
            stagedArea.ExtendedObjectId,
            ObjectType.DOT_Area
        );

        // An update for an area that does not exist locally is only a recoverable error, and no
        // area is created in its place.
        if (domainObject == null)
        {
            var recoverable = new DomainObjectDoesNotExist<StagedCloudArea>(
                stagedArea,
                ObjectType.DOT_Area
            );
            DiagnosticCollector.AddRecoverableError(recoverable);
            return;
        }

        try
        {
            AreaPropertySetter.SetAll(domainObject, stagedArea, DiagnosticCollector);
        }
        catch (Exception ex)
        {
            DiagnosticCollector.AddNonRecoverableError(
                new DomainObjectUpdationError(stagedArea, ObjectType.DOT_Area, ex.Message)
            );
        }
    }

    private void CreateArea(StagedCloudArea stagedArea)
    {
        AreaCreator.Create(stagedArea, DiagnosticCollector, DomainObjectLoader);
    }
}
