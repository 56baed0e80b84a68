/*
 * Keeps staged objects in an ordered list of batches, where each batch maps an object type to the
 * staged objects created for it. AddStagedObjects turns edits into staged objects through
 * StagedObjectFactory. It opens a new batch whenever the modification type changes between
 * consecutive edits, so edit order decides how edits are batched. Get searches batches newest
 * first, and GetAll exposes every batch in insertion order.
 */
namespace Belridor.PCDesigner.SystemSync.OverallProcess;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using System.Collections.Frozen;

[BelridorLogging]
internal partial class StagedObjectsRepository : IStagedObjectsRepository
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }
    private readonly List<AutoDictionary<ObjectType, List<IStagedObject>>> stagedObjects = [];
    private readonly StagedObjectFactory stagedObjectFactory = new();

    public IEnumerable<IReadOnlyDictionary<ObjectType, IEnumerable<IStagedObject>>> GetAll()
    {
        // Select is deferred, so each batch is frozen only when the result is enumerated. The
        // frozen values wrap the live lists rather than copies of them.
        return this.stagedObjects.Select(dict => dict.ToFrozenDictionary(x => x.Key, x => x.Value.AsEnumerable()));
    }

    public T? Get<T>(ObjectType objectType, Func<T, bool> predicate) where T : IStagedObject

    {
        // Walking from the last batch means a later edit to the same object shadows an earlier
        // one. For example, an object that was created and then updated is found in the Updated
        // batch. Within a single batch, List.Find returns the earliest match.
        for (var i = this.stagedObjects.Count - 1; i >= 0; --i)
        {
            if (this.stagedObjects[i][objectType].Find(
                    obj => obj is T otherObj && predicate(otherObj)) is T stagedObj)
            {
                return stagedObj;
            }
        }

        return default;
    }

    public T? Get<T>(ObjectType objectType, uint objectId) where T : IStagedObject
    {
        return this.Get<T>(objectType, x => x.ObjectId == objectId);
    }

    public void AddStagedObjects(IEnumerable<ISyncableEdit> edits, IDiagnosticCollector diagnosticCollector, IDataSyncSource source)
    {
        // This first dictionary is never stored. currentModificationType starts as null, so the
        // first edit always opens a new batch, and an empty edits sequence adds no batch at all.
        var currentDict = new AutoDictionary<ObjectType, List<IStagedObject>>(_ => []);

        EntityModificationType? currentModificationType = null;
        foreach (var edit in edits)
        {
            // Only consecutive edits of the same type share a batch. For example, edits Created,
            // Created, Updated, Created produce three batches, not two.
            if (edit.ModificationType != currentModificationType)
            {
                currentDict = new AutoDictionary<ObjectType, List<IStagedObject>>(_ => []);

                this.stagedObjects.Add(currentDict);
                currentModificationType = edit.ModificationType;
            }

            var stagedObject = this.stagedObjectFactory.CreateStagedObject(edit, diagnosticCollector, source);
            // Null comes back both for recorded errors and for object types the factory does not
            // switch on. In either case the edit is logged and left out of every batch.
            if (stagedObject is null)
            {
                Log.LogInformation("DragonSync | Skipping object id {ObjectId} object type {ObjectType} modification type {ModificationType} because we did not create a StagedObject.", GetObjectIdString(edit), edit.ObjectType, edit.ModificationType);

                continue;
            }

            Log.LogInformation("DragonSync | Adding object id {ObjectId} object type {ObjectType} modification type {ModificationType} source {Source} in StagedObjects repository", stagedObject.ObjectId, edit.ObjectType, stagedObject.ModificationType, edit.Source);
            currentDict[edit.ObjectType].Add(stagedObject);
        }
    }

    private static string GetObjectIdString(ISyncableEdit edit)
    {
       // The ID is read from the concrete edit type because ISyncableEdit alone is not used for it
       // here. Any other edit type logs as "Unknown".
       return edit switch
        {
            ProcSyncableEdit pEdit => pEdit.ObjectID.ToString(),
            CloudSyncableEdit cEdit => cEdit.ObjectID.ToString(),
            _ => "Unknown"
        };
    }
}
