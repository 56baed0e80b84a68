/*
 * Rejects a proposed minimum gap between heat and cool setpoints on an HVAC fixture, and it does
 * this by throwing PreValidationException rather than by returning false. The candidate gap is
 * first checked against the fixture's own maximum and minimum setpoints. It is then checked, for
 * every switch leg the fixture is assigned under, against the HVAC presets assigned to that leg's
 * zone. Finally it is checked against every enabled event in every enabled daily schedule of that
 * zone. Preset assignments are loaded into the shared cache before they are read back from it, so
 * those two calls must stay in that order.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Validating the Value passed to the Properties like DefaultSetPoint , MinCoolSetPoint etc.
    /// </summary>
    internal class SetPointHeatCoolDeltaValidateValue : PreValidationBusinessRuleBase
    {        
        #region Constructors

        /// <summary>
        /// Private, so instances come only from Create, which hands the domain object type,
        /// property name and message key straight to the base class.
        /// </summary>
        private SetPointHeatCoolDeltaValidateValue(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Create an instance of <see cref="SetPointHeatCoolDeltaValidateValue"/>.
        /// </summary>
        /// <param name="domainObjectType">Type of the <see cref="DomainObject"/>.</param>
        /// <param name="propertyName">Name of the Property</param>
        /// <param name="errorMessageStringKey">Name of the property associated with the business rule.</param>
        /// <returns>SetPointHeatCoolDeltaValidateValue rule</returns>
        public static SetPointHeatCoolDeltaValidateValue Create(Type domainObjectType, String propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SetPointHeatCoolDeltaValidateValue(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Implements the actual logic of this business rule.
        /// In this business rule, new SetPointCoolDelta(Cooldelta) value  is compared with Preset PresetLevel and HVACZone Schedule value that are associated to this fixture.
        /// Note, this validation is performed on value that is being set (not on the already set value of property).
        /// </summary>
        /// <param name="target">The target DomainObject, on which, this rule is being validated.</param>
        /// <param name="propertyValue">Candidate value for the property for which, rule is being validated.</param>
        /// <returns>True if the business rules succeeds, otherwise false.</returns>
        protected override Boolean ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Cast the parameter "target" to a fixture.
            Fixture fixture = (Fixture)target;
            // Only HVAC fixtures are checked. Any other load type goes straight to the final
            // return true, and propertyValue is never unboxed.
            if (fixture.LoadType == LoadType.HVAC)
            {
                // validating the Coolpoint and Heat point minimum differences.
                byte minSetPointDelta = (byte)propertyValue;
                // The candidate, unboxed as a byte, is bounded by two gaps: cool minus heat at the
                // top of the range and at the bottom. For example, MaxCool 30 and MaxHeat 27 give
                // maxDelta 3, and MinCool 18 and MinHeat 16 give minDelta 2.
                double maxDelta = fixture.MaxCoolSetpoint - fixture.MaxHeatSetpoint;
                double minDelta = fixture.MinCoolSetpoint - fixture.MinHeatSetpoint;
                // The smaller gap is the largest candidate that fits both ends of the range. With
                // 3 and 2 it is 2, and it is the value shown to the user as the limit.
                double effectiveMinSetPointDelta = Math.Min(maxDelta, minDelta);
                // The candidate must not exceed either gap, which is the same as not exceeding
                // effectiveMinSetPointDelta. With gaps 3 and 2, a candidate of 2 passes and 3
                // throws.
                if ((minSetPointDelta > minDelta || minSetPointDelta > maxDelta))
                {
                      // Every temperature in the message is converted to a relative temperature in
                      // the fixture's units, and the unit notation is passed as the last argument.
                      throw new PreValidationException(I18NStringKeys.ERROE_SetPointsValidateValue, TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, effectiveMinSetPointDelta), TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, maxDelta),TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, minDelta), TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, effectiveMinSetPointDelta), fixture.TemperatureUnits.Notation());                  
                }

                //SetPointCoolDelta
                foreach (FixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments())
                {
                    // An assignment that has no SwitchLeg ancestor yields null and is skipped, so
                    // only assignments under a switch leg take part in the preset and schedule
                    // checks.
                    SwitchLeg connectSwitchLeg = (SwitchLeg)fixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg);

                    if (connectSwitchLeg != null)
                    {
                        // These are reset for each switch leg. They are only overwritten when an
                        // HVAC preset assignment is found for the leg's zone.
                        byte minHeatDelta = 0;
                        byte minCoolDelta = 0;

                        if (connectSwitchLeg.AssociatedZone != null)
                        {
                            // Loads this zone's preset assignments into the cache first. The
                            // GetAll that follows returns every cached PresetAssignment, including
                            // those of other zones, which is why the loop below filters by zone.
                            PresetAssignment.LoadAllPresetAssignments(connectSwitchLeg.AssociatedZone);
                            List<IDomainObject> cachePresetAssignments = Cache.GetCache().GetAll(ObjectType.PresetAssignment);
                            List<PresetAssignment> presetAssignments = new List<PresetAssignment>();
                            // Keeps only assignments that are not deleted and whose assignable
                            // object equals the leg's zone. Assignments with a null assignable
                            // object are skipped before Equals is called.
                            foreach (PresetAssignment preassign in cachePresetAssignments)
                            {
                                if (preassign.IsDeleted == false)
                                {
                                    if (null != preassign.AssignableObject)
                                    {
                                        if (preassign.AssignableObject.Equals(connectSwitchLeg.AssociatedZone))
                                        {
                                            presetAssignments.Add(preassign);
                                        }
                                    }
                                }
                            }

                            foreach (PresetAssignment presetAssigned in presetAssignments)
                            {
                                // Only HVAC command group presets are read, because they are the
                                // ones expected to carry the min heat and min cool setpoint
                                // parameters used here.
                                if (presetAssigned.AssignmentCommandGroup == AssignmentCommandGroup.HVACData)
                                {
                                    minHeatDelta = (byte)presetAssigned.GetAssignmentCommandParameter(AssignmentCommandParameterType.HVAC_HV_MIN_HEAT_SETPOINT).ParameterValue;
                                    minCoolDelta = (byte)presetAssigned.GetAssignmentCommandParameter(AssignmentCommandParameterType.HVAC_HV_MIN_COOL_SETPOINT).ParameterValue;

                                    // The byte subtraction is done in int. For example, MinCool 22
                                    // and MinHeat 20 leave 2, so a candidate of 3 fails. If min
                                    // cool is below min heat the result is negative, and every
                                    // candidate fails.
                                    if (minSetPointDelta > (minCoolDelta - minHeatDelta))

                                    {
                                        // The preset's IsGlobal flag only chooses the message. A
                                        // null parent or a non-global preset gets the zone-level
                                        // message, and either throw ends validation at the first
                                        // offending preset.
                                        Preset preset = presetAssigned.BelridorParent as Preset;

                                        if (preset != null && preset.IsGlobal)
                                        {                                          
                                          throw new PreValidationException(I18NStringKeys.ERROR_FIXTURE_DELTA_LEVEL_IS_GREATER_THAN_GLOBAL_HVAC_MIN_HEAT_MIN_COOL);

                                        }
                                        else 
                                        {                                         
                                          throw new PreValidationException(I18NStringKeys.ERROR_FIXTURE_DELTA_LEVEL_IS_GREATER_THAN_HVAC_MIN_HEAT_MIN_COOL_DELTA_LEVEL);
                                        }
                                    }
                                }
                            }
                        }

                        //SetPointCoolDelta Event
                        HVACZone hvacZone = connectSwitchLeg.AssociatedZone as HVACZone;
                        // Schedule checks run only when the leg's zone is an HVACZone, and they
                        // run whether or not any HVAC preset was found above.
                        if (hvacZone != null)
                        {
                            foreach (HvacDailySchedule hvacSchedule in hvacZone.ObservableHvacDailySchedules)
                            {
                                // Disabled schedules, and disabled events inside enabled
                                // schedules, are ignored.
                                if (hvacSchedule.ScheduleEnabled)
                                {
                                    foreach (HvacScheduleEvent hvacEvent in hvacSchedule.ObservableHvacScheduleEvents)
                                    {
                                        if (hvacEvent.EventEnabled)
                                        {
                                            // The event's setpoints are converted as absolute
                                            // temperatures and the candidate as a relative
                                            // temperature, both in the fixture's units, so the gap
                                            // and the candidate are compared on the same scale.
                                            double minSetPointHeat = (double)TemperatureConverter.GetAbsoluteTemperature(fixture.TemperatureUnits, hvacEvent.HeatSetPoint);
                                            double minSetPointCool = (double)TemperatureConverter.GetAbsoluteTemperature(fixture.TemperatureUnits, hvacEvent.CoolSetPoint);
                                            byte res = (byte)TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, minSetPointDelta);
                                            
                                            // Throws when an event leaves less room than the
                                            // candidate. For example, heat 20 and cool 22 give a
                                            // gap of 2, which is below a candidate of 3, so it
                                            // throws. A gap equal to the candidate passes.
                                            if ((((minSetPointCool - minSetPointHeat) < res) ))
                                            {                                             
                                               throw new PreValidationException(I18NStringKeys.ERROR_FIXTURE_DELTA_LEVEL_IS_GREATER_THAN_HVAC_SCHEDULE_HEAT_COOL_DELTA_LEVEL);                                                                                                                                                              
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // Reached only when no check threw. Failures never come back as false from this
            // method.
            return true;            
        }
        #endregion Methods

    }
}
