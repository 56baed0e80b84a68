/*
 * Pre-validation rule for T-tap commands on a TLink. It refuses adding a device as a T-tap, or
 * merging a link in as one, when the device cannot take the link, the insert position is out of
 * range, or the resulting nesting would exceed 32 levels. Depth upward is measured by climbing
 * from each TLink to its parent node and then to that node's parent TLink. For a merged link,
 * depth downward comes from GetMaxTTapHierarchyCount, which recurses through its branch nodes.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CannotTTapDevice: PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Takes the domain type first but passes the command type first to the base, matching the
        /// base constructor's order.
        /// </summary>
        private CannotTTapDevice(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotTTapDevice;
        }

        internal static CannotTTapDevice Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            CannotTTapDevice retValue = new CannotTTapDevice(domainObjectType, commandType, errorMessageStringKey);
            return retValue;
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool toBeReturned = true;
            if((command is AddNewGraphicalTTapLinkCommand) && (target is TLink))
            {
                TLink targetTLink = (TLink)target;

                AddNewGraphicalTTapLinkCommand addNewGraphicalTTapLinkCommand = (AddNewGraphicalTTapLinkCommand)command;

                IGraphicalDomainObject deviceToTTap = addNewGraphicalTTapLinkCommand.DeviceToTTap;

                ConnectionInfo connectionInfo = deviceToTTap.ConnectionInfo;
                // A device already joined to any link connection cannot be T-tapped.
                if(connectionInfo is not null)
                {
                    if(connectionInfo.ConnectedConnectionTypes.Any(conn => conn is LinkConnection))
                    {
                        return false;
                    }
                }

                // Also refused when none of the device's connectables offers a link connection of
                // the command link's type and no DestinationLinkType is given.
                if ((connectionInfo?.GetConnectablesThatCanConnect().FirstOrDefault(connectable => connectable.ConnectionTypes.Any(type => type is LinkConnection && ((LinkConnection)type).LinkType == addNewGraphicalTTapLinkCommand.Link.LinkInfo.LinkType)) is null)
                    && (addNewGraphicalTTapLinkCommand.DestinationLinkType is null))
                {
                    return false;
                }

                // The third command parameter is the insert position among the target TLink's
                // child nodes and must lie in [0, count).
                int ttapIndex = (int)addNewGraphicalTTapLinkCommand.CommandParameters[2];
                if (ttapIndex < 0 || ttapIndex >= targetTLink.ObservableChildTLinkNodes.Count)
                {
                    return false;
                }
                TLink parentTLink = targetTLink;
                // count is 1 for the target and grows by one per TLink climbed until the command
                // link's root TLink is reached. A target 31 levels below the root ends at 32 and
                // passes; one level deeper reaches 33 and fails.
                int count = 1;
                while (parentTLink != null && parentTLink != addNewGraphicalTTapLinkCommand.Link.TLink)
                {
                    count++;
                    if (count > 32)
                    {
                        return false;
                    }
                    // A TLink's parent is a node whose own parent is the next TLink up; a missing
                    // parent ends the walk.
                    parentTLink = parentTLink.BelridorParent == null ? null : parentTLink.BelridorParent.BelridorParent as TLink;
                }
            }
            else if (command is MergeLinkAsTTapCommand && target is TLink)
            {
                MergeLinkAsTTapCommand mergeTLinkCommand = (MergeLinkAsTTapCommand)command;
                // Without a destination TLink, the merge needs a positive NewTTapIndex.
                if (mergeTLinkCommand.DestinationTLink is null &&
                    mergeTLinkCommand.NewTTapIndex <= 0)
                {
                    return false;
                }

                TLinkNode sourceTLink = mergeTLinkCommand.DeviceOfSourceLink.GetVisibleTLinkNodeForDevice(mergeTLinkCommand.SourceLink);
                // The source device must have a visible node on the source link, and that node's
                // TLink must not itself hang under a TLinkNode, so only devices on a top-level
                // TLink can be merged in.
                if (sourceTLink is null || (sourceTLink.BelridorParent as TLink).BelridorParent is TLinkNode)
                {
                    return false;
                }
                if (mergeTLinkCommand.SourceLink != null && mergeTLinkCommand.SourceLink.RequiresTTapLink)
                {
                    // The source link's deepest branch count plus the number of TLinks from the
                    // destination (or the target) up to the root must stay within 32: for example
                    // 3 + 30 = 33 fails.
                    int sourceTLinkCount = GetMaxTTapHierarchyCount(mergeTLinkCommand.SourceLink.TLink);
                    int destTLinkCount = 0;

                    TLink destTLink = mergeTLinkCommand.DestinationTLink != null ? mergeTLinkCommand.DestinationTLink : target as TLink;
                    while (destTLink != null)
                    {
                        destTLinkCount++;
                        destTLink = (destTLink.BelridorParent == null) ? null : destTLink.BelridorParent.BelridorParent as TLink;
                    }
                    if (sourceTLinkCount + destTLinkCount > 32)
                    {
                        return false;
                    }
                }
            }
            return toBeReturned;
        }

        /// <summary>
        /// Counts nested T-tap levels below a TLink. Nodes with no associated device are branch
        /// nodes, and the deepest count under their first child TLink gains one level. A TLink
        /// holding only device nodes gives 0, and a single branch whose child TLink holds only
        /// devices gives 1.
        /// </summary>
        private int GetMaxTTapHierarchyCount(TLink tLink)
        {
            int toReturn = 0;
            if (tLink != null)
            {
                var tLinkNodes = tLink.ObservableChildTLinkNodes.Where(node => node.GetAssociatedDevice() == null);

                if (tLinkNodes.Any())
                {
                    toReturn += tLinkNodes.Max(node => GetMaxTTapHierarchyCount(node.ObservableChildTLinks[0]));
                    toReturn++;
                }
            }
            return toReturn;
        }
    }
}
