/*
 * Produces a warning for a PhantomHVACZone whose heat, cool or fan power values are all unset, but
 * only when the zone's switch-leg controller has a thermostat returned by
 * GetAssociatedPalladiomThermostat. The three group checks decide whether to warn and also which
 * power tokens go into the message. The rule runs only when the product type supports the HVAC
 * power audit, and it returns null when no warning applies.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HVAC Zone with Zero Power Rule. 
    /// This rule warns if the HVAC Power is not set for a zone assigned to a Palladiom thermostat.
    /// This will be controlled via Validation Rule.
    /// </summary>
    internal class HVACZoneWithZeroPower : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// The power tokens are joined with a bare comma and no space.
        /// </summary>
        private const string Seperator = ",";
        #region Constructors
        /// <summary>
        /// Gets a new instance of HVAC Zone Power Validation Rule.
        /// </summary>
        private HVACZoneWithZeroPower()
            : base( typeof( PhantomHVACZone ),
                     true,
                     EngravingStringKeys.HVACZONE_ASSIGNED_TO_PALLADIOM,
                     BusinessRuleSeverity.Warning )
        {

        }
        #endregion

        #region Public
        /// <summary>
        /// Creates the business rule instance.
        /// </summary>
        /// <returns>HVACZoneWithZeroPower.</returns>
        public static HVACZoneWithZeroPower Create()
        {
            return new HVACZoneWithZeroPower();
        }
        #endregion

        #region Protected
        /// <summary>
        /// Validates the power values of the HVAC zone.
        /// </summary>
        /// <param name="target" >The IDomainObject.</param>
        /// <returns> Null if validation passes; ValidationError otherwise.</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // The warning is produced only for PhantomHVACZone targets, and only when the
            // configured product type passes IsHVACPowerAuditRuleSupported.
            if ( target is PhantomHVACZone &&
            GulliverConfiguration.Instance.ProductType.IsHVACPowerAuditRuleSupported() )
            {
                PhantomHVACZone hvacZone = target as PhantomHVACZone;
                // A warning is due when any one group has no positive value: all heat stages, both
                // cool stages, or all fan speeds.
                if( ValidateHVACHeatPower( hvacZone ) || ValidateHVACCoolPower( hvacZone ) || ValidateHVACFanPower( hvacZone ) )
                {
                    // The code requires the zone to have at least one assigned switch leg and uses
                    // the controller of the first one.
                    var switchLegController = hvacZone.GetAssignedSwitchLegs().First().SwitchLegControllerAssignedTo;
                    if (switchLegController != null)
                    {
                        var associatedPalladiomThermostat = switchLegController.GetAssociatedPalladiomThermostat();
                        if( associatedPalladiomThermostat != null )
                        {
                            var hvacPowerString = GetHVACPowerString( hvacZone );
                            // The localized text names the thermostat's DisplayPath and the list
                            // of unset groups. The errorMessage and severity come from the base
                            // rule, which here means a warning.
                            return new ValidationError ( BelridorI18NReader.GetReader().GetInstance().GetExceptionString(EngravingStringKeys.HVACZONE_ASSIGNED_TO_PALLADIOM_WARNING_MESSAGE, new object[] {associatedPalladiomThermostat.DisplayPath, hvacPowerString}), errorMessage, severity );
                        }
                        
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a concatenated string from the Heat, Cool and Fan power to be used in Error Message
        /// </summary>
        private string GetHVACPowerString( PhantomHVACZone hvacZone )
        {
            string heatTokenString = BelridorI18NReader.GetReader().GetInstance().GetString( EngravingStringKeys.THERMOSTATS_HEAT_POWER_TOKEN );
            string coolTokenString = BelridorI18NReader.GetReader().GetInstance().GetString( EngravingStringKeys.THERMOSTATS_COOL_POWER_TOKEN );

            string fanTokenString = BelridorI18NReader.GetReader().GetInstance().GetString( EngravingStringKeys.THERMOSTATS_FAN_POWER_TOKEN );

            // Example: heat values all 0, Cool1Power set, and fan values all 0 produce the heat
            // and fan tokens joined as "heat,fan".
            List<string> tokenList = new List<string>();

            if( ValidateHVACHeatPower( hvacZone ) )
            {
                tokenList.Add( heatTokenString );
            }
            if( ValidateHVACCoolPower( hvacZone ) )
            {
                tokenList.Add( coolTokenString );
            }
            if( ValidateHVACFanPower( hvacZone ) )
            {
                tokenList.Add( fanTokenString );
            }
            return string.Join( Seperator, tokenList );
        }

        /// <summary>
        /// Each group check returns true when every value in the group is zero or negative, that
        /// is, when the group is unset and the zone should be warned about.
        /// </summary>
        private bool ValidateHVACHeatPower( PhantomHVACZone hvacZone )
        {
            return hvacZone.Heat1Power <= 0 && hvacZone.Heat2Power <= 0 && hvacZone.Heat3Power <= 0 && hvacZone.EmergencyHeatPower <= 0;
        }

        private bool ValidateHVACCoolPower( PhantomHVACZone hvacZone )
        {
            return hvacZone.Cool1Power <= 0 && hvacZone.Cool2Power <= 0;
        }

        private bool ValidateHVACFanPower( PhantomHVACZone hvacZone )
        {
            return hvacZone.FanHighPower <= 0 && hvacZone.FanLowPower <= 0 && hvacZone.FanMediumPower <= 0;
        }
        #endregion
    }//class
}//namespace
