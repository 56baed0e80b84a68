/*
 * Runs one processor sync: reads the modifications logged since the project's last sync, merges
 * them per object, and refuses the whole batch if an inserted object already exists in the GUI.
 * Otherwise it stages the changed objects and applies them to domain objects. All problems go into
 * the one diagnostic collector, which is returned in the result together with the staged objects
 * grouped by type.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSync.SyncingWarnings;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync;

[BelridorLogging]
public class ProcessorConfigSyncer : ISystemSyncer
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    /// <summary>
    /// Created once per syncer and filled by ProcessEdits; StagedObjectToDomainObjectSyncer reads
    /// the staged objects from it.
    /// </summary>
    readonly StagedObjectsRepository stagedObjectsRepository;
    private readonly IDiagnosticCollector diagnosticCollector;
    private readonly IProcessorDataSyncSource dataSource;
    private readonly IDomainObjectLoader domainObjectLoader;

    public ProcessorConfigSyncer(IDiagnosticCollector diagnosticCollector, IProcessorDataSyncSource dataSource, IDomainObjectLoader domainObjectLoader)
    {
        this.diagnosticCollector = diagnosticCollector;
        this.dataSource = dataSource;
        this.domainObjectLoader = domainObjectLoader;
        stagedObjectsRepository = new StagedObjectsRepository();
    }

    public ISyncProcessResult Sync()
    {
        var lastSyncTimestamp = Gulliver.DomainObjects.Project.Fetch().LastTweakTimestamp;
        var syncedProcessorEdits = ModificationsSquasher.SquashModifications(dataSource.GetProcessorModifications(diagnosticCollector,lastSyncTimestamp), diagnosticCollector);
        var stagedObjects = new Dictionary<ObjectType, IEnumerable<IStagedObject>>();
        // A duplicate blocks every edit, not just the duplicated one; the result then carries an
        // empty dictionary and the error.
        if (IsDuplicateSyncableObjectInGui(syncedProcessorEdits))
        {
            diagnosticCollector.AddNonRecoverableError(new DuplicateObjectFoundError());
        }
        else
        {
            stagedObjects = ProcessEdits(syncedProcessorEdits);
        }
        return new SyncProcessResult(diagnosticCollector, stagedObjects);
    }

    /// <summary>
    /// Checks only Inserted edits whose type is listed in
    /// ObjectProcessingOrder.ObjectTypesToProcess and stops at the first one already present in the
    /// GUI. The filtered query is lazy, so it is evaluated once for the logged count and again for
    /// the loop.
    /// </summary>
    public static bool IsDuplicateSyncableObjectInGui(IEnumerable<ProcSyncableEdit> syncableEdits)
    {
        var hasDuplicateInGui = false;
        var processedEdits = syncableEdits.Where(edit => edit.ModificationType == EntityModificationType.Create && ObjectProcessingOrder.ObjectTypesToProcess.Contains(edit.ObjectType));
        Log.LogInformation("ProcSync | Started checking duplicate objects in GUI for {ModificationCount} modifications", processedEdits.Count());
        foreach (var edit in processedEdits)
        {
            hasDuplicateInGui = Gulliver.DomainObjects.SystemSyncUtils.ProcessorSyncingDuplicateObjectHandler.DoesDuplicateObjectExistInGui((edit.ObjectID, edit.ObjectType));
            if (hasDuplicateInGui)
            {
                break;
            }
        }
        Log.LogInformation("ProcSync | Completed checking duplicate objects in GUI");
        return hasDuplicateInGui;
    }

    private Dictionary<ObjectType, IEnumerable<IStagedObject>> ProcessEdits(List<ProcSyncableEdit> edits)
    {
        // No edits is only a warning, not an error, and the repository is left untouched.
        if (edits.Count == 0)
        {
            diagnosticCollector.AddWarning(new NoModificationFoundWarning());
            return new Dictionary<ObjectType, IEnumerable<IStagedObject>>();
        }
            
        stagedObjectsRepository.AddStagedObjects(edits, diagnosticCollector, dataSource);
        return StagedObjectToDomainObjectSyncer.Sync(ModificationSource.Processor, domainObjectLoader, stagedObjectsRepository, diagnosticCollector);
    }
}
