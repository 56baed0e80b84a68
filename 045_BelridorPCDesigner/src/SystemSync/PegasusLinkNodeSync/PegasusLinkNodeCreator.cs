/*
 * Applies a newly staged link node to the design in three steps: find the node and give it the
 * staged identity, attach it to its communication link, then copy its properties. The first two
 * steps run inside UtilityFunctions.RunOnApplicationDispatcher, and the third runs on the calling
 * thread. Each step records its own failures with the diagnostic collector instead of throwing. A
 * failed lookup skips the later steps, because they need the found node.
 */
namespace Belridor.PCDesigner.SystemSync.PegasusLinkNodeSync
{
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using Belridor.PCDesigner.StagedDomainObjects;
    using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
    using Belridor.PCDesigner.SystemSync.OverallProcess;
    using Belridor.PCDesigner.SystemSync.SyncingErrors;
    using Belridor.PCDesigner.SystemSyncCommon;
    using Belridor.PCDesigner.SystemSync.StagedDOGeneration;
    internal static class PegasusLinkNodeCreator
    {
        internal static void Create(
            StagedPegasusLinkNode stagedPegasusLinkNode, IDomainObjectLoader domainObjectLoader,
            IDiagnosticCollector diagnosticCollector)
        {
            PegasusLinkNode? pegasusLinkNode = null;
            UtilityFunctions.RunOnApplicationDispatcher(() =>
            {
                pegasusLinkNode = CreateDomainObject(stagedPegasusLinkNode, domainObjectLoader, diagnosticCollector);
            });
            // Null means CreateDomainObject has already recorded a non-recoverable error, so
            // association and property updates are skipped.
            if (pegasusLinkNode != null)
            {
                UtilityFunctions.RunOnApplicationDispatcher(() =>
                {
                    CreateAssociation(
                    pegasusLinkNode,
                    stagedPegasusLinkNode,
                    domainObjectLoader,
                    diagnosticCollector);
                });
                // Unlike the two steps above, this runs outside the dispatcher call.
                UpdateProperties(pegasusLinkNode, stagedPegasusLinkNode, diagnosticCollector);
            }

        }

        /// <summary>
        /// Nothing is constructed here. The node must already exist among the parent's
        /// ChildLinkNodes with the staged LinkNodeNumber, and only its ids are replaced with the
        /// staged ObjectId and ExtendedObjectId.
        /// </summary>
        private static PegasusLinkNode? CreateDomainObject(
            StagedPegasusLinkNode stagedPegasusLinkNode,
            IDomainObjectLoader domainObjectLoader,
            IDiagnosticCollector diagnosticCollector)
        {
            PegasusLinkNode? newChildLinkNode = null;
            try
            {
                // A parent of another type throws InvalidCastException, which the catch below
                // reports just like the explicit missing-object throws.
                ControlStationDevice parent = (ControlStationDevice)domainObjectLoader.Fetch(stagedPegasusLinkNode.ParentId, (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)stagedPegasusLinkNode.ParentType);
                if(parent == null)
                {
                    throw new BelridorException($"Parent ControlStationDevice {stagedPegasusLinkNode.ParentId} is missing for PegasusLinkNode {stagedPegasusLinkNode.ObjectId}");
                }
                // Takes the first child whose LinkNodeInfoNumber equals the staged number. A
                // matching child that is not a PegasusLinkNode becomes null through "as" and is
                // reported as missing.
                newChildLinkNode = parent.ChildLinkNodes.FirstOrDefault(x => x.LinkNodeInfo.LinkNodeInfoNumber == stagedPegasusLinkNode.LinkNodeNumber) as PegasusLinkNode;
                if(newChildLinkNode == null)
                {
                    throw new BelridorException($"PegasusLinkNode object is missing for id {stagedPegasusLinkNode.ObjectId} and LinkNodeNumber {stagedPegasusLinkNode.LinkNodeNumber}");
                }
                newChildLinkNode.UpdateDomainObject(stagedPegasusLinkNode.ObjectId, stagedPegasusLinkNode.ExtendedObjectId);
            }
            catch (Exception exception)
            {
                // Even when the failure came from UpdateDomainObject, null is returned, so no
                // association runs.
                diagnosticCollector.AddNonRecoverableError(new DomainObjectCreationError(stagedPegasusLinkNode, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PegasusLinkNode, exception.Message));
                newChildLinkNode = null;
            }

            return newChildLinkNode;
        }

        /// <summary>
        /// Uses two catch levels. A business-rule rejection from AssignLinkNode is recoverable. A
        /// missing link or any other exception reaches the outer catch and is non-recoverable.
        /// </summary>
        private static void CreateAssociation(
            PegasusLinkNode pegasusLinkNode, StagedPegasusLinkNode stagedPegasusLinkNode,
            IDomainObjectLoader domainObjectLoader,
            IDiagnosticCollector diagnosticCollector)
        {
            PegasusLink? pegasusLink = null;
            try
            {
                PegasusLink? tempPegasusLink = (PegasusLink?)domainObjectLoader.Fetch(stagedPegasusLinkNode.PegasusLinkId, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PegasusLink);
                if (tempPegasusLink == null)
                {
                    // This throw sits outside the inner try, so a missing link is reported as a
                    // non-recoverable association error.
                    throw new Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException(stagedPegasusLinkNode.PegasusLinkId.ToString());
                }
                pegasusLink = tempPegasusLink;

                try
                {
                    pegasusLink.AssignLinkNode(pegasusLinkNode);
                }
                catch (Belridor.Gulliver.Infrastructure.BusinessRuleFramework.PreValidationException preValidationException)
                {
                    var propertySetter = new PegasusLinkNodePropertySetter(pegasusLinkNode, stagedPegasusLinkNode, diagnosticCollector);
                    var error = new DomainObjectRelationAssignmentError<PegasusLinkNode, PegasusLink>(
                        pegasusLinkNode,
                        nameof(PegasusLinkNode.LinkAssignedTo),
                        pegasusLink,
                        UserReportOptions.ShowAsNeedsUserAction,
                        $"Business rule \"{preValidationException.BusinessRulesErrorCodeEnum}\" failed while creating association between PegasusLinkNode and PegasusLink with id: {stagedPegasusLinkNode.PegasusLinkId}");
                    // Only a full link gets a remedy, MaxDevicesOnLinkAutoFix, which runs
                    // immediately with the property setter. Any other rule code is only recorded.
                    if (preValidationException.BusinessRulesErrorCodeEnum == Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.maximum_number_of_nodes_reached)
                    {
                        diagnosticCollector.AddAndRunRemedyForRecoverableError(
                            error,
                            new MaxDevicesOnLinkAutoFix(error, propertySetter));
                    }
                    else
                    {
                        diagnosticCollector.AddRecoverableError(error);
                    }
                }
            }
            catch (Exception exception)
            {
                // pegasusLink is still null when the fetch failed, so the link name falls back to
                // empty while the link id comes from the staged object.
                var pegasusLinkGraphicalName = pegasusLink?.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator ?? "";
                var associationFailureData = new AssociationFailureData(
                    pegasusLinkNode.Id,
                    pegasusLinkNode.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PegasusLinkNode,
                    stagedPegasusLinkNode.PegasusLinkId,
                    pegasusLinkGraphicalName,
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PegasusLink);
                diagnosticCollector.AddNonRecoverableError(new DomainObjectAssociationError(associationFailureData, exception.Message));
            }
        }

        /// <summary>
        /// Per-property errors are recorded inside the setter. Anything that still escapes is
        /// reported here as a non-recoverable update error.
        /// </summary>
        private static void UpdateProperties(PegasusLinkNode pegasusLinkNode, StagedPegasusLinkNode stagedPegasusLinkNode, IDiagnosticCollector diagnosticCollector)
        {
            try
            {
                new PegasusLinkNodePropertySetter(pegasusLinkNode, stagedPegasusLinkNode, diagnosticCollector).SetAllProperties();
            }
            catch (Exception exception)
            {
                diagnosticCollector.AddNonRecoverableError(new DomainObjectUpdationError(stagedPegasusLinkNode, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.PegasusLinkNode, exception.Message));
            }
        }
    }
}
