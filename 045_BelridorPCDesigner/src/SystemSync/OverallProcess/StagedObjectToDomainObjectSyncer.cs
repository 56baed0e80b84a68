/*
 * Walks every staged batch from the repository and, inside each batch, handles object types in the
 * fixed order given by ObjectProcessingOrder.ObjectTypesToProcess. Each non-empty type is handed
 * to a syncer built by DomainObjectSyncerFactory. Objects that reach a syncer are accumulated per
 * type and returned. That accumulated dictionary is also the state SaveIfNeeded reads before each
 * batch, to save the project when an id in the new batch was recorded as deleted by an earlier
 * batch.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSyncCommon;
namespace Belridor.PCDesigner.SystemSync.OverallProcess
{
    /// <summary>
    /// Orchestrates the synchronization of staged objects to domain objects.
    /// </summary>
    internal static class StagedObjectToDomainObjectSyncer
    {
        public static Dictionary<ObjectType, IEnumerable<IStagedObject>> Sync(ModificationSource modificationSource, IDomainObjectLoader domainObjectLoader, IStagedObjectsRepository stagedObjectsRepository, IDiagnosticCollector diagnosticCollector)
        {
            // The factory supplies an empty list for a type, which the concatenation below relies
            // on the first time a type is synced.
            var syncStagedObjects = new AutoDictionary<ObjectType, IEnumerable<IStagedObject>>(_ => new List<IStagedObject>());

            foreach (var batch in stagedObjectsRepository.GetAll())
            {
                // Runs before the batch is synced, so it only compares this batch against objects
                // accumulated from earlier batches.
                SaveIfNeeded(syncStagedObjects, batch);

                foreach (var objectType in ObjectProcessingOrder.ObjectTypesToProcess)
                {
                    if (!batch.ContainsKey(objectType))
                        continue;

                    var stagedObjectsOfType = batch[objectType];
                    if (!stagedObjectsOfType.Any())
                        continue;

                    var syncerFactory = new DomainObjectSyncerFactory(domainObjectLoader, diagnosticCollector, stagedObjectsRepository);
                    var syncer = syncerFactory.CreateDomainObjectSyncer(modificationSource, objectType);

                    // When the factory returns null for a type, its objects are neither synced nor
                    // added to the returned dictionary.
                    if (syncer != null)
                    {
                        syncer.Sync(stagedObjectsOfType);
                        // ToList makes the concatenation concrete; for example 3 objects from an
                        // earlier batch plus 2 from this one leave a list of 5 for that type.
                        syncStagedObjects[objectType] = syncStagedObjects[objectType].Concat(stagedObjectsOfType).ToList();
                    }
                }
            }
            return syncStagedObjects;
        }

        /// <summary>
        /// Save the project if an object deleted in an earlier batch appears again in this batch.
        /// </summary>
        /// <param name="syncStagedObjects">dictionary to collect all of the objects that have been synced</param>
        /// <param name="batch">the objects of all types in the current batch</param>
        private static void SaveIfNeeded(AutoDictionary<ObjectType, IEnumerable<IStagedObject>> syncStagedObjects, IReadOnlyDictionary<ObjectType, IEnumerable<IStagedObject>> batch)
        {
            var idsInThisBatch = batch.Values.SelectMany(l => l.Select(o => o.ObjectId)).ToList();
            // True when any accumulated list holds a DeletedStagedObject whose ObjectId appears
            // anywhere in this batch, whatever the type it is staged under.
            if (syncStagedObjects.Values.Where(listOfAType => listOfAType.ToList().Exists(synced => synced is DeletedStagedObject && idsInThisBatch.Contains(synced.ObjectId))).Select(listOfAType => new { }).Any())
            {
                Project.SaveProject(false, true);
            }
        }
    }
}
