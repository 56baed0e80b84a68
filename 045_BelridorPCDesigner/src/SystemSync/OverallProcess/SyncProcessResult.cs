/*
 * Pairs the diagnostic collector with the per-type dictionary of synced staged objects. Errors and
 * warnings are read from the collector on every access, not copied at construction.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.OverallProcess
{
    /// <summary>
    /// Represents the result of a sync process, encapsulating the staged objects that were synchronized and the result of syncing the domain objects.
    /// </summary>
    internal class SyncProcessResult : ISyncProcessResult
    {
        private IDiagnosticCollector diagnosticCollector;
        private Dictionary<ObjectType, IEnumerable<IStagedObject>> syncedStagedObjects;

        public SyncProcessResult(IDiagnosticCollector diagnosticCollector, Dictionary<ObjectType, IEnumerable<IStagedObject>> syncedStageObjects)
        {
            this.diagnosticCollector = diagnosticCollector;
            this.syncedStagedObjects = syncedStageObjects;
        }

        /// <summary>
        /// Reads through to the collector, so diagnostics added after this result is built still
        /// show up.
        /// </summary>
        public Dictionary<IRecoverableError, Belridor.PCDesigner.SystemSyncCommon.Remedy> RecoverableErrors { get => diagnosticCollector.RecoverableErrors; }

        public IEnumerable<INonRecoverableError> NonRecoverableErrors { get => diagnosticCollector.NonRecoverableErrors; }

        public IEnumerable<IWarning> Warnings { get => diagnosticCollector.Warnings; }

        /// <summary>
        /// Returns the same dictionary instance that was passed in, so changes a caller makes to it
        /// are visible to every other holder.
        /// </summary>
        public Dictionary<ObjectType, IEnumerable<IStagedObject>> GetSyncedStagedObjects() => syncedStagedObjects;
    }
}
