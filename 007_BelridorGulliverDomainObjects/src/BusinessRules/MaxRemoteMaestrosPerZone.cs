/*
 * Caps, per zone, how many zone control UIs of certain control-station device types may be
 * assigned. It applies only to AssignItemCommand on a Zone. The helper picks the limit and the
 * error message from the device type of the UI being added. It counts the matching UIs already in
 * the zone, and fails when that count has reached the limit.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Belridor.Gulliver.DomainObjects.BusinessRules ValidateRuleAllowMaxRemoteMaestroPerZone class
    /// </summary>
    internal class MaxRemoteMaestrosPerZone : PreValidationBusinessRuleBase
    {
        //If this changes, should change ValidateRuleAllowMaxRemoteMaestroPerZone message.
        private const int MaxRemoteMaestroAllowed = 9;

        /// <summary>
        /// If this changes, should change ValidateRuleAllowMaxRemoteDarterPerZone message.
        /// </summary>
        private const int MaxRemoteDartersAllowed = 9;

        /// <summary>
        /// else  - 4 remote maestros per zone allowed
        /// </summary>
        private const int MaxRemoteMaestroAllowedGorGrafikT = 4;

        private MaxRemoteMaestrosPerZone(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Every failure from this rule reports this error code. Only the message key varies by
            // device type.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxRemoteMaestroPerZonePassedError;
        }

        /// <summary>
        /// Implement theAllowMaxRemoteMaestroPerZone Businessrule
        /// </summary>
        /// <param name="command">ICommand object</param>
        /// <param name="target">target domain object on the command will perform.</param>
        /// <returns>True/False based rule passed or not.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool returnResult = true;
            // A null command or target passes rather than failing.
            if (command != null && target != null)
            {
                if (command is AssignItemCommand && target is Zone)
                {
                    returnResult = this.ValidateRuleMaxRemoteMaestrosPerZone(command as AssignItemCommand, target as Zone);
                }
            }

            return returnResult;
        }

        /// <summary>
        /// Create a MaxRemoteMaestrosPerZone based BusinessRule.
        /// </summary>
        /// <param name="commandType">CommandType</param>
        /// <param name="domainObjectType">DomainObject</param>
        /// <param name="errorMessageStringKey">I18N Key for Error Message</param>
        /// <returns>MaxRemoteMaestrosPerZone BusinessRule</returns>
        internal static MaxRemoteMaestrosPerZone Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxRemoteMaestrosPerZone(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Validate GR370 specifications for max remote maestros.
        /// </summary>
        /// <param name="assignItemCommand">AssignItemCommand command</param>
        /// <param name="zone">Zone domain object the command will be performed on.</param>
        /// <returns>True/False based on rule passed or failed.</returns>
        private bool ValidateRuleMaxRemoteMaestrosPerZone(AssignItemCommand assignItemCommand, Zone zone)
        {
            bool returnResult = true;
            // The message key is shared state on the rule. It is reset to the default on each call
            // before a branch can override it, so a previous failure's message does not carry
            // over.
            this.errorMessageStringKey = I18NStringKey.GR370MaxRemoteMaestroExceededError;
            // When the command does not ask for every rule to be pre-validated, the assignment
            // passes unchecked.
            if (assignItemCommand.PreValidateAllRules)
            {
                var zoneControlUi = assignItemCommand.Child as ZoneControlUI;
                // Branches are tried in order, and the first device type that matches decides both
                // the limit and the message.
                if (zoneControlUi != null && Zone.GetControlStationDeviceType(zoneControlUi).IsRemoteMaestro())
                {
                    // Counts the UIs already in the zone whose parent is a domain device, before
                    // the new one is added. The test is strict, so with 8 present 8 < 9 passes,
                    // and with 9 present the tenth fails.
                    returnResult = zone.GetAllAssignedZoneControlUIs().Where(controlUi => controlUi.BelridorParent is DomainDeviceBase)
                            .Count(controlUi => Zone.GetControlStationDeviceType(controlUi).IsRemoteMaestro()) < MaxRemoteMaestroAllowed;
                }
                else if (zoneControlUi != null && Zone.GetControlStationDeviceType(zoneControlUi) == ControlStationDeviceType.GraphicEyeGrafikT)
                { // GorGrafikT limited to 4 per zone
                    this.errorMessageStringKey = I18NStringKey.GR370GorGrafikTMaxRemoteMaestroExceededError;
                    // Same counting with a limit of 4. Three existing GraphicEyeGrafikT UIs allow
                    // a fourth, and four block a fifth.
                    returnResult = zone.GetAllAssignedZoneControlUIs().Where(controlUi => controlUi.BelridorParent is DomainDeviceBase)
                            .Count(controlUi => Zone.GetControlStationDeviceType(controlUi) == ControlStationDeviceType.GraphicEyeGrafikT) < MaxRemoteMaestroAllowedGorGrafikT;
                }
                else if (zoneControlUi != null && Zone.GetControlStationDeviceType(zoneControlUi).IsRemoteDarter())
                    {
                        this.errorMessageStringKey = I18NStringKey.GR370MaxRemoteDarterExceededError;
                        // Remote darter UIs get their own limit of 9, counted only among
                        // themselves.
                        returnResult = zone.GetAllAssignedZoneControlUIs().Where(controlUi => controlUi.BelridorParent is DomainDeviceBase)
                            .Count(controlUi => Zone.GetControlStationDeviceType(controlUi).IsRemoteDarter()) < MaxRemoteDartersAllowed;
                    }
            }

            // UIs with no ZoneControlUI child, or whose device type matches no branch, pass.
            return returnResult;
        }
    }
}
