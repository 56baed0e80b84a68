using Belridor.PCDesigner.SystemSync.StagedDOGeneration;

namespace Belridor.PCDesigner.SystemSync.OverallProcess;

/// <summary>
/// Internal contract implemented by all domain-model–specific syncers.
/// Each implementation owns the full apply pipeline (sync → saves → post-processing)
/// for its own domain model, and is stateless with respect to the objects it receives.
/// </summary>
internal interface IDomainObjectSyncer
{
    /// <summary>
    /// Applies <paramref name="stagedObjects"/> to the MegaGraph.
    /// Must be called within a database transaction.
    /// </summary>
    void Sync(IEnumerable<IStagedObject> stagedObjects);
}
