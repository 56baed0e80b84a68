/*
 * Reports a critical post-validation error when a daylighting region's sensors are not sent to
 * every processor system the region itself is sent to. The processor ids of the region and of each
 * sensor are turned into system ids through the shared ProcessorToSystemMap. Each sensor is then
 * checked against every system the region goes to. When one or both sensors miss a region system,
 * the method returns a ValidationError whose reason names the offending sensor paths; otherwise it
 * returns null, meaning no error.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Prevents a DaylightingRegion from sensors that are assigned to areas that span multiple Systems
    /// </summary>
    class DaylightingRegionSensorsSpanningMultipleSystem : PostValidationBusinessRuleBase
    {
        /// <summary>
        /// String that is used in the error message if the Daylighting Region spans multiple systems because of a one sensor
        /// The reason message uses the name of the faulty sensor.
        /// </summary>
        private const int ErrorMessageStringID = 23070;

        /// <summary>
        /// String that is used in the Validation Error reason message if the Daylighting Region spans multiple systems because of a one sensor
        /// The reason message uses the name of the faulty sensor.
        /// </summary>
        private const int SingleSensorReasonStringID = 23071;

        /// <summary>
        /// String that is used in the error reason message if the Daylighting Region spans multiple systems because of both sensors
        /// The reason message uses the names of the two faulty sensors.
        /// </summary>
        private const int MultipleSensorReasonStringID = 28523;

        /// <summary>
        /// This is the string manager for this instance
        /// </summary>
        private IBelridorI18NReaderInstance stringManager;

        /// <summary>
        /// Prevents a default instance of the <see cref="DaylightingRegionSensorsSpanningMultipleSystem"/> class from being created.
        /// </summary>
        private DaylightingRegionSensorsSpanningMultipleSystem() : base(typeof(DaylightingRegion), 
                                                                        true,
                                                                        (I18NStringKey)ErrorMessageStringID,
                                                                        BusinessRuleSeverity.Critical)
        {
            // Error code attached to every ValidationError this rule builds.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SensorNotInSameGuillverSubsystem;
            this.stringManager = BelridorI18NReader.GetReader().GetInstance();
        }

        /// <summary>
        /// Create method which is used to create new instance of DaylightingRegionSensorsSpanningMultipleSystem.
        /// </summary>
        /// <returns>New instance of DaylightingRegionSensorsSpanningMultipleSystem.</returns>
        public static DaylightingRegionSensorsSpanningMultipleSystem Create()
        {
            return new DaylightingRegionSensorsSpanningMultipleSystem();
        }

        /// <summary>
        /// Validates the rule.
        /// </summary>
        /// <param name="target">The domain object.</param>
        /// <returns>Returns the validation result.</returns>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // Null is the no-error result, returned unchanged when no sensor check fails.
            ValidationError validationError = null;
            DaylightingRegion daylightingRegion = (DaylightingRegion)target;

            // System ids for the processors the region is transferred to; a region that maps to
            // none is not checked at all.
            ReadOnlyCollection<uint> daylightingRegionProcessorSystemIds = Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(daylightingRegion.ProcessorsToTransferToIds.ToList());

            if (daylightingRegionProcessorSystemIds.Count > 0)
            {
                // Despite the variable names, true here means the sensor lacks a system the region
                // has, so the region spans systems because of that sensor.
                bool sensor1Valid = this.AreSensorAndDaylightingRegionSentToDifferentSubsystems(daylightingRegionProcessorSystemIds, daylightingRegion.Sensor1);
                bool sensor2Valid = this.AreSensorAndDaylightingRegionSentToDifferentSubsystems(daylightingRegionProcessorSystemIds, daylightingRegion.Sensor2);

                // When both sensors fail, the multiple-sensor reason key is used with both full
                // paths. A true flag implies that sensor is non-null, since the helper returns
                // false for null.
                if (sensor1Valid && sensor2Valid)
                {
                    validationError = new ValidationError(this.stringManager.GetString((I18NStringKey)MultipleSensorReasonStringID, daylightingRegion.Sensor1.Path.FullPath, daylightingRegion.Sensor2.Path.FullPath), this.errorMessage, BusinessRuleSeverity.Critical, this.businessRulesErrorCodeEnum);
                }
                else if (sensor1Valid)
                {
                    // When only Sensor1 fails, the single-sensor reason key is used with its path.
                    validationError = new ValidationError(this.stringManager.GetString((I18NStringKey)SingleSensorReasonStringID, daylightingRegion.Sensor1.Path.FullPath), this.errorMessage, BusinessRuleSeverity.Critical, this.businessRulesErrorCodeEnum);
                }
                else if (sensor2Valid)
                {
                    // When only Sensor2 fails, the same single-sensor reason key is used with its
                    // path.
                    validationError = new ValidationError(this.stringManager.GetString((I18NStringKey)SingleSensorReasonStringID, daylightingRegion.Sensor2.Path.FullPath), this.errorMessage, BusinessRuleSeverity.Critical, this.businessRulesErrorCodeEnum);
                }
            }

            return validationError;
        }

        /// <summary>
        /// Whether the sensor and daylighting region are in different subsystems.
        /// </summary>
        /// <param name="daylightingRegionProcessorSystemIds">Daylighting Region processor system ids.</param>
        /// <param name="sensor">Sensor.</param>
        /// <returns>True if they are in different subsystems, else false.</returns>
        private bool AreSensorAndDaylightingRegionSentToDifferentSubsystems(ReadOnlyCollection<uint> daylightingRegionProcessorSystemIds, Sensor sensor)
        {
            // A missing sensor cannot make the region span systems, so it counts as no mismatch.
            if (sensor != null)
            {
                ReadOnlyCollection<uint> sensorProcessorSystemIds = Gulliver.Infrastructure.DomainObjectFramework.Compiler.ProcessorToSystemMap.Instance.GetSystemIdsForProcessorIds(sensor.ProcessorsToTransferToIds.ToList());

                // A sensor that maps to no systems also counts as no mismatch.
                if (sensorProcessorSystemIds.Count > 0)
                {
                    // The sensor must cover every region system. Region {1, 2} with sensor {1}
                    // returns true because 2 is missing, while sensor {1, 2, 3} returns false,
                    // since extra sensor systems are allowed.
                    foreach (uint daylightingRegionProcessorSystemId in daylightingRegionProcessorSystemIds)
                    {
                        if (!sensorProcessorSystemIds.Contains(daylightingRegionProcessorSystemId))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
