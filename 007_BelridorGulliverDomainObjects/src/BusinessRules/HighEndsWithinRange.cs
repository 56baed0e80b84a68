/*
 * Pre-validation checks that run before a high end value changes on a switch leg, emitter,
 * fixture, fixture group or zone, or before white-tuning data is updated on a fixture group. Each
 * path picks a low end and an allowed min-max range from the target's load type, from model
 * defaults or from the color-temperature limits of the assigned fixtures, then checks the new
 * value against them. Failures throw PreValidationException carrying a message key, plus the
 * bounds for range errors. The boolean result is therefore true on every completed path, except
 * when the target matches no handled type.
 */
using System;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class HighEndsWithinRange : PreValidationBusinessRuleBase
    {
        IBelridorI18NReaderInstance stringManager;

        /// <summary>
        /// Message keys cast to I18NStringKey when a check throws; the two range keys take the min
        /// and max as format arguments.
        /// </summary>
        private const int stringIdEndIsNotEditable = 2957;
        private const int stringIdHighEndLessThanLowEnd = 2958;
        private const int stringIdHighEndCannotBeEqualToLowEnd = 2959;
        private const int stringIdEndIsOutOfRange = 18252;
        private const int stringIdEndIsOutOfRangeForColorTemp = 29609;

        /// <summary>
        /// Property-based constructor. Its PropertyName later decides whether physical or ordinary
        /// low ends and ranges are used. Only this constructor assigns the HighEndNotWithinRange
        /// code carried by the range exceptions.
        /// </summary>
        private HighEndsWithinRange(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.stringManager = BelridorI18NReader.GetReader().GetInstance();
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.HighEndNotWithinRange;
        }

        public static HighEndsWithinRange Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new HighEndsWithinRange(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Command-based constructor used for the white-tuning update path in ValidateRule(command,
        /// target); it assigns neither the string reader nor the error code.
        /// </summary>
        private HighEndsWithinRange(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static HighEndsWithinRange Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new HighEndsWithinRange(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Validate a business rule that is to be applied and is Belridor model specific.
        /// Used to check when HighEnd is changed.
        /// </summary>
        /// <param name="target">Target data object</param>
        /// <param name="propertyValue">Belridor specific information about what is being validated</param>
        /// <returns>True if the rule is passes, false otherwise</returns>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            // Calls ValidateRule directly; failures arrive as PreValidationException, and false is
            // returned only for unhandled target types or a fixture group with no supporting
            // fixtures.
            return ValidateRule(target, propertyValue);
        }

        /// <summary>
        /// Validate High End for Swicth Leg and Fixtiure to Low End check.
        /// Validates whether the High End is not editable and Whether high End is less than low End.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyValue"></param>
        private void ValidateHighEndForSwitchLegOrFixtureorEmitter(IDomainObject target, object propertyValue)
        {
            // Defaults stand until a target branch overwrites them; the else branch treats
            // anything that is not a SwitchLeg or Emitter as a Fixture.
            ushort lowEnd = 0;
            LoadType loadType = default(LoadType);
            if (target is SwitchLeg)
            {
                SwitchLeg switchleg = (SwitchLeg)target;
                lowEnd = switchleg.LowEnd;
                loadType = switchleg.LoadType;
            }
            else if (target is Emitter)
            {
                Emitter emitter = (Emitter)target;
                lowEnd = emitter.LowEnd;
                // For the physical high end the comparison is against the physical low end; switch
                // legs have no such distinction and always use LowEnd.
                if (PropertyName == "PhysicalHighEnd")
                {
                    lowEnd = emitter.PhysicalLowEnd;
                }
                loadType = emitter.LoadType;
            }
            else
            {
                Fixture fixture = (Fixture)target;
                lowEnd = fixture.LowEnd;
                if (PropertyName == "PhysicalHighEnd")
                {
                    lowEnd = fixture.PhysicalLowEnd;
                }
                loadType = fixture.LoadType;
            }
            ValidateHighEndWithLoadType(PropertyName, propertyValue, lowEnd, loadType);
        }

        private static void ValidateHighEndWithLoadType(string propertyName, object propertyValue, ushort lowEnd, LoadType loadType)
        {
            // SaveReno load types skip every check in this method.
            if (loadType != LoadType.SaveReno)
            {
                // When the load type's ends are not editable, an ordinary high end must equal the
                // product's fixed high end for that load; the physical high end is exempt from
                // this.
                bool isSave = LoadTypeDefaultValues.GetAreHighEndAndLowEndEditable(loadType);
                if (!isSave && !propertyName.Equals("PhysicalHighEnd"))
                {
                    ushort highEnd = ProductInfoHelper.GetHighEnd(loadType);
                    if (Convert.ToUInt16(propertyValue) != highEnd)
                    {
                        throw new PreValidationException((I18NStringKey)stringIdEndIsNotEditable, BusinessRulesErrorCodeEnum.HighEndNotWithinRange);
                    }
                }
                // The value must be strictly above the low end: with lowEnd 10, a value of 9
                // throws the less-than message, 10 throws the equal message, and 11 passes.
                UInt32 highEndFixture = Convert.ToUInt32(propertyValue);
                if (highEndFixture < lowEnd)
                {
                    throw new PreValidationException((I18NStringKey)stringIdHighEndLessThanLowEnd, BusinessRulesErrorCodeEnum.HighEndNotWithinRange);
                }
                if (highEndFixture == lowEnd)
                {
                    throw new PreValidationException((I18NStringKey)stringIdHighEndCannotBeEqualToLowEnd, BusinessRulesErrorCodeEnum.HighEndNotWithinRange);
                }
            }
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Filled only on the FixtureGroup path, by the white-tuning load type lookup.
            LoadType colorLoad;
            // Stays false if the target is none of the handled types.
            bool isValid = false;

            if (target is SwitchLeg)
            {
                isValid = ValidateHighEndForSwitchLeg((SwitchLeg)target, propertyValue);
            }
            else if (target is Emitter)
            {
                isValid = ValidateHighEndForEmitter((Emitter)target, propertyValue);
            }
            else if (target is Fixture)
            {
                Fixture fixture = (Fixture)target;
                isValid = ValidateHighEndForFixture(fixture, propertyValue);
                if (isValid)
                {
                    // Each switch leg linked to the fixture is checked with the same new value, so
                    // the switch legs' own low ends and ranges must accept it too.
                    foreach (var swl in fixture.GetLinkedOrCustomSwitchLeg(false))
                    {
                        if (!isValid)
                        {
                            break;
                        }
                        isValid = ValidateHighEndForSwitchLeg(swl, propertyValue);
                    }
                }
            }
            else if (target is FixtureGroup)
            {
                FixtureGroup fixtureGroup = (FixtureGroup)target;
                LoadType dimLoad;
                // Here propertyValue is the group's load type, not a number; it is split into
                // color and dim load types, and only the color load is used.
                FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType((LoadType)propertyValue, out colorLoad, out dimLoad);
                // Rechecks each supporting fixture's current physical high end against the color
                // load's rules and color-temperature limits; isValid keeps the last fixture's
                // result, so a group with no supporting fixtures returns false.
                fixtureGroup.GetAssignedFixtures().Where(fix => fix.IsPhysicalHighEndLowEndSupported()).ForEach(fix =>
                {
                    ValidateHighEndWithLoadType("PhysicalHighEnd", fix.PhysicalHighEnd, fix.PhysicalLowEnd, colorLoad);
                    isValid = IsMinMaxWithinRange(LightingLoadTypeProperties.GetMinColorTempHighEndLowEnd(colorLoad), LightingLoadTypeProperties.GetMaxColorTempHighEndLowEnd(colorLoad), true, fix.PhysicalHighEnd);
                });
            }
            else if (target is Zone)
            {
                isValid = ValidateHighEndForZone((Zone)target, propertyValue);
            }
            return isValid;
        }

        private bool ValidateHighEndForSwitchLeg(SwitchLeg swl, object propertyValue)
        {
            UInt32 minRange = 0;
            UInt32 maxRange = 0;
            UInt32 highEnd = Convert.ToUInt32(propertyValue);
            ValidateHighEndForSwitchLegOrFixtureorEmitter(swl, propertyValue);
            // Range source in priority order: color-temperature adjust legs use the first assigned
            // fixture's color-temperature limits and must clear preset temperatures. Legs whose
            // zone has control UIs use the model defaults of the first UI's parent device. All
            // others use the load type's allowable high end.
            if (swl.ControlType == ControlType.ColorTempAdjust)
            {
                // First throws InvalidOperationException if the switch leg has no assigned
                // fixture.
                minRange = swl.AssignedFixture.First().GetMinColorTempHighEnd();
                maxRange = swl.AssignedFixture.First().GetMaxColorTempHighEnd();
                ValidateHighEndWithPresetAssignments(swl.AssociatedZone, highEnd);
            }
            else if (swl.AssociatedZone != null && swl.AssociatedZone.ObservableAssignedZoneControlUIs.Count > 0)
            {
                ModelInfoObjectBase modelInfoObjectBase = (ModelInfoObjectBase)(swl.AssociatedZone.ObservableAssignedZoneControlUIs[0].BelridorParent as ControlStationDevice).ModelInfo;
                minRange = Convert.ToUInt32(LoadTypeDefaultValues.GetLoadTypeDefaultValue(modelInfoObjectBase.Id, swl.LoadType, InfoObjects.ModelInfo.DefaultValueTypesForLoad.MinAllowableHighEnd));
                maxRange = Convert.ToUInt32(LoadTypeDefaultValues.GetLoadTypeDefaultValue(modelInfoObjectBase.Id, swl.LoadType, InfoObjects.ModelInfo.DefaultValueTypesForLoad.MaxAllowableHighEnd));
            }
            else
            {
                minRange = LoadTypeDefaultValues.GetMinAllowableHighEnd(swl.LoadType);
                maxRange = LoadTypeDefaultValues.GetMaxAllowableHighEnd(swl.LoadType);
            }

            // The message choice follows the load type, not which range branch was taken.
            bool isColorTempLoad = swl.LoadType.IsColorTempLoad();
            return IsMinMaxWithinRange(minRange, maxRange, isColorTempLoad, highEnd);
        }

        private bool ValidateHighEndForEmitter(Emitter emitter, object propertyValue)
        {
            UInt32 minRange = 0;
            UInt32 maxRange = 0;
            UInt32 highEnd = Convert.ToUInt32(propertyValue);
            ValidateHighEndForSwitchLegOrFixtureorEmitter(emitter, propertyValue);
            bool isDT8ColorTempRelated = false;
            // The physical high end is checked against the first associated fixture's
            // color-temperature limits and any preset temperatures, and is reported with the
            // color-temperature message. Otherwise the emitter's load type defaults apply with the
            // plain message.
            if (PropertyName == "PhysicalHighEnd")
            {
                minRange = emitter.GetAssociatedFixtures().First().GetMinColorTempHighEnd();
                maxRange = emitter.GetAssociatedFixtures().First().GetMaxColorTempHighEnd();
                isDT8ColorTempRelated = true;
                ValidateHighEndWithPresetAssignments(emitter.AssociatedZone, highEnd);
            }
            else
            {
                minRange = LoadTypeDefaultValues.GetMinAllowableHighEnd(emitter.LoadType);
                maxRange = LoadTypeDefaultValues.GetMaxAllowableHighEnd(emitter.LoadType);
            }

            return IsMinMaxWithinRange(minRange, maxRange, isDT8ColorTempRelated, highEnd);
        }

        private bool ValidateHighEndForFixture(Fixture fixture, object propertyValue)
        {
            UInt32 minRange = 0;
            UInt32 maxRange = 0;
            bool isColorTempLoad;
            UInt32 highEndFixture = Convert.ToUInt32(propertyValue);
            ValidateHighEndForSwitchLegOrFixtureorEmitter(fixture, propertyValue);
            isColorTempLoad = fixture.LoadType.IsColorTempLoad();
            // Load type limits are the default; for the physical high end they are replaced by the
            // fixture's own color-temperature limits, and presets in its zone are checked.
            minRange = LoadTypeDefaultValues.GetMinAllowableHighEnd(fixture.LoadType);
            maxRange = LoadTypeDefaultValues.GetMaxAllowableHighEnd(fixture.LoadType);
            if (PropertyName == "PhysicalHighEnd")
            {
                minRange = fixture.GetMinColorTempHighEnd();
                maxRange = fixture.GetMaxColorTempHighEnd();
                ValidateHighEndWithPresetAssignments(fixture.AssociatedZone, highEndFixture);
            }

            return IsMinMaxWithinRange(minRange, maxRange, isColorTempLoad, highEndFixture);
        }

        private bool ValidateHighEndForZone(Zone zone, object propertyValue)
        {
            UInt32 minRange = 0;
            UInt32 maxRange = 0;
            bool isDT8Related = false;
            UInt32 highEndZone = Convert.ToUInt32(propertyValue);
            // Color-temperature adjust zones take limits from the first assigned fixture; other
            // zones use their own allowable high end range.
            isDT8Related = zone.ControlType == ControlType.ColorTempAdjust;
            // Each assigned switch leg's low end and editability are checked against the new zone
            // value before the range check.
            foreach (SwitchLeg swl in zone.GetAssignedSwitchLegs())
            {
                ValidateHighEndForSwitchLegOrFixtureorEmitter(swl, propertyValue);
            }
            if (isDT8Related)
            {
                minRange = zone.AssignedFixture.First().GetMinColorTempHighEnd();
                maxRange = zone.AssignedFixture.First().GetMaxColorTempHighEnd();
                ValidateHighEndWithPresetAssignments(zone, highEndZone);
            }
            else
            {
                minRange = zone.MinAllowableHighEnd;
                maxRange = zone.MaxAllowableHighEnd;
            }
            return IsMinMaxWithinRange(minRange, maxRange, isDT8Related, highEndZone);
        }

        /// <summary>
        /// Both bounds are inclusive: with min 20 and max 100, values 20 and 100 pass and 101
        /// throws. The method never returns false, and the color-temperature flag only selects
        /// which message is thrown.
        /// </summary>
        private bool IsMinMaxWithinRange(UInt32 minRange, UInt32 maxRange, bool isColorTempLoad, UInt32 valueInQuestion)
        {
            if (minRange > valueInQuestion || valueInQuestion > maxRange)
            {
                if (isColorTempLoad)
                {
                    throw new PreValidationException((I18NStringKey)stringIdEndIsOutOfRangeForColorTemp, businessRulesErrorCodeEnum, minRange.ToString(), maxRange.ToString());
                }
                else
                {
                    throw new PreValidationException((I18NStringKey)stringIdEndIsOutOfRange, businessRulesErrorCodeEnum, minRange.ToString(), maxRange.ToString());
                }
            }
            return true;
        }

        public override bool Validate(ICommand command, IDomainObject target)
        {
            // Routes straight to the command-based ValidateRule.
            return ValidateRule(command, target);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;

            // Only white-tuning updates on a fixture group are checked; every other command or
            // target passes.
            if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                WhiteTuningFixtureGroupData whiteTuningFixtureGroupData = ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                foreach (Fixture fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // The group data is indexed by each fixture's white-tune type, so every
                    // assigned fixture's type needs an entry.
                    WhiteTuneFixtureData whiteTuneFixtureData = whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
                    // Validates the proposed high and low ends from the command data rather than
                    // the fixture's current values.
                    ValidateHighEndWithLoadType("PhysicalHighEnd", whiteTuneFixtureData.HighEnd, (ushort)whiteTuneFixtureData.LowEnd, whiteTuneFixtureData.LoadType);

                    UInt32 minRange = LoadTypeDefaultValues.GetMinAllowableHighEnd(whiteTuneFixtureData.LoadType);
                    UInt32 maxRange = LoadTypeDefaultValues.GetMaxAllowableHighEnd(whiteTuneFixtureData.LoadType);
                    // When the new load type maps to color-temperature adjust, the fixture's
                    // color-temperature limits replace the load type defaults, as on the property
                    // path.
                    if (LoadTypeReference.Instance.GetControlTypeForGivenLoadType(whiteTuneFixtureData.LoadType) ==  ControlType.ColorTempAdjust)
                    {
                        minRange = fixture.GetMinColorTempHighEnd();
                        maxRange = fixture.GetMaxColorTempHighEnd();
                    }

                    // Inclusive range check as in IsMinMaxWithinRange, with the message chosen by
                    // whether the load is a color-temperature load.
                    if (minRange > whiteTuneFixtureData.HighEnd || whiteTuneFixtureData.HighEnd > maxRange)
                    {
                        if (whiteTuneFixtureData.LoadType.IsColorTempLoad())
                        {
                            throw new PreValidationException((I18NStringKey)stringIdEndIsOutOfRangeForColorTemp, businessRulesErrorCodeEnum, minRange.ToString(), maxRange.ToString());
                        }
                        else
                        {
                            throw new PreValidationException((I18NStringKey)stringIdEndIsOutOfRange, businessRulesErrorCodeEnum, minRange.ToString(), maxRange.ToString());
                        }
                    }
                }
            }
            return isValid;
        }

        private void ValidateHighEndWithPresetAssignments(Zone associatedZone, uint newPropertyValue)
        {
            // A null zone means there are no presets to compare, so nothing is checked.
            if (associatedZone != null)
            {
                uint maxValue = 0;
                foreach (PresetAssignment preset in associatedZone.GetAllAssociatedPresetAssignments())
                {
                    // Presets without a temperature parameter give a null comparison, which is
                    // false, so they are skipped.
                    if (preset.GetAssignmentCommandParameter(AssignmentCommandParameterType.Temperature)?.ParameterValue >= 0)
                    {
                        maxValue = (uint)preset.GetAssignmentCommandParameter(AssignmentCommandParameterType.Temperature).ParameterValue;
                        // The new high end may not drop below any preset temperature: with a
                        // preset at 4000, a new value of 3500 throws while 4000 passes.
                        if (newPropertyValue < maxValue)
                        {
                            throw new PreValidationException(BelridorStrings.STR_GULLIVER_PRODUCT_PROPERTY_PHYSICAL_HIGH_END_DEFAULT_VALUE_ERROR_MSG);
                        }
                    }
                }
            }
        }
    }
}
