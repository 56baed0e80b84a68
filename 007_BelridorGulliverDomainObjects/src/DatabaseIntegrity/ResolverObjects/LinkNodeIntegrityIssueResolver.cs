/*
 * Checks one link node for two problems and repairs them at once. A node with no parent is removed
 * by direct deletes from tblLinkNode, tblPegasusLinkNode and tblGreenPhyLinkNode, and is then
 * marked deleted in memory. A node whose parent device model rejects its link type is repaired in
 * one case only: a control station device that should be on MyAccendoLink, which is replaced.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity.Interface;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects.DatabaseIntegrity.ResolverObjects
{
    [BelridorLogging]
    internal class LinkNodeIntegrityIssueResolver : IDomainObjectintegrityResolver
    {
        /// <summary>
        /// Returns null for anything that is not a LinkNode and an empty list for a link node with
        /// no problem. Both checks run, but a null parent fails the second pattern, so an orphan
        /// gives exactly one issue.
        /// </summary>
        public IEnumerable<DatabaseIntegrityIssueDetail>? GetIntegrityIssue(IDomainObject domainObject)
        {
            if (domainObject as LinkNode is not LinkNode linkNode)
                return null;

            var issues = new List<DatabaseIntegrityIssueDetail>();
            
            if (linkNode.BelridorParent is null)
            {
                issues.Add(GetIntegrityForOrphanLinkNode(linkNode));
            }

            if (linkNode.BelridorParent is DomainDeviceBase parent &&
                !parent.ModelInfo.IsCompatibleWithLinkType(linkNode.LinkType))
            {
                // Null means the incompatibility is not the case the repair handles, or an
                // exception came before any detail was built, so nothing is reported.
                var issue = GetIntegrityForIncomatibleLinkNodeWithParentDevice(linkNode);
                if (issue != null)
                {
                    issues.Add(issue);
                }
            }

            return issues;
        }

        private DatabaseIntegrityIssueDetail GetIntegrityForOrphanLinkNode(LinkNode linkNode)
        {
            Log.LogInformation("Database Integrity | AssociationMissing | BelridorParentMissing | LinkNode: {LinkNodeId}, ObjectType: {ObjectType}", linkNode.Id, linkNode.ObjectType);
            var details = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing, DatabaseIntegrityIssueFixStatus.Fixed);
            // The three statements go as one batch; the node is marked deleted only after the
            // batch returns without an exception.
            var sqlText = $"delete FROM tblLinkNode WHERE LinkNodeID= {linkNode.Id};" +
                          $"delete FROM tblPegasusLinkNode WHERE LinkNodeID= {linkNode.Id};" +
                          $"delete FROM tblGreenPhyLinkNode WHERE LinkNodeID= {linkNode.Id}";
            try
            {
                IntegrityCheckerUtils.ExecuteNonQuery(sqlText);
                linkNode.MarkLinkNodeDeleted();
            }
            catch (Exception ex)
            {
                // Any failure, including one from MarkLinkNodeDeleted after the deletes ran, is
                // reported as NotFixed.
                details = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.BelridorParentMissing, DatabaseIntegrityIssueFixStatus.NotFixed);
                Log.LogError(ex);
            }
            return details;
        }

        private DatabaseIntegrityIssueDetail? GetIntegrityForIncomatibleLinkNodeWithParentDevice(LinkNode linkNode)
        {
            DatabaseIntegrityIssueDetail? returnValue = null;
            try
            {
                if (linkNode.BelridorParent is ControlStationDevice cspDevice)
                {
                    // Repairs only when the device sits under a ControlStation, its model accepts
                    // MyAccendoLink and this node has another link type.
                    if (linkNode.BelridorParent.BelridorParent is ControlStation cspParentCrepe &&
                        cspDevice.ModelInfo.IsCompatibleWithLinkType(LinkType.MyAccendoLink) &&
                        linkNode.LinkType != LinkType.MyAccendoLink)
                    {
                        // Set before the repair so that an exception from adding or deleting
                        // leaves NotFixed as the result instead of null.
                        returnValue = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.InValidLinkNode, DatabaseIntegrityIssueFixStatus.NotFixed);
                        Log.LogInformation("Database Integrity | Invalid link node | LinkNode: {LinkNodeId}, ObjectType: {ObjectType}",
                            linkNode.Id, linkNode.ObjectType);                        

                        // The device is replaced rather than the link node changed: a new device
                        // with the same model info is added to the station before the old one is
                        // deleted.
                        cspParentCrepe.AddNewControlStationDevice(cspDevice.ModelInfo);
                        cspDevice.Delete();
                        returnValue = new DatabaseIntegrityIssueDetail(DatabaseIntegrityIssueType.InValidLinkNode, DatabaseIntegrityIssueFixStatus.Fixed);
                    }
                }

            }catch (Exception ex)
            {
                Log.LogError(ex, "Database Integrity | Invalid link node | LinkNode: {LinkNodeId} could not fix", linkNode.Id);
            }

            return returnValue;
        }

        private static ILogger<LinkNodeIntegrityIssueResolver> Log => BelridorLogging<LinkNodeIntegrityIssueResolver>.Log;
    }
}
