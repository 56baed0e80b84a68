/*
 * Rejects assigning a link node to a QS link when its parent enclosure device sits in a Standalone
 * enclosure and the link already holds its MaximumNumberTelneriaEli of such devices. It also rejects
 * moving assignments when the combined standalone count would exceed that maximum. The rule does
 * anything only when the configured product type is Quantum, standalone or MyRoom; otherwise it
 * always passes. Single assignments go through IsMaximumNumberTelneriaEliReached. Moves are summed
 * inline, and the result is compared against the maximum of the link the assignments come from.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;

    using Commands;

    using Infrastructure.Configuration;

    using InfoObjects.ModelInfo;

    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.DomainObjectFramework;

    using Infrastructure.I18N;

    /// <summary>
    /// Rule to limit the Maximum number different device models on a QS link
    /// </summary>
    /// <remarks>
    /// See Specification: Comp_143_Bus_Rules_Specification_V1.599.3.docx
    /// BR - INV-36:UserRequirementsToPreventExceedingLinksMaximumNumberOfLoads (When assignment of switch legs to link changes by any method)
    /// </remarks>
    internal class MaxNumOfNormalEmergencyOnStandaloneQS : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Sets the error code that the framework reports when this rule fails validation.
        /// </summary>
        private MaxNumOfNormalEmergencyOnStandaloneQS(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfNormalEmergencyExceeded;
        }

        /// <summary>
        /// Create a new instance of the <see cref="MaxNumOfNormalEmergencyOnStandaloneQS"/> business rule.
        /// </summary>
        /// <param name="commandType">The type of the command.</param>
        /// <param name="domainObjectType">The type of the domain object.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>The instance of created business rule</returns>
        public static MaxNumOfNormalEmergencyOnStandaloneQS Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxNumOfNormalEmergencyOnStandaloneQS(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validate rule. Rule will prevent assignment of node to link if maximum number of TELNERIA/ELI exceeds maximum number of TELNERIA/ELI.
        /// </summary>
        /// <param name="command">The command that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <param name="target">The domain object that triggered this rule, can be used to examine what action is being/was taken.</param>
        /// <returns>Validation of rule.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Assume we're going to validate
            bool shouldValidate = true;
            // The product-type gate wraps every check, so under any other product type every
            // command passes this rule.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                Link link = null;

                // Both assignment commands carry the destination link at CommandParameters[1].
                // Only LinkNode targets whose parent is a Standalone enclosure device on a QS link
                // are limited here; every other target passes.
                if (command is AssignToLinkCommand || command is AssignAndReArrangeDevicesOnLink)
                {
                    if (target is LinkNode)
                    {
                        link = command.CommandParameters[1] as Link;

                        if (link.LinkInfo.LinkType == LinkType.QS)
                        {
                            EnclosureDevice ed = (target as LinkNode).BelridorParent as EnclosureDevice;
                            if (ed != null && ed.ModelInfo.EnclosureInfo != null &&
                                ed.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Standalone)
                            {
                                // For example, with MaximumNumberTelneriaEli 4, a link holding 3
                                // standalone devices passes (3 < 4), while one already holding 4
                                // fails.
                                shouldValidate = IsMaximumNumberTelneriaEliReached(link);
                            }
                        }
                    }
                }
                else if (command is MoveAssignmentsOnLinkCommand)
                {
                    Link linkToMoveAssignmentsFrom = (command as MoveAssignmentsOnLinkCommand).LinkToMoveAssignmentsFrom;
                    int standaloneAssignedDevicesCount = linkToMoveAssignmentsFrom.GetAssignedEnclosureDeviceCount(EnclosureType.Standalone);
                    // Counts the standalone devices on the link in CommandParameters[0], which is
                    // added to the count on LinkToMoveAssignmentsFrom.
                    int standaloneAssignedDevicesCountToMove = ((command as MoveAssignmentsOnLinkCommand).CommandParameters[0] as Link)
                                                                                                         .GetAssignedEnclosureDeviceCount(EnclosureType.Standalone);
                    // The sum is compared against the from-link's maximum, and equality passes.
                    // For example, with a maximum of 8, 5 + 3 = 8 passes and 5 + 4 = 9 fails.
                    if (standaloneAssignedDevicesCount + standaloneAssignedDevicesCountToMove > linkToMoveAssignmentsFrom.LinkInfo.MaximumNumberTelneriaEli)
                    {
                        shouldValidate = false;
                    }
                }
            }

            return shouldValidate;
        }

        private bool IsMaximumNumberTelneriaEliReached(Link link)
        {
            // Returns true while the link's count of devices in Standalone enclosures is strictly
            // below the maximum, so a link already at the maximum rejects one more.
            return link.GetAssignedEnclosureDeviceCount(EnclosureType.Standalone) < link.LinkInfo.MaximumNumberTelneriaEli;
        }
    }
}
