/*
 * Refuses an AssignDaylightRowCommand when the sensor it names is a daylight sensor that does not
 * take part in daylighting. Any other command passes. The target is not read, so the decision
 * rests only on the command's sensor.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to allow connecting daylight rows only to sensors that participate in daylighting.
    /// </summary>
    internal class CanConnectDaylightingRowToSensor : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Create an instance and set error message.
        /// Constructor is private. Use "Create" static method to get an instance.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        private CanConnectDaylightingRowToSensor(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures report the CommunicationLinkAssignmentMissing error code, while the shown
            // message comes from the string key given to Create.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CommunicationLinkAssignmentMissing;
        }

        #endregion constructor

        #region Create Method

        /// <summary>
        /// Create an instance and set error message.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        /// <returns>An instance of CanConnectDaylightingRowToSensor business rule.</returns>
        public static CanConnectDaylightingRowToSensor Create(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            // The only way to build the rule, since the constructor is private.
            return new CanConnectDaylightingRowToSensor(commandType, domainObjectType, errorMessageStringKey);
        }

        #endregion create method

        #region Validation Methods

        /// <summary>
        /// True if sensor can be assigned to DayLighting row.
        /// </summary>
        /// <param name="command">AssignDaylightRowCommand.</param>
        /// <param name="target">Object under validation.(Lighting boundary)</param>
        /// <returns>True if sensor can be assigned to target.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            AssignDaylightRowCommand assignDaylightRowCommand = command as AssignDaylightRowCommand;
            // The null test comes first, so Sensor is read only for an AssignDaylightRowCommand;
            // the command's Sensor is assumed non-null.
            if ((assignDaylightRowCommand != null) && assignDaylightRowCommand.Sensor.IsDaylightSensorNotParticipatingInDaylighting)
            {
                return false;
            }
            // Other commands, and sensors that do take part in daylighting, pass.
            return true;
        }

        #endregion Validation Methods
    }
}
