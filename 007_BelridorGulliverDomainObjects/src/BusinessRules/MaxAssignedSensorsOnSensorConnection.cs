/*
 * Pre-validation rule that limits how many sensors one sensor connection may take when an
 * AssignSensorCommand runs. The result comes directly from the connection's
 * HasAssignMoreSensorLimitExceed property, so the counting and the limit itself live in that
 * property. Other commands, and commands with no connection, pass.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// In Project configuration software, at-most 4 sensors can be assigned to a single sensor connection.
    /// This business rule ensures this.
    /// There was an issue raised in ticket #247562 for this.
    /// </summary>
    internal class MaxAssignedSensorsOnSensorConnection : PreValidationBusinessRuleBase
    {
        private MaxAssignedSensorsOnSensorConnection(Type commandType,
                                                    Type domainObjectType,
                                                    I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code the base class reports when ValidateRule returns false.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CannotAssignMoreThan4SensorsToSensorConnection;
        }
        
        /// <summary>
        /// The constructor is private, so instances are made only through this factory.
        /// </summary>
        public static MaxAssignedSensorsOnSensorConnection Create(Type commandType,
                                                                     Type domainObjectType,
                                                                     I18NStringKey errorMessageStringKey)
        {
            return new MaxAssignedSensorsOnSensorConnection(commandType,
                                                            domainObjectType,
                                                            errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool ruleStatus = true;

            // Only sensor assignments are checked; any other command leaves the result true.
            AssignSensorCommand assignSensorCommand = command as AssignSensorCommand;
            if (assignSensorCommand != null)
            {
                var sensorConnection = assignSensorCommand.SensorConnection;
                if (sensorConnection != null)
                {
                     // The property's value is returned unchanged as the rule's result.
                     ruleStatus = sensorConnection.HasAssignMoreSensorLimitExceed;
                }
            }
            return ruleStatus;
        }
    }
}
