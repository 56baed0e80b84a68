/*
 * Checks a proposed value for one of a fixture's four min/max heat/cool set point properties
 * before it is stored. It throws PreValidationException with a localized key on the first failure
 * and otherwise returns true. Only HVAC fixtures are checked. The value is first held to a fixed
 * range for that property; then, when the fixture has separate heat and cool set points, it must
 * stay the fixture's heat/cool delta away from its paired limit. Finally, for every fixture
 * assignment under a switch leg with a zone, the zone's preset assignments and the events of its
 * enabled daily schedules are checked against the new limit.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Text;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// One class serves all four set point properties; each rule instance tells them apart only by
    /// comparing PropertyName with the four property-name strings, so any other property name
    /// passes every check untouched.
    /// </summary>
    class MinMaxHeatCoolSetPointValidateValue : PreValidationBusinessRuleBase
    {
        #region constructors
        /// <summary>
        /// Private, so instances are built only through Create.
        /// </summary>
        private MinMaxHeatCoolSetPointValidateValue(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {}

        #endregion  
        public static MinMaxHeatCoolSetPointValidateValue Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new MinMaxHeatCoolSetPointValidateValue(domainObjectType, propertyName, errorMessageStringKey);
        }
        #region Validations
        /// <summary>
        /// The target is cast to Fixture without a type check, so this rule must only be registered
        /// for Fixture objects. A non-HVAC fixture returns true with no checks. Failures are
        /// reported by throwing, never by returning false.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            Fixture fixtureUnderValidation = (Fixture)target;

            if (fixtureUnderValidation.LoadType == LoadType.HVAC)//Only For HVAC Fixtures
            {
                // The value arrives boxed, and the same converted double is used by every later
                // check.
                double newPropertyValue = Convert.ToDouble(propertyValue);
                // The range check runs first, so an out-of-range value reports the range message
                // even if it would also clash with the paired set point.
                ValidateIndividualRange(newPropertyValue, base.PropertyName, fixtureUnderValidation);


                // Single-set-point fixtures have no separate heat and cool limits to keep apart,
                // so the delta check is skipped for them.
                if (!fixtureUnderValidation.DoesSupportSingleSetPoint)
                {
                    ValidateHeatCoolSetPoint(newPropertyValue, base.PropertyName, fixtureUnderValidation);
                }


                // A fixture can be assigned more than once, and each assignment is checked, so the
                // same zone may be checked several times.
                List<FixtureAssignment> fixtureAssignments = fixtureUnderValidation.GetAllFixtureAssignments();
                foreach (FixtureAssignment item in fixtureAssignments)
                {

                    SwitchLeg associatedSwitchLeg = (SwitchLeg)item.GetAncestorObject(ObjectType.SwitchLeg);

                    if (associatedSwitchLeg != null)
                    {
                        if (associatedSwitchLeg.AssociatedZone != null)
                        {
                            // The zone's preset assignments are loaded into the cache before it is
                            // read. The cache returns preset assignments of every zone, so the
                            // loop below keeps only the ones that are not deleted and whose
                            // assignable object is this zone.
                            PresetAssignment.LoadAllPresetAssignments(associatedSwitchLeg.AssociatedZone);
                            List<IDomainObject> allAssignmentDoByZone = Cache.GetCache().GetAll(ObjectType.PresetAssignment);
                            List<PresetAssignment> associatedPresetAssignments = new List<PresetAssignment>();
                            foreach (PresetAssignment item2 in allAssignmentDoByZone)
                            {
                                if (!item2.IsDeleted && item2.AssignableObject != null && item2.AssignableObject.Equals(associatedSwitchLeg.AssociatedZone))
                                {
                                    associatedPresetAssignments.Add(item2);
                                }
                            }

                            foreach (PresetAssignment presetAssignment in associatedPresetAssignments)
                            {
                                // Zone-output scenes with override state 1 carry a target set
                                // point stored in tenths; for example, a stored 725 becomes 72.5
                                // after dividing by 10 and rounding to one decimal.
                                if (presetAssignment.AssignableObject is DomainObjectBase && presetAssignment.AssignmentCommandType == AssignmentCommandType.ZoneOutput)
                                {
                                    if (presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.OverrideState).ParameterValue == 1)
                                    {
                                        double targetSetPoint = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.TargetSetPoint).ParameterValue;
                                        targetSetPoint = Math.Round((targetSetPoint / 10), 1);
                                        // Dead zone and offset stay 0 unless the dead-zone
                                        // override parameter is 1, so without an override the
                                        // scene target alone is compared with the limit.
                                        double deadZone = 0;
                                        double temperatureOffset = 0;
                                        if (presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DeadZoneOverride).ParameterValue == 1)
                                        {
                                            deadZone = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.DeadZone).ParameterValue;
                                            deadZone = Math.Round((deadZone / 10), 1);
                                            temperatureOffset = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.TemperatureOffset).ParameterValue;
                                            temperatureOffset = Math.Round((temperatureOffset / 10), 1);
                                        }
                                        // A minimum fails when the target plus the dead zone lies
                                        // below it. With target 68.0, dead zone 2.0 and a new
                                        // MinHeatSetpoint of 71, 70.0 < 71 throws.
                                        if (base.PropertyName == "MinHeatSetpoint" || base.PropertyName == "MinCoolSetpoint")
                                        {
                                            if ((targetSetPoint + deadZone) < newPropertyValue)
                                            {
                                                throw new PreValidationException(I18NStringKey.SetPointisLesserandNotCompliantforPresetassignments);
                                            }
                                        }
                                        // A maximum fails when the target plus the temperature
                                        // offset exceeds it. With target 75.0, offset 1.5 and a
                                        // new max of 76, 76.5 > 76 throws.
                                        if (base.PropertyName == "MaxHeatSetpoint" || base.PropertyName == "MaxCoolSetpoint")
                                        {
                                            if ((targetSetPoint + temperatureOffset) > newPropertyValue)
                                            {
                                                throw new PreValidationException(I18NStringKey.SetPointisLesserandNotCompliantforPresetassignments);
                                            }
                                        }
                                    }

                                }
                                else if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.HVACData)
                                {
                                    double coolValue = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.HCCoolSetPoint).ParameterValue;
                                    double heatValue = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.HCHeatSetPoint).ParameterValue;
                                    double newValue = newPropertyValue;
                                    // For assignments flagged with a multiply factor, both stored
                                    // scene values go through GetTargetSetPointInTemperatureUnit,
                                    // and the new limit goes through GetAbsoluteTemperature with
                                    // the project's temperature units, before comparing; otherwise
                                    // raw values are compared.
                                    if (presetAssignment.DoesSetPointHaveMultiplyFactor) // for SC/SGRTHBZ/SGRTH/AE/MRF5/MCT5_TH
                                    {
                                        coolValue = PresetAssignment.GetTargetSetPointInTemperatureUnit(coolValue);
                                        heatValue = PresetAssignment.GetTargetSetPointInTemperatureUnit(heatValue);
                                        newValue = Convert.ToDouble(TemperatureConverter.GetAbsoluteTemperature(Project.Fetch().TemperatureUnits, newPropertyValue));
                                    }
                                    bool isValidSetPoint = ValidateSetPointValues(newValue, coolValue, heatValue, base.PropertyName);
                                    if (!isValidSetPoint)
                                    {
                                        // The message depends on whether the failing scene's
                                        // parent is a global preset; a parent that is not a Preset
                                        // gets the ordinary message.
                                        Preset preset = presetAssignment.BelridorParent as Preset;
                                        if (preset != null && preset.IsGlobal)
                                        {
                                            throw new PreValidationException(I18NStringKey.SetPointisLesserandNotCompliantforGlobalPresetassignments);
                                        }
                                        else
                                        {
                                            throw new PreValidationException(I18NStringKey.SetPointisLesserandNotCompliantforPresetassignments);
                                        }
                                    }
                                }
                            }
                        }

                        // Schedules are checked only after every scene of the zone passes, so a
                        // scene conflict is reported first. Disabled schedules are ignored.
                        if (associatedSwitchLeg.AssociatedZone != null)
                        {
                            HVACZone hVACZone = associatedSwitchLeg.AssociatedZone as HVACZone;
                            if (hVACZone != null)
                            {
                                foreach (HvacDailySchedule item3 in hVACZone.ObservableHvacDailySchedules)
                                {
                                    if (item3.ScheduleEnabled)
                                    {
                                        foreach (HvacScheduleEvent item4 in item3.ObservableHvacScheduleEvents)
                                        {
                                            // Each event of an enabled schedule must respect the
                                            // new limit; for example, a new MaxHeatSetpoint of 72
                                            // fails against an event whose heat set point is 74.
                                            bool isValidSetPoint = ValidateSetPointValues(newPropertyValue, item4.CoolSetPoint, item4.HeatSetPoint, base.PropertyName);
                                            if (!isValidSetPoint)
                                            {
                                                throw new PreValidationException(I18NStringKey.SetPointisLesserorGreaterandNotCompliantforDailySchedule);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                }
            }
        
            return true;
        }

        /// <summary>
        /// Returns false when the given value breaks the new limit: heat is compared for the heat
        /// properties and cool for the cool properties. A value equal to the limit passes, and an
        /// unrecognized property name returns true.
        /// </summary>
        private bool ValidateSetPointValues(double newPropertyValue, double coolValue, double heatValue, string propertyName)
        {
            if (propertyName == "MaxHeatSetpoint")
            {
                if (heatValue > newPropertyValue)
                {
                    return false;
                }
            }
            else if (propertyName == "MinHeatSetpoint")
            {
                if (heatValue < newPropertyValue)
                {
                    return false;
                }
            }
            else if (propertyName == "MaxCoolSetpoint")
            {
                if (coolValue > newPropertyValue)
                {
                    return false;
                }
            }
            else if (propertyName == "MinCoolSetpoint")
            {
                if (coolValue < newPropertyValue)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Throws when the value leaves the allowed range for the property; both bounds are
        /// inclusive. The range depends on whether the fixture uses a single set point and, for the
        /// two maximums, on the product type. The message carries the bounds converted into the
        /// fixture's temperature units, with their notation.
        /// </summary>
        private void ValidateIndividualRange(double newPropertyValue, string propertyName, Fixture fixture)
        {
            if (propertyName == "MaxHeatSetpoint")
            {
                byte minValue = 0x46; //70 deg 
                byte maxValue = 0x67; //103 deg  
                // Single-set-point fixtures replace the default range with one chosen by product
                // type.
                if(fixture.DoesSupportSingleSetPoint)
                {
                    if(GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        minValue = 0x28;//40 deg
                        maxValue = 0x63;//99 deg
                    }
                    else
                    {
                        minValue = 0x50;//80 deg
                        maxValue = 0x71;//113 deg
                    }
                }

                if (newPropertyValue < minValue || newPropertyValue > maxValue)
                {
                    // The property's localized display name fills the message's variable slot.
                    var temperatureUnites = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MaxHeatSetpoint, null);
                    throw new PreValidationException(I18NStringKey.OutOfRangeErrorWithVar, BusinessRulesErrorCodeEnum.InvalidPropertyValue, temperatureUnites, TemperatureConverter.GetAbsoluteMinSetPoint(fixture.TemperatureUnits, minValue), TemperatureConverter.GetAbsoluteMaxSetPoint(fixture.TemperatureUnits, maxValue), fixture.TemperatureUnits.Notation());
                }
            }
            else if (propertyName == "MinHeatSetpoint")
            {
                var minValue = (fixture.DoesSupportSingleSetPoint) ? (byte)0x28:(byte)0x29;//40 deg : 41 deg
                var maxValue = (fixture.DoesSupportSingleSetPoint) ? (byte)0x63:(byte)0x3B; //99 deg : 59 deg


                if (newPropertyValue < minValue || newPropertyValue > maxValue)
                {
                    var temperatureUnites = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MinHeatSetpoint, null);
                    throw new PreValidationException(I18NStringKey.OutOfRangeErrorWithVar, BusinessRulesErrorCodeEnum.InvalidPropertyValue, temperatureUnites, TemperatureConverter.GetAbsoluteMinSetPoint(fixture.TemperatureUnits, minValue), TemperatureConverter.GetAbsoluteMaxSetPoint(fixture.TemperatureUnits, maxValue), fixture.TemperatureUnits.Notation());
                }
            }
            else if (propertyName == "MaxCoolSetpoint")
            {
                byte minValue = 0x50; //80 deg
                byte maxValue = 0x71; //113 deg
                if (fixture.DoesSupportSingleSetPoint)
                {
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        minValue = 0x28;//40 deg 
                        maxValue = 0x63;//99 deg
                    }
                    else
                    {
                        minValue = 0x50;//80 deg
                        maxValue = 0x71;//113 deg
                    }
                }
                
                if (newPropertyValue < minValue || newPropertyValue > maxValue)
                {
                    // Single-set-point fixtures label this limit with the generic max set point
                    // string instead of the cool one.
                    var temperatureUnites = (fixture.DoesSupportSingleSetPoint) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MaxSetPointIfAvailable, null) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MaxCoolSetpoint, null);
                    throw new PreValidationException(I18NStringKey.OutOfRangeErrorWithVar, BusinessRulesErrorCodeEnum.InvalidPropertyValue, temperatureUnites, TemperatureConverter.GetAbsoluteMinSetPoint(fixture.TemperatureUnits, minValue), TemperatureConverter.GetAbsoluteMaxSetPoint(fixture.TemperatureUnits, maxValue), fixture.TemperatureUnits.Notation());
                }
                // Besides its range, the max cool limit may not fall below the fixture's current
                // MinCoolSetpoint; equal values pass. Because this sits in the range check, it
                // applies to single-set-point fixtures too.
                if (newPropertyValue < fixture.MinCoolSetpoint)
                    throw new PreValidationException(I18NStringKey.CoolMaxLessThanCoolMin, BusinessRulesErrorCodeEnum.InvalidPropertyValue);
            }
            else if (propertyName == "MinCoolSetpoint")
            {
                byte minValue = (fixture.DoesSupportSingleSetPoint) ? (byte)0x28 : (byte)0x32;//40 deg : 50 deg
                byte maxValue = (fixture.DoesSupportSingleSetPoint) ? (byte)0x63 : (byte)0x46; //99 deg : 70 deg


                if (newPropertyValue < minValue || newPropertyValue > maxValue)
                {
                    var temperatureUnites = (fixture.DoesSupportSingleSetPoint) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MinSetPointIfAvailable, null) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MinCoolSetpoint, null);
                    throw new PreValidationException(I18NStringKey.OutOfRangeErrorWithVar, BusinessRulesErrorCodeEnum.InvalidPropertyValue, temperatureUnites, TemperatureConverter.GetAbsoluteMinSetPoint(fixture.TemperatureUnits, minValue), TemperatureConverter.GetAbsoluteMaxSetPoint(fixture.TemperatureUnits, maxValue), fixture.TemperatureUnits.Notation());
                }
                // This mirrors the max cool check: the new min cool limit may not exceed the
                // fixture's current MaxCoolSetpoint.
                if (newPropertyValue > fixture.MaxCoolSetpoint)
                    throw new PreValidationException(I18NStringKey.CoolMinGreaterThanCoolMax, BusinessRulesErrorCodeEnum.InvalidPropertyValue);
            }
        }

        /// <summary>
        /// Keeps each heat limit at least SetPointHeatCoolDelta below its cool counterpart,
        /// comparing against the fixture's other stored limits. The message shows the delta
        /// converted as a relative temperature.
        /// </summary>
        private void ValidateHeatCoolSetPoint(double newPropertyValue, string propertyName, Fixture fixture)
        {
            if (propertyName == "MaxHeatSetpoint")
            {
                // With MaxCoolSetpoint 85 and delta 2, a new MaxHeatSetpoint of 84 gives 86 > 85
                // and throws, while 83 passes.
                if (newPropertyValue + fixture.SetPointHeatCoolDelta > fixture.MaxCoolSetpoint)
                {
                    throw new PreValidationException(I18NStringKey.HeatMaxMustBeLessThanCoolMaxMinusDeadZoneError, TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, fixture.SetPointHeatCoolDelta), fixture.TemperatureUnits.Notation());
                }
            }
            else if (propertyName == "MaxCoolSetpoint")
            {
                // This is the same rule seen from the cool side: MaxHeatSetpoint 80 with delta 2
                // requires a MaxCoolSetpoint of at least 82.
                if (newPropertyValue < fixture.MaxHeatSetpoint + fixture.SetPointHeatCoolDelta)
                {
                    throw new PreValidationException(I18NStringKey.CoolMaxMustBeMoreThanHeatMaxPlusDeadZoneError, TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, fixture.SetPointHeatCoolDelta), fixture.TemperatureUnits.Notation());
                }
            }
            else if (propertyName == "MinHeatSetpoint")
            {
                // The minimum pair follows the same delta rule as the maximums.
                if (newPropertyValue + fixture.SetPointHeatCoolDelta > fixture.MinCoolSetpoint)
                {
                    throw new PreValidationException(I18NStringKey.HeatMinMustBeLessThanCoolMinMinusDeadZoneError, TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, fixture.SetPointHeatCoolDelta), fixture.TemperatureUnits.Notation());
                }
            }
            else if (propertyName == "MinCoolSetpoint")
            {
                if (newPropertyValue < fixture.MinHeatSetpoint + fixture.SetPointHeatCoolDelta)
                {
                    throw new PreValidationException(I18NStringKey.CoolMinMustBeMoreThanHeatMinPlusDeadZoneError, TemperatureConverter.GetRelativeTemperature(fixture.TemperatureUnits, fixture.SetPointHeatCoolDelta), fixture.TemperatureUnits.Notation());
                }
            }
        }
        #endregion
    }
}
