/*
 * Refuses a change to an HVAC schedule event if it would leave two enabled events in the same
 * daily schedule at the same hour and minute. Each instance guards one of EventEnabled,
 * EventTimeHours or EventTimeMinutes. ValidateRule builds the event's prospective state by
 * substituting the incoming value for that property, then scans the sibling events and throws on a
 * clash.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Globalization;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// HVAC ScheduleEvents time validity Validation
    /// 1. e.EventTimeHours and e.EventTimeMinutes combination cannot be same as the HvacDailySchedule HVACScheduleEvents
    /// </summary>
    class CheckHvacEventTimeValidity : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Holds the guarded property name, which decides which field the incoming value replaces.
        /// </summary>
        string propertyName = string.Empty;

        /// <summary>
        /// Constructor for rule object
        /// </summary>
        /// <param name="domainObjectType">Doamin Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        private CheckHvacEventTimeValidity(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;           
        }

        /// <summary>
        /// Create CheckHvacEventTimeValidity rule
        /// </summary>
        /// <param name="domainObjectType">Doamin Object type to cover</param>
        /// <param name="propertyName">Name of property to cover</param>
        /// <param name="errorMessageStringKey">Message string key</param>
        /// <returns>HVAC ScheduleEvents Duplicate Time Validity rule object</returns>
        public static CheckHvacEventTimeValidity Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new CheckHvacEventTimeValidity(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// HVAC ScheduleEvents Duplicate Time Validity rule
        /// </summary>
        /// <param name="target">The HvacScheduleEvent to validate the rule against.</param>
        /// <param name="propertyValue">Changed value of specified property</param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Other targets and null values pass without any check.
            HvacScheduleEvent hvacTimeEvent = target as HvacScheduleEvent;
            if (hvacTimeEvent != null && propertyValue != null)
            {
                // The schedule is taken from the event's parent and iterated below, so the event
                // is expected to sit in an HvacDailySchedule.
                HvacDailySchedule dailySchedule = hvacTimeEvent.BelridorParent as HvacDailySchedule;
                int existingHour = hvacTimeEvent.EventTimeHours;
                int existingMinutes = hvacTimeEvent.EventTimeMinutes;
                bool eventEnabled = hvacTimeEvent.EventEnabled;
                // Only the property being changed takes the new value; the other two keep their
                // current values. The check therefore sees the event as it will be after the
                // change.
                if (propertyName == "EventEnabled")
                {
                    // Converting with the invariant culture accepts the value as a bool, a number
                    // or text.
                    eventEnabled = Convert.ToBoolean(propertyValue, CultureInfo.InvariantCulture);
                }
                else if (propertyName == "EventTimeHours")
                {
                    existingHour = Convert.ToInt32(propertyValue, CultureInfo.InvariantCulture);
                }
                else if (propertyName == "EventTimeMinutes")
                {
                    existingMinutes = Convert.ToInt32(propertyValue, CultureInfo.InvariantCulture);
                }
                // Disabling an event, or editing the time of a disabled event, never conflicts.
                if (eventEnabled)
                {
                    foreach (HvacScheduleEvent hvacSchEvent in dailySchedule.ObservableHvacScheduleEvents)
                    {
                        // Example: another enabled event is at 7:30, and this enabled event's
                        // minutes are 30. Changing this event's hours from 6 to 7 throws. Disabled
                        // siblings and the event itself are ignored.
                        if (!ReferenceEquals(hvacSchEvent, hvacTimeEvent) && hvacSchEvent.EventEnabled &&
                            hvacSchEvent.EventTimeHours == existingHour && hvacSchEvent.EventTimeMinutes == existingMinutes)
                        {
                            // A clash is reported by throwing with the dual-schedule code, so this
                            // method only ever returns true.
                            throw new PreValidationException(LO_MessageID.OverlappingEventTimesErrorDescription, BusinessRulesErrorCodeEnum.DualSchedule);
                        }
                    }
                }
            }
            return true;
        }
    }
}
