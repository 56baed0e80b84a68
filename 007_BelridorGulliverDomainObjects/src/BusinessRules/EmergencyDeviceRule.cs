/*
 * Stops a switch leg or controller from leaving emergency mode when its controlling device is
 * always-emergency. Through a command, a switch leg's new emergency mode is read from the command
 * parameters; through a property edit, either a device's IsEmergencyController flag or a switch
 * leg's EmergencyModeType is checked, and the edit path applies only to the product types the
 * configuration names. Both paths share the same switch-leg check, which finds the controlling
 * device and tests whether it is always-emergency.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    internal class EmergencyDeviceRule : PreValidationBusinessRuleBase
    {
        private EmergencyDeviceRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code this rule's checks report; both constructors set it.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.EmergencyDeviceRule;
        }

        public static EmergencyDeviceRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new EmergencyDeviceRule(domainObjectType, commandType, errorMessageStringKey);
        }

        private EmergencyDeviceRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.EmergencyDeviceRule;
        }

        public static EmergencyDeviceRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new EmergencyDeviceRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            // Only SetEmergencyLevelForSwitchLegAndGraphicalItem on a switch leg is checked; other
            // pairs pass.
            if (target is SwitchLeg && command is SetEmergencyLevelForSwitchLegAndGraphicalItem)
            {
                // The new mode is taken as the third element of the command's parameter array, so
                // that array must hold an EmergencyModeType there.
                isValid = ValidateEmergencyModeForSwitchLeg(target as SwitchLeg, (EmergencyModeType)((object[])command.CommandParameters)[2]);
            }

            return isValid;
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            // Under other product types every property edit passes unchecked.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                if (target is DomainDeviceBase)
                {
                    if (this.PropertyName == "IsEmergencyController")
                    {
                        var domain = (DomainDeviceBase)target;
                        // Turning the flag on is always allowed; turning it off fails when the
                        // device is always-emergency.
                        isValid = (bool)propertyValue ? true : !domain.IsAlwaysEmergency();
                    }
                }
                else if (target is SwitchLeg)
                {
                    if (this.PropertyName == "EmergencyModeType")
                    {
                        var switchLeg = (SwitchLeg)target;
                        var emergencyMode = (EmergencyModeType)propertyValue;
                        isValid = ValidateEmergencyModeForSwitchLeg(switchLeg, emergencyMode);
                    }
                }
            }

            return isValid;
        }

        private static bool ValidateEmergencyModeForSwitchLeg(SwitchLeg switchLeg, EmergencyModeType emergencyModeType)
        {
            bool isValid = true;
            // The device is checked only when the new mode is not an emergency mode, the leg is
            // assigned to a switch-leg controller and the leg is not a smart load.
            if (!emergencyModeType.IsEmergencyModeType() && switchLeg.IsAssignedToSwitchLegController && !switchLeg.IsSmartLoad)
            {
                isValid = !GetControllerDeviceForSwitchleg(switchLeg).IsAlwaysEmergency();
            }

            return isValid;
        }

        /// <summary>
        /// A leg with a ballast link uses the communications master device of its assigned zonable
        /// controller; otherwise it uses the controller's parent when that parent is a
        /// DomainDeviceBase.
        /// </summary>
        private static DomainDeviceBase GetControllerDeviceForSwitchleg(SwitchLeg parentSwitchLeg)
        {
            DomainDeviceBase controllerDevice = null;
            if (parentSwitchLeg.AssociatedBallastLink != null)
            {
                controllerDevice = parentSwitchLeg.ZonableControllerAssignedTo.CommunicationsMasterDevice;
            }
            else if (parentSwitchLeg.ZonableControllerAssignedTo != null)
            {
                controllerDevice = parentSwitchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
            }

            // Null when the leg has neither a ballast link nor an assigned zonable controller.
            return controllerDevice;
        }
    }
}
