/*
 * Syncs one batch of staged link node changes. Each item is either deleted, created through
 * PegasusLinkNodeCreator when flagged new, or updated in place with PegasusLinkNodePropertySetter.
 * A failure on one item is recorded and the loop moves on to the next item.
 */
namespace Belridor.PCDesigner.SystemSync.PegasusLinkNodeSync
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.PCDesigner.StagedDomainObjects;
    using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
    using Belridor.PCDesigner.SystemSync.ObjectSyncCommon.ObjectDeletion;
    using Belridor.PCDesigner.SystemSync.OverallProcess;
    using Belridor.PCDesigner.SystemSync.Preprocess;
    using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
    using Belridor.PCDesigner.SystemSync.SyncingErrors;
    using Belridor.PCDesigner.SystemSyncCommon;

    [BelridorLogging]
    internal sealed class PegasusLinkNodeSyncer : IDomainObjectSyncer
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private IDomainObjectLoader domainObjectLoader;
        private IDiagnosticCollector diagnosticCollector;
        public PegasusLinkNodeSyncer(IDomainObjectLoader domainObjectLoader, IDiagnosticCollector diagnosticCollector)
        {
            this.domainObjectLoader = domainObjectLoader;
            this.diagnosticCollector = diagnosticCollector;
        }

        public void Sync(IEnumerable<IStagedObject> stagedObjects)
        {
            foreach (var stagedObject in stagedObjects)
            {
                if (stagedObject is DeletedStagedObject deletedStagedObject)
                {
                    // Only the DomainObjectDeleter constructor is invoked, and the instance is
                    // discarded.
                    _ = new DomainObjectDeleter(deletedStagedObject, domainObjectLoader, diagnosticCollector);
                }
                else
                {
                    // Anything that is not a deletion marker must be a StagedPegasusLinkNode. Any
                    // other type throws InvalidCastException outside the try below, which ends the
                    // whole Sync call.
                    var stagedPegasusLinkNode = (StagedPegasusLinkNode)stagedObject;
                    try
                    {
                        if (stagedPegasusLinkNode.IsNewObject)
                        {
                            CreatePegasusLinkNode(stagedPegasusLinkNode);
                        }
                        else
                        {
                            UpdatePegasusLinkNode(stagedPegasusLinkNode);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Catches whatever the creator or setter let escape, and records it as a
                        // non-recoverable failure for this object only.
                        Log.LogError(exception);
                        diagnosticCollector.AddNonRecoverableError(new ObjectSyncFailedError(
                            stagedPegasusLinkNode,
                            ObjectType.PegasusLinkNode,
                            exception));
                    }
                }
            }
        }

        private void CreatePegasusLinkNode(StagedPegasusLinkNode stagedPegasusLinkNode)
        {
            PegasusLinkNodeCreator.Create(stagedPegasusLinkNode, domainObjectLoader, diagnosticCollector);
        }

        /// <summary>
        /// An update whose target no longer exists is a recoverable error, and the object is
        /// skipped. Unlike creation, this path makes no dispatcher call.
        /// </summary>
        private void UpdatePegasusLinkNode(StagedPegasusLinkNode stagedPegasusLinkNode)
        {
            var pegasusLinkNode = domainObjectLoader.Fetch(stagedPegasusLinkNode.ObjectId, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PegasusLinkNode) as PegasusLinkNode;
            if (pegasusLinkNode == null)
            {
                diagnosticCollector.AddRecoverableError(new DomainObjectDoesNotExist<StagedPegasusLinkNode>(stagedPegasusLinkNode, ObjectType.PegasusLinkNode));
                return;
            }
            new PegasusLinkNodePropertySetter(
                pegasusLinkNode,
                stagedPegasusLinkNode,
                diagnosticCollector).SetAllProperties();
        }
    }
}
