/*
 * Rejects a dimming low end that is not strictly below its high end, lies outside the allowed
 * minimum–maximum for the target, or exceeds a colour-temperature preset level on the target's
 * zone. ValidateRule dispatches on the target type (switch leg, emitter, fixture, fixture group,
 * zone) to a per-type method. Each of these first runs the shared ordering and editability checks,
 * then takes the allowed range from load-type defaults, a control station's model or the first
 * fixture's colour-temperature range, and finally calls IsMinMaxWithinRange. Failures surface as
 * PreValidationException rather than a false return. The command path repeats these checks for
 * each fixture of a white-tuning group update.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// To check if the given low end falls in any of the predefined ranges with High End
    /// </summary>
    class LowEndsWithinRange : PreValidationBusinessRuleBase
    {
        IBelridorI18NReaderInstance stringManager;

        /// <summary>
        /// String ids passed to PreValidationException by ValidateLowEndWithLoadType for the
        /// not-editable, high-below-low and high-equals-low failures.
        /// </summary>
        private const int stringIdEndIsNotEditable = 2961;
        private const int stringIdHighEndLessThanLowEnd = 2958;
        private const int stringIdHighEndCannotBeEqualToLowEnd = 2959;

        /// <summary>
        /// The two out-of-range ids are thrown together with the minimum and maximum as string
        /// arguments. The preset id is thrown with no error code.
        /// </summary>
        private const int stringIdEndIsOutOfRange = 18253;
        private const int stringIdEndIsOutOfRangeForColorTemp = 29610;
        private const int stringIdLowEndExceedsPresetLevel = 37174;

        private LowEndsWithinRange(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();
            // Later read by IsMinMaxWithinRange and the command path when they build their
            // exceptions.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.HighEndLowEndRangeExceeded;
        }

        public static LowEndsWithinRange Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new LowEndsWithinRange(domainObjectType, propertyName, errorMessageStringKey);
        }

        private LowEndsWithinRange(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.HighEndLowEndRangeExceeded;
        }

        public static LowEndsWithinRange Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new LowEndsWithinRange(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Calls ValidateRule directly. A failure normally arrives as a thrown
        /// PreValidationException rather than as false.
        /// </summary>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            return ValidateRule(target, propertyValue);
        }

        /// <summary>
        /// Collects the high end and load type that the low end must be checked against. When the
        /// property being validated is PhysicalLowEnd, the physical high end is used instead of
        /// HighEnd. Any target that is not a SwitchLeg or Emitter is cast to Fixture, so callers
        /// must pass only these three types.
        /// </summary>
        private void ValidateLowEndForSwitchLegOrFixtureOrEmitter(IDomainObject target, object propertyValue)
        {
            ushort highEnd = 0;
            LoadType loadType = LoadType.BelridorLtLoad;
            if (target is SwitchLeg)
            {
                SwitchLeg switchLeg = (SwitchLeg)target;
                highEnd = switchLeg.HighEnd;
                loadType = switchLeg.LoadType;
            }
            else if (target is Emitter)
            {
                Emitter emitter = (Emitter)target;
                highEnd = emitter.HighEnd;
                if (this.PropertyName == nameof(Emitter.PhysicalLowEnd))
                {
                    highEnd = emitter.PhysicalHighEnd;
                }
                loadType = emitter.LoadType;
            }
            else
            {
                Fixture fixture = (Fixture)target;
                highEnd = fixture.HighEnd;
                if (this.PropertyName == nameof(Fixture.PhysicalLowEnd))
                {
                    highEnd = fixture.PhysicalHighEnd;
                }
                loadType = fixture.LoadType;
            }

            ValidateLowEndWithLoadType(this.PropertyName, propertyValue, highEnd, loadType);
        }

        /// <summary>
        /// Skips every check for LoadType.Unknown. Otherwise a load whose ends are not editable
        /// must carry exactly the default low end, and the low end must be strictly below the high
        /// end. For example, with high end 100, a low end of 100 throws the equality error and 101
        /// throws the less-than error.
        /// </summary>
        private static void ValidateLowEndWithLoadType(string propertyName, object propertyValue, int highEnd, LoadType loadType)
        {
            if (loadType != LoadType.Unknown)
            {
                // nameof yields the bare name "PhysicalLowEnd", so this exemption covers
                // Fixture.PhysicalLowEnd as well as Emitter.PhysicalLowEnd.
                if (!LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(loadType) && !propertyName.Equals(nameof(Emitter.PhysicalLowEnd)))
                {
                    ushort expectedLowEndValue = ProductInfoHelper.GetLowEnd(loadType);

                    // Convert.ToUInt16 throws OverflowException for values above 65535 or below
                    // zero, before any comparison is made.
                    if (Convert.ToUInt16(propertyValue) != expectedLowEndValue)
                        throw new PreValidationException(LowEndsWithinRange.stringIdEndIsNotEditable, BusinessRulesErrorCodeEnum.HighEndLowEndRangeExceeded);
                }

                uint lowEnd = Convert.ToUInt32(propertyValue);

                // highEnd is an int and lowEnd a uint, so C# compares them as long values and no
                // wrap-around can occur.
                if (highEnd < lowEnd)
                    throw new PreValidationException(LowEndsWithinRange.stringIdHighEndLessThanLowEnd, BusinessRulesErrorCodeEnum.HighEndLowEndRangeExceeded);

                if (highEnd == lowEnd)
                    throw new PreValidationException(LowEndsWithinRange.stringIdHighEndCannotBeEqualToLowEnd, BusinessRulesErrorCodeEnum.HighEndLowEndRangeExceeded);
            }
        }

        public override bool Validate(ICommand command, IDomainObject target)
        {
            return ValidateRule(command, target);
        }

        /// <summary>
        /// Only an UpdateWhiteTuningFixtureGroupDataCommand on a FixtureGroup is checked, using the
        /// ends and load type the command carries rather than the fixtures' current values. Every
        /// other pairing returns true.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand updateCommand)
            {
                WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = updateCommand.WhiteTuningFixtureGroupData;
                foreach (var fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // The group data holds one entry per white-tune fixture type, so fixtures of
                    // the same type are checked against the same entry.
                    WhiteTuneFixtureData whiteTuneFixtureData = whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
                    // The PhysicalLowEnd name is passed so the not-editable check is skipped,
                    // while the ordering checks still apply.
                    ValidateLowEndWithLoadType(propertyName: nameof(Fixture.PhysicalLowEnd), propertyValue: whiteTuneFixtureData.LowEnd, highEnd: whiteTuneFixtureData.HighEnd, loadType: whiteTuneFixtureData.LoadType);

                    uint minAllowableLowEnd = LoadTypeDefaultValues.GetMinAllowableLowEnd(whiteTuneFixtureData.LoadType);
                    uint maxAllowableLowEnd = LoadTypeDefaultValues.GetMaxAllowableLowEnd(whiteTuneFixtureData.LoadType);
                    // For colour-tuning loads the fixture's own colour-temperature range replaces
                    // the load-type defaults.
                    if (LoadTypeReference.Instance.GetControlTypeForGivenLoadType(whiteTuneFixtureData.LoadType) == ControlType.ColorTuning)
                    {
                        minAllowableLowEnd = fixture.GetMinColorTempLowEnd();
                        maxAllowableLowEnd = fixture.GetMaxColorTempLowEnd();
                    }

                    if ((minAllowableLowEnd > whiteTuneFixtureData.LowEnd) || (whiteTuneFixtureData.LowEnd > maxAllowableLowEnd))
                    {
                        // The message is chosen by IsColorTempLoad, not by the control type that
                        // chose the range, so the two tests may differ.
                        if (whiteTuneFixtureData.LoadType.IsColorTempLoad())
                        {
                            throw new PreValidationException(LowEndsWithinRange.stringIdEndIsOutOfRangeForColorTemp, this.businessRulesErrorCodeEnum, minAllowableLowEnd.ToString(), maxAllowableLowEnd.ToString());
                        }
                        throw new PreValidationException(LowEndsWithinRange.stringIdEndIsOutOfRange, this.businessRulesErrorCodeEnum, minAllowableLowEnd.ToString(), maxAllowableLowEnd.ToString());
                    }
                }
            }
            return isValid;
        }

        /// <summary>
        /// Starts false and each handled branch overwrites it. A target of any other type therefore
        /// yields false. The helper methods return true or throw.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = false;

            if (target is SwitchLeg)
            {
                isValid = this.ValidateLowEndForSwitchLeg((SwitchLeg)target, propertyValue);
            }
            else if (target is Emitter)
            {
                isValid = ValidateLowEndForEmitter((Emitter)target, propertyValue);
            }
            else if (target is Fixture)
            {
                var fixture = (Fixture)target;
                isValid = this.ValidateLowEndForFixture(fixture, propertyValue);

                // After the fixture passes, each linked (not customized) switch leg is checked with
                // the same value against that leg's own high end and range, as HighEndsWithinRange does.
                foreach (SwitchLeg switchLeg in fixture.GetLinkedOrCustomSwitchLeg(false))
                {
                    if (!isValid) break;
                    isValid = this.ValidateLowEndForSwitchLeg(switchLeg, propertyValue);
                }
            }
            else if (target is FixtureGroup)
            {
                var fixtureGroup = (FixtureGroup)target;
                // Here the property value is a LoadType. Only the colour load derived from it is
                // used, and each fixture's existing physical low end is rechecked under it.
                FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType((LoadType)propertyValue, out LoadType colorLoad, out _);
                isValid = true;
                fixtureGroup.GetAssignedFixtures()
                            .Where(fix => fix.IsPhysicalHighEndLowEndSupported())
                            .ForEach(fix =>
                            {
                                ValidateLowEndWithLoadType(nameof(Fixture.PhysicalLowEnd), fix.PhysicalLowEnd, fix.PhysicalHighEnd, colorLoad);
                                // The range comes from LightingLoadTypeProperties for the colour
                                // load, and isColorTempLoad is true so any failure uses the
                                // colour-temperature message.
                                isValid = this.IsMinMaxWithinRange(LightingLoadTypeProperties.GetMinColorTempHighEndLowEnd(colorLoad), LightingLoadTypeProperties.GetMaxColorTempHighEndLowEnd(colorLoad), true, fix.PhysicalLowEnd);
                            });
            }
            else if (target is Zone)
            {
                var zone = (Zone)target;
                isValid = this.ValidateLowEndForZone(zone, propertyValue);
            }

            return isValid;
        }

        /// <summary>
        /// isColorTempLoad follows the property name rather than the load type. Only PhysicalLowEnd
        /// takes the colour-temperature range from the first associated fixture and runs the preset
        /// check. First() throws when the emitter has no associated fixture.
        /// </summary>
        private bool ValidateLowEndForEmitter(Emitter emitter, object propertyValue)
        {
            uint minAllowableLowEnd = 0;
            uint maxAllowableLowEnd = 0;
            bool isColorTempLoad = false;
            uint valueInQuestion = Convert.ToUInt32(propertyValue);

            if (this.PropertyName == nameof(Emitter.PhysicalLowEnd))
            {
                isColorTempLoad = true;
            }

            // The ordering and editability checks run before the range check, so those errors take
            // precedence over out-of-range errors.
            ValidateLowEndForSwitchLegOrFixtureOrEmitter(emitter, propertyValue);

            if (isColorTempLoad)
            {
                minAllowableLowEnd = emitter.GetAssociatedFixtures().First().GetMinColorTempLowEnd();
                maxAllowableLowEnd = emitter.GetAssociatedFixtures().First().GetMaxColorTempLowEnd();
                ValidateLowEndWithPresetAssignments(emitter.AssociatedZone, valueInQuestion);
            }
            else
            {
                minAllowableLowEnd = LoadTypeDefaultValues.GetMinAllowableLowEnd(emitter.LoadType);
                maxAllowableLowEnd = LoadTypeDefaultValues.GetMaxAllowableLowEnd(emitter.LoadType);
            }

            return this.IsMinMaxWithinRange(minAllowableLowEnd, maxAllowableLowEnd, isColorTempLoad, valueInQuestion);
        }

        /// <summary>
        /// Range precedence: colour-tuning control uses the first assigned fixture's
        /// colour-temperature range plus the preset check. A zone with an assigned control UI uses
        /// defaults for that station's model. Otherwise plain load-type defaults apply.
        /// isColorTempLoad comes from the load type and only chooses the message.
        /// </summary>
        private bool ValidateLowEndForSwitchLeg(SwitchLeg swl, object propertyValue)
        {
            uint minAllowableLowEnd = 0;
            uint maxAllowableLowEnd = 0;
            bool isColorTempLoad = swl.LoadType.IsColorTempLoad();
            uint valueInQuestion = Convert.ToUInt32(propertyValue);

            ValidateLowEndForSwitchLegOrFixtureOrEmitter(swl, propertyValue);

            if (swl.ControlType == ControlType.ColorTuning)
            {
                minAllowableLowEnd = swl.AssignedFixture.First().GetMinColorTempLowEnd();
                maxAllowableLowEnd = swl.AssignedFixture.First().GetMaxColorTempLowEnd();
                ValidateLowEndWithPresetAssignments(swl.AssociatedZone, valueInQuestion);
            }
            else if (swl.AssociatedZone != null && swl.AssociatedZone.ObservableAssignedZoneControlUIs.Count > 0)
            {
                // Only the first assigned control UI is consulted, and its parent's ModelInfo Id
                // keys the model-specific defaults.
                ModelInfoObjectBase modelInfo = (ModelInfoObjectBase)(swl.AssociatedZone.ObservableAssignedZoneControlUIs[0].BelridorParent as ControlStationDevice).ModelInfo;
                minAllowableLowEnd = Convert.ToUInt32(LoadTypeDefaultValues.GetLoadTypeDefaultValue(modelInfo.Id, swl.LoadType, DefaultValueTypesForLoad.MinAllowableLowEnd));
                maxAllowableLowEnd = Convert.ToUInt32(LoadTypeDefaultValues.GetLoadTypeDefaultValue(modelInfo.Id, swl.LoadType, DefaultValueTypesForLoad.MaxAllowableLowEnd));
            }
            else
            {
                minAllowableLowEnd = LoadTypeDefaultValues.GetMinAllowableLowEnd(swl.LoadType);
                maxAllowableLowEnd = LoadTypeDefaultValues.GetMaxAllowableLowEnd(swl.LoadType);
            }

            return this.IsMinMaxWithinRange(minAllowableLowEnd, maxAllowableLowEnd, isColorTempLoad, valueInQuestion);
        }

        /// <summary>
        /// Starts from load-type defaults. For PhysicalLowEnd these are replaced by the fixture's
        /// colour-temperature range and the zone's preset levels are checked as well.
        /// </summary>
        private bool ValidateLowEndForFixture(Fixture fixture, object propertyValue)
        {
            uint minAllowableLowEnd = 0;
            uint maxAllowableLowEnd = 0;
            bool isColorTempLoad = fixture.LoadType.IsColorTempLoad();
            uint valueInQuestion = Convert.ToUInt32(propertyValue);

            ValidateLowEndForSwitchLegOrFixtureOrEmitter(fixture, propertyValue);

            minAllowableLowEnd = LoadTypeDefaultValues.GetMinAllowableLowEnd(fixture.LoadType);
            maxAllowableLowEnd = LoadTypeDefaultValues.GetMaxAllowableLowEnd(fixture.LoadType);

            if (this.PropertyName == nameof(Fixture.PhysicalLowEnd))
            {
                minAllowableLowEnd = fixture.GetMinColorTempLowEnd();
                maxAllowableLowEnd = fixture.GetMaxColorTempLowEnd();
                ValidateLowEndWithPresetAssignments(fixture.AssociatedZone, valueInQuestion);
            }

            return this.IsMinMaxWithinRange(minAllowableLowEnd, maxAllowableLowEnd, isColorTempLoad, valueInQuestion);
        }

        /// <summary>
        /// Every assigned switch leg's high end is checked against the new value first. The range
        /// then follows the same precedence as for a switch leg, ending in the zone's own
        /// MinAllowableLowEnd and MaxAllowableLowEnd. First() throws on a colour-tuning zone with
        /// no assigned fixture.
        /// </summary>
        private bool ValidateLowEndForZone(Zone zone, object propertyValue)
        {
            uint minAllowableLowEnd = 0;
            uint maxAllowableLowEnd = 0;
            bool isColorTempLoad = zone.ControlType == ControlType.ColorTuning;
            uint valueInQuestion = Convert.ToUInt32(propertyValue);

            foreach (SwitchLeg swl in zone.GetAssignedSwitchLegs())
            {
                ValidateLowEndForSwitchLegOrFixtureOrEmitter(swl, propertyValue);
            }

            if (isColorTempLoad)
            {
                minAllowableLowEnd = zone.AssignedFixture.First().GetMinColorTempLowEnd();
                maxAllowableLowEnd = zone.AssignedFixture.First().GetMaxColorTempLowEnd();
                ValidateLowEndWithPresetAssignments(zone, valueInQuestion);
            }
            else if (zone != null && zone.ObservableAssignedZoneControlUIs.Count > 0)
            {
                ModelInfoObjectBase modelInfo = (ModelInfoObjectBase)(zone.ObservableAssignedZoneControlUIs[0].BelridorParent as ControlStationDevice).ModelInfo;
                minAllowableLowEnd = Convert.ToUInt32(LoadTypeDefaultValues.GetLoadTypeDefaultValue(modelInfo.Id, zone.LoadType, DefaultValueTypesForLoad.MinAllowableLowEnd));
                maxAllowableLowEnd = Convert.ToUInt32(LoadTypeDefaultValues.GetLoadTypeDefaultValue(modelInfo.Id, zone.LoadType, DefaultValueTypesForLoad.MaxAllowableLowEnd));
            }
            else
            {
                minAllowableLowEnd = zone.MinAllowableLowEnd;
                maxAllowableLowEnd = zone.MaxAllowableLowEnd;
            }

            return this.IsMinMaxWithinRange(minAllowableLowEnd, maxAllowableLowEnd, isColorTempLoad, valueInQuestion);
        }

        /// <summary>
        /// Validates that the valueInQuestion is within the min and max ranges inclusive.
        /// Will throw pre-validation exception if its out of range
        /// </summary>
        /// <param name="minRange"> Minimum property in range</param>
        /// <param name="maxRange">Maximun property in range</param>
        /// <param name="isColorTempLoad">IS color temp load</param>
        /// <param name="valueInQuestion">Desired value which needs to be validated with ranges provided</param>
        /// <returns>Valid if all the item are in range</returns>
        /// <exception cref="PreValidationException"></exception>
        private bool IsMinMaxWithinRange(uint minRange, uint maxRange, bool isColorTempLoad, uint valueInQuestion)
        {
            // Both bounds are inclusive. With min 1 and max 50, the value 50 passes and 51 throws.
            // The method never returns false.
            if ((minRange > valueInQuestion) || (valueInQuestion > maxRange))
            {
                if (isColorTempLoad)
                {
                    throw new PreValidationException(LowEndsWithinRange.stringIdEndIsOutOfRangeForColorTemp, this.businessRulesErrorCodeEnum, minRange.ToString(), maxRange.ToString());
                }

                throw new PreValidationException(LowEndsWithinRange.stringIdEndIsOutOfRange, this.businessRulesErrorCodeEnum, minRange.ToString(), maxRange.ToString());
            }

            return true;
        }

        /// <summary>
        /// A null zone skips the check. Each preset that carries a ColorTempPresetLevel of zero or
        /// more must be at least the new low end. A value equal to a level passes, so with levels
        /// 30 and 20 a low end of 20 passes and 25 throws.
        /// </summary>
        private void ValidateLowEndWithPresetAssignments(Zone associatedZone, uint newPropertyValue)
        {
            uint presetLevelParamValue = 0;
            if (associatedZone != null)
            {
                foreach (var preset in associatedZone.GetAllAssociatedPresetAssignments().Where(preset =>
                     {
                         AssignmentCommandParameter param = preset.GetAssignmentCommandParameter(AssignmentCommandParameterType.ColorTempPresetLevel);
                         // The non-negative filter runs before the cast to uint below, so a
                         // negative level is never converted.
                         if (param != null && param.ParameterValue >= 0)
                         {
                             return true;
                         }
                         return false;
                     }))
                {
                    presetLevelParamValue = (uint)preset.GetAssignmentCommandParameter(AssignmentCommandParameterType.ColorTempPresetLevel).ParameterValue;
                    if (newPropertyValue > presetLevelParamValue)
                    {
                        throw new PreValidationException(LowEndsWithinRange.stringIdLowEndExceedsPresetLevel);
                    }
                }
            }
        }
    }
}
