/*
 * Rejects commands that move, merge or reconnect assignments between two links whose link types
 * cannot be combined. The static Create factory builds the rule for a command type and a
 * domain-object type, and ValidateRule runs against the command before it executes. ValidateRule
 * reads the receiving link from parameter 0 and the giving link from parameter 1, except for
 * reconnect commands, which carry both links as properties. Each command type has its own
 * compatibility test. Any failure throws a PreValidationException with the error code set in the
 * constructor and both link types, so the method never returns false.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class LinkCompatibilityForMovingAssignmentsRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Reachable only through Create. It fixes the error code that every exception thrown by
        /// this rule reports.
        /// </summary>
        private LinkCompatibilityForMovingAssignmentsRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LinkCompatibilityForMovingAssignmentsRule;
        }

        public static LinkCompatibilityForMovingAssignmentsRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new LinkCompatibilityForMovingAssignmentsRule(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Starts as valid. Commands not matched by any branch pass without checks, and so do
        /// same-type links in the move, merge and T-tap branches.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;

            // Parameter 0 is the link receiving assignments and parameter 1 the link giving them
            // up. The as casts yield null when a parameter is not a Link.
            Link linkToMoveAssignmentsOn = command.CommandParameters[0] as Link;
            Link linkToMoveAssignmentsFrom = command.CommandParameters[1] as Link;

            // A plain move is checked by link-type pair, not device by device. A pair of differing
            // types is accepted only if it appears in the switch below.
            if (command is MoveAssignmentsOnLinkCommand)
            {
                if (linkToMoveAssignmentsFrom.LinkInfo.LinkType != linkToMoveAssignmentsOn.LinkInfo.LinkType)
                {
                    switch (linkToMoveAssignmentsFrom.LinkInfo.LinkType)
                    {
                        // LumaSysWholeHome may move only to RadioRAWholeHome. For example,
                        // LumaSysWholeHome to QSArea fails.
                        case LinkType.LumaSysWholeHome:
                            if (linkToMoveAssignmentsOn.LinkInfo.LinkType != LinkType.RadioRAWholeHome)
                            {
                                isValid = false;
                            }
                            break;
                        // RadioRAWholeHome may move to LumaSysWholeHome, QSArea or CentraLite, and
                        // to nothing else.
                        case LinkType.RadioRAWholeHome:
                            if (linkToMoveAssignmentsOn.LinkInfo.LinkType != LinkType.LumaSysWholeHome &&
                                linkToMoveAssignmentsOn.LinkInfo.LinkType != LinkType.QSArea &&
                                linkToMoveAssignmentsOn.LinkInfo.LinkType != LinkType.CentraLite)
                            {
                                isValid = false;
                            }
                            break;
                        // QSArea is accepted when the receiving link is a processor QS link type,
                        // or a MyRoom prime or plus link tied to the same area as the source. The
                        // null check on the receiving area comes before Equals is called.
                        case LinkType.QSArea:
                            if ((linkToMoveAssignmentsOn.LinkInfo.LinkType.IsMyRoomPrimeOrPlusLink() && linkToMoveAssignmentsOn.AssociatedArea != null && linkToMoveAssignmentsOn.AssociatedArea.Equals(linkToMoveAssignmentsFrom.AssociatedArea)) ||
                                linkToMoveAssignmentsOn.LinkInfo.LinkType.IsProcessorQSLinkType())
                            {
                                isValid = true;
                                break;
                            }
                            isValid = false;
                            break;
                        // CentraLite is accepted only under the same-area MyRoom prime or plus
                        // test, with no processor QS alternative.
                        case LinkType.CentraLite:
                            if (linkToMoveAssignmentsOn.LinkInfo.LinkType.IsMyRoomPrimeOrPlusLink() && linkToMoveAssignmentsOn.AssociatedArea != null && linkToMoveAssignmentsOn.AssociatedArea.Equals(linkToMoveAssignmentsFrom.AssociatedArea))
                            {
                                break;
                            }
                            isValid = false;
                            break;
                        // Any other source type that differs from the receiving type is rejected.
                        default:
                            isValid = false;
                            break;
                    }
                }
            }
            else if (command is MergeLinksCommand)
            {
                // A merge of differing types requires every node on the giving link to fit the
                // command's DestinationLinkType, which may differ from both links' own types. All
                // returns true for a link with no nodes.
                if (linkToMoveAssignmentsFrom.LinkInfo.LinkType != linkToMoveAssignmentsOn.LinkInfo.LinkType)
                {
                    MergeLinksCommand mergeLinksCommand = (MergeLinksCommand)command;
                    isValid = linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linkNode => linkNode.IsCompatibleWithLinkType(mergeLinksCommand.DestinationLinkType));
                }
            }
            else if (command is MergeLinkAsTTapCommand)
            {
                // For a T-tap merge the target type comes from the command when it is set, and
                // otherwise from the receiving link.
                if (linkToMoveAssignmentsFrom.LinkInfo.LinkType != linkToMoveAssignmentsOn.LinkInfo.LinkType)
                {
                    MergeLinkAsTTapCommand mergeLinkAsTTapCommand = (MergeLinkAsTTapCommand)command;
                    if (mergeLinkAsTTapCommand.DestinationLinkType.HasValue)
                    {
                        isValid = linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linkNode => linkNode.IsCompatibleWithLinkType(mergeLinkAsTTapCommand.DestinationLinkType.Value));
                    }
                    else
                    {
                        isValid = linkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.All(linkNode => linkNode.IsCompatibleWithLinkType(linkToMoveAssignmentsOn.LinkInfo.LinkType));
                    }
                }
            }
            else if (command is ReconnectAssignmentsFromLinkCommand)
            {
                // Reconnect commands carry their links as properties. The locals are overwritten
                // so that the exception below reports these links rather than the parameters read
                // above.
                ReconnectAssignmentsFromLinkCommand reconnectCommand = (ReconnectAssignmentsFromLinkCommand)command;
                linkToMoveAssignmentsOn = reconnectCommand.LinkToMoveAssignmentsTo;
                linkToMoveAssignmentsFrom = reconnectCommand.LinkToMoveAssignmentsFrom;
                if (reconnectCommand.LinkToMoveAssignmentsFrom.LinkInfo.LinkType == reconnectCommand.LinkToMoveAssignmentsTo.LinkInfo.LinkType)
                {
                    isValid = true;
                }
                else
                {
                    // With differing types, the receiving link needs a link-owner node that can
                    // change to the giving link's type.
                    isValid = reconnectCommand.LinkToMoveAssignmentsTo.ObservableAssignedLinkNodes.Any(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.CanChangeLinkType(reconnectCommand.LinkToMoveAssignmentsFrom.LinkInfo.LinkType));
                    if (isValid)
                    {
                        // When the receiving link holds more than one device, the giving link must
                        // also have an owner node that can change to the receiving link's type.
                        // Both conditions are needed.
                        if (reconnectCommand.LinkToMoveAssignmentsTo.DevicesOnLink.Count() > 1)
                        {
                            isValid = reconnectCommand.LinkToMoveAssignmentsFrom.ObservableAssignedLinkNodes.Any(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.CanChangeLinkType(reconnectCommand.LinkToMoveAssignmentsTo.LinkInfo.LinkType));
                        }
                    }
                }
            }
            // Failure is reported by throwing, not by returning false. The giving and receiving
            // link types are passed as message arguments.
            if (!isValid)
            {
                throw new PreValidationException(I18NStringKey.SplitDevicesCouldNotBeValidatedMessage, businessRulesErrorCodeEnum, linkToMoveAssignmentsFrom.LinkInfo.LinkType, linkToMoveAssignmentsOn.LinkInfo.LinkType);
            }
            return isValid;
        }
    }
}
