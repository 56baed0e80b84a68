/*
 * Checks the heating and cooling setpoints of an HVAC schedule event against the limits of the
 * zone its schedule belongs to. Each instance guards one property. ValidateRule works out from the
 * property name which checks the change needs and substitutes the incoming value into the event's
 * setpoints. It then hands the values to validation methods on the zone's first assigned fixture.
 * The method itself never returns false, so any refusal rests on those Validate calls. Nothing is
 * checked while the parent schedule is disabled.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HVAC Set Point Validity Rule class
    /// 1. TB HeatSetPoint and CoolSetPoint + AssociatedSetPointHVACZone.CoolHeatDeltaUpperBound cannot be > AssociatedSetPointHVACZone.CoolSetPointUpperBound
    /// 2. TB HeatSetPoint and CoolSetPoint - AssociatedSetPointHVACZone.CoolHeatDeltaUpperBound cannot be < AssociatedSetPointHVACZone.HeatSetPointLowerBound
    /// 3. T HeatSetPoint cannot be greater than AssociatedSetPointHVACZone.HeatSetPointUpperBound
    /// 4. T HeatSetPoint cannot be less than AssociatedSetPointHVACZone.HeatSetPointLowerBound
    /// 5. T CoolSetPoint cannot be greater than AssociatedSetPointHVACZone.CoolSetPointUpperBound
    /// 6. T CoolSetPoint cannot be less than AssociatedSetPointHVACZone.CoolSetPointLowerBound
    /// </summary>
    class CheckHvacSetPointValidityRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Holds the guarded property name, which decides which setpoint the incoming value
        /// replaces and which checks run.
        /// </summary>
        string propertyName = string.Empty;

        /// <summary>
        /// Constructor for rule object
        /// </summary>
        /// <param name="domainObjectType">Domain Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        private CheckHvacSetPointValidityRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Create CheckHvacSetPointValidityRule rule
        /// </summary>
        /// <param name="domainObjectType">Domain Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        /// <returns>HVAC Set Point Validity rule object</returns>
        public static CheckHvacSetPointValidityRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CheckHvacSetPointValidityRule(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// HVAC Set Point Validity Rule
        /// </summary>
        /// <param name="target">The HvacScheduleEvent to validate the rule against.</param>
        /// <param name="propertyValue">Changed value of specified property</param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            HvacScheduleEvent hvacTimeEvent = target as HvacScheduleEvent;
            // Non-event targets and null values pass unchecked.
            if (hvacTimeEvent != null && propertyValue != null)
            {
                HvacDailySchedule dailySchedule = hvacTimeEvent.BelridorParent as HvacDailySchedule;
                // Setpoints on a disabled schedule are accepted as they are.
                if (dailySchedule.ScheduleEnabled)
                {
                    bool validateHeat = false, validateCool = false, checkHeatLessThanCool_upperBound = false, checkHeatLessThanCool_lowerBound = false, setpointsWithinDelta = false;
                    // The schedule's parent is cast with as and dereferenced at once, so the
                    // schedule is expected to sit under an HVACZone.
                    var associatedHvacZone = dailySchedule.BelridorParent as HVACZone;
                    // Only the first assigned fixture is used; a zone with no fixture skips every
                    // check.
                    var singleHvacZone = associatedHvacZone.AssignedFixture.FirstOrDefault();

                    if (singleHvacZone != null)
                    {
                        double assignedHeatSetPoint = hvacTimeEvent.HeatSetPoint;
                        double assignedCoolSetPoint = hvacTimeEvent.CoolSetPoint;
                        bool eventEnabled = hvacTimeEvent.EventEnabled;

                        if (propertyName == "HeatSetPoint")
                        {
                            // This is a direct unboxing, so the value must be a boxed double or an
                            // InvalidCastException is thrown.
                            assignedHeatSetPoint = (double)propertyValue;
                            // A heat change validates the heat setpoint alone, the heat/cool
                            // ordering with the lower-bound message, and the delta.
                            validateHeat = true;
                            checkHeatLessThanCool_lowerBound = true;
                            setpointsWithinDelta = true;
                        }
                        else if (propertyName == "CoolSetPoint")
                        {
                            assignedCoolSetPoint = (double)propertyValue;
                            // A cool change mirrors the heat case, using the cool check and the
                            // upper-bound message.
                            validateCool = true;
                            checkHeatLessThanCool_upperBound = true;
                            setpointsWithinDelta = true;
                        }
                        else if (propertyName == "EventEnabled" && ((bool)propertyValue))
                        {
                            // Requirement: event enabled cannot have improper setpoints assigned
                            validateHeat = true;
                            // Enabling an event checks both stored setpoints, and its ordering
                            // check uses the lower-bound message. Disabling an event sets no flags
                            // and so checks nothing.
                            checkHeatLessThanCool_lowerBound = true;
                            validateCool = true;
                            setpointsWithinDelta = true;
                        }

                        // For a fixture tied to a single-setpoint zone, the heat/cool cross checks
                        // are switched off. The individual heat and cool checks still run.
                        if (singleHvacZone.IsAssociatedWithSingleSetpointHVACZone)
                        {
                            checkHeatLessThanCool_lowerBound = false; 
                            checkHeatLessThanCool_upperBound = false;
                            setpointsWithinDelta = false;
                        }

                        if (validateHeat)
                        {
                            singleHvacZone.ValidateHeat(assignedHeatSetPoint);
                        }
                        if (validateCool)
                        {
                            singleHvacZone.ValidateCool(assignedCoolSetPoint);
                        }
                        if (checkHeatLessThanCool_lowerBound || checkHeatLessThanCool_upperBound)
                        {
                            // The lower-bound flag picks the message. Example: changing
                            // CoolSetPoint sets only the upper-bound flag, so
                            // HeatValueLessThanCoolValueUpperBound is passed.
                            singleHvacZone.ValidateHeatLessThanCool(assignedHeatSetPoint, assignedCoolSetPoint, checkHeatLessThanCool_lowerBound ? LO_MessageID.HeatValueLessThanCoolValueLowerBound : LO_MessageID.HeatValueLessThanCoolValueUpperBound);
                        }
                        if (setpointsWithinDelta)
                        {
                            // Both setpoints are passed, one of them the incoming value, so the
                            // delta is checked as it will be after the change.
                            singleHvacZone.ValidateHeatCoolDelta(assignedHeatSetPoint, assignedCoolSetPoint);
                        }
                    }
                }
            }
            return true;
        }
    }
}
