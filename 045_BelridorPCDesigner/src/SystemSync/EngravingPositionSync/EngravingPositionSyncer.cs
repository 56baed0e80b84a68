/*
 * Walks a sequence of staged engraving-position objects in order and brings the local design into
 * line with each one. Deletion markers go to DomainObjectDeleter, new objects go to
 * EngravingPositionCreator, and existing ones are fetched by ObjectId and handed to
 * EngravingPositionPropertySetter. The loader and diagnostic collector given to the constructor
 * are shared by every step, so all errors from one run land in the same collector. Failures are
 * contained per staged object, so one bad object is reported without stopping the rest of the run.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingErrors;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.EngravingPositionSync;

/// <summary>
/// Syncs all EngravingPosition domain objects. This class is internal since it's only used by <see cref="IterativeOverallSyncer"/>.
/// </summary>
[BelridorLogging]
internal sealed class EngravingPositionSyncer : IDomainObjectSyncer
{
    #region - Fields, Properties & Constructors -
    /// <summary>
    /// Looks up existing domain objects by id and is passed on to the creator and the deleter; it
    /// is set once, in the constructor.
    /// </summary>
    private IDomainObjectLoader DomainObjectLoader;
    /// <summary>
    /// Receives every recoverable and non-recoverable error raised while syncing, including those
    /// raised inside the setter, creator and deleter this class calls.
    /// </summary>
    private IDiagnosticCollector DiagnosticCollector;

    private static ILogger<EngravingPositionSyncer> Log => BelridorLogging<EngravingPositionSyncer>.Log;

    public EngravingPositionSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
    {
        DomainObjectLoader = domainObjectLoader;
        DiagnosticCollector = diagnosticCollector;
    }
    #endregion

    /// <summary>
    /// Iterates all staged EngravingPosition objects, creating and deleting and updating them as needed to bring DesignLPC into sync with the staged data.
    /// </summary>
    public void Sync(IEnumerable<IStagedObject> stagedObjects)
    {
        foreach (IStagedObject stagedObject in stagedObjects)
        {
            // # Delete DOs for staged objects that are marked for deletion. Note that we CANNOT use a query against the downloaded
            // # SQLite db's DeletedObject table. For one, it would be inefficient, executing one new query for each object created
            // # or updated in DLPC. But, most importantly, the SQLite db data are already all staged to an object model, and proper
            // # object-sync sequencing requires DeletedObject references to be processed in the middle of iterating a list of staged
            // # objects of a single type, which might include both objects to delele AND objects to create, delete, or update.
            if (stagedObject is DeletedStagedObject deletedStagedObject)
            {
                // The deleter does its work in its constructor, so the instance is discarded;
                // continue skips the create and update path for a deletion marker.
                _ = new DomainObjectDeleter(deletedStagedObject, DomainObjectLoader, DiagnosticCollector);
                continue;
            }

            // Every entry that is not a deletion marker is expected to be a staged engraving
            // position; this cast sits outside the try, so a failed cast is not turned into an
            // ObjectSyncFailedError.
            var stagedEngravingPosition = (StagedDomainObjects.StagedEngravingPosition)stagedObject;
            try
            {
                // IsNewObject chooses between building a fresh domain object and editing one that
                // should already exist.
                if (stagedEngravingPosition.IsNewObject)
                {
                    CreateEngravingPosition(stagedEngravingPosition);
                }
                else
                {
                    UpdateEngravingPosition(stagedEngravingPosition);
                }
            }
            catch (Exception e)
            {
                // Any exception from create or update is logged and recorded as non-recoverable
                // for this object only, and the loop then moves on to the next staged object.
                Log.LogError(e);
                DiagnosticCollector.AddNonRecoverableError(
                    new ObjectSyncFailedError(stagedEngravingPosition, ObjectType.EngravingPosition, e));
            }
        }
    }

    private void CreateEngravingPosition(StagedDomainObjects.StagedEngravingPosition stagedEngravingPosition) =>
        EngravingPositionCreator.Create(stagedEngravingPosition, DomainObjectLoader, DiagnosticCollector);

    private void UpdateEngravingPosition(StagedDomainObjects.StagedEngravingPosition stagedEngravingPosition)
    {
        // The 'as' cast yields null both when no object has this id and when the id belongs to
        // another type, and both cases are treated as missing.
        var engravingPosition = DomainObjectLoader.Fetch(stagedEngravingPosition.ObjectId, ObjectType.EngravingPosition) as EngravingPosition;
        if (engravingPosition is null)
        {
            // A missing target is only a recoverable error: nothing is changed and the sync
            // carries on.
            DiagnosticCollector.AddRecoverableError(
                new DomainObjectDoesNotExist<StagedDomainObjects.StagedEngravingPosition>(stagedEngravingPosition, ObjectType.EngravingPosition));
            return;
        }
        EngravingPositionPropertySetter.SetAll(engravingPosition, stagedEngravingPosition, DiagnosticCollector);
    }

}
