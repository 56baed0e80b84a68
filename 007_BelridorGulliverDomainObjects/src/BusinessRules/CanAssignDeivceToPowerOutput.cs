/*
 * Pre-validation rule for assigning a device to a power supply output. It refuses the assignment
 * when the output's device cannot supply the power the new device draws from its link. Only
 * AssignItemCommand is checked, and outputs on one enclosure type and on processors, as well as
 * shade enclosure devices being assigned, are exempt. The power check asks PowerAssignmentManager
 * which devices the link already powers and compares against the supplying device's
 * RemainingPowerSupply.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using System.Linq;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.InfoObjects.ModelInfo;

    /// <summary>
    /// Business rule to ensure a device assigned to a power supply output does not exceed the remaining power supply.
    /// </summary>
    internal class CanAssignDeivceToPowerOutput : PreValidationBusinessRuleBase
    {
        #region Constructor(s)

        /// <summary>
        /// Constructor for CanAssignDeivceToPowerOutput
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private CanAssignDeivceToPowerOutput(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code reported when the supply is too low.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LowTotalOutputForDeviceInPowerOutput;
        }

        #endregion
        #region Method(s)

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of CanAssignDeivceToPowerOutput</returns>
        public static CanAssignDeivceToPowerOutput Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return (new CanAssignDeivceToPowerOutput(commandType, domainObjectType, errorMessageStringKey));
        }

        /// <summary>
        /// This method is used to validate the business rule before executing a command.
        /// </summary>
        /// <param name="command"> Command that may be executed if this rule passed validation </param>
        /// <param name="target"> Object on which the command will be executed</param>
        /// <returns> true if a rule validates successfully, false otherwise.</returns>        
        protected override bool ValidateRule(ICommand command, Infrastructure.DomainObjectFramework.IDomainObject target)
        {
            bool result = true;
            if (command is AssignItemCommand)
            {
                AssignItemCommand assignCommand = (AssignItemCommand)command;
                // The target is cast to PowerSupplyOutput without a check, so the rule must be
                // registered for that type. The TLinkNode of the output's parent device, if any,
                // is the supplying link node.
                TLinkNode tlinkNode = TLinkNode.GetTLinkNodeOfDevice(((PowerSupplyOutput)target).BelridorParent, null);
                if (((PowerSupplyOutput)target).BelridorParent is EnclosureDevice)
                {
                    // Outputs on an enclosure of the type tested here, or on a processor, are
                    // never limited by this rule.
                    if (((EnclosureDevice)((PowerSupplyOutput)target).BelridorParent).EnclosureDeviceType == EnclosureDeviceType.DSVull ||
                            ((EnclosureDevice)((PowerSupplyOutput)target).BelridorParent).IsProcessor)
                    {
                        return true;
                    }
                }

                // Shade enclosure devices being assigned are exempt whatever the output.
                if (assignCommand.Child is EnclosureDevice && ((EnclosureDevice)assignCommand.Child).IsShadeEnclosureDevice())
                {
                        return true;
                }

                // Both the assigned device and the output's device must sit on a link; otherwise
                // the assignment passes.
                if (TLinkNode.GetTLinkNodeOfDevice(assignCommand.Child, null) != null && tlinkNode != null)
                {
                    // While TLinks assign at TLinkAssignment level, the power check is skipped.
                    if (TLink.LinkAssignmentType != LinkAssignmentType.TLinkAssignment)
                    {
                        /// check if the device is powered by the link. 
                        if (!(PowerAssignmentManager.GetDevicesWithInLinkThatArePoweredAndCanBePoweredBy(tlinkNode).Select(device => (DomainObjectBase)device.BelridorParent).Contains(assignCommand.Child.BelridorParent))
                            && ((DomainDeviceBase)assignCommand.Child).PowerDrawFromLink > 0
                            && tlinkNode.Device.RemainingPowerSupply < ((DomainDeviceBase)assignCommand.Child).PowerDrawFromLink)
                        {
                            // Refused only when all three conditions hold. First, the device's
                            // parent is not already among the parents of devices powered or able
                            // to be powered through the link. Second, the device draws more than
                            // zero. Third, the remaining supply is strictly below its draw. For
                            // example, remaining 5 with draw 8 is refused, while draw 5 or draw 0
                            // passes.
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
