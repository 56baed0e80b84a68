/*
 * Walks a batch of staged control-station entries and applies each one to the live model.
 * Deletions go to the shared deleter, new stations go to ControlStationCreator, and existing
 * stations are fetched and handed to ControlStationPropertySetter. Each entry is guarded on its
 * own, so a failure is recorded as a non-recoverable ObjectSyncFailedError and the loop moves on
 * to the next entry.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.ControlStationSync;

[BelridorLogging]
internal sealed class ControlStationSyncer : IDomainObjectSyncer
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly IDomainObjectLoader _domainObjectLoader;
    private readonly IDiagnosticCollector _diagnosticCollector;

    public ControlStationSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        _domainObjectLoader = domainObjectLoader;
        _diagnosticCollector = diagnosticCollector;
    }

    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (IStagedObject stagedObj in stagedObjects)
        {
            if (stagedObj is DeletedStagedObject deletedObject)
            {
                // Construction is the only step taken for a deletion; the instance is discarded,
                // and the entry skips the create and update path.
                _ = new DomainObjectDeleter(deletedObject, _domainObjectLoader, _diagnosticCollector);
                continue;
            }

            // Every entry that is not a deletion is expected to be a StagedControlStation; this
            // cast runs before the try below.
            var stagedControlStation = (StagedControlStation)stagedObj;

            try
            {
                if (stagedControlStation.IsNewObject)
                {
                    CreateControlStation(stagedControlStation);
                }
                else
                {
                    UpdateControlStation(stagedControlStation);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex);
                _diagnosticCollector.AddNonRecoverableError(
                    new ObjectSyncFailedError(stagedControlStation, Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ControlStation, ex));
            }
        }
    }

    private void UpdateControlStation(StagedControlStation stagedControlStation)
    {
        var controlStation = (Gulliver.DomainObjects.ControlStation)_domainObjectLoader.Fetch(stagedControlStation.ObjectId, Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ControlStation);

        // A station missing from the model is only a recoverable error; nothing is created in its
        // place.
        if (controlStation == null)
        {
            _diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedControlStation>(stagedControlStation, Gulliver.Infrastructure.DomainObjectFramework.ObjectType.ControlStation));
            return;
        }

        ControlStationPropertySetter.SetAll(controlStation, stagedControlStation, _domainObjectLoader, _diagnosticCollector);
    }

    private void CreateControlStation(StagedControlStation stagedControlStation)
    {
        ControlStationCreator.Create(stagedControlStation, _domainObjectLoader, _diagnosticCollector);
    }
}
