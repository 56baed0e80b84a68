/*
 * Runs one cloud sync. It reads area and device modifications from the data source, squashes them
 * into edits, stages those edits and turns the staged objects into domain objects grouped by type.
 * The same diagnostic collector is passed to every step and into the result, so warnings and
 * errors from all stages end up together.
 */
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.Preprocess;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSync.SyncingWarnings;
using Belridor.PCDesigner.SystemSyncCommon;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

using System.Collections.Generic;

namespace Belridor.PCDesigner.SystemSync.SyncFromCloud
{
    public class CloudSyncer : ISystemSyncer
    {
        readonly IDiagnosticCollector diagnosticCollector;
        readonly ICloudDataSyncSource dataSource;
        readonly IDomainObjectLoader domainObjectLoader;

        /// <summary>
        /// Created once per syncer and kept for its lifetime; it holds the staged objects that
        /// ProcessEdits hands to the domain object syncer.
        /// </summary>
        private readonly StagedObjectsRepository stagedObjectsRepository;

        public CloudSyncer(IDiagnosticCollector diagnosticCollector, ICloudDataSyncSource dataSource, IDomainObjectLoader domainObjectLoader)
        {
            this.diagnosticCollector = diagnosticCollector;
            this.dataSource = dataSource;
            this.domainObjectLoader = domainObjectLoader;
            stagedObjectsRepository = new StagedObjectsRepository();
        }

        public ISyncProcessResult Sync()
        {
            var edits = ModificationsSquasher
                .SquashModifications(dataSource.GetCloudModifications(diagnosticCollector), dataSource, diagnosticCollector);
            var stagedDomainObjectsByType = ProcessEdits(edits);
            return new SyncProcessResult(diagnosticCollector, stagedDomainObjectsByType);
        }

        private Dictionary<ObjectType, IEnumerable<IStagedObject>> ProcessEdits(List<CloudSyncableEdit> edits)
        {
            // With no edits the repository is not touched and an empty dictionary is returned, so
            // the result carries only this warning.
            if(edits.Count == 0)
            {
                diagnosticCollector.AddWarning(new NoModificationFoundWarning());

                return [];
            }
            stagedObjectsRepository.AddStagedObjects(edits, diagnosticCollector, dataSource);

            return StagedObjectToDomainObjectSyncer.Sync(ModificationSource.Cloud, domainObjectLoader, stagedObjectsRepository, diagnosticCollector);
        }
    }
}
