/*
 * Warns when a companion thermostat and the master thermostat of its HVAC zone are controlled by
 * processors in different processor systems. The check runs after a change, on control station
 * devices that are companion thermostats. ValidateRule finds the master through the zone assigned
 * to the companion's first zone control UI. It then passes both devices to
 * VerifyIfMasterandCompanionInSameSubsystem, which compares their processor systems. The result is
 * a warning-level ValidationError, or null when there is nothing to report.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Post-validation BusinessRule to check if Master and Companion device types are assigned to different subsystem.
    /// </summary>
    internal class MasterAndCompanionThermostatsCannotBeInDifferentSubsystem : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// The object type, the true flag and the warning severity are fixed here, so Create needs
        /// no arguments.
        /// </summary>
        private MasterAndCompanionThermostatsCannotBeInDifferentSubsystem()
            : base(typeof(ControlStationDevice), true, I18NStringKey.AssignMasterAndCompanionThermostatsCannotBeInDifferentSubsystemError, BusinessRuleSeverity.Warning)
        {
        }
        /// <summary>
        /// Factory method that creates an instance of the MasterAndCompanionThermostatsCannotBeInDifferentSubsystem class
        /// </summary>
        /// <returns>Instance of the MasterAndCompanionThermostatsCannotBeInDifferentSubsystem business rule</returns>
        public static MasterAndCompanionThermostatsCannotBeInDifferentSubsystem Create()
        {
            return new MasterAndCompanionThermostatsCannotBeInDifferentSubsystem();
        }
        /// <summary>
        /// Core check of the MasterAndCompanionThermostatsCannotBeInDifferentSubsystem business rule
        /// </summary>
        /// <param name="target">domain object that is to be validated against the business rule</param>
        /// <returns>A validation error (containing business rule name and localized error message) if the business rule fails, else null</returns>
        protected override ValidationError? ValidateRule(IDomainObject target)
        {
            ControlStationDevice? palladiomThermostat = target as ControlStationDevice;
            // Every device other than a companion thermostat, including targets that are not
            // control station devices, produces no error.
            if (palladiomThermostat != null && palladiomThermostat.IsCompanionPalladiomThermostat)
            {
                // The HVAC zone comes from the companion's first zone control UI, and that zone
                // names the master thermostat.
                HVACZone? HVACAssignedZone = palladiomThermostat.ChildZoneControlUIs[0].AssignedZone as HVACZone;
                ControlStationDevice? masterThermostat = HVACAssignedZone?.MasterPalladiomthermostat;
                return (masterThermostat == null) ? null : VerifyIfMasterandCompanionInSameSubsystem(masterThermostat, palladiomThermostat);
            }
            return null;
        }
        /// <summary>
        /// Verifies if Master and Companion Palladiom Thermostat in same subsystem 
        /// </summary>
        /// <param name="masterThermostat">Master Thermostat</param>
        /// <param name="companionThermostat">Compaion Thermostat</param>
        /// <returns>Returns a Validation error, Null if masterthermostat and companion thermostat belongs to same processorsystem</returns>
        private ValidationError? VerifyIfMasterandCompanionInSameSubsystem(ControlStationDevice masterThermostat, ControlStationDevice companionThermostat)
        {
            // Each device's processor system comes from its controlling processor, and is null
            // when the device has no controlling processor.
            ProcessorSystem? masterProcessorSystem = (masterThermostat.ControllingProcessor != null) ? masterThermostat.ControllingProcessor.ProcessorSystemAssignedTo : null;
            ProcessorSystem? assignProcessorSystem = (companionThermostat.ControllingProcessor != null) ? companionThermostat.ControllingProcessor.ProcessorSystemAssignedTo : null;
            // An error is raised only when both systems are known and they differ, so an
            // unassigned master or companion never triggers the warning.
            if ((masterProcessorSystem != null && assignProcessorSystem != null) && (masterProcessorSystem != assignProcessorSystem))
            {
                // The message names the companion's path first and the master's path second, and
                // it also carries the rule's own error message and severity.
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.AssignCompanionThermostatNotInSameSubsystemAsMasterSensorException, companionThermostat.DisplayPath, masterThermostat.DisplayPath), this.errorMessage, severity);
            }
            return null;
        }
    }
}
