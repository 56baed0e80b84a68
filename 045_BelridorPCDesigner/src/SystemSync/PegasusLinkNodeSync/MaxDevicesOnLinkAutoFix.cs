/*
 * Resolves a failed attempt to assign a device's link node to a link that already holds its
 * maximum number of devices. The remedy tries three steps in order. First, it unassigns the
 * failing node if its device is not activated. Second, it frees a slot by unassigning a
 * non-activated device already on the link, then assigns the failing node. Otherwise, it unassigns
 * the failing node so the sync can still commit. Every node it unassigns is recorded for the
 * success message, and the error's user-report setting is raised on success or on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.SystemSync.ObjectSyncCommon;
using Belridor.PCDesigner.SystemSync.StagedObjectsHelpers;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;

namespace Belridor.PCDesigner.SystemSync.PegasusLinkNodeSync;

[BelridorLogging]
internal class MaxDevicesOnLinkAutoFix : Remedy
{
    /// <summary>
    /// The error supplies both the full link (its target) and the node that could not be added to
    /// it (its problem object).
    /// </summary>
    private readonly DomainObjectRelationAssignmentError<PegasusLinkNode, PegasusLink> _error;
    private readonly ILinkNodePropertySetter _PropertySetter;

    public MaxDevicesOnLinkAutoFix(
        DomainObjectRelationAssignmentError<PegasusLinkNode, PegasusLink> error,
        ILinkNodePropertySetter PropertySetter)
    {
        _error = error;
        _PropertySetter = PropertySetter;
    }

    private static ILogger<MaxDevicesOnLinkAutoFix> Log => BelridorLogging<MaxDevicesOnLinkAutoFix>.Log;

    /// <summary>
    /// Filled by UnassignLinkNode and read only to build the success message, so it lists every
    /// node passed there, including one that had no link.
    /// </summary>
    private IList<LinkNode> UnassignedLinkNodes { get; } = new List<LinkNode>();

    private Link LinkExceedingLimit => _error.TargetDomainObject;
    private LinkNode LinkNodeFailedToAssign => _error.ProblemDomainObject;
    /// <summary>
    /// Both rely on parents being set and being ProjectDomainObjectBase; the processor is found as
    /// the parent of the link's owner node.
    /// </summary>
    private ProjectDomainObjectBase Device => (ProjectDomainObjectBase)LinkNodeFailedToAssign.BelridorParent!;
    private ProjectDomainObjectBase Processor => (ProjectDomainObjectBase)LinkExceedingLimit.GetOwnerLinkNode().BelridorParent!;

    /// <summary>
    /// Lists the parents of the unassigned nodes by name, joined as in "A, B".
    /// </summary>
    protected override string ActionTakenMessageOnSuccess => SyncUtilities.StringManagerReader.GetString(I18NStringKey.TXT_UnassignedDevicesToMakeRoom, string.Join(", ", UnassignedLinkNodes.Select(l => l.BelridorParent!.Name)));
    protected override string UserActionMessageOnFailure => SyncUtilities.StringManagerReader.GetString(I18NStringKey.TXT_ExceededMaxDevicesForLinkNotResolved, Device.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator, Processor.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator);

    protected override void TryRemedy()
    {
        // If the link node that failed to assign is not activated, unassign it and exit the remedy method to keep all other objects unchanged
        if (UnassignFailedLinkNodeWhenNotActivated())
        {
            return;
        }

        // If a non-activated device exists in the processor that is assigned, unassign that device to make room for the new device
        if (UnassignExistingDeviceWhenNotActivatedToMakeRoom())
        {
            AssignFailedLinkNode();
            return;
        }

        // Unassign the new device to preserve the activated devices
        // We need to unassign it because the sync commits even when it is not the owner of the assigned link node.
        UnassignActivatedLinkNodeInOrderToSync();
    }

    protected override void OnRemedyFailure(Exception ex)
    {
        // On failure, the error is always forced to be shown.
        _error.UserReport = UserReportOptions.ShowAsAutoFixFailedInAfterActionReport;
        Log.LogError(ex, "Remedy: {RemedyType} failed to assign {DeviceType}:{DeviceId} to processor {ProcessorId}", GetType().Name, Device.ObjectType, Device.Id, Processor.Id);
    }

    protected override void OnRemedySuccess()
    {
        Log.LogInformation("{ActionTakenMessage}", UserFacingActionTakenMessage);

        // On success, a Hidden setting is kept and any other setting becomes Displayed.
        if (_error.UserReport != UserReportOptions.DoNotShowToUser)
        {
            _error.UserReport = UserReportOptions.ShowAsAutoFixedInAfterActionReport;
        }
    }

    private bool UnassignFailedLinkNodeWhenNotActivated()
    {
        bool unassigned = false;

        if (IsLinkNodeNotActivated(LinkNodeFailedToAssign))
        {
            UnassignLinkNode(LinkNodeFailedToAssign);
            // Only non-link properties are set, because the node is left without a link.
            _PropertySetter.SetNonLinkProperties();
            unassigned = true;
        }

        return unassigned;
    }

    private bool UnassignExistingDeviceWhenNotActivatedToMakeRoom()
    {
        bool devicesManaged = false;

        // Get a copy of the LinkNodes assigned to the Link that failed assignment because too many LinkNodes are already assigned.
        IList<LinkNode> linkNodesAssignedToFailedLink = LinkExceedingLimit.GetAssignedLinkNodes()
            .Where(ln => !ln.LinkNodeInfo.IsLinkOwner)
            .ToList();

        // The loop runs over a copy because unassigning changes the link's assigned nodes; the
        // link owner's node is filtered out and is never chosen.
        foreach (LinkNode linkNode in linkNodesAssignedToFailedLink)
        {
            // When auto-assignment is supported, a station device inside a ControlStation is
            // handled as a group. If any sibling is activated, the node is skipped entirely, even
            // when it is not activated itself; otherwise every sibling is unassigned and the
            // search stops.
            if (GulliverConfiguration.Instance.ProductType.IsAutoAssignmentSupported())
            {
                // Check if it's part of a group of Stations in the same Group WallStation.
                if ((linkNode.BelridorParent as ControlStationDevice)?.BelridorParent is ControlStation groupWallStation)
                {
                    ReadOnlyCollection<ControlStationDevice> siblingStations = groupWallStation.GetControlStationDevices();
                    if (siblingStations.Any(IsActivated))
                    {
                        // Don't disrupt an activated WallStation.
                        continue;
                    }
                    else
                    {
                        // Unassign all Stations in the group
                        foreach (ControlStationDevice station in siblingStations)
                        {
                            // Every sibling is added to UnassignedLinkNodes, so the success
                            // message names the whole group.
                            devicesManaged |= UnassignLinkNode(station.LinkNodeToCommunicationsMasterDevice);
                        }

                        break;
                    }
                }
            }

            // Check if LinkNode is not activated.
            if (IsLinkNodeNotActivated(linkNode))
            {
                // Only the first non-activated device found is freed, making room for one node.
                devicesManaged = UnassignLinkNode(linkNode);
                break;
            }
        }

        return devicesManaged;
    }

    private bool UnassignLinkNode(LinkNode linkNodeToBeUnassigned)
    {
        bool unassigned = false;
        // A node with no link is still recorded but yields false, so the result is true only for a
        // real unassignment.
        if (linkNodeToBeUnassigned.LinkAssignedTo != null)
        {
            linkNodeToBeUnassigned.LinkAssignedTo.UnassignLinkNode(linkNodeToBeUnassigned);

            unassigned = true;
        }

        UnassignedLinkNodes.Add(linkNodeToBeUnassigned);

        return unassigned;
    }

    private void AssignFailedLinkNode()
    {
        LinkExceedingLimit.AssignLinkNode(LinkNodeFailedToAssign);
        // All properties are set now that the node is on the link, unlike the unassign paths,
        // which set only non-link properties.
        _PropertySetter.SetAllProperties();
    }

    private void UnassignActivatedLinkNodeInOrderToSync()
    {
        // Reached when no slot could be freed: the failing node leaves the link even though its
        // device is activated.
        UnassignLinkNode(LinkNodeFailedToAssign);
        _PropertySetter.SetNonLinkProperties();
    }

    private static bool IsLinkNodeNotActivated(LinkNode linkNode)
    {
        // A node whose parent is not an IActivatableObject counts as not activated, so it may be
        // unassigned.
        return !(linkNode.BelridorParent is IActivatableObject activatable && IsActivated(activatable));
    }

    /// <summary>
    /// Only SerialNumberState.Verified counts; every other state allows unassignment.
    /// </summary>
    private static bool IsActivated(IActivatableObject activatable) => activatable.SerialNumberState == SerialNumberState.Verified;
}
