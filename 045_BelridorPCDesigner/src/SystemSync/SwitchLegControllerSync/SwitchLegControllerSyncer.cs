/*
 * Applies a batch of staged switch-leg controller changes to the live model. Deleted entries go to
 * a DomainObjectDeleter, new ones go to SwitchLegControllerCreator, and existing ones are looked
 * up by id and passed to SwitchLegControllerPropertySetter. Failures are recorded in the
 * diagnostic collector rather than thrown, so processing continues with the next entry.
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

namespace Belridor.PCDesigner.SystemSync.SwitchLegControllerSync;

[BelridorLogging]
internal sealed class SwitchLegControllerSyncer : IDomainObjectSyncer
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly IDomainObjectLoader domainObjectLoader;
    private readonly IDiagnosticCollector diagnosticCollector;

    public SwitchLegControllerSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        this.domainObjectLoader = domainObjectLoader;
        this.diagnosticCollector = diagnosticCollector;
    }

    /// <summary>
    /// Every entry that is not deleted must be a StagedSwitchLegController. The cast comes before
    /// the try, so an entry of any other type throws out of Sync without being recorded.
    /// </summary>
    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (var so in stagedObjects)
        {
            if (so is DeletedStagedObject deletedStagedObject)
            {
                new DomainObjectDeleter(deletedStagedObject, domainObjectLoader, diagnosticCollector);
                continue;
            }

            var stagedSwitchLegController = (StagedSwitchLegController)so;
            try
            {
                if (stagedSwitchLegController.IsNewObject)
                {
                    CreateSwitchLegController(stagedSwitchLegController);
                }
                else
                {
                    UpdateSwitchLegController(stagedSwitchLegController);
                }
            }
            catch (Exception ex)
            {
                // Create catches its own failures, so exceptions that reach here come from the
                // update path, such as anything other than a PreValidationException thrown inside
                // SetAll. Each one becomes a non-recoverable error for this controller.
                Log.LogError(ex);
                diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(
                    stagedSwitchLegController, ObjectType.SwitchLegController, ex));
            }
        }
    }

    private void CreateSwitchLegController(StagedSwitchLegController stagedSwitchLegController)
    {
        SwitchLegControllerCreator.Create(stagedSwitchLegController, domainObjectLoader, diagnosticCollector);
    }

    private void UpdateSwitchLegController(StagedSwitchLegController stagedSwitchLegController)
    {
        // The update path looks the controller up directly by its staged id, while the create path
        // finds it under its parent by output number. A missing object, or one of another type,
        // gives a recoverable error and no change.
        var switchLegController = domainObjectLoader.Fetch(stagedSwitchLegController.ObjectId, ObjectType.SwitchLegController) as SwitchLegController;

        if (switchLegController == null)
        {
            diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedSwitchLegController>(
                stagedSwitchLegController, ObjectType.SwitchLegController));

            return;
        }

        SwitchLegControllerPropertySetter.SetAll(switchLegController, stagedSwitchLegController, diagnosticCollector);
    }
}
