/*
 * Rejects lighting edits that would push a switch leg's fixtures outside what its ballast
 * interface accepts. It runs when a property changes on a fixture, fixture assignment, fixture
 * group, zone or switch leg, and when a command assigns, replaces, adds, splits, merges, moves or
 * deletes fixtures. Each path first works out the switch leg's state as it would be after the
 * edit: a total wattage and fixture count, or a ZoneParameters holding one FixtureParameters entry
 * per assignment. Many paths accept the change outright when the interface data manager still
 * finds a compatible interface for that state. Otherwise the total must lie within the interface's
 * minimum and maximum power at the relevant voltage, and the fixture count must not exceed the
 * interface's driver limit. A wattage failure returns false so the rule's own message is shown,
 * while a driver-limit failure throws PreValidationException with a ballast-specific message key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Ensures that the total wattage of the fixtures added on a switchleg is within the wattage rating of the ballast on the switchleg interface board.
    /// </summary>
    class SwitchlegTotalWattageLessThanBMJXPJRatingRule : PreValidationBusinessRuleBase
    {
        private const int invalidFixtureQuantityStringID = 27497;
        /// <summary>
        /// Property-change form: the rule is bound to a domain object type and a property name, and
        /// ValidateRule(IDomainObject, object) later receives that property's proposed new value.
        /// tokenReplacementValues holds the values put into the error message;
        /// ValidateInterfaceWattageRange writes the interface's minimum and maximum into its first
        /// two slots whenever the array has both.
        /// </summary>
        private SwitchlegTotalWattageLessThanBMJXPJRatingRule(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey,
            params object[] tokenReplacementValues)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Every failure from this rule carries this error code, and the thrown
            // PreValidationExceptions below pass the same code explicitly.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError;
            this.tokenReplacementValues = tokenReplacementValues;
        }

        /// <summary>
        /// Creates an instance of the rule
        /// </summary>
        public static SwitchlegTotalWattageLessThanBMJXPJRatingRule Create(Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            // A lone null passed to the params parameter becomes the array itself, so
            // tokenReplacementValues is null and a wattage failure fills in no minimum or maximum.
            return new SwitchlegTotalWattageLessThanBMJXPJRatingRule(domainObjectType,
                propertyName,
                errorMessageStringKey,
                null);
        }

        /// <summary>
        /// Creates an instance of the rule
        /// </summary>
        public static SwitchlegTotalWattageLessThanBMJXPJRatingRule Create(Type domainObjectType,
            string propertyName)
        {
            // The two empty strings give the message two token slots, which are overwritten with
            // the interface's minimum and maximum wattage whenever a total falls outside them.
            return new SwitchlegTotalWattageLessThanBMJXPJRatingRule(domainObjectType,
                propertyName,
                I18NStringKey.InvalidFixtureQuantityConstraintNotSatisfiedForFixtureType,
                String.Empty, String.Empty);
        }

        /// <summary>
        /// Command form: the base receives the command type ahead of the domain object type, the
        /// reverse of this constructor's parameter order. Everything else matches the
        /// property-change constructor.
        /// </summary>
        private SwitchlegTotalWattageLessThanBMJXPJRatingRule(Type domainObjectType,
                Type commandType,
                I18NStringKey errorMessageStringKey,
                params object[] tokenReplacementValues)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError;
            this.tokenReplacementValues = tokenReplacementValues;
        }
        /// <summary>
        /// Creates an instance of the rule
        /// </summary>
        public static SwitchlegTotalWattageLessThanBMJXPJRatingRule Create(Type domainObjectType,
                Type commandType,
                I18NStringKey errorMessageStringKey)
        {
            // No token values are passed, so the params array is empty rather than null.
            return new SwitchlegTotalWattageLessThanBMJXPJRatingRule(domainObjectType,
                commandType,
                errorMessageStringKey);
        }
        /// <summary>
        /// Create overloaded method
        /// </summary>
        public static SwitchlegTotalWattageLessThanBMJXPJRatingRule Create(Type domainObjectType,
                Type commandType)
        {
            // Uses the fixture-type message with two empty token slots, to be filled with the
            // interface's minimum and maximum wattage on a range failure.
            return new SwitchlegTotalWattageLessThanBMJXPJRatingRule(domainObjectType,
                commandType,
                I18NStringKey.InvalidFixtureQuantityConstraintNotSatisfiedForFixtureType,
                String.Empty, String.Empty);
        }

        /// <summary>
        /// Validates the switch leg's total wattage against the max wattage of the ballastinterface board
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // A null new value gives nothing to compare, so every target type passes.
            if (propertyValue == null)
            {
                return true;
            }

            #region IF target = FixtureAssignment

            // An assignment's wattage depends on both its fixture and its count. The two values
            // are taken from the assignment as it stands, and then only the one being changed is
            // replaced by the new value, so the check sees the assignment exactly as it would be
            // after the edit.
            if (target is FixtureAssignment)
            {
                FixtureAssignment fixtureAssignment = target as FixtureAssignment;
                Fixture updatedFixture = fixtureAssignment.AssignedFixture; /*So that the updated fixture can be assigned in the AssignedFixture case*/
                ModelInfo ballastInterface = null;
                // Only smart-load fixtures are tied to a ballast interface. For any other fixture
                // ballastInterface stays null here, and unless the AssignedFixture case supplies
                // one, the assignment passes without a check.
                if (updatedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture)
                {
                    ballastInterface = updatedFixture.BallastInterface;

                    if (ballastInterface == null)
                    {
                        /*Newly assigned Fixture would not have the ballast interface set*/
                        ballastInterface = ((fixtureAssignment.BelridorParent as SwitchLeg).BallastInterface);
                    }
                }
                uint fixtureQuantity = fixtureAssignment.NumberOfFixtures; /*So that the fixture quantity can be updated in the NumberOfFixtures case*/

                switch (PropertyName)
                {
                    case "NumberOfFixtures":
                        // The new value arrives as an object and is parsed from its text, so a
                        // negative or non-numeric value makes uint.Parse throw.
                        fixtureQuantity = uint.Parse(propertyValue.ToString());
                        //ballastInterface remains the same because BallastInterface is not a parameter for validations of NumberOfFixtures
                        break;
                    case "AssignedFixture":
                        // A smart-load replacement fixture brings its own interface. Otherwise the
                        // interface found above for the current fixture, possibly the switch
                        // leg's, is kept.
                        updatedFixture = (Fixture)propertyValue;
                        if (updatedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture)
                        {
                            ballastInterface = updatedFixture.BallastInterface;
                        }
                        //fixtureQuantity remains the same because NumberOfFixtures does not change
                        break;
                }

                // With no interface there is no rating to compare against, and control falls
                // through to the final return true.
                if (ballastInterface != null)
                {
                    return ValidateWattageOfFixtureAssignment(fixtureAssignment, updatedFixture, ballastInterface, fixtureQuantity);
                }
            }

            #endregion

            #region IF target = Fixture

            else if (target is Fixture)
            {
                // Checks every switch leg that uses the fixture as it would stand after the
                // property change. Each case below either works out the switch leg's prospective
                // total wattage and interface or decides the change cannot affect this switch leg.
                Fixture updatedFixture = (Fixture)target;
                // Starts from the fixture's current voltage; only the Voltage case replaces it
                // before the shared checks at the end of the loop.
                VoltageTypes updatedVoltage = updatedFixture.Voltage;
                // A fixture can sit in several assignments on one switch leg, and this list makes
                // each switch leg be checked once.
                Collection<SwitchLeg> alreadyCheckedSwitchLegs = new Collection<SwitchLeg>();
                // Inside the switch below, continue moves on to the next assignment and so passes
                // this switch leg. break leaves the switch and runs the shared wattage-range and
                // driver-limit checks at the end of the loop body.
                foreach (SwitchLegFixtureAssignment fA in updatedFixture.GetAllFixtureAssignments().OfType<SwitchLegFixtureAssignment>())
                {
                    SwitchLeg switchLeg = fA.BelridorParent as SwitchLeg;
                    if (!alreadyCheckedSwitchLegs.Contains(switchLeg))
                    {
                        alreadyCheckedSwitchLegs.Add(switchLeg);
                        uint totalWattageOfSwitchLeg = 0;
                        // The driver-limit check uses this count, the switch leg's current total,
                        // in every case except LoadType, which overwrites it.
                        uint totalFixtureQuantity = switchLeg.TotalFixtureQuantity;
                        ZoneParameters zoneParameters;
                        ModelInfo ballastInterface = null;
                        // The fixture's own interface is preferred when it is a smart-load fixture
                        // that has one; the switch leg's interface is the fallback. Both may be
                        // null, which most cases treat as nothing to check.
                        if (updatedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture && updatedFixture.BallastInterface != null)
                        {
                            ballastInterface = updatedFixture.BallastInterface;
                        }
                        else if (switchLeg.BallastInterface != null)
                        {
                            ballastInterface = switchLeg.BallastInterface;
                        }
                        switch (PropertyName)
                        {
                            case "FixtureWattage":
                                // The new fixture wattage replaces this assignment's contribution
                                // while its fixture count stays the same. A switch leg with no
                                // interface is skipped.
                                uint newFixtureWattage = uint.Parse(propertyValue.ToString());
                                if (ballastInterface == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    zoneParameters = CreateZoneParameters(fA, updatedFixture, fA.NumberOfFixtures, newFixtureWattage);
                                    // If a compatible interface is still found for the new
                                    // parameters, the change is accepted for this switch leg
                                    // without comparing it to the current interface's range.
                                    if (CheckAnyBallastInterfaceAvailable(switchLeg, zoneParameters))
                                    {
                                        continue;
                                    }

                                    // The total is the sum of every assignment's TotalPower, with
                                    // this assignment's entry built from the new wattage; the cast
                                    // drops any fraction.
                                    totalWattageOfSwitchLeg = (uint)zoneParameters.FixtureParameters.Sum(fp => fp.TotalPower);
                                }
                                break;
                            case "LampWattage":
                                uint newLampWattage = uint.Parse(propertyValue.ToString());
                                // Lamp settings only exist for smart-load fixtures, so any other
                                // fixture passes this switch leg.
                                if (updatedFixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.SmartLoadFixture)
                                {
                                    continue;
                                }
                                else
                                {
                                    // Fixture wattage is lamp wattage times lamp count: a change
                                    // to 32 W lamps on a 3-lamp fixture gives 96 W for each
                                    // fixture of this assignment.
                                    uint newWattage = newLampWattage * updatedFixture.LampQuantity;
                                    zoneParameters = CreateZoneParameters(fA, updatedFixture, fA.NumberOfFixtures, newWattage);
                                    totalWattageOfSwitchLeg = (uint)zoneParameters.FixtureParameters.Sum(fp => fp.TotalPower);
                                    // Without an interface, a linked switch leg whose current
                                    // ballast does not support the new lamp wattage is tested
                                    // against the default ballast for the load type. If no
                                    // compatible interface exists even for that ballast, the edit
                                    // is blocked with the no-exact-match message; otherwise this
                                    // switch leg is skipped.
                                    if (ballastInterface == null)
                                    {
                                        if (switchLeg.IsAssignedToLink && updatedFixture.BallastInfo != null && !BallastCalculator.IsLampWattageSupported(updatedFixture.LoadType, updatedFixture.BallastInfo.BallastInfo.Id, (int)newLampWattage))
                                        {
                                            /*old ballast is changed to default ballast*/
                                            ModelInterfaceInfoPair defaultBallastInterface = BallastCalculator.GetDefaultBallastForLoadType(updatedFixture.LoadType);
                                            if (defaultBallastInterface.ModelInfo.EnclosureInfo == null)/*if enclosure is not set*/
                                            {
                                                zoneParameters.BallastInfo = defaultBallastInterface.ModelInfo;
                                                if (!Singleton<BallastInterfaceDataManager>.Instance.GetCompatibleBallastInterfaceResults(zoneParameters).Any())
                                                {
                                                    /*In case WMJ-C-DV interface is not supported, then no error should be shown for older ballasts*/
                                                    throw new PreValidationException(I18NStringKey.NoExactMatchFoundInSmartLoadSelectionDataForFixtureAssignment, BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError);
                                                }
                                            }
                                        }

                                        if (ballastInterface != null)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }

                                    // With an interface present, the range check runs only when no
                                    // compatible interface is found for the new wattage.
                                    if (!CheckAnyBallastInterfaceAvailable(switchLeg, zoneParameters))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            case "LampQuantity":
                                uint newLampQuantity = uint.Parse(propertyValue.ToString());
                                // Both an interface and a smart-load fixture are needed; otherwise
                                // this switch leg passes.
                                if (ballastInterface == null || updatedFixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.SmartLoadFixture)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The lamp count drives the fixture wattage: 4 lamps of 28 W
                                    // gives 112 W for each fixture of this assignment.
                                    uint newWatt = newLampQuantity * updatedFixture.LampWattage;
                                    zoneParameters = CreateZoneParameters(fA, updatedFixture, fA.NumberOfFixtures, newWatt);
                                    if (CheckAnyBallastInterfaceAvailable(switchLeg, zoneParameters))
                                    {
                                        continue;
                                    }

                                    totalWattageOfSwitchLeg = (uint)zoneParameters.FixtureParameters.Sum(fp => fp.TotalPower);
                                }
                                break;
                            case "BallastInfo":
                                // The proposed ballast is checked on the interface already chosen
                                // above. A missing interface, a value that is not a ModelInfo, or
                                // a fixture that is not smart-load skips this switch leg.
                                ModelInfo bInfo = propertyValue as ModelInfo;
                                // Chnages made for extension rules(JADE 198824). In case of extension, the updated propertyValue("BallastInfo") is the new ballast info on which fixture could be mapped.
                                // valiadation is required to check whether the updated ballast info interface and current ballast are compatible with the fixture parameters.
                                int lampQuantity = 0;
                                // These start at zero or neutral defaults. For load types that are
                                // not fluorescent nothing overwrites them.
                                int lampWattage = 0;
                                DimmingRangeType dimmingRange = DimmingRangeType.NONE;
                                LampType lampType = LampType.Halogen;
                                float ballastFactor = 0;
                                if (ballastInterface == null || bInfo == null || updatedFixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.SmartLoadFixture)
                                {
                                    continue;
                                }
                                else
                                {
                                    // For fluorescent loads the lamp figures come from the
                                    // proposed ballast on the current interface. The exception is
                                    // when the proposed ballast is the load type's default
                                    // ballast; then the fixture's present lamp quantity and
                                    // wattage are kept.
                                    if (BallastCalculator.IsLoadTypeFluorescent(updatedFixture.LoadType))
                                    {
                                        bool isNotDefaultBallastInterface = true;
                                        var defaultBallastInterface = BallastCalculator.GetDefaultBallastForLoadType(updatedFixture.LoadType);
                                        if (defaultBallastInterface != null && bInfo != null
                                            && defaultBallastInterface.ModelInfo.Id == bInfo.Id)
                                        {
                                            isNotDefaultBallastInterface = false;
                                        }
                                        if (isNotDefaultBallastInterface)
                                        {
                                            // GetValuesForBallast fills the lamp wattage, lamp
                                            // quantity, dimming range, lamp type and ballast
                                            // factor through its ref arguments.
                                            BallastCalculator.GetValuesForBallast(bInfo.Id, ballastInterface.Id, updatedFixture.LoadType, ref lampWattage, ref lampQuantity, ref dimmingRange, ref lampType, ref ballastFactor);
                                        }
                                        else
                                        {
                                            lampQuantity = (int)updatedFixture.LampQuantity;
                                            lampWattage = (int)updatedFixture.LampWattage;
                                        }
                                    }
                                    var fixtureWattage = updatedFixture.FixtureWattage;
                                    // A user-defined fixture's wattage is rebuilt from the lamp
                                    // figures, for example 2 lamps of 32 W give 64 W; other
                                    // fixtures keep their stored FixtureWattage.
                                    if (updatedFixture.IsUserDefined)
                                    {
                                        fixtureWattage = (uint)(lampQuantity * lampWattage);
                                    }

                                    // Every assignment on the switch leg is summed. Those holding
                                    // this fixture are recomputed as wattage × count × load boost,
                                    // and the rest add their current TotalWattage. With a boost of
                                    // 1.25, three 64 W fixtures add 240 W; the cast to uint drops
                                    // fractions.
                                    foreach (FixtureAssignment item in switchLeg.ChildFixtureAssignments)
                                    {
                                        if (item.AssignedFixture.Id == updatedFixture.Id)
                                        {
                                            totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + (uint)(fixtureWattage * item.NumberOfFixtures * FixtureAssignment.GetLoadBoost(updatedFixture.LoadType));
                                        }
                                        else
                                        {
                                            totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + item.TotalWattage;
                                        }
                                    }
                                }
                                break;
                            case "BallastInterface":
                                // The proposed interface replaces the one chosen above. A value
                                // that is not a ModelInfo skips this switch leg.
                                ballastInterface = propertyValue as ModelInfo;
                                if (ballastInterface == null)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The fixtures do not change, so the switch leg's current
                                    // total is compared against the new interface's range.
                                    totalWattageOfSwitchLeg = switchLeg.TotalWattage;
                                }
                                break;
                            case "LoadType":
                                LoadType newLoadType = (LoadType)propertyValue;
                                // Only a smart-load fixture is checked here; the Zone and
                                // FixtureGroup branches cover load-type changes at a wider level.
                                if (updatedFixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.SmartLoadFixture)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The fixture's current lamp values seed the ref arguments,
                                    // which GetValuesForBallast then overwrites for the ballast
                                    // and interface paired with the new load type.
                                    int lampWattage1 = (int)updatedFixture.LampWattage;
                                    int lampQuantity1 = (int)updatedFixture.LampQuantity;
                                    DimmingRangeType dimmingRange1 = updatedFixture.DimmingRange;
                                    LampType lampType1 = updatedFixture.FixtureLampType;
                                    float ballastFactor1 = updatedFixture.BallastFactor;
                                    // No model and interface pair for the new load type, or a pair
                                    // without an interface, means nothing to check on this switch
                                    // leg.
                                    ModelInterfaceInfoPair modelInterfaceInfoPair = updatedFixture.GetModelInterfaceInfoPairForFixture(newLoadType);
                                    if (modelInterfaceInfoPair == null)
                                    {
                                        continue;
                                    }
                                    // Replacing ballastInterface here makes the shared range and
                                    // driver checks use the interface paired with the new load
                                    // type rather than the current one.
                                    ballastInterface = modelInterfaceInfoPair.InterfaceModelInfo;
                                    if (ballastInterface == null) 
                                    {
                                        continue;
                                    }

                                    BallastCalculator.GetValuesForBallast(modelInterfaceInfoPair.ModelInfo.Id, ballastInterface.Id, newLoadType, ref lampWattage1, ref lampQuantity1, ref dimmingRange1, ref lampType1, ref ballastFactor1);
                                    // The load boost of the new load type is used for this
                                    // fixture's assignments. Other assignments keep the boost
                                    // already included in their TotalWattage.
                                    double loadBoost = FixtureAssignment.GetLoadBoost(newLoadType);
                                    uint totalFixtureWattage = updatedFixture.FixtureWattage;
                                    if (updatedFixture.IsUserDefined)
                                    {
                                        totalFixtureWattage = (uint)(lampWattage1 * lampQuantity1);
                                    }

                                    // Each assignment's count is used as it stands, but drops to 1
                                    // when the new load type on this interface cannot have several
                                    // fixtures per assignment.
                                    totalFixtureQuantity = 0;
                                    foreach (FixtureAssignment item in switchLeg.ChildFixtureAssignments)
                                    {
                                        uint itemFixtureQuantity = item.NumberOfFixtures;
                                        if (!Fixture.CanAllowMultipleFixtureQuantity(newLoadType, ballastInterface))
                                        {
                                            itemFixtureQuantity = 1;
                                        }
                                        totalFixtureQuantity = totalFixtureQuantity + itemFixtureQuantity;
                                        
                                        if (item.AssignedFixture.Id == updatedFixture.Id)
                                        {
                                            // For example, a user-defined fixture with 2 × 28 W
                                            // lamps and a count of 3 at boost 1.0 adds 168 W. When
                                            // multiple fixtures are not allowed, the count becomes
                                            // 1 and it adds 56 W.
                                            totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + (uint)(totalFixtureWattage * itemFixtureQuantity * loadBoost);
                                        }
                                        else
                                        {
                                            totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + item.TotalWattage;
                                        }
                                    }
                                }
                                break;
                            case "Voltage":
                                // A voltage change only matters for a smart-load fixture whose
                                // switch leg or fixture has an interface.
                                if (ballastInterface == null || updatedFixture.CurrentLoadTypePropertiesType != LoadTypePropertiesType.SmartLoadFixture)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The total checked here is the wattage of a single fixture.
                                    // The switch leg's zone parameters are taken with only their
                                    // voltage replaced, to ask whether any interface still fits.
                                    totalWattageOfSwitchLeg = updatedFixture.FixtureWattage;
                                    updatedVoltage = (VoltageTypes)propertyValue;
                                    zoneParameters = switchLeg.GetZoneParameters();
                                    zoneParameters.Voltage = updatedVoltage;
                                    if (CheckAnyBallastInterfaceAvailable(switchLeg, zoneParameters))
                                    {
                                        continue;
                                    }
                                }
                                break;

                        }

                        // The interface's power range is read at the voltage in force after the
                        // change. Failing it returns false at once, and the remaining switch legs
                        // are not checked.
                        if (!ValidateInterfaceWattageRange(updatedVoltage, totalWattageOfSwitchLeg, ballastInterface))
                        {
                            return false;
                        }
                        else
                        {
                             // The driver limit depends on the voltage and the fixture's ballast.
                             // A missing limit, or a positive limit below the fixture count,
                             // throws; a limit of 0 sets no bound. With a limit of 8, ten fixtures
                             // throw and eight pass.
                             var maxDrivers = ballastInterface.GetMaximumDrivers(updatedVoltage,updatedFixture.BallastInfo);
                            if (!maxDrivers.HasValue || ( maxDrivers.Value > 0 && totalFixtureQuantity > maxDrivers.Value))
                            {
                                throw new PreValidationException(I18NStringKey.InvalidFixtureQuantityConstraintNotSatisfiedForBallast, BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError);
                            }
                        }
                    }
                }
            }

            #endregion

            #region IF target = FixtureGroup

            else if (target is FixtureGroup && (PropertyName == "LoadType"))
            {
                // White-tunable groups hold fixtures of two roles, each needing its own load type,
                // so the single new load type is translated per role first.
                if (((FixtureGroup)target).IsWhiteTunableFixtureGroup)
                {
                    if (!ValidateWhiteTuningFixtureGroup((FixtureGroup)target, (LoadType)propertyValue))
                    {
                        return false;
                    }
                }
                else
                {
                    // Each fixture is checked through the Fixture branch with the same new load
                    // type. PropertyName is still "LoadType", so the LoadType case there runs for
                    // every switch leg of each fixture.
                    foreach (Fixture observableAssignedFixture in ((FixtureGroup)target).ObservableAssignedFixtures)
                    {
                        if (!ValidateRule(observableAssignedFixture, propertyValue))
                        {
                            return false;
                        }
                    }
                }
            }

            #endregion

            #region IF target = Zone
            else if (target is Zone)
            {
                /*This validation is added for select all and load type and fixture assignment change */
                if (propertyValue == null)
                {
                    return true;
                }
                Zone zone = (Zone)target;
                // If any assigned switch leg carries a fixture that is not smart-load, the zone
                // passes without further checks.
                if (zone.GetAssignedSwitchLegs().Any(swl => swl.AssignedFixture.Any(fix => fix.CurrentLoadTypePropertiesType != LoadTypePropertiesType.SmartLoadFixture)))
                {
                    return true;
                }

                // Only load-type and fixture replacements are checked for a zone; any other
                // property passes through to the final return true.
                switch (PropertyName)
                {
                    case "LoadType":
                        LoadType loadType = (LoadType)propertyValue;
                        return CheckCompatibilityOnLoadTypeChangeForZone(zone, loadType);
                    case "AssignedFixture":
                        Fixture fixture = (Fixture)propertyValue;
                        return CheckCompatibilityOnFixtureChangeForZone(zone, fixture);
                }
            }
            #endregion

            #region IF target = SwitchLeg

            else if (target is SwitchLeg)
            {
                SwitchLeg switchLeg = (SwitchLeg)target;
                // The new value is cast to a voltage, so this branch assumes the rule is bound to
                // a voltage property of the switch leg.
                VoltageTypes updatedVoltage = (VoltageTypes)propertyValue;
                ModelInfo ballastInterface = switchLeg.BallastInterface;

                // Only a switch leg that has an interface and a smart-load load type is checked.
                if (ballastInterface == null || (switchLeg.LoadType.RequiredLoadTypePropertiesType() != LoadTypePropertiesType.SmartLoadFixture))
                {
                    return true;
                }

                ZoneParameters zoneParameters = switchLeg.GetZoneParameters();
                zoneParameters.Voltage = updatedVoltage;
                // If some interface still fits the switch leg at the new voltage, the change
                // passes.
                if (CheckAnyBallastInterfaceAvailable(switchLeg, zoneParameters))
                {
                    return true;
                }

                // Each assignment's single-fixture wattage is compared with the interface's range
                // at the new voltage. The switch leg's whole fixture count is compared with the
                // driver limit for that assignment's ballast.
                foreach (FixtureAssignment fixtureAssignment in switchLeg.ChildFixtureAssignments)
                {
                    uint assignedFixtureWattage = fixtureAssignment.AssignedFixture.FixtureWattage;
                    if (!ValidateInterfaceWattageRange(updatedVoltage, assignedFixtureWattage, ballastInterface))
                    {
                        return false;
                    }
                    else
                    {
                        var maxDrivers = ballastInterface.GetMaximumDrivers(updatedVoltage, fixtureAssignment.AssignedFixture.BallastInfo);
                        // A missing limit, or a positive limit exceeded by the switch leg's total
                        // count, throws; a limit of 0 sets no bound.
                        if (!maxDrivers.HasValue || maxDrivers.Value > 0 && switchLeg.TotalFixtureQuantity > maxDrivers.Value)
                        {
                            throw new PreValidationException(I18NStringKey.InvalidFixtureQuantityConstraintNotSatisfiedForBallast, BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError);
                        }
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Runs the Fixture-branch load-type check for a white-tunable group by giving each fixture
        /// the load type that fits its role.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType, intensityLoadType;
            bool allResult = true;
            // The group's target load type is split into the load type for colour-tuning fixtures
            // and the one for intensity fixtures.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType, out intensityLoadType);
            // Colour-temperature fixtures are validated first. Intensity fixtures are validated
            // only if all of those pass, and All stops at the first failure.
            allResult = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(fixture => ValidateRule(fixture, colorTuningLoadType));
            if (allResult)
            {
                allResult = fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(fixture => ValidateRule(fixture, intensityLoadType));

            }

            return allResult;
        }

        /// <summary>
        /// True only when the switch leg has an interface and the interface data manager finds at
        /// least one compatible interface for the given parameters. Callers treat true as "the
        /// change fits some interface" and skip the range check.
        /// </summary>
        private bool CheckAnyBallastInterfaceAvailable(SwitchLeg switchLeg, ZoneParameters zoneParameters)
        {
            if (switchLeg.BallastInterface != null)
            {
                if (Singleton<BallastInterfaceDataManager>.Instance.GetCompatibleBallastInterfaceResults(zoneParameters).Any())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates the total wattage of switchleg against the min and max wattages of ballast interface(0V if not found)
        /// </summary>
        private bool ValidateInterfaceWattageRange(VoltageTypes voltage, uint totalWattage, ModelInfo ballastInterface)
        {

            bool result = true;

            // A missing maximum or minimum becomes 0. With no maximum, any positive total fails;
            // with no minimum, only the maximum matters.
            double interfaceMaxWattage = ballastInterface.GetMaximumPower(voltage, PowerUnitType.Watts).GetValueOrDefault();
            double interfaceMinWattage = ballastInterface.GetMinimumPower(voltage, PowerUnitType.Watts).GetValueOrDefault();
            // With a range of 20 W to 400 W: 0 W passes, 15 W fails, 250 W passes and 450 W fails.
            if (totalWattage > interfaceMaxWattage || (totalWattage < interfaceMinWattage && totalWattage != 0))
            {
                /*If the new total wattage exceeds the max rating OR does not meet min threshold requirement 
                 * (except 0 W; rule for min threshold will be invoked during assigning check),
                 * then show an error*/
                if (tokenReplacementValues != null && tokenReplacementValues.Length >= 2)
                {
                    // These slots feed the rule's message tokens, so a failing total is reported
                    // together with the interface's range.
                    tokenReplacementValues[0] = interfaceMinWattage;
                    tokenReplacementValues[1] = interfaceMaxWattage;
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Checks one fixture on its own, for a fixture that is not yet part of a switch leg total.
        /// Only the wattage range is checked, not the driver limit.
        /// </summary>
        private bool VerifyWattageOfSwitchleg(Fixture fixture)
        {
            // Fixture may have has an assignment with 0 switchleg 
            // so, we need to validate the fixture wattage at this point also
            //If fixture dropped and then not mapped to a zone. 
            //As per requierment if fixture is not mapped than message on draging shoudl be displayed.
            if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture)
            {
                ModelInfo ballastInterface = fixture.BallastInterface;
                if (ballastInterface != null)
                {
                    // The load boost scales the fixture's wattage and the cast drops any fraction:
                    // 50 W with a boost of 1.25 becomes 62 W.
                    uint FixtureWattage = (uint)(fixture.FixtureWattage * FixtureAssignment.GetLoadBoost(fixture.LoadType));
                    if (!ValidateInterfaceWattageRange(fixture.Voltage, FixtureWattage, ballastInterface))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Works out the parent switch leg's total as if the given assignment held the given
        /// fixture at the given quantity, then checks the interface's range and driver limit. Used
        /// for count changes, fixture replacement, an added fixture and deletions.
        /// </summary>
        private bool ValidateWattageOfFixtureAssignment(FixtureAssignment fixtureAssignment, Fixture fixture, ModelInfo ballastInterface, uint fixtureQuantity)
        {
            uint totalWattageOfSwitchLeg = 0;
            SwitchLeg parentSwitchLeg = (fixtureAssignment.BelridorParent as SwitchLeg);
            VoltageTypes voltage = fixture.Voltage;
            uint quantity = fixtureQuantity;

            foreach (FixtureAssignment fA in parentSwitchLeg.ChildFixtureAssignments)
            {
                // A fixture that cannot have several per assignment is counted once, however large
                // the requested quantity.
                if (!fixture.CanAllowMultipleFixtures && quantity > 1)
                {
                    quantity = 1;
                }
                // Assignments are matched by Id. The matching one is recomputed as wattage ×
                // quantity × load boost, and the rest add their current TotalWattage; for example,
                // 50 W × 4 × 1.0 plus 120 W from the others gives 320 W.
                if (fA.Id == fixtureAssignment.Id)
                {
                    totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + (uint)(fixture.FixtureWattage * quantity * FixtureAssignment.GetLoadBoost(fixture.LoadType));
                }
                else
                {
                    totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + fA.TotalWattage;
                }
            }

            // The compatible-interface shortcut is taken only when the assignment keeps its
            // current fixture. A replacement fixture always goes on to the range check.
            if (fixtureAssignment.AssignedFixture.Equals(fixture))
            {
                ZoneParameters zoneParameters = CreateZoneParameters(fixtureAssignment, fixture, quantity, fixture.FixtureWattage);
                if (CheckAnyBallastInterfaceAvailable(parentSwitchLeg, zoneParameters))
                {
                    return true;
                }
            }

            if (!ValidateInterfaceWattageRange(voltage, totalWattageOfSwitchLeg, ballastInterface))
            {
                return false;
            }

            // The driver limit is compared with this assignment's quantity alone, not the switch
            // leg's total. A missing limit, or a positive limit below the quantity, throws; 0 sets
            // no bound.
            var maxDrivers = ballastInterface.GetMaximumDrivers(voltage, fixture.BallastInfo);
            if (!maxDrivers.HasValue || maxDrivers.Value > 0 && quantity > maxDrivers.Value)
            {
                //Show the message (quantity > maxWattage/fixtureWattage)
                throw new PreValidationException(I18NStringKey.InvalidFixtureQuantityConstraintNotSatisfiedForBallast, BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError);
            }
            return true;

        }

        /// <summary>
        /// Command form: checks the effect of a whole editing command on the switch legs it
        /// touches, with one region per command type. Command types not listed, and targets that do
        /// not match a region's test, fall through to return true.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {

            #region Band G
            // For the Bandg product type no command is checked.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Bandg)
            {
                return true; /*not validated for BandG*/
            }
            #endregion

            #region IF command = AssignFixtureGroupCommand
            if (command is AssignFixtureGroupCommand)
            {
                AssignFixtureGroupCommand assignFixtureGroupCommand = (AssignFixtureGroupCommand)command;
                // Assigning a single fixture to a switch leg group is checked on the group's first
                // switch leg and that switch leg's first assignment, so the group is expected to
                // have at least one of each. The new fixture replaces that assignment at its
                // current count.
                if (target is SwitchLegGroup)
                {
                    SwitchLegGroup switchLegGroup = (SwitchLegGroup)target;
                    if (!(assignFixtureGroupCommand.Child is FixtureGroup))
                    {
                        if (assignFixtureGroupCommand.Child is Fixture)
                        {
                            Fixture fixtureToAssign = (Fixture)assignFixtureGroupCommand.Child;
                            FixtureAssignment fixtureAssignment = switchLegGroup.GetAssociatedSwitchLegs()[0].GetFixtureAssignments()[0];
                            if (!CheckCompatibilityOfFixtureWithSwitchLeg(CreateZoneParameters(fixtureAssignment, fixtureToAssign, fixtureAssignment.NumberOfFixtures, fixtureToAssign.FixtureWattage), fixtureAssignment, fixtureToAssign))
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (target is SwitchLeg)
                {
                    SwitchLeg switchLeg = (SwitchLeg)target;
                    FixtureGroup newFixtureGroup = (FixtureGroup)assignFixtureGroupCommand.Child;
                }
            }
            #endregion
            #region IF command = UpdateAssignedFixtureCommand

            else if (command is UpdateAssignedFixtureCommand)
            {
                UpdateAssignedFixtureCommand updateAssignedFixtureCommand = (UpdateAssignedFixtureCommand)command;
                // Clearing the fixture or assigning a fixture group is not checked here.
                if ((updateAssignedFixtureCommand.NewFixtureObject == null) || (updateAssignedFixtureCommand.NewFixtureObject is FixtureGroup))
                {
                    return true;
                }

                // The command's target is taken to be the zone whose assignments are being
                // replaced.
                Zone zone = (Zone)target;
                Fixture changedFixture = (Fixture)updateAssignedFixtureCommand.NewFixtureObject;

                // Replacing the fixture across the whole zone is handled like a zone-level fixture
                // change, including folding all switch legs into one when the zone would drop its
                // extra switch legs.
                if (updateAssignedFixtureCommand.IsCompleteZoneSelectedForReplacement)
                {
                    return CheckCompatibilityOnFixtureChangeForZone(zone, changedFixture);
                }
                else
                {
                    // Assignments in switch leg groups are checked through the group: the first
                    // assignment of the group's first switch leg stands for it, with the new
                    // fixture at that assignment's current count.
                    foreach (SwitchLegGroup switchLegGroup in updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.SelectMany(fA => fA.AssociatedSwitchLegGroups).Distinct())
                    {
                        FixtureAssignment fixtureAssignment = switchLegGroup.GetAssociatedSwitchLegs().First().GetFixtureAssignments().First();
                        if (!CheckCompatibilityOfFixtureWithSwitchLeg(CreateZoneParameters(fixtureAssignment, changedFixture, fixtureAssignment.NumberOfFixtures, changedFixture.FixtureWattage), fixtureAssignment, changedFixture))
                        {
                            return false;
                        }
                    }
                    // Assignments outside any switch leg group are grouped by parent switch leg.
                    // The graphical objects being updated decide how many fixtures of each
                    // assignment change, so a partial replacement is counted correctly.
                    IEnumerable<FixtureAssignment> fixtureAssignmentsToVerify = updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.Where(fa => !fa.AssociatedSwitchLegGroups.Any());
                    List<GraphicalFixtureAssignment> graphicalFixtureAssignments = updateAssignedFixtureCommand.GraphicalObjectsToUpdate.OfType<GraphicalFixtureAssignment>().ToList();

                    foreach (IGrouping<SwitchLeg, FixtureAssignment> group in fixtureAssignmentsToVerify.GroupBy(fa => (SwitchLeg)fa.BelridorParent))
                    {
                        if (!CheckCompatibilityOfFixtureWithSwitchLeg(CreateZoneParameters(changedFixture, graphicalFixtureAssignments, group.ToList()), group.First(), changedFixture))
                        {
                            return false;
                        }
                    }
                }
            }

            #endregion

            #region IF command = UpdateMultiZoneFixtureAssignmentCommand

            else if (command is UpdateMultiZoneFixtureAssignmentCommand)
            {
                UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand = (UpdateMultiZoneFixtureAssignmentCommand)command;
                if (updateMultiZoneFixtureAssignmentCommand.NewFixtureObject == null)
                {
                    return true;
                }
                // The mapping holds switch legs per zone, and these are flattened into one
                // sequence. A switch leg for which the command has no new fixture is not checked.
                foreach (SwitchLeg switchLeg in updateMultiZoneFixtureAssignmentCommand.ZoneToSwitchLegsMapping.SelectMany(map=>map))
                {
                    Fixture newFixture = updateMultiZoneFixtureAssignmentCommand.GetNewFixture(switchLeg);
                    if (newFixture != null)
                    {
                        // The switch leg's first assignment takes the new fixture at its current
                        // count.
                        FixtureAssignment fixtureAssignment = switchLeg.GetFixtureAssignments()[0];
                        if (!CheckCompatibilityOfFixtureWithSwitchLeg(CreateZoneParameters(fixtureAssignment, newFixture, fixtureAssignment.NumberOfFixtures, newFixture.FixtureWattage), fixtureAssignment, newFixture))
                        {
                            return false;
                        }
                    }
                }
            }
            #endregion

            #region IF command = AssignItemCommand

            else if (command is AssignItemCommand && target is Fixture)
            {
                Fixture fixture = (Fixture)target;
                // Assigning anything other than a switch-leg fixture assignment to the fixture
                // passes.
                SwitchLegFixtureAssignment fA = (command as AssignItemCommand).Child as SwitchLegFixtureAssignment;
                return (fA == null) || CheckCompatibilityOfFixtureWithSwitchLeg(CreateZoneParameters(fA, fixture, fA.NumberOfFixtures, fixture.FixtureWattage), fA, fixture);
            }

            #endregion

            #region IF command = AddNewGraphicalFixtureAssignmentCommand

            else if (command is AddNewGraphicalFixtureAssignmentCommand)
            {
                AddNewGraphicalFixtureAssignmentCommand addNewGraphicalFixtureAssignmentCommand = (AddNewGraphicalFixtureAssignmentCommand)command;
                Fixture fixture = addNewGraphicalFixtureAssignmentCommand.Fixture;

                // With no assignment the dragged fixture is checked on its own wattage; otherwise
                // the new fixture is added to an existing switch leg.
                if (addNewGraphicalFixtureAssignmentCommand.FixtureAssignment == null) // Fixture dragged into existing area
                {
                    return VerifyWattageOfSwitchleg(fixture);
                }
                else // New area
                {
                    FixtureAssignment fixtureAssignment = addNewGraphicalFixtureAssignmentCommand.FixtureAssignment;
                    // Adding another copy of the fixture the assignment already holds raises its
                    // count by one.
                    if (fixtureAssignment.AssignedFixture.Equals(addNewGraphicalFixtureAssignmentCommand.Fixture))
                    {
                        return ValidateWattageOfFixtureAssignment(fixtureAssignment);
                    }

                    // A different fixture is added as a new entry with a count of 1 and its load
                    // boost, next to the parameters of every existing assignment on the ancestor
                    // switch leg.
                    SwitchLeg switchLeg = (SwitchLeg)fixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg);
                    List<FixtureParameters> switchLegFixtureParameters = new List<FixtureParameters>();
                    //Existing fixture assignments
                    foreach (FixtureAssignment fAOfSwitchLeg in switchLeg.ObservableFixtureAssignments)
                    {
                        switchLegFixtureParameters.Add(fAOfSwitchLeg.GetFixtureParameters());
                    }
                    // New fixture assignment
                    FixtureParameters fixtureParametersToBeAdded = new FixtureParameters
                    {
                        FixturePower = fixture.FixtureWattage,
                        NumberOfFixtures = 1,
                        LoadBoostPercentage = FixtureAssignment.GetLoadBoost(fixture.LoadType),
                    };
                    switchLegFixtureParameters.Add(fixtureParametersToBeAdded);
                    return CheckCompatibilityOfFixtureParametersWithSwitchLeg(switchLegFixtureParameters, switchLeg);
                }
            }

            #endregion

            #region IF command = AddNewGraphicalSwitchLegGroupCommand

            else if (command is AddNewGraphicalSwitchLegGroupCommand)
            {
                bool result = true;
                AddNewGraphicalSwitchLegGroupCommand addNewGraphicalSwitchLegGroupCommand = (AddNewGraphicalSwitchLegGroupCommand)command;
                // CommandParameters is an object array holding the fixture group at index 1 and
                // the switch leg group at index 2; a missing group at index 2 means no switch leg
                // group exists yet.
                FixtureGroup fixtureGroup = (FixtureGroup)((object[])addNewGraphicalSwitchLegGroupCommand.CommandParameters)[1];
                SwitchLegGroup switchLegGroup = (SwitchLegGroup)((object[])addNewGraphicalSwitchLegGroupCommand.CommandParameters)[2];

                if (switchLegGroup == null) //Drag and drop case
                {
                    // Each fixture of the group is checked alone against its own interface.
                    return fixtureGroup.GetAssignedFixtures().All(fixture => VerifyWattageOfSwitchleg(fixture));
                }
                else //Copy and paste case, drag and drop creates new SwitchLegGroup as well
                {
                    foreach (SwitchLeg switchLeg in switchLegGroup.GetAssociatedSwitchLegs())
                    {
                        // A switch leg limited to one fixture checks each fixture alone. Other
                        // switch legs check each assignment with one more fixture, and the loop
                        // stops at the first failing switch leg.
                        if (switchLeg.CanAllowSingleFixtureOnly)
                        {
                            result = switchLeg.GetFixtureAssignments().All(fA => VerifyWattageOfSwitchleg(fA.AssignedFixture));
                        }
                        else
                        {
                            result = ValidateWattageOfSwitchLeg(switchLeg);
                        }
                        if (!result)
                        { 
                            break; 
                        }
                    }
                    return result;
                }
            }
            #endregion

            #region IF command = SplitFixtureAssignmentCommand

            else if (command is SplitFixtureAssignmentCommand)
            {
                SplitFixtureAssignmentCommand splitFixtureAssignmentCommand = (SplitFixtureAssignmentCommand)command;
                // Graphical fixtures being split off are grouped by the assignment they belong to,
                // so the number leaving each assignment is that group's size.
                IEnumerable<IGrouping<FixtureAssignment, GraphicalFixtureAssignment>> fixtureAssignmentsToSplit = splitFixtureAssignmentCommand.GraphicalFixtureAssignmentsToSplit.GroupBy(gFA => gFA.AssociatedDomainObject);
                List<FixtureParameters> fixtureParametersToCheck = new List<FixtureParameters>();
                // CommandParameters[0] is the switch leg being split. An assignment of 6 fixtures
                // losing 2 graphical fixtures is counted as 4, and untouched assignments keep
                // their counts.
                foreach (FixtureAssignment fa in ((SwitchLeg)splitFixtureAssignmentCommand.CommandParameters[0]).ObservableFixtureAssignments)
                {
                    FixtureParameters fixtureParameters = fa.GetFixtureParameters();
                    IGrouping<FixtureAssignment, GraphicalFixtureAssignment> keyValuePair = fixtureAssignmentsToSplit.FirstOrDefault((keyValue) => keyValue.Key == fa);
                    if (keyValuePair != null)
                    {
                        fixtureParameters.NumberOfFixtures = fa.NumberOfFixtures - (uint)keyValuePair.Count();
                    }
                    fixtureParametersToCheck.Add(fixtureParameters);
                }
                return CheckCompatibilityOfFixtureParametersWithSwitchLeg(fixtureParametersToCheck, (SwitchLeg)splitFixtureAssignmentCommand.CommandParameters[0]);
            }

            #endregion

            #region IF command = SplitSwitchLegGroupCommand

            else if (command is SplitSwitchLegGroupCommand)
            {
                SplitSwitchLegGroupCommand splitSwitchLegGroupCommand = (SplitSwitchLegGroupCommand)command;
                Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>> switchLegGroupsToSplit = splitSwitchLegGroupCommand.SwitchLegGroupsToSplit;
                List<FixtureParameters> fixtureParametersToCheck;
                foreach (SwitchLegGroup switchLegGroup in switchLegGroupsToSplit.Keys)
                {
                    // Only assignments whose fixture is not a smart-load fixture are considered,
                    // grouped by their switch leg. Each group is checked separately against that
                    // switch leg.
                    foreach (IGrouping<SwitchLeg, FixtureAssignment> fixtureAssignmentGroups in switchLegGroup.GetAssociatedFixtureAssignments().Where(fA => !fA.AssignedFixture.IsSmartLoadFixture).GroupBy(fA => (fA).BelridorParent as SwitchLeg))
                    {
                        SwitchLeg associatedSwitchLeg = fixtureAssignmentGroups.Key;
                        fixtureParametersToCheck = new List<FixtureParameters>();
                        fixtureAssignmentGroups.ForEach(fa =>
                        {
                            FixtureParameters fixtureParameters = fa.GetFixtureParameters();
                            // One fixture leaves for every new switch leg group whose fixture
                            // group contains this fixture: 5 fixtures shared with 2 new groups
                            // leave 3.
                            fixtureParameters.NumberOfFixtures = fa.NumberOfFixtures - GetFixtureAssignmentCount(switchLegGroupsToSplit[switchLegGroup], fa);
                            fixtureParametersToCheck.Add(fixtureParameters);
                        });
                        if (!CheckCompatibilityOfFixtureParametersWithSwitchLeg(fixtureParametersToCheck, associatedSwitchLeg))
                        {
                            return false;
                        }
                    }
                }
            }

            #endregion

            #region IF command = MergeLoadCommand

            else if (command is MergeLoadCommand)
            {
                // The target switch leg takes in the source switch leg's assignments. The combined
                // parameters are checked against the target's interface.
                SwitchLeg sl1 = (SwitchLeg)target;
                SwitchLeg sl2 = (command as MergeLoadCommand).Source;
                return ValidateMerge(sl1, sl2);
            }

            #endregion

            #region IF command = MergeSwitchLegGroupCommand

            else if (command is MergeSwitchLegGroupCommand)
            {
                IEnumerable<SwitchLeg> target_swg_sls = ((SwitchLegGroup)target).GetAssociatedSwitchLegs();
                IEnumerable<SwitchLeg> source_sls = (command as MergeSwitchLegGroupCommand).Source.GetAssociatedSwitchLegs();

                // Target and source switch legs are paired by position in their groups, so both
                // groups are expected to list the same number of switch legs.
                for(int i=0; i< target_swg_sls.Count();i++)
                {
                    SwitchLeg target_swg_sl = target_swg_sls.ElementAt(i);
                    SwitchLeg source_sl = source_sls.ElementAt(i);
                    
                    if(!ValidateMerge(target_swg_sl,source_sl))
                    {
                        return false;/*message is already shown*/
                    }
                }
            }

            #endregion

            #region IF command = MoveChildCommand

            else if (command is MoveChildCommand)
            {
                // The moved assignment joins the target switch leg's existing assignments at its
                // current parameters, and the combined list is checked against the target's
                // interface.
                SwitchLeg switchLeg = (SwitchLeg)target;
                List<FixtureParameters> fixtureParametersToCheck = new List<FixtureParameters>();
                foreach (FixtureAssignment fa in switchLeg.ObservableFixtureAssignments)
                {
                    fixtureParametersToCheck.Add(fa.GetFixtureParameters());

                }
                FixtureAssignment fixtureAssignments = (FixtureAssignment)(command as MoveChildCommand).Child;
                fixtureParametersToCheck.Add(fixtureAssignments.GetFixtureParameters());

                return CheckCompatibilityOfFixtureParametersWithSwitchLeg(fixtureParametersToCheck, switchLeg);

            }

            #endregion

            #region IF command = DeleteCommand

            else if (command is DeleteCommand)
            {

                #region Delete Area: IF Target = Area (Default floor Area) for deleting Sheet
                if (target is Area)
                {
                    Area floor = (Area)target;

                    // Only deleting a sheet is checked. It looks for graphical fixtures on the
                    // sheet whose switch-leg assignment belongs to an area with a different
                    // default floor; those switch legs survive the deletion with fewer fixtures.
                    if (floor.IsSheet())
                    {

                        GraphicalSheet graphicalFloorPlan = floor.DefaultAssignedGraphicalObject as GraphicalSheet;
                        foreach (IGrouping<SwitchLeg, GraphicalFixtureAssignment> keyValue in graphicalFloorPlan.GetGraphicalDomainObjects().OfType<GraphicalFixtureAssignment>().
                            Where(gFA => gFA.AssociatedDomainObject is SwitchLegFixtureAssignment &&
                                (gFA.AssociatedDomainObject.GetAncestorObject(ObjectType.Area) as Area).DefaultParentFloor.Equals(graphicalFloorPlan) == false).
                                        GroupBy((gFA) => (SwitchLeg)(gFA.AssociatedDomainObject.BelridorParent)))
                        {
                            // Each surviving switch leg's zone parameters are rebuilt from all its
                            // assignments, with the fixtures drawn on the sheet taken off.
                            ZoneParameters zoneParameters = keyValue.Key.GetZoneParameters();
                            zoneParameters.FixtureParameters = new List<FixtureParameters>();

                            foreach (FixtureAssignment fA in keyValue.Key.GetFixtureAssignments())
                            {
                                FixtureParameters fixtureParametersToBeAdded = fA.GetFixtureParameters();
                                IEnumerable<GraphicalFixtureAssignment> graphicalFixtureAssignmentsCount = keyValue.Where(gFA => gFA.AssociatedDomainObject.Equals(fA));
                                if (graphicalFixtureAssignmentsCount.Any())
                                {
                                    // A new-style assignment loses one fixture per graphical
                                    // fixture on the sheet, so 5 with 2 on the sheet leaves 3. An
                                    // old-style assignment loses its whole count and leaves 0.
                                    uint graphicalFixtureAssignmentsMinusDeleted = graphicalFixtureAssignmentsCount.First().IsNewStyleAssignment ? (uint)graphicalFixtureAssignmentsCount.Count() : fA.NumberOfFixtures;
                                    fixtureParametersToBeAdded.NumberOfFixtures = fA.NumberOfFixtures - graphicalFixtureAssignmentsMinusDeleted;
                                }
                                zoneParameters.FixtureParameters.Add(fixtureParametersToBeAdded);
                            }
                            if (!CheckCompatibilityOfFixtureParametersWithSwitchLeg(zoneParameters.FixtureParameters, keyValue.Key))
                            {
                                return false;
                            }
                        }
                    }
                    return true;
                }
                #endregion

                #region Delete-- FixtureAssignment:If target = fixtureAssignment

                if (target is FixtureAssignment)
                {
                    FixtureAssignment fixtureAssignment = (FixtureAssignment)target;
                    // Deleting an assignment removes all its fixtures. The switch leg is checked
                    // with this assignment at quantity 0, so only the others contribute.
                    return ValidateFixtureAssignmentOnDelete(fixtureAssignment, fixtureAssignment.NumberOfFixtures);
                }
                #endregion
                
            }

            #endregion

            #region IF command = DeleteFixtureFromFixtureAssignmentCommand or DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand

            else if (command is DeleteFixtureFromFixtureAssignmentCommand)
            {
                // Deleting one graphical fixture removes a single fixture from its assignment.
                return ValidateFixtureAssignmentOnDelete((target as GraphicalFixtureAssignment).AssociatedDomainObject, 1);
            }
            else if (command is DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand)
            {
                SwitchLegGroup switchLegGroup = (SwitchLegGroup)target;
                // When the associated switch leg groups are deleted as well, there is nothing left
                // to check.
                if ((command as DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand).deleteAssociatedSwitchLegGroups == true)
                {
                    return true;
                }
                // Each assignment of the group is checked with one fixture removed. The list is
                // copied first, and the first failure stops the loop.
                foreach (FixtureAssignment fixtureAssignment in switchLegGroup.GetAssociatedFixtureAssignments().ToList())
                {
                    if (!ValidateFixtureAssignmentOnDelete(fixtureAssignment, 1))
                    {
                        return false;
                    }
                }
            }

            #endregion
           #region IF target = FixtureGroup
            else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
               bool allResult = true;
                var whiteTuningFixtureGroupData = (command as UpdateWhiteTuningFixtureGroupDataCommand).WhiteTuningFixtureGroupData;
                foreach (Fixture fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // The white-tuning data is looked up by each fixture's white-tune fixture
                    // type, so the command's data is expected to have an entry for every type
                    // present in the group.
                    var whiteTuneFixtureData = whiteTuningFixtureGroupData[fixture.GetWhiteTuneFixtureType()];
                    
                    foreach(FixtureAssignment fixtureAssignment in fixture.GetAllFixtureAssignments())
                    {
                        // Each assignment of the fixture is checked with the wattage, voltage and
                        // load type from the new data. The loops stop at the first assignment that
                        // fails the range.
                        allResult = CheckCompatibilityOfFixtureWithSwitchLeg(CreateZoneParameters(fixtureAssignment,whiteTuneFixtureData), fixtureAssignment, fixture);
                        if(!allResult)
                        {
                            break;
                        }
                    }
                    if(!allResult)
                    {
                        break;
                    }
                }
            }
            #endregion
            return true;
        }

        /// <summary>
        /// Builds zone parameters for replacing only some graphical fixtures of the assignments on
        /// one switch leg, taken from the first assignment's parent. The fixture list is rebuilt
        /// from scratch so that changed and unchanged fixtures are counted separately.
        /// </summary>
        private ZoneParameters CreateZoneParameters(Fixture changedFixture, List<GraphicalFixtureAssignment> graphicalFAsToUpdate, List<FixtureAssignment> fAsToUpdate)
        {
            SwitchLeg changedFixtureParentSwitchLeg = (SwitchLeg)fAsToUpdate.First().BelridorParent;
            ZoneParameters zoneParameters = changedFixtureParentSwitchLeg.GetZoneParameters();
            zoneParameters.FixtureParameters.Clear();

            foreach (FixtureAssignment fa in changedFixtureParentSwitchLeg.GetFixtureAssignments())
            {
                FixtureParameters fixtureParameters = fa.GetFixtureParameters();
                IEnumerable<GraphicalFixtureAssignment> currentSwitchlegGraphicalFAsToUpdate = graphicalFAsToUpdate.Where(gFA => gFA.AssociatedDomainObject == fa);
                // An assignment whose graphical fixtures are only partly replaced is split. For
                // example, 6 drawn fixtures with 2 replaced keep a 4-fixture entry, plus a
                // 2-fixture entry for the new fixture when the assignment can merge with it.
                if (currentSwitchlegGraphicalFAsToUpdate.Any() && fa.GetAssignedGraphicalObjects().Count() > currentSwitchlegGraphicalFAsToUpdate.Count())
                {
                    fixtureParameters.NumberOfFixtures -= (uint)currentSwitchlegGraphicalFAsToUpdate.Count();
                    if (fa.CanMergeWithFixture(changedFixture))
                    {
                        FixtureParameters fixtureParametersOfChangedFA = new FixtureParameters();
                        fixtureParametersOfChangedFA.FixturePower = changedFixture.FixtureWattage;
                        fixtureParametersOfChangedFA.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(changedFixture.LoadType);
                        fixtureParametersOfChangedFA.NumberOfFixtures = (uint)currentSwitchlegGraphicalFAsToUpdate.Count();

                        zoneParameters.FixtureParameters.Add(fixtureParametersOfChangedFA);
                    }
                }
                else if (fAsToUpdate.Contains(fa))
                {
                    // An assignment being fully replaced keeps its count but takes the new
                    // fixture's wattage and load boost.
                    fixtureParameters = CreateFixtureParameters(changedFixture.FixtureWattage, changedFixture.LoadType, fa.NumberOfFixtures);
                }

                zoneParameters.FixtureParameters.Add(fixtureParameters);

            }

            zoneParameters.LoadType = changedFixture.LoadType;

            // Ballast info is set only for a smart-load fixture; otherwise the switch leg's
            // existing ballast info is left as it was.
            if (changedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture)
            {
                zoneParameters.BallastInfo = changedFixture.BallastInfo;
            }

            zoneParameters.Voltage = changedFixture.Voltage;
            Project project = Project.Fetch();
            LocationCountryInfo countryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
            // The circuit rating is voltage × breaker size × the country's percentage / 100: with
            // values of 120, 20 and 80, that is 120 × 20 × 0.8 = 1920.
            zoneParameters.LoadCircuitRating = changedFixture.Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100);
            return zoneParameters;
        }

        /// <summary>
        /// Combines the parameters of both switch legs' assignments and checks them against the
        /// target switch leg's interface and voltage.
        /// </summary>
        private bool ValidateMerge(SwitchLeg targetSwitchleg, SwitchLeg sourceSwitchleg)
        {
            List<FixtureParameters> fixtureParametersToCheck = new List<FixtureParameters>();
            fixtureParametersToCheck.AddRange(targetSwitchleg.ObservableFixtureAssignments.Select(fa => fa.GetFixtureParameters()));
            fixtureParametersToCheck.AddRange(sourceSwitchleg.ObservableFixtureAssignments.Select(fa => fa.GetFixtureParameters()));
            return CheckCompatibilityOfFixtureParametersWithSwitchLeg(fixtureParametersToCheck, targetSwitchleg);
        }

        /// <summary>
        /// Counts how many of the given switch leg groups have a fixture group containing the
        /// assignment's fixture, giving the number of fixtures the split removes from it.
        /// </summary>
        private uint GetFixtureAssignmentCount(IEnumerable<SwitchLegGroup> switchLegGroupsToSplit, FixtureAssignment fixtureAssignment)
        {
            uint fixtureAssignmentCount = 0;
            foreach (SwitchLegGroup switchLegGroup in switchLegGroupsToSplit)
            {
                if (switchLegGroup.AssociatedFixtureGroup.GetAssignedFixtures().Contains(fixtureAssignment.AssignedFixture))
                {
                    ++fixtureAssignmentCount;
                }
            }
            return fixtureAssignmentCount;
        }

        /// <summary>
        /// Passes only if every assignment of the switch leg would still fit with one more fixture;
        /// All stops at the first failure.
        /// </summary>
        private bool ValidateWattageOfSwitchLeg(SwitchLeg switchLeg)
        {
            return switchLeg.GetFixtureAssignments().All(fixtureAssignment => ValidateWattageOfFixtureAssignment(fixtureAssignment));
        }

        private bool ValidateWattageOfFixtureAssignment(FixtureAssignment fixtureAssignment)
        {
            ModelInfo ballastInterface = null;
            // Checks the assignment as if one more of its fixture were added: a count of 3 is
            // checked as 4.
            uint quantity = fixtureAssignment.NumberOfFixtures + 1;
            // The interface comes from a smart-load fixture, falling back to the parent switch
            // leg's. A fixture that is not smart-load, or one with no interface anywhere, passes.
            if (fixtureAssignment.AssignedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture)
            {
                ballastInterface = fixtureAssignment.AssignedFixture.BallastInterface;
                if (ballastInterface == null)
                {
                    ballastInterface = ((SwitchLeg)fixtureAssignment.BelridorParent).BallastInterface;
                }
            }
            return (ballastInterface == null || ValidateWattageOfFixtureAssignment(fixtureAssignment, fixtureAssignment.AssignedFixture, ballastInterface, quantity));
        }

        /// <summary>
        /// Checks the assignment's switch leg after removing the given number of fixtures from it,
        /// using the same interface choice as the add path.
        /// </summary>
        private bool ValidateFixtureAssignmentOnDelete(FixtureAssignment fixtureAssignment, uint fixtureToDelete)
        {
            if (fixtureAssignment != null)
            {
                Fixture updatedFixture = fixtureAssignment.AssignedFixture;
                ModelInfo ballastInterface = null;

                if (updatedFixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture)
                {
                    ballastInterface = updatedFixture.BallastInterface;
                    if (ballastInterface == null)
                    {
                        ballastInterface = ((fixtureAssignment.BelridorParent as SwitchLeg).BallastInterface);
                    }
                }

                if (ballastInterface != null)
                {
                    // Removing 1 of 5 fixtures checks the assignment at 4; removing its whole
                    // count checks it at 0.
                    uint quantity = fixtureAssignment.NumberOfFixtures - fixtureToDelete;
                    return ValidateWattageOfFixtureAssignment(fixtureAssignment, updatedFixture, ballastInterface, quantity);
                }
            }
            return true;
        }

        /// <summary>
        /// Checks a complete list of prospective fixture parameters against the switch leg's own
        /// interface. A switch leg without an interface passes.
        /// </summary>
        private bool CheckCompatibilityOfFixtureParametersWithSwitchLeg(List<FixtureParameters> fixtureParametersToCheck, SwitchLeg parentSwitchLeg)
        {
            bool result = true;
            ModelInfo ballastInterface = parentSwitchLeg.BallastInterface;
            if (ballastInterface != null)
            {
                uint totalWattageOfSwitchLeg = 0;
                uint totalFixtureQuantity = 0;
                // The total wattage is the sum of every entry's TotalPower, and the fixture count
                // is the sum of their NumberOfFixtures.
                foreach (FixtureParameters fixtureParameters in fixtureParametersToCheck)
                {
                    totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + fixtureParameters.TotalPower;
                    totalFixtureQuantity = totalFixtureQuantity + fixtureParameters.NumberOfFixtures;
                }
                VoltageTypes voltage = parentSwitchLeg.Voltage;
                var zoneParameters = parentSwitchLeg.GetZoneParameters();
                zoneParameters.FixtureParameters = fixtureParametersToCheck;
                // The proposed list replaces the switch leg's fixtures in its zone parameters. If
                // some interface fits that list, the change passes without the range check.
                if (CheckAnyBallastInterfaceAvailable(parentSwitchLeg, zoneParameters))
                {
                    return true;
                }
                if (!ValidateInterfaceWattageRange(voltage, totalWattageOfSwitchLeg, ballastInterface))
                {
                    return false;
                }
                else
                {
                    // The driver limit is read for the switch leg's first ballast info and
                    // compared with the summed fixture count. A missing limit, or a positive limit
                    // below the count, throws; 0 sets no bound.
                    var maxDrivers = ballastInterface.GetMaximumDrivers(voltage, parentSwitchLeg.BallastInfo[0]);
                    if (!maxDrivers.HasValue || maxDrivers.Value > 0 && totalFixtureQuantity > maxDrivers.Value)
                    {
                        throw new PreValidationException(I18NStringKey.InvalidFixtureQuantityConstraintNotSatisfiedForBallast, BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError);
                    }
                }
                return true;
            }
            return result;
        }

        /// <summary>
        /// Checks prepared zone parameters against an interface picked for the fixture. Unlike most
        /// other paths, it does not pass early when some other interface would fit. A range failure
        /// is returned as false only after the driver limit has been checked, and that check may
        /// throw.
        /// </summary>
        private bool CheckCompatibilityOfFixtureWithSwitchLeg(ZoneParameters zoneParameters, FixtureAssignment fixtureAssignment, Fixture fixture)
        {
            SwitchLeg parentSwitchLeg = (SwitchLeg)fixtureAssignment.BelridorParent;
            bool result = true;
            // A smart-load fixture supplies its own interface. With no fixture at all (a load-type
            // change), the interface paired with the zone parameters' load type on the switch
            // leg's first assigned fixture is used.
            ModelInfo ballastInterface = (fixture != null && fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture) ? fixture.BallastInterface : null;
            if (ballastInterface == null && fixture == null)
            {
                ModelInterfaceInfoPair modelInterfaceInfoPair = parentSwitchLeg.AssignedFixture[0].GetModelInterfaceInfoPairForFixture(zoneParameters.LoadType);
                if (modelInterfaceInfoPair != null)
                {
                    ballastInterface = modelInterfaceInfoPair.InterfaceModelInfo;
                }
            }
            // Check needed for standalone switchleg where fixture is not assigned. The fixtures maybe assigned to controller and a default interface can be used for fixtures. (Jade#185231)
            if (ballastInterface == null && parentSwitchLeg.IsAssignedToLink)
            {
                // A linked switch leg still without an interface gets the data manager's default
                // interface. This happens unless the zone's first zone control runs a triac switch
                // leg controller; a missing zone, or a zone with no zone control, also gets the
                // default.
                if (parentSwitchLeg.AssociatedZone == null // Adding null check. For Fixture External sync User might have assigned fixture from UC but not yet the zones. In that case associated zone will be null
                    || parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs().Count == 0 // Zone with no zone control
                    || !parentSwitchLeg.AssociatedZone.GetAssignedZoneControlUIs()[0].AssociatedSwitchLegController.SwitchLegControllerInfo.IsTriacSwitchLegController)
                {
                    ballastInterface = Singleton<BallastInterfaceDataManager>.Instance.GetDefaultBallastInterface(zoneParameters);
                }
            }

            if (ballastInterface != null)
            {
                uint totalWattageOfSwitchLeg = 0;
                // A fixture that cannot have several per assignment is reduced to one entry with a
                // count of 1, using the power and load boost of the first entry in the zone
                // parameters.
                if (fixture != null && !fixture.CanAllowMultipleFixtures)
                {
                    FixtureParameters fixtureParameters = fixtureAssignment.GetFixtureParameters();
                    fixtureParameters.NumberOfFixtures = 1;
                    fixtureParameters.FixturePower = zoneParameters.FixtureParameters[0].FixturePower;
                    fixtureParameters.LoadBoostPercentage = zoneParameters.FixtureParameters[0].LoadBoostPercentage;
                    zoneParameters.FixtureParameters = new List<FixtureParameters>() { fixtureParameters };
                }
                totalWattageOfSwitchLeg = totalWattageOfSwitchLeg + zoneParameters.TotalWattage;
                if (!ValidateInterfaceWattageRange(zoneParameters.Voltage, totalWattageOfSwitchLeg, ballastInterface))
                {
                    result = false;
                }

                // The driver limit for the zone parameters' ballast is compared with their total
                // fixture count. A missing limit, or a positive limit below the count, throws; 0
                // sets no bound.
                var maxDrivers = ballastInterface.GetMaximumDrivers(zoneParameters.Voltage, zoneParameters.BallastInfo);
                if (!maxDrivers.HasValue || maxDrivers.Value > 0 && zoneParameters.TotalFixtureQuantity > maxDrivers.Value)
                {
                    throw new PreValidationException(I18NStringKey.InvalidFixtureQuantityConstraintNotSatisfiedForBallast, BusinessRulesErrorCodeEnum.FixtureQuantityExceedsMaximumForBallastSpecificationPreValidationError);
                }
            }
            return result;
        }

        /// <summary>
        /// Checks every switch leg of a zone as if the changed fixture replaced its fixtures. Each
        /// switch leg is reduced to a single entry holding the new fixture's wattage and load
        /// boost.
        /// </summary>
        private bool CheckCompatibilityOnFixtureChangeForZone(Zone zone, Fixture changedFixture)
        {
            bool result = true;
            uint totalFixtureQuantityToSet = 0;
            List<SwitchLeg> assignedSwitchLegs = zone.GetAssignedSwitchLegs().ToList();
            // When the zone has more than one switch leg and would delete its extra ones for this
            // change, all its fixtures are checked on the first switch leg alone. Switch legs
            // holding 4, 4 and 2 fixtures are checked as one switch leg of 10.
            if (assignedSwitchLegs.Count > 1 && zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(assignedSwitchLegs, changedFixture))
            {
                totalFixtureQuantityToSet = zone.TotalFixtureQuantity;
                assignedSwitchLegs = new List<SwitchLeg> { assignedSwitchLegs[0] };
            }

            foreach (SwitchLeg switchLeg in assignedSwitchLegs)
            {
                ZoneParameters zoneParameters = CreateZoneParameters(switchLeg.GetFixtureAssignments()[0], changedFixture, switchLeg.GetFixtureAssignments()[0].NumberOfFixtures, changedFixture.FixtureWattage);
                FixtureParameters fixtureParameters = switchLeg.GetFixtureAssignments()[0].GetFixtureParameters();
                fixtureParameters.FixturePower = changedFixture.FixtureWattage;
                fixtureParameters.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(changedFixture.LoadType);
                // Without that merge, each switch leg is checked with its own total fixture count.
                fixtureParameters.NumberOfFixtures = totalFixtureQuantityToSet > 0 ? totalFixtureQuantityToSet : switchLeg.TotalFixtureQuantity;

                zoneParameters.FixtureParameters = new List<FixtureParameters>() { fixtureParameters };
                if (!CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchLeg.GetFixtureAssignments()[0], changedFixture))
                {

                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Checks every switch leg of a zone for a new load type. No fixture is passed on, so the
        /// interface is chosen from the load type through the first assigned fixture, or the
        /// default interface for a linked switch leg.
        /// </summary>
        private bool CheckCompatibilityOnLoadTypeChangeForZone(Zone zone, LoadType newLoadTypeToSet)
        {
            bool result = true;
            uint totalFixtureQuantityToSet = 0;
            List<SwitchLeg> assignedSwitchLegs = zone.GetAssignedSwitchLegs().ToList();
            // As with fixture changes, a zone that would drop its extra switch legs is checked on
            // its first switch leg carrying the zone's total fixture count.
            if (assignedSwitchLegs.Count > 1 && zone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(assignedSwitchLegs, newLoadTypeToSet))
            {
                totalFixtureQuantityToSet = zone.TotalFixtureQuantity;
                assignedSwitchLegs = new List<SwitchLeg> { assignedSwitchLegs[0] };
            }

            foreach (SwitchLeg switchLeg in assignedSwitchLegs)
            {
                ZoneParameters zoneParameters = switchLeg.GetZoneParameters();
                zoneParameters.LoadType = newLoadTypeToSet;
                if (totalFixtureQuantityToSet > 0)
                {
                    FixtureParameters fixtureParameters = switchLeg.GetFixtureAssignments()[0].GetFixtureParameters();
                    fixtureParameters.NumberOfFixtures = totalFixtureQuantityToSet;
                    fixtureParameters.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(newLoadTypeToSet);
                    zoneParameters.FixtureParameters = new List<FixtureParameters>() { fixtureParameters };
                }
                else
                {
                    // Otherwise every assignment keeps its power and count and takes the new load
                    // type's boost.
                    List<FixtureParameters> fixtureParametersList = new List<FixtureParameters>();
                    switchLeg.GetFixtureAssignments().ForEach(fA =>
                    {
                        FixtureParameters fixtureParameters = fA.GetFixtureParameters();
                        fixtureParameters.LoadBoostPercentage = FixtureAssignment.GetLoadBoost(newLoadTypeToSet);
                        fixtureParametersList.Add(fixtureParameters);
                    });
                    zoneParameters.FixtureParameters = fixtureParametersList;
                }
                // The load type's default ballast, or none, becomes the ballast info used for the
                // driver-limit lookup.
                var ballastInterface = BallastCalculator.GetDefaultBallastForLoadType(newLoadTypeToSet);
                zoneParameters.BallastInfo = ballastInterface != null ? ballastInterface.ModelInfo : null;
                if (!CheckCompatibilityOfFixtureWithSwitchLeg(zoneParameters, switchLeg.GetFixtureAssignments()[0], null))
                {
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a switch leg's zone parameters as if one assignment held the given fixture,
        /// quantity and wattage. All other assignments keep their current parameters, and load
        /// type, voltage and circuit rating are taken from the fixture.
        /// </summary>
        private ZoneParameters CreateZoneParameters(FixtureAssignment fixtureAssignment, Fixture fixture, uint newFixtureQty, uint newFixtureWattage)
        {
            ZoneParameters zoneParameters = ((SwitchLeg)fixtureAssignment.BelridorParent).GetZoneParameters();
            zoneParameters.FixtureParameters = CreateFixtureParameters(fixtureAssignment, newFixtureWattage, fixture.LoadType, newFixtureQty);
            zoneParameters.LoadType = fixture.LoadType;
            if (fixture.CurrentLoadTypePropertiesType == LoadTypePropertiesType.SmartLoadFixture)
            {
                // Ballast info is replaced only for a smart-load fixture; otherwise the switch
                // leg's value is left as it was.
                zoneParameters.BallastInfo = fixture.BallastInfo;
            }

            zoneParameters.Voltage = fixture.Voltage;
            Project project = Project.Fetch();
            LocationCountryInfo countryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
            zoneParameters.LoadCircuitRating = fixture.Voltage.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100);
            return zoneParameters;
        }

        /// <summary>
        /// Builds zone parameters for white-tuning data applied to one assignment. The data
        /// supplies the wattage, load type and voltage, and the load type's default ballast
        /// supplies the ballast info.
        /// </summary>
        private ZoneParameters CreateZoneParameters(FixtureAssignment fixtureAssignment, WhiteTuneFixtureData fixtureData)
        {
            ZoneParameters zoneParameters = ((SwitchLeg)fixtureAssignment.BelridorParent).GetZoneParameters();
            // The data's wattage is lamp quantity × lamp wattage, for example 2 × 10 W = 20 W per
            // fixture. The assignment keeps its current count.
            var fixtureWattage = fixtureData.LampQuantity * fixtureData.LampWattage;
            zoneParameters.FixtureParameters = CreateFixtureParameters(fixtureAssignment, fixtureWattage, fixtureData.LoadType, fixtureAssignment.NumberOfFixtures);
            zoneParameters.LoadType = fixtureData.LoadType;
            zoneParameters.Voltage = fixtureData.VoltageType;
            var ballastInterface = BallastCalculator.GetDefaultBallastForLoadType(fixtureData.LoadType);
            zoneParameters.BallastInfo = ballastInterface != null ? ballastInterface.ModelInfo : null;

            Project project = Project.Fetch();
            LocationCountryInfo countryInfo = project.LocationCityInfo.LocationStateInfo.LocationCountryInfo;
            zoneParameters.LoadCircuitRating = fixtureData.VoltageType.GetValue() * project.SelectedLocationMostCommonBreakerSize.GetValue() * (Convert.ToDouble(countryInfo.LoadCircuitRating) / 100);
            return zoneParameters;
        }

        /// <summary>
        /// Lists the parameters of every assignment on the assignment's parent switch leg. The
        /// given assignment's entry is swapped, by Equals, for one with the new power, load boost
        /// and count.
        /// </summary>
        private List<FixtureParameters> CreateFixtureParameters(FixtureAssignment fixtureAssignment, uint powerToSet, LoadType loadTypeToSet, uint numberOfFixToSet)
        {
            List<FixtureParameters> list = new List<FixtureParameters>();
            foreach (FixtureAssignment fa in ((SwitchLeg)fixtureAssignment.BelridorParent).GetFixtureAssignments())
            {
                FixtureParameters fixtureParameters = fa.GetFixtureParameters();
                if (fixtureAssignment.Equals(fa))
                {
                    fixtureParameters = CreateFixtureParameters(powerToSet, loadTypeToSet, numberOfFixToSet);
                }
                list.Add(fixtureParameters);
            }
            return list;
        }

        /// <summary>
        /// The load boost comes from the load type, so a changed load type also changes each
        /// fixture's effective power in TotalPower.
        /// </summary>
        private FixtureParameters CreateFixtureParameters(uint powerToSet, LoadType loadTypeToSet, uint numberOfFixToSet)
        {
            FixtureParameters fixtureParameters = new FixtureParameters()
            {
                FixturePower = powerToSet,
                LoadBoostPercentage = FixtureAssignment.GetLoadBoost(loadTypeToSet),
                NumberOfFixtures = numberOfFixToSet
            };
            return fixtureParameters;
        }
    } 
}
