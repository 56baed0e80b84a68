/*
 * Blocks changes that would push the number of switch legs on a power-panel link above the link's
 * MaximumNumberOfLoads. Three independent checks cover a link node being assigned, an enclosure
 * being assigned, and a switch leg being assigned to a controller. A final check covers moving all
 * assignments between two power-panel links. Each check counts the link's existing switch legs
 * through GetAssignedSwitchLegsOnLink(true) and adds the incoming ones. Each returns false at the
 * first overflow, and a count equal to the maximum passes. Links that are not power-panel links
 * pass.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using Commands;
    using InfoObjects.ModelInfo;

    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.DomainObjectFramework;

    using Infrastructure.I18N;

    /// <summary>
    /// Rule to limit the total numbers of switchlegs on a Link.
    /// </summary>
    /// <remarks>
    /// Comp_143_Bus_Rules_Specification_V1.385.2  
    /// L-NC-SWT&amp;PC-94_UserRequirementsMaximumNumberLoadsHypnoticHIB_SLCAndTouchscreenSwitchPlusControllerPerLink
    /// Note: This rule is not applicable for HWQS because Maximum Number of Loads for HWQS link is FFFF.
    /// </remarks>
    internal class MaxNumOfSwitchLegsOnPowerPanelLinkRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Takes the target type before the command type and swaps them for the base, and sets the
        /// error code reported on failure.
        /// </summary>
        private MaxNumOfSwitchLegsOnPowerPanelLinkRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaximumLoadsPerLinkPowerPanel;
        }
        /// <summary>
        /// Create a new instance of the <see cref="MaxNumOfSwitchLegsOnPowerPanelLinkRule"/> business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of target domain object of the command.</param>
        /// <param name="commandType">The type of the command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>The instance of created business rule</returns>
        public static MaxNumOfSwitchLegsOnPowerPanelLinkRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumOfSwitchLegsOnPowerPanelLinkRule(domainObjectType, commandType, errorMessageStringKey);
        }
        /// <summary>
        /// Validate rule. 
        /// Rule will prevent addition of switch leg to PSWQS link if adding switch legs exceeds link's max numbers of loads.
        /// Rule will prevent addition of switch leg controller to PSWQS link if adding switch legs within controller exceeds link's max numbers of loads.
        /// </summary>
        /// <param name="command">The command that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <param name="target">The domain object that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <returns>Validation of rule.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            LinkNode linkNode = null;
            Link link = null;
            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                if (target is LinkNode)
                {
                    linkNode = target as LinkNode;
                    link = command.CommandParameters[1] as Link;

                    // A node already assigned to this link is skipped, so re-arranging it on the
                    // same link does not count its switch legs twice.
                    if (linkNode != null && link != null
                     && link.LinkInfo.LinkType.IsPowerPanelLink()
                     && !link.GetAssignedLinkNodes().Contains(linkNode))
                    {
                        ReadOnlyCollection<SwitchLeg> switchLegs = (linkNode.BelridorParent as DomainDeviceBase).GetAssignedSwitchLegs();

                        // Copies the link's switch legs into a new list before appending the
                        // device's switch legs, so that the link's own collection is not changed.
                        List<SwitchLeg> processorLinkSwitchLegs = new List<SwitchLeg>(link.GetAssignedSwitchLegsOnLink(true));
                        processorLinkSwitchLegs.AddRange(switchLegs);

                        // For example, with MaximumNumberOfLoads 64, a link with 60 switch legs
                        // plus a device bringing 5 totals 65 and fails; a device bringing 4 totals
                        // 64 and passes.
                        if (processorLinkSwitchLegs.Count() > link.MaximumNumberOfLoads)
                            return false;
                    }
                }
            }
            //Commands on Target: Enclosure
            if (command is AssignToLinkCommand && target is Enclosure)
            {
                AssignToLinkCommand assignToLinkCommand = (AssignToLinkCommand)command;
                Enclosure device = target as Enclosure;
                //Assigning a Switch Control controller to a link
                link = assignToLinkCommand.Link;

                if (link != null && link.LinkInfo.LinkType.IsPowerPanelLink())
                {
                    // Counts the switch legs of every device in the enclosure. Unlike the
                    // link-node check, this does not test whether the enclosure is already on the
                    // link.
                    int switchLegOnAssets = device.ObservableEnclosureDevices.SelectMany(device1 => device1.GetAssignedSwitchLegs()).ToList().Count;
                    int switchLegOnLink = link.GetAssignedSwitchLegsOnLink(true).Count;

                    if (switchLegOnAssets + switchLegOnLink > link.MaximumNumberOfLoads)
                    {
                        return false;
                    }
                }
            }
            //If the Target is Switch Leg Controller then validate against rule
            if (command is AssignItemCommand && target is SwitchLegController)
            {
                AssignItemCommand assignItemCommand = (AssignItemCommand)command;
                SwitchLegController slc = target as SwitchLegController;
                SwitchLeg switchLeg = assignItemCommand.Child as SwitchLeg;

                // The controller's link is found through its parent device's link node on the
                // controlling processor. Without a link node or link, or for a link that is not a
                // power-panel link, the assignment passes.
                linkNode = (slc.BelridorParent as DomainDeviceBase).LinkNodeOnControllingProcessor;

                if (linkNode != null)
                {
                    link = linkNode.LinkAssignedTo;
                    if (link != null && link.LinkInfo.LinkType.IsPowerPanelLink())
                    {
                        ReadOnlyCollection<SwitchLeg> currentLinkSwitchLegs = link.GetAssignedSwitchLegsOnLink(true);
                        // A switch leg already counted on the link adds nothing; a new one adds
                        // exactly one, so a link already at its maximum rejects it.
                        if (!currentLinkSwitchLegs.Contains(switchLeg))
                        {
                            if (currentLinkSwitchLegs.Count() + 1 > link.MaximumNumberOfLoads)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            else if (command is MoveAssignmentsOnLinkCommand)
            {
                Link sourceLink = (command as MoveAssignmentsOnLinkCommand).LinkToMoveAssignmentsFrom;
                Link targetLink = (command as MoveAssignmentsOnLinkCommand).CommandParameters[0] as Link;
                // Both links must be power-panel links, otherwise the move passes. All of the
                // source link's switch legs are added to the target's.
                if (targetLink != null && targetLink.LinkInfo.LinkType.IsPowerPanelLink()
                    && sourceLink.LinkInfo.LinkType.IsPowerPanelLink())
                {
                    ReadOnlyCollection<SwitchLeg> sourceSwitchLegs = sourceLink.GetAssignedSwitchLegsOnLink(true);
                    int targetCount = targetLink.GetAssignedSwitchLegsOnLink(true).Count;
                    int sourceCount = sourceSwitchLegs.Count;
                    // For example, 40 on the target and 30 on the source give 70, which fails
                    // against a maximum of 64.
                    if ((targetCount + sourceCount) > targetLink.MaximumNumberOfLoads)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
