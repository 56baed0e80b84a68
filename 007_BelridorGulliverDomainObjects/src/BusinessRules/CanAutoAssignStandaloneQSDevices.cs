/*
 * Checks, for the add-link-and-assign command, whether devices can be auto-assigned to a new link
 * when the command names no devices itself. For product types the configuration check rejects, the
 * rule throws instead of failing. Every other command passes. In the checked case it looks at the
 * root area's assignable links and then at the root area's devices that are not yet on any link.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// The business rule validates whether QS devices can be Auto assigned in StandAlone QS Architecture.
    /// </summary>
    internal class CanAutoAssignStandaloneQSDevices : PreValidationBusinessRuleBase
    {
        // to prevent other instances than the one created by factory

        private CanAutoAssignStandaloneQSDevices(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Sets the error code carried by this rule's failures and by the exception it throws.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanAutoAssignStandaloneQSDevices;
        }

        /// <summary>
        /// Create the CanAutoAssignStandaloneQSDevices business rule.
        /// </summary>
        /// <returns></returns>
        public static CanAutoAssignStandaloneQSDevices Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Unlike the device-on-link rule, Create here takes the command type first, the same
            // order the base constructor receives.
            return new CanAutoAssignStandaloneQSDevices(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validates command and its target based on auto assignment algorithm for respective business rule
        /// </summary>
        /// <param name="command"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // For other product types the rule throws PreValidationException with its own message
            // key rather than returning false, so callers see an exception instead of an ordinary
            // rule failure.
            if (!GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                throw new PreValidationException(I18NStringKey.Gulliver_BusinessRule_CanAutoAssign_OnlyApplicableIfProductIsQSorStandAlone, BusinessRulesErrorCodeEnum.CanAutoAssignStandaloneQSDevices);
            }

            // Only this command is checked. It also passes outright when it already lists devices
            // to assign.
            if (command is AddNewStandaloneQSLinkAndAssignDevicesCommand)
            {
                // The target is expected to implement IRootAreaParent, which supplies both the
                // links and the root area.
                IRootAreaParent rootAreaParent = target as IRootAreaParent;
                AddNewStandaloneQSLinkAndAssignDevicesCommand addNewStandaloneQSLinkAndAssignDevicesCommand = command as AddNewStandaloneQSLinkAndAssignDevicesCommand;

                // Auto-assign business rule will be applicable if DevicesToAssignOnLink is null or empty
                if (addNewStandaloneQSLinkAndAssignDevicesCommand.DevicesToAssignOnLink == null || addNewStandaloneQSLinkAndAssignDevicesCommand.DevicesToAssignOnLink.Count() == 0)
                {
                    // Only links whose type supports device assignment are considered.
                    var availableLinks = rootAreaParent.GetLinks().Where<Link>(link => link.LinkInfo.LinkType.IsDeviceAssignmentSupported());

                    // If there are more than one links on the Root Area and one of them is other than QS, we cannot assign devices to a new QS link
                    if (availableLinks.Count() > 1 || availableLinks.Any(link => link.LinkInfo.LinkType != LinkType.LinkQuantum))
                    {
                        return false;
                    }

                    var allRootAreaDevices = rootAreaParent.RootArea.GetAllDevices();

                    // If there are any Shade Enclosure Devices, we cannot assign devices to a new QS link
                    if (allRootAreaDevices.Any(device => device.GetLinksAssignedTo().Count() == 0 && device.IsShadeEnclosureDevice()))
                    {
                        // Any unassigned shade enclosure device makes the rule fail, even when
                        // other devices could be assigned.
                        return false;
                    }

                    // Devices already on a link are ignored, and at least one unassigned device
                    // able to join the checked link type is required. Example: no assignable
                    // links, no unassigned shade enclosure device and two suitable unassigned
                    // devices give a count of 2, so the rule passes; with none it fails.
                    return allRootAreaDevices.Count(device => device.GetLinksAssignedTo().Count() == 0 && device.CanBeAssignedToLink(LinkType.LinkQuantum)) > 0;
                }
            }

            return true;
        }
    }
}
