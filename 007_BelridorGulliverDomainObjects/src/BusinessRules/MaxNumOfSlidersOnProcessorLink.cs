/*
 * Limits each link to MaxSliderOnLink slider control station link nodes. It covers direct
 * assignment of a slider's link node, moving a slider off a power supply output, and moving every
 * assignment from one link to another. Single additions go through IsSliderCountBelowMaximum,
 * which recounts the slider nodes on the link each time. Bulk moves sum the counts of both links
 * inline. Other commands and non-slider devices always pass.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;

    using Commands;

    using Infrastructure.I18N;

    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.DomainObjectFramework;

    /// <summary>
    /// Rule to limit the number of slider control station link nodes on a link
    /// </summary>
    /// <remarks>
    /// This rule should check only under two conditions:
    ///   1)  when assigning, the link node being assigned is an slider control station device, or
    ///   2)  when assigning, the new assignment will include an slider control station device
    /// </remarks>
    internal class MaxNumOfSlidersOnProcessorLink : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Maximum sliders allowed per processor link
        /// </summary>
        private const int MaxSliderOnLink = 33;
        /// <summary>
        /// Sets the error code that the framework reports when the slider limit blocks a command.
        /// </summary>
        private MaxNumOfSlidersOnProcessorLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfSlidersExceeded;
        }

        /// <summary>
        /// Create a new instance of the <see cref="MaxNumOfSlidersOnProcessorLink "/> business rule.
        /// </summary>
        /// <param name="commandType">The type of the command.</param>
        /// <param name="domainObjectType">The type of the domain object.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>The instance of created business rule</returns>
        public static MaxNumOfSlidersOnProcessorLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumOfSlidersOnProcessorLink(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule. Rule will prevent assignment of node to link if maximum number of link nodes exceeds maximum for the link node.
        /// </summary>
        /// <param name="command">The command that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <param name="target">The domain object that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <returns>Validation of rule.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Assume we're going to validate
            bool shouldValidate = true;
            Link link = null;

            if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
            {
                //assigning a slider control to the link
                if ((target as LinkNode).BelridorParent is SliderControlStationDevice)
                {
                    // The destination link is taken from CommandParameters[1], the same position
                    // the other assignment rules read.
                    link = command.CommandParameters[1] as Link;
                    shouldValidate = link.GetAssignedLinkNodes().Any(s => ReferenceEquals(s, target)) || IsSliderCountBelowMaximum(link);
                }
            }
            else if (command is AssignAndReArrangeDevicesOnPowerSupplyOutput)
            {
                // Trying to move a Slider from power supply to another link
                if ((command as AssignAndReArrangeDevicesOnPowerSupplyOutput).DeviceToMove is SliderControlStationDevice)
                {
                    // The destination is the link of the power supply output's parent device. When
                    // that device has no such link, the check is skipped and the rule passes.
                    link = ((target as PowerSupplyOutput).BelridorParent as DomainDeviceBase).LinkToCommunicationsMasterDevice;
                    if (link != null)
                    {
                        shouldValidate = IsSliderCountBelowMaximum(link);
                    }
                }
            }
            else if (command is MoveAssignmentsOnLinkCommand)
            {                
                // The source link from which assignments will be moved.
                Link sourceLink = ((MoveAssignmentsOnLinkCommand)command).LinkToMoveAssignmentsFrom;

                // Counts the assigned link nodes whose parent is a slider on the source link, then
                // does the same on the target link. A total of exactly 33 passes, while, for
                // example, 20 + 14 = 34 fails.
                int sourceLinkSliderCount = sourceLink.GetAssignedLinkNodes().Count(s => s.BelridorParent is SliderControlStationDevice);

                // command parameter[0] is the target link to which assignments will be moved.
                Link targetLink = (command as MoveAssignmentsOnLinkCommand).CommandParameters[0] as Link;
                int targetLinkSliderCount = targetLink.GetAssignedLinkNodes().Count(s => s.BelridorParent is SliderControlStationDevice);
                int linkSliderCount = sourceLinkSliderCount + targetLinkSliderCount;
                if (linkSliderCount > MaxSliderOnLink)
                {
                    shouldValidate = false;
                }
            }

            return shouldValidate;
        }

        private bool IsSliderCountBelowMaximum(Link link)
        {
            int linkSliderCount = link.GetAssignedLinkNodes().Count(s => s.BelridorParent is SliderControlStationDevice);

            // Strictly below 33, so adding one slider leaves at most 33 on the link, matching the
            // inclusive limit the move branch allows.
            return (linkSliderCount < MaxSliderOnLink);
        }
    }
}
