/*
 * Caps how many zone-control UIs of thermostats satisfying IsHWQSPalladiomThermostat one HVACZone
 * may be assigned to. On an AssignItemCommand that is not part of a paste, it counts such UIs
 * already holding the zone and fails once the count reaches the limit. It reports failure by
 * returning false, with the zone name set as the message token.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HVACZoneAssignmentToPalladiomThermostat business rule limits the number of Palladiom thermostat zone control UIs an HVAC zone can be assigned to.
    /// </summary>
    internal class HVACZoneAssignmentToPalladiomThermostat : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The limit is applied per zone. Example: a zone already on 4 such UIs gives a count of 4,
        /// and 4 &gt;= 4 fails, so a fifth assignment is refused while the fourth still passes.
        /// </summary>
        private const int MaxAssignableHVACZoneCount = 4;

        #region Constructors

        private HVACZoneAssignmentToPalladiomThermostat( Type commandType,
                                            Type domainObjectType,
                                            I18NStringKey errorMessageStringKey, object[] tokenValues )
            : base( commandType, domainObjectType, errorMessageStringKey )
        {
            // The error code is fixed for every instance, while the token values come from the
            // caller and are overwritten on failure.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MAX_HVAC_ZONE_ASSIGNED_TO_THERMOSTAT;
            tokenReplacementValues = tokenValues;
        }

        #endregion

        #region Public

        /// <summary>
        /// Creates the business rule instance.
        /// </summary>
        /// <param name="commandType">Command which needs to be validated.</param>
        /// <param name="domainObjectType">DomainObjectType of command.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <param name="tokenValues">The token values.</param>
        /// <returns>HVACZoneAssignmentToPalladiomThermostat.</returns>
        public static HVACZoneAssignmentToPalladiomThermostat Create( Type commandType,
                                                                         Type domainObjectType,
                                                                         I18NStringKey errorMessageStringKey, object[] tokenValues )
        {
            return new HVACZoneAssignmentToPalladiomThermostat( commandType, domainObjectType, errorMessageStringKey, tokenValues );
        }
        #endregion

        #region Protected

        /// <summary>
        /// Validates the HVAC zone assignment to Palladiom thermostat rule.
        /// </summary>
        /// <param name="command">The ICommand.</param>
        /// <param name="target">The IDomainObject.</param>
        /// <returns><c>true</c> if validation passes; <c>false</c> otherwise.</returns>
        protected override bool ValidateRule( ICommand command, IDomainObject target )
        {
            bool validationResult = true;

            // Assignments made while a paste is in progress bypass the limit entirely.
            if ( command is AssignItemCommand && !ClipboardContext.Instance.IsPasteInProgress)
            {
                AssignItemCommand assignItemCommand = command as AssignItemCommand;

                // This is a direct cast, so the code requires the target of an AssignItemCommand
                // to be an HVACZone.
                HVACZone hvacZone = ( HVACZone )target;

                if ( assignItemCommand.Child is ZoneControlUI )
                {
                    ControlStationDevice parentControlStationDevice = ( assignItemCommand.Child as ZoneControlUI ).ParentControlStationDevice;
                   
                    if( hvacZone != null
                        && parentControlStationDevice != null
                        && parentControlStationDevice.IsHWQSPalladiomThermostat )
                    {
                        // Counts every UI already holding this zone whose parent satisfies
                        // IsHWQSPalladiomThermostat, across all such thermostats and not only the
                        // one receiving the UI.
                        int hvacZoneAlreadyAssignedToThisThermostat = hvacZone.ObservableAssignedZoneControlUIs.Where( zcui => zcui.ParentControlStationDevice.IsHWQSPalladiomThermostat ).Count();
                        if ( hvacZoneAlreadyAssignedToThisThermostat >= MaxAssignableHVACZoneCount)
                        {
                            // The failing zone's name replaces the token values given at creation,
                            // so the message names the zone that hit the limit.
                            this.tokenReplacementValues = new object[] { hvacZone.Name };
                            return false;

                        }
                    }
                }
            }

            return validationResult;
        }

        #endregion
    }//class
}//namespace
