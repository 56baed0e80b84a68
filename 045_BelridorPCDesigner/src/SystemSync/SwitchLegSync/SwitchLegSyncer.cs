/*
 * Applies a batch of staged switch-leg changes to the live model, one object at a time. Deleted
 * entries go to a DomainObjectDeleter, new ones go to SwitchLegCreator, and existing ones are
 * fetched and passed to SwitchLegPropertySetter. Every outcome is reported through the shared
 * diagnostic collector rather than thrown, so one bad object does not stop the rest of the batch.
 */
using Belridor.PCDesigner.StagedDomainObjects;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;

namespace Belridor.PCDesigner.SystemSync.SwitchLegSync;

[BelridorLogging]
internal sealed class SwitchLegSyncer : IDomainObjectSyncer
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly IDomainObjectLoader domainObjectLoader;
    private readonly IDiagnosticCollector diagnosticCollector;
    private readonly IStagedObjectsRepository stagedObjectsRepository;

    public SwitchLegSyncer(
        IDomainObjectLoader domainObjectLoader,
        IDiagnosticCollector diagnosticCollector,
        IStagedObjectsRepository stagedObjectsRepository)
    {
        this.domainObjectLoader = domainObjectLoader;
        this.diagnosticCollector = diagnosticCollector;
        this.stagedObjectsRepository = stagedObjectsRepository;
    }

    /// <summary>
    /// Every entry that is not deleted must be a StagedSwitchLeg. The cast sits outside the try, so
    /// an entry of another type throws out of Sync instead of being recorded.
    /// </summary>
    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (var so in stagedObjects)
        {
            if (so is DeletedStagedObject deletedStagedObject)
            {
                // Deleted entries skip the cast and the create/update step. They are handed to a
                // DomainObjectDeleter together with the loader and collector.
                new DomainObjectDeleter(deletedStagedObject, domainObjectLoader, diagnosticCollector);
                continue;
            }

            var stagedSwitchLeg = (StagedSwitchLeg)so;
            try
            {
                if (stagedSwitchLeg.IsNewObject)
                {
                    CreateSwitchLeg(stagedSwitchLeg);
                }
                else
                {
                    UpdateSwitchLeg(stagedSwitchLeg);
                }
            }
            catch (Exception ex)
            {
                // Any failure in create or update is logged and recorded as non-recoverable for
                // this object, and the loop then goes on with the next entry.
                Log.LogError(ex);
                diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(
                    stagedSwitchLeg, ObjectType.SwitchLeg, ex));
            }
        }
    }

    private void CreateSwitchLeg(StagedSwitchLeg stagedSwitchLeg)
    {
        SwitchLegCreator.Create(stagedSwitchLeg, diagnosticCollector, domainObjectLoader, stagedObjectsRepository);
    }

    private void UpdateSwitchLeg(StagedSwitchLeg stagedSwitchLeg)
    {
        // The as cast gives null both when no object has this id and when the fetched object is
        // not a SwitchLeg. Either way only a recoverable error is recorded and nothing is changed.
        var switchLeg = domainObjectLoader.Fetch(stagedSwitchLeg.ObjectId, ObjectType.SwitchLeg) as SwitchLeg;

        if (switchLeg == null)
        {
            diagnosticCollector.AddRecoverableError(
                new DomainObjectDoesNotExist<StagedSwitchLeg>(stagedSwitchLeg, ObjectType.SwitchLeg));
            return;
        }

        SwitchLegPropertySetter.SetAll(switchLeg, stagedSwitchLeg, diagnosticCollector);
    }
}
