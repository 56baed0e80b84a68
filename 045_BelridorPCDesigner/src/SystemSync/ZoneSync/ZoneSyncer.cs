/*
 * Applies a batch of staged objects to the zones in the model, one object at a time. Deleted
 * entries go to the generic deleter, new zones are built by ZoneCreator, and existing zones are
 * fetched and updated through ZonePropertySetter. Any exception from creating or updating a zone
 * becomes a non-recoverable error for that zone, and the loop carries on with the next object.
 */
using System;
using System.Collections.Generic;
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

namespace Belridor.PCDesigner.SystemSync.ZoneSync;

[BelridorLogging]
internal sealed class ZoneSyncer : IDomainObjectSyncer
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly IDomainObjectLoader domainObjectLoader;
    private readonly IDiagnosticCollector diagnosticCollector;
    private readonly IStagedObjectsRepository stagedObjectsRepository;

    public ZoneSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector,
                        IStagedObjectsRepository stagedObjectsRepository)
    {
        this.domainObjectLoader = domainObjectLoader;
        this.diagnosticCollector = diagnosticCollector;
        this.stagedObjectsRepository = stagedObjectsRepository;
    }

    /// <summary>
    /// Sync Zone in DomainObjects with stagedObject
    /// </summary>
    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (var stagedObject in stagedObjects)
        {
            if (stagedObject is DeletedStagedObject deletedStagedObject)
            {
                // Only the constructor is called and the instance is discarded. The loop then
                // moves on without the zone path.
                _ = new DomainObjectDeleter(deletedStagedObject, domainObjectLoader, diagnosticCollector);
                continue;
            }

            // This cast sits outside the try, so a staged object that is neither deleted nor a
            // StagedZone throws out of Sync and ends the whole batch.
            var stagedZone = (StagedZone)stagedObject;

            try
            {
                if (stagedZone.IsNewObject)
                {
                    CreateZone(domainObjectLoader, diagnosticCollector, stagedZone, stagedObjectsRepository);
                }
                else
                {
                    UpdateZone(domainObjectLoader, diagnosticCollector, stagedZone);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(stagedZone, ObjectType.Zone, ex));
            }
        }
    }

    private static void CreateZone(IDomainObjectLoader domainObjectLoader,
                            IDiagnosticCollector diagnosticCollector,
                            StagedZone stagedZone,
                            IStagedObjectsRepository stagedObjectsRepository)
    {
        ZoneCreator.Create(stagedZone, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
    }

    private static void UpdateZone(IDomainObjectLoader domainObjectLoader,
                                    IDiagnosticCollector diagnosticCollector,
                                    StagedZone stagedZone)
    {
        // The staged object id is looked up as a zone. A null result means the model no longer
        // holds that zone.
        var zone = (Zone?)domainObjectLoader.Fetch(stagedZone.ObjectId, ObjectType.Zone);

        if (zone is null)
        {
            // A missing zone is recoverable: it is recorded and skipped, and no properties are
            // set.
            diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedZone>(stagedZone, ObjectType.Zone));
            return;
        }

        ZonePropertySetter.SetAll(zone, stagedZone, diagnosticCollector);
    }
}
