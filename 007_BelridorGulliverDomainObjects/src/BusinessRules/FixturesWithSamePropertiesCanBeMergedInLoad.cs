/*
 * Pre-validation rule that rejects an edit that would leave two fixtures in one load with
 * different settings. Property edits come through the value overload: a new value for a fixture
 * property is compared with another fixture in each unit that holds the fixture, and a fixture
 * newly given to an assignment is compared with the fixture already in that unit. The command
 * overload covers assigning, merging loads and switch-leg groups, moving an assignment, replacing
 * an assigned fixture and placing a new graphical assignment. Whole-fixture comparisons go through
 * CanFixturesExistsInSameLoad, which also fills the message token with a numbered list of the
 * differing properties.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.GuiFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class FixturesWithSamePropertiesCanBeMergedInLoad : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Command-bound rule; the base receives commandType ahead of domainObjectType, and
        /// failures carry the incompatible-fixture error code.
        /// </summary>
        private FixturesWithSamePropertiesCanBeMergedInLoad(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.UserAddedIncompatibleFixtureDetected;
        }

        /// <summary>
        /// Property-bound rule; PropertyName later selects which case of
        /// IsNewPropertySameInOtherAssignments runs.
        /// </summary>
        private FixturesWithSamePropertiesCanBeMergedInLoad(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.UserAddedIncompatibleFixtureDetected;
        }

        /// <summary>
        /// Constructors are private, so these factories are the only way to build the rule.
        /// </summary>
        public static FixturesWithSamePropertiesCanBeMergedInLoad Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new FixturesWithSamePropertiesCanBeMergedInLoad(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static FixturesWithSamePropertiesCanBeMergedInLoad Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new FixturesWithSamePropertiesCanBeMergedInLoad(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Returns true unless a conflict is found. For a Fixture target, propertyValue is the
        /// proposed value of PropertyName. For a FixtureAssignment target, it is the fixture being
        /// assigned. Any other target passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValid = true;
            // Nothing in this overload is checked while a paste is in progress.
            if (!ClipboardContext.Instance.IsPasteInProgress)
            {
                if (target is Fixture fixture)
                {
                    // A user-defined fixture can sit in several units at once, so every unit that
                    // uses it must accept the new value.
                    if (fixture.IsUserDefined)
                    {
                        // Takes the parent of each of the fixture's assignments and keeps only
                        // parents that are IZonable units; Distinct then checks a unit once even
                        // if it holds the fixture twice.
                        var zonables = fixture.GetAllFixtureAssignments().Select(fa => fa.BelridorParent).OfType<IZonable>();
                        var unitsUsingThisFixture = zonables.Distinct().ToList();
                        foreach (var zonable in unitsUsingThisFixture)
                        {
                            // Only the first fixture other than this one is compared. A unit where
                            // this fixture is alone yields null, and that unit passes.
                            var existingFixture = zonable.GetAssociatedFixtures().FirstOrDefault(f => f != fixture);
                            if (existingFixture != null && !IsNewPropertySameInOtherAssignments(existingFixture, propertyValue))
                            {
                                // The first unit that disagrees decides the result, so the
                                // remaining units are not examined.
                                isValid = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A fixture that is not user-defined belongs to a single unit, reached as
                        // the parent of its parent.
                        var zonable = fixture.BelridorParent.BelridorParent as IZonable;

                        // Jira: GLVIP-3513 -> Mismatch Fixture Validation: Do not consider fixture when unit does not contain it
                        if (zonable != null && !zonable.GetAssociatedFixtures().Contains(fixture))
                        {
                            // Dropping the unit makes the check below pass, because a unit that
                            // does not list this fixture is not affected by its edit.
                            zonable = null;
                        }
                        // Passes when there is no unit. It also passes when the unit has no other
                        // fixture, because IsNewPropertySameInOtherAssignments returns true for
                        // null.
                        isValid = zonable == null || IsNewPropertySameInOtherAssignments(zonable.GetAssociatedFixtures().FirstOrDefault(f => f != fixture), propertyValue);
                    }
                }
                else if (target is FixtureAssignment fixtureAssignment2)
                {
                    // The cast throws InvalidCastException for a non-Fixture value. A null value
                    // passes through CanAssignFixture as valid.
                    isValid = CanAssignFixture((Fixture)propertyValue, fixtureAssignment2);
                }
            }
            return isValid;
        }

        /// <summary>
        /// Compares the incoming fixture with the first fixture in the assignment's unit other than
        /// the one currently assigned. A full comparison runs only when both fixtures use the same
        /// kind of load-type properties; fixtures of different kinds pass here. A null fixture or
        /// null assignment also passes.
        /// </summary>
        private bool CanAssignFixture(Fixture fixture, FixtureAssignment fixtureAssignment)
        {
            bool canAssignFixture = true;
            if (fixture != null && fixtureAssignment != null)
            {
                // Throws InvalidCastException if the assignment's parent is not an IZonable unit.
                var belridorParetnt = (IZonable)fixtureAssignment.BelridorParent;
                var existingfixture = belridorParetnt.GetAssociatedFixtures().FirstOrDefault(f => f != fixtureAssignment.AssignedFixture);
                if (existingfixture != null && existingfixture.CurrentLoadTypePropertiesType == fixture.CurrentLoadTypePropertiesType)
                {
                    canAssignFixture = CanFixturesExistsInSameLoad(fixture, existingfixture);
                }
            }
            return canAssignFixture;
        }

        /// <summary>
        /// Checks whether existingFixture already holds propertyValue for PropertyName. It returns
        /// true for a null fixture and for any property name not listed. Boxed values reach this
        /// method untyped, so each case converts or unboxes the value to the property's type before
        /// comparing.
        /// </summary>
        private bool IsNewPropertySameInOtherAssignments(Fixture existingFixture, object propertyValue)
        {
            bool propertyMatches = true;
            if (existingFixture != null)
            {
                // Some settings are read through the HVAC load-type properties and others straight
                // off the fixture.
                var hvac = existingFixture.CurrentLoadTypeProperties as HeatingVentilationAirConditioningLoadTypeProperties;
                switch (PropertyName)
                {
                
                case "HardStart":
                    propertyMatches = existingFixture.HardStart == (bool)propertyValue;
                    break;
                case "ChangeOverType":
                    // The cases that go through hvac expect the existing fixture's current
                    // load-type properties to be HVAC properties.
                    propertyMatches = hvac!.ChangeOverType == (ChangeOverType)propertyValue;
                    break;
                case "CoolDeltaStage1Off":
                    // Convert.ToByte accepts any boxed numeric type; a boxed int 3, for example,
                    // becomes byte 3. Values outside 0–255 throw OverflowException.
                    propertyMatches = hvac!.CoolDeltaStage1Off == Convert.ToByte(propertyValue);
                    break;
                case "CoolDeltaStage1On":
                    propertyMatches = existingFixture.CoolDeltaStage1On == Convert.ToByte(propertyValue);
                    break;
                case "CoolDeltaStage2Off":
                    propertyMatches = hvac!.CoolDeltaStage2Off == Convert.ToByte(propertyValue);
                    break;
                case "CoolDeltaStage2On":
                    propertyMatches = existingFixture.CoolDeltaStage2On == Convert.ToByte(propertyValue);
                    break;
                case "EcoOffset":
                    propertyMatches = existingFixture.EcoOffset == Convert.ToByte(propertyValue);
                    break;
                case "FanType":
                    propertyMatches = existingFixture.FanType == (FanType)propertyValue;
                    break;
                case "FilterChangeInterval":
                    // An unboxing cast needs a boxed UInt16 exactly; a boxed int here throws
                    // InvalidCastException, unlike the Convert calls.
                    propertyMatches = existingFixture.FilterChangeInterval == (UInt16)propertyValue;
                    break;
                case "HeatDeltaStage1Off":
                    propertyMatches = hvac!.HeatDeltaStage1Off == Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage1On":
                    propertyMatches = existingFixture.HeatDeltaStage1On == Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage2Off":
                    propertyMatches = hvac!.HeatDeltaStage2Off == Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage2On":
                    propertyMatches = existingFixture.HeatDeltaStage2On == Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage3Off":
                    propertyMatches = hvac!.HeatDeltaStage3Off == Convert.ToByte(propertyValue);
                    break;
                case "HeatDeltaStage3On":
                    propertyMatches = existingFixture.HeatDeltaStage3On == Convert.ToByte(propertyValue);
                    break;
                case "MaintenanceInterval":
                    propertyMatches = existingFixture.MaintenanceInterval == (UInt16)propertyValue;
                    break;
                case "MaxCoolSetpoint":
                    // Converted doubles are compared with exact equality, so 21.5 matches only
                    // 21.5.
                    propertyMatches = existingFixture.MaxCoolSetpoint == Convert.ToDouble(propertyValue);
                    break;
                case "MaxHeatSetpoint":
                    propertyMatches = existingFixture.MaxHeatSetpoint == Convert.ToDouble(propertyValue);
                    break;
                case "MinCoolSetpoint":
                    propertyMatches = existingFixture.MinCoolSetpoint == Convert.ToDouble(propertyValue);
                    break;
                case "MinHeatSetpoint":
                    propertyMatches = existingFixture.MinHeatSetpoint == Convert.ToDouble(propertyValue);
                    break;
                case "MinimumOffTime":
                    propertyMatches = existingFixture.MinimumOffTime == Convert.ToByte(propertyValue);
                    break;
                case "MinimumRunTime":
                    propertyMatches = existingFixture.MinimumRunTime == Convert.ToByte(propertyValue);
                    break;
                case "NumberCoolStages":
                    propertyMatches = existingFixture.NumberCoolStages == Convert.ToByte(propertyValue);
                    break;
                case "NumberFanStages":
                    propertyMatches = hvac!.NumberFanStages == Convert.ToByte(propertyValue);
                    break;
                case "NumberHeatStages":
                    propertyMatches = existingFixture.NumberHeatStages == Convert.ToByte(propertyValue);
                    break;
                case "OperatingTemperatureAnticipator":
                    // Anticipator and offset are signed, and ToSByte accepts -128 to 127.
                    propertyMatches = existingFixture.OperatingTemperatureAnticipator == Convert.ToSByte(propertyValue);
                    break;
                case "OperatingTemperatureOffset":
                    propertyMatches = existingFixture.OperatingTemperatureOffset == Convert.ToSByte(propertyValue);
                    break;
                case "SetPointHeatCoolDelta":
                    propertyMatches = existingFixture.SetPointHeatCoolDelta == Convert.ToByte(propertyValue);
                    break;
                case "SystemType":
                    propertyMatches = hvac!.SystemType == (SystemType)propertyValue;
                    break;
                case "TemperatureUnits":
                    propertyMatches = existingFixture.TemperatureUnits ==(TemperatureUnitType)propertyValue;
                    break;
                case "AvailableOperatingModes":
                    propertyMatches = existingFixture.AvailableOperatingModes == (InfoObjects.ModelInfo.ThirdPartyHvacDevices.OperatingModes)propertyValue;
                    break;
                case "AvailableFanSpeeds":
                    propertyMatches = existingFixture.AvailableFanSpeeds == (InfoObjects.ModelInfo.ThirdPartyHvacDevices.FanSpeeds)propertyValue;
                    break;
                case "AvailableMiscModes":
                    propertyMatches = existingFixture.AvailableMiscModes == (MiscModes)propertyValue;
                    break;
                case "InterlockDelay":
                    propertyMatches = existingFixture.InterlockDelay == (InterlockDelay)propertyValue;
                    break;
                case "JogTime":
                    propertyMatches = existingFixture.JogTime == Convert.ToByte(propertyValue);
                    break;
                case "JogToLatchTime":
                    propertyMatches = existingFixture.JogToLatchTime == (JogToLatchTime)propertyValue;
                    break;
                case "TimeToOff":
                    propertyMatches = existingFixture.TimeToOff == Convert.ToByte(propertyValue);
                    break;
                case "BallastInfo":
                    propertyMatches = existingFixture.BallastInfo == (InfoObjects.ModelInfo.ModelInfo)propertyValue;
                    break;
                case "BallastInterface":
                    propertyMatches = existingFixture.BallastInterface == (InfoObjects.ModelInfo.ModelInfo)propertyValue;
                    break;
                case "BlankingPulse":
                    propertyMatches = existingFixture.BlankingPulse == (BlankingPulse)propertyValue;
                    break;
                case "BlipTimeOffset":
                    propertyMatches = existingFixture.BlipTimeOffset == (BlipTimeOffset)propertyValue;
                    break;
                case "BlipWidth":
                    propertyMatches = existingFixture.BlipWidth == (BlipWidth)propertyValue;
                    break;
                case "DimmingRange":
                    propertyMatches = existingFixture.DimmingRange == (InfoObjects.ModelInfo.DimmingRangeType)propertyValue;
                    break;
                case "FrequencyFiltering":
                    propertyMatches = existingFixture.FrequencyFiltering == (FrequencyFiltering)propertyValue;
                    break;
                case "PhaseControl":
                    // On switched load types phase control is not compared, and the result stays
                    // true.
                    if (!existingFixture.LoadType.IsLoadTypeSwitched())
                    {
                        propertyMatches = existingFixture.PhaseControl == (PhaseControl)propertyValue;
                    }
                    break;
                case "Slushing":
                    propertyMatches = existingFixture.Slushing == (Slushing)propertyValue;
                    break;
                case "SoftStart":
                    propertyMatches = existingFixture.SoftStart == (bool)propertyValue;
                    break;
                case "SoftwarePll":
                    propertyMatches = existingFixture.SoftwarePll == (SoftwarePll)propertyValue;
                    break;
                case "VoltageCompensationAlgorithm":
                    propertyMatches = existingFixture.VoltageCompensationAlgorithm == (bool)propertyValue;
                    break;
            }
            }
            return propertyMatches;
        }
        
        /// <summary>
        /// Dispatches on the command type. Merge, move and placement commands compare whole
        /// fixtures, and the first branch that matches decides. Only the assign branch is skipped
        /// during paste.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            // A Child that is not a FixtureAssignment becomes null, and CanAssignFixture then
            // allows the assignment.
            if (target is Fixture fixture && command is AssignItemCommand assignItemCommand && !ClipboardContext.Instance.IsPasteInProgress)
            {
                var fixtureAssignment = assignItemCommand.Child as FixtureAssignment;
                isValid = CanAssignFixture(fixture, fixtureAssignment);
            }
            else if (command is MergeLoadCommand mergeLoadCommand)
            {
                // Clears the message token, because CanFixturesExistsInSameLoad writes it only
                // when it finds differences.
                tokenReplacementValues = Array.Empty<object>();
                var switchLeg = (SwitchLeg)target;
                var switchLeg2 = mergeLoadCommand.Source;
                // A load merge compares the first assignment of the source leg with the first
                // fixture of the target leg.
                isValid = ValidateMerge(switchLeg, switchLeg2.GetFixtureAssignments().First());
            }
            else if (command is UpdateAssignedFixtureCommand fixtureAssignmentCommand)
            {
                // Jira GLVIP-3513 -> Validation: Do not check when fixture replaced to different besides graphical unit
                if (fixtureAssignmentCommand.GraphicalObjectsToUpdate.OfType<GraphicalFixtureAssignment>().GroupBy(gdo => (SwitchLeg)gdo.AssociatedDomainObject.BelridorParent).Any(g => g.Key.GetAssignedGraphicalObjects().Count > g.Count()))
                {
                    // This block runs only when some switch leg keeps graphical assignments
                    // outside this update. If every assignment of a leg is replaced, no other
                    // fixture stays behind and nothing is checked. The selected fixture is the
                    // third command parameter, and it is compared with the first assignment's
                    // current fixture only if that assignment can merge with it and both fixtures
                    // use the same load-type properties kind.
                    var selectedFixture = ((object[])fixtureAssignmentCommand.CommandParameters)[2] as Fixture;
                    var existingFixture = fixtureAssignmentCommand.FixtureAssignmentsToUpdate.First().AssignedFixture;
                    if (selectedFixture != null && fixtureAssignmentCommand.FixtureAssignmentsToUpdate.First().CanMergeWithFixture(selectedFixture) && selectedFixture.CurrentLoadTypePropertiesType == existingFixture.CurrentLoadTypePropertiesType)
                    {
                        isValid = CanFixturesExistsInSameLoad(existingFixture, selectedFixture);
                    }
                }
            }
            else if (command is MergeSwitchLegGroupCommand mergeSwitchLegGroupCommand)
            {
                // Legs are paired by position: target leg i with source leg i. ElementAt throws if
                // the source group has fewer legs than the target, and the first failing pair ends
                // the loop.
                var targetSwitchLegs = ((SwitchLegGroup)target).GetAssociatedSwitchLegs();
                var sourceSwitchLegs = mergeSwitchLegGroupCommand.Source.GetAssociatedSwitchLegs();
                for (int index = 0; index < targetSwitchLegs.Count(); index++)
                {
                    var targetSwitchLeg = targetSwitchLegs.ElementAt(index);
                    var sourceSwitchLeg = sourceSwitchLegs.ElementAt(index);
                    isValid = ValidateMerge(targetSwitchLeg, sourceSwitchLeg.GetFixtureAssignments().First());
                    if (!isValid)
                    {
                        break;
                    }
                }
            }
            else if (command is MoveChildCommand moveChildCommand)
            {
                // The moved assignment's fixture is compared with the first fixture already on the
                // target leg.
                var targetSwitchLeg = (SwitchLeg)target;
                var sourceChild = moveChildCommand.Child as FixtureAssignment;
                isValid = ValidateMerge(targetSwitchLeg, sourceChild);
            }
            else if (target is GraphicalSheet && command is AddNewGraphicalFixtureAssignmentCommand addNewGraphicalFixtureAssignmentCommand && addNewGraphicalFixtureAssignmentCommand.FixtureAssignment != null)
            {
                // A new graphical assignment placed on a sheet joins an existing assignment, so
                // the new fixture is compared with that assignment's fixture.
                isValid = CanFixturesExistsInSameLoad(addNewGraphicalFixtureAssignmentCommand.Fixture, addNewGraphicalFixtureAssignmentCommand.FixtureAssignment.AssignedFixture);
            }
            return isValid;
        }

        /// <summary>
        /// A target leg with no assignments passes; otherwise its first assignment supplies the
        /// fixture it is compared with.
        /// </summary>
        private bool ValidateMerge(SwitchLeg target, FixtureAssignment fixtureAssignmentToMove)
        {
            var firstTargetAssignment = target.GetFixtureAssignments().FirstOrDefault();
            var isValid = firstTargetAssignment == null || CanFixturesExistsInSameLoad(fixtureAssignmentToMove.AssignedFixture, firstTargetAssignment.AssignedFixture);
            return isValid;
        }

        /// <summary>
        /// The verdict comes from IsValidForMergingInLoad. For differences "Dimming range" and
        /// "Soft start", the token becomes "1. Dimming range" and "2. Soft start" on separate
        /// lines. When there are no differences, the token is left unchanged.
        /// </summary>
        private bool CanFixturesExistsInSameLoad(Fixture fixture1, Fixture fixture2)
        {
            var isValid = fixture1.IsValidForMergingInLoad(fixture2, out var differentProperties);
            if (differentProperties.Any())
            {
                tokenReplacementValues = new object[] { string.Join(Environment.NewLine, differentProperties.Select((property, index) => $"{index + 1}. {property}")) };
            }
            return isValid;
        }
    }
}
