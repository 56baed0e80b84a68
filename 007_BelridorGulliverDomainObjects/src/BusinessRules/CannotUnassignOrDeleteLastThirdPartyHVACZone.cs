/*
 * Blocks removing the last zone controller from a third-party thermostat-type device. It covers
 * two ways of losing it: unassigning its switch leg controller, or deleting a switch leg that is
 * assigned to one. Both paths walk up to the owning device and share one check. That check
 * requires a generic thermostat or fake BACnet HVAC controller model, rejects the 230 V thermostat
 * model, and needs exactly one child switch leg controller.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CannotUnassignOrDeleteLastThirdPartyHVACZone : PreValidationBusinessRuleBase
    {
        private CannotUnassignOrDeleteLastThirdPartyHVACZone(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// The command type comes first here but second in the constructor, so each argument is
        /// forwarded to its matching parameter.
        /// </summary>
        public static CannotUnassignOrDeleteLastThirdPartyHVACZone Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotUnassignOrDeleteLastThirdPartyHVACZone(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true for every command and target pair except the two blocked cases, so any
        /// other command passes.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool ruleConditionResult = true;

            if (command is UnassignItemCommand)
            {
                if (target is SwitchLegController)
                {
                    // The target is cast here, not pattern-matched, because the type test on the
                    // line above has already succeeded; the device checked is the controller's
                    // parent.
                    ruleConditionResult = !IsDeviceThirdPartyDeviceWithSingleZones(((SwitchLegController)target).BelridorParent as DomainDeviceBase);
                }
            }
            else if (command is DeleteCommand)
            {
                // A switch leg with no zonable controller assigned is never blocked from deletion.
                if (target is SwitchLeg switchLeg && switchLeg.ZonableControllerAssignedTo != null)
                {
                    ruleConditionResult = !IsDeviceThirdPartyDeviceWithSingleZones(switchLeg.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase);
                }
            }

            return ruleConditionResult;
        }

        private static bool IsDeviceThirdPartyDeviceWithSingleZones(DomainDeviceBase device)
        {
            bool isThirdPartyDeviceWithSingleZone = false;

            // Any missing link (null device, model info or enclosure info) yields false, so the
            // operation is allowed rather than failing on a null.
            if (device != null
                && device.ModelInfo is not null
                && !device.ModelInfo.IsTwoThirtyVoltsThermostat
                && device.ModelInfo.EnclosureDeviceInfo is not null
                && (device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Thermostat_Generic
                || device.ModelInfo.IsFakeBacNetHvacController()))
            {
                // Only a count of exactly one blocks the operation: a thermostat with two
                // controllers can lose one, while one with a single controller cannot.
                if (device.ChildSwitchLegControllers.Count == 1)
                {
                    isThirdPartyDeviceWithSingleZone = true;
                }
            }

            return isThirdPartyDeviceWithSingleZone;
        }
    }
}
