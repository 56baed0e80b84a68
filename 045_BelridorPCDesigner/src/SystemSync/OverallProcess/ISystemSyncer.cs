/*
 * Contract for one sync pass: Sync returns a result holding recoverable errors, each paired with a
 * Remedy, along with non-recoverable errors, warnings and the synced staged objects grouped by
 * ObjectType.
 */
using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
using Belridor.PCDesigner.SystemSyncCommon;

namespace Belridor.PCDesigner.SystemSync.OverallProcess
{
    public interface ISyncProcessResult
    {
        Dictionary<IRecoverableError, Remedy> RecoverableErrors { get; }
        IEnumerable<INonRecoverableError> NonRecoverableErrors { get; }
        IEnumerable<IWarning> Warnings { get; }
        Dictionary<Gulliver.Infrastructure.DomainObjectFramework.ObjectType, IEnumerable<IStagedObject>> GetSyncedStagedObjects();
    }

    public interface ISystemSyncer
    {
        ISyncProcessResult Sync();
    }
}
