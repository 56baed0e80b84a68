/*
 * Guards fixture loads against mixed wiring-control types and disallowed stacking through two
 * paths. One path checks a proposed property value: a fixture's load type, family, ballast
 * interface or another dimension, a group's load type, or the fixture being put into an
 * assignment. The other path checks a command, such as adding, assigning, merging, moving, pasting
 * or replacing fixtures, against its target. Both paths end in a few shared checks. These compare
 * a fixture's would-be wiring-control type with the other fixtures in each load it sits in, test
 * whether a switch leg supports mixing and a fixture allows multiples, and compare the first
 * fixtures of two switch legs. No state is kept between calls beyond the settings fixed at
 * creation.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Instances are built only through the static Create methods, because both constructors are
    /// private.
    /// </summary>
    internal class OnlySameWiringControlTypesCanBeMergedInLoad : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Command-based form: it carries no property name, so the command overload of ValidateRule
        /// is the one that can act on it.
        /// </summary>
        private OnlySameWiringControlTypesCanBeMergedInLoad(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set the same error code, so every failure of this rule is reported
            // as a wiring-control-type conflict.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadAndFixtures_CannotBeDifferentWCTypes;
        }

        /// <summary>
        /// Property-based form: the property name given here becomes the PropertyName that the
        /// property-value overload switches on.
        /// </summary>
        private OnlySameWiringControlTypesCanBeMergedInLoad(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.LoadAndFixtures_CannotBeDifferentWCTypes;
        }

        #endregion

        #region Create

        public static OnlySameWiringControlTypesCanBeMergedInLoad Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new OnlySameWiringControlTypesCanBeMergedInLoad(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static OnlySameWiringControlTypesCanBeMergedInLoad Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new OnlySameWiringControlTypesCanBeMergedInLoad(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Checks a pending property change on target. The meaning of propertyValue depends on the
        /// target type and PropertyName, and any case not matched below passes.
        /// </summary>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool passed = true;

            // For an assignment, the value is the fixture about to be placed in it; a null fixture
            // passes inside CanAssignFixture.
            if (target is FixtureAssignment fixtureAssignment)
            {
                Fixture fixture = (Fixture)propertyValue;
                passed = CanAssignFixture(fixture, fixtureAssignment);
            }

            else if (target is FixtureGroup fixtureGroup && PropertyName == "LoadType")
            {
                LoadType loadTypeToSet = (LoadType)propertyValue;
                // White-tunable groups hold colour-tuning and intensity fixtures that need
                // different load types, so each kind is checked against its own type.
                if (fixtureGroup.IsWhiteTunableFixtureGroup)
                {
                    if (!ValidateWhiteTuningFixtureGroup(fixtureGroup, loadTypeToSet))
                        return false;
                }
                else
                {
                    // A plain group passes only if every assigned fixture could take the new load
                    // type without clashing in its loads; a group with no fixtures passes.
                    passed = fixtureGroup.ObservableAssignedFixtures.All(fix => ValidateFixtureWithNewLoadType(loadTypeToSet, fix));
                }
            }
            else if (target is Fixture fixture)
            {
                // These stay null unless a case below finds a load-type or family dimension that
                // the change would also alter. The checks after the switch then run on whatever
                // was found.
                FixtureDimension loadDimensionToCheck = null;
                FixtureDimension familyDimensionToCheck = null;
                switch (PropertyName)
                {
                    case "LoadType":
                        passed = ValidateFixtureWithNewLoadType((LoadType)propertyValue, fixture);
                        break;

                    case "BallastInterface":
                        ModelInfo modelInfo = (ModelInfo)propertyValue;
                        // The new ballast interface matters only if some switch leg holding this
                        // fixture is a multiple-fixture load. In that case the fixture's current
                        // load type and the new model must still allow a multiple quantity.
                        passed = fixture.GetAllFixtureAssignments().Any(fa => ((SwitchLeg)fa.BelridorParent).IsMultipleFixtureLoad) ? Fixture.CanAllowMultipleFixtureQuantity(fixture.LoadType, modelInfo) : true;
                        break;

                    case "FixtureLoadType":
                        //The fixture load type corresponds to a FixtureDimension.  These FixtureDimensions actually house the load type ID and probably should
                        //be refactored as such.  So, let's pull out the corresponding LoadType for this FixtureDimension.
                        loadDimensionToCheck = propertyValue as FixtureDimension;
                        // Changing the load-type dimension may force a family change too, so that
                        // dependent family is picked up for the family check below.
                        familyDimensionToCheck = fixture.GetDependentDimensionsThatNeedChange(loadDimensionToCheck).FirstOrDefault(dim => dim.GetDimensionType() == FixtureDimensionType.Family);
                        break;

                    case "Family":
                        familyDimensionToCheck = propertyValue as FixtureDimension;
                        // The reverse case: a family change may drag a load-type dimension with
                        // it, which then gets the wiring check.
                        loadDimensionToCheck = fixture.GetDependentDimensionsThatNeedChange(familyDimensionToCheck).FirstOrDefault(dim => dim.GetDimensionType() == FixtureDimensionType.LoadType);
                        break;

                    case "LampType":
                    case "DefaultControls":
                    case "Size":
                    case "Lens":
                    case "MountingType":
                    case "Options":
                    case "Wattage":
                    case "Lamps":
                    case "FixtureType":
                        // If any of the settings that could result in a change of load type occur, determine
                        // if the new LoadType should be validated.
                        var propertyFixtureDimension = propertyValue as FixtureDimension;
                        //The fixture load type corresponds to a FixtureDimension.  These FixtureDimensions actually house the load type ID and probably should
                        //be refactored as such.  So, let's pull out the corresponding LoadType for this FixtureDimension.
                        loadDimensionToCheck = fixture.GetDependentDimensionsThatNeedChange(propertyFixtureDimension).FirstOrDefault(dim => dim.GetDimensionType() == FixtureDimensionType.LoadType);
                        // Any of these dimensions can cascade into both a new load type and a new
                        // family. Both dependents are looked up and checked after the switch.
                        familyDimensionToCheck = fixture.GetDependentDimensionsThatNeedChange(propertyFixtureDimension).FirstOrDefault(dim => dim.GetDimensionType() == FixtureDimensionType.Family);
                        break;

                    // The cast assumes the fixture's current load-type properties are Oblania
                    // lighting properties whenever this property is edited.
                    case "FixtureProductType": // Only used when the pick list with two selections appears
                        // This occurs when a oblania driver is changing lamp drivers, or when a Smart LED goes from A/B to LV or vice versa
                        LoadType newLoadType = ((OblaniaLightingLoadTypeProperties)fixture.CurrentLoadTypeProperties).GetNewLoadType((SmartLampFixtureType)propertyValue);
                        // Only in case of A/B where we have a question can NewLoadType be not None.
                        if ((newLoadType != LoadType.None) && (newLoadType != fixture.LoadType))
                        {
                            // A None result or an unchanged load type means the wiring-control
                            // type cannot change, so nothing is checked.
                            passed = ValidateFixtureWithNewLoadType(newLoadType, fixture);
                        }
                        break;
                }
                // The dimension's ID is read as a LoadType value. This check runs only if the case
                // itself passed, so the first failure stands.
                if (passed && loadDimensionToCheck != null)
                {
                    passed = ValidateFixtureWithNewLoadType((LoadType)((FixtureLoadType)loadDimensionToCheck).ID, fixture);
                }

                // The family check runs last and only when every earlier check passed.
                if (passed && familyDimensionToCheck != null)
                {
                    passed = ValidateFixtureWithNewFamily(familyDimensionToCheck, fixture);
                }
            }

            return passed;
        }

        /// <summary>
        /// Splits the group's fixtures by their current load type and rechecks each subset through
        /// ValidateRule. That method is reached only when PropertyName is "LoadType", so each call
        /// lands in the Fixture "LoadType" case.
        /// </summary>
        private bool ValidateWhiteTuningFixtureGroup(FixtureGroup fixtureGroup, LoadType loadTypeToSet)
        {
            LoadType colorTuningLoadType;
            LoadType intensityLoadType;
            bool passed = true;

            // Fills both load types that the group's colour-tuning and intensity fixtures would
            // take under loadTypeToSet.
            FixtureGroup.GetLoadTypesForWhiteTuningFixtureGroupForGivenLoadType(loadTypeToSet, out colorTuningLoadType,
                                                                                out intensityLoadType);
            // Validate the color tuning fixtures first
            passed =
                fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsColorTempLoad()).All(
                    fixture => ValidateRule(fixture, colorTuningLoadType));
            // Intensity fixtures are checked only when all colour-tuning fixtures passed.
            if (passed)
            {
                passed =
                    fixtureGroup.GetAssignedFixtures().Where(fix => fix.LoadType.IsIntensityLoadTypeForWhiteTune()).All(
                        fixture => ValidateRule(fixture, intensityLoadType));
            }
            return passed;
        }

        /// <summary>
        /// Checks a command before it runs against target. Unmatched combinations of command and
        /// target pass.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool passed = true;
            if (target is SwitchLeg switchLeg)
            {
                if (command is AddNewChildCommand)
                {
                    // Adding a child to a switch leg is allowed when the leg is empty or it
                    // supports mixing fixtures in one load.
                    passed = switchLeg.ChildFixtureAssignments.Count == 0 || switchLeg.SupportMixingFixturesInLoad;
                }
                else if (command is AssignFixtureGroupCommand assignsLoadCommand)
                {
                    FixtureGroup fixtureGroup = (FixtureGroup)assignsLoadCommand.Child;

                    // A group of Unknown type may be assigned only to a switch leg holding at most
                    // one fixture assignment; any known group type passes.
                    passed = (fixtureGroup.FixtureGroupType != FixtureGroupType.Unknown) || (switchLeg.GetFixtureAssignments().Count <= 1);
                }
                else if (command is MergeLoadCommand mergeLoadCommand)
                {
                    SwitchLeg targetSwitchLeg = (SwitchLeg)target;
                    SwitchLeg sourceSwitchLeg = mergeLoadCommand.Source;
                    // For case of paste from different types of control to Position Only load and switchleg has multiple fixtures
                    passed = IsSameWiringControlType(targetSwitchLeg, sourceSwitchLeg);
                }
                else if (command is MoveChildCommand moveChildCommand)
                {
                    FixtureAssignment fixtureAssignment = moveChildCommand.Child as FixtureAssignment;
                    // Moving an assignment into a switch leg uses the same stacking and wiring
                    // rules as adding a fixture graphically.
                    passed = CanAddFixtureAssignmentWithGivenFixture(switchLeg, fixtureAssignment.AssignedFixture);
                }
            }
            else if (command is MergeSwitchLegGroupCommand mergeSwitchLegGroupCommand)
            {
                // Switch legs in the two groups are paired by position: the i-th target leg is
                // compared with the i-th source leg. The first mismatching pair rejects the merge.
                IEnumerable<SwitchLeg> targetSwitchlegGroup = ((SwitchLegGroup)target).GetAssociatedSwitchLegs();
                IEnumerable<SwitchLeg> sourceSwitchlegGroup = mergeSwitchLegGroupCommand.Source.GetAssociatedSwitchLegs();

                for (int i = 0; i < targetSwitchlegGroup.Count(); i++)
                {
                    SwitchLeg targetSwitchLeg = targetSwitchlegGroup.ElementAt(i);
                    SwitchLeg sourceSwitchLeg = sourceSwitchlegGroup.ElementAt(i);

                    if (!IsSameWiringControlType(targetSwitchLeg, sourceSwitchLeg))
                    {
                        return false;
                    }
                }
            }

            else if (target is Fixture && command is AssignItemCommand assignFixtureCommand)
            {
                FixtureAssignment fixtureAssignment = assignFixtureCommand.Child as FixtureAssignment;
                Fixture fixture = (Fixture)target;
                // An assign command whose child is not a FixtureAssignment passes; otherwise the
                // target fixture is tested against that assignment's load.
                passed = fixtureAssignment == null || CanAssignFixture(fixture, fixtureAssignment);
            }
            else if (target is GraphicalSheet)
            {
                if (command is AddNewGraphicalFixtureAssignmentCommand addNewGraphicalFixtureAssignmentCommand && addNewGraphicalFixtureAssignmentCommand.FixtureAssignment != null)
                {
                    // The new assignment's ancestor switch leg is the load that would receive the
                    // fixture.
                    var ancestorSwitchLeg = (SwitchLeg)addNewGraphicalFixtureAssignmentCommand.FixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg);
                    passed = CanAddFixtureAssignmentWithGivenFixture(ancestorSwitchLeg, addNewGraphicalFixtureAssignmentCommand.Fixture);
                }
                else if (command is PasteCommand pasteCommand && pasteCommand.SourceParent is SwitchLeg)
                {
                    SwitchLeg sourceParentSwitchLeg = (SwitchLeg)pasteCommand.SourceParent;
                    // Pasting from a switch leg returns at once. It passes only if that source leg
                    // is empty or supports mixing.
                    return sourceParentSwitchLeg.ChildFixtureAssignments.Count == 0 || sourceParentSwitchLeg.SupportMixingFixturesInLoad;
                }
            }
            else if (target is Zone && command is UpdateAssignedFixtureCommand updateAssignedFixtureCommand)
            {
                Zone targetZone = (Zone)target;

                // We only want to perform wiring control type check when trying to change the fixture in a LED zone or graphical sheet
                // Otherwise, one can switch Driver types
                if (updateAssignedFixtureCommand.FixtureAssignmentsToUpdate.GroupBy(fa => (SwitchLeg)fa.BelridorParent).Any(
                                                                                        groupedFAsBasedOnSwl => targetZone.ShouldCreateNewSwlWhileReplaceFixture(groupedFAsBasedOnSwl.Key, groupedFAsBasedOnSwl, updateAssignedFixtureCommand.NewFixtureObject)))
                {
                    passed = false;
                }
            }
            else if (target is FixtureGroup && command is UpdateWhiteTuningFixtureGroupDataCommand)
            {
                WhiteTuningFixtureGroupData whiteTuningData =
                    ((UpdateWhiteTuningFixtureGroupDataCommand)command).WhiteTuningFixtureGroupData;
                foreach (Fixture fixture in ((FixtureGroup)target).GetAssignedFixtures())
                {
                    // Each fixture's new load type comes from the white-tuning data entry for its
                    // white-tune fixture type. The loop stops at the first fixture that would
                    // clash.
                    passed = ValidateFixtureWithNewLoadType(whiteTuningData[fixture.GetWhiteTuneFixtureType()].LoadType, fixture);

                    if (!passed)
                    {
                        break;
                    }
                }
            }
            return passed;
        }

        /// <summary>
        /// Reads each leg's wiring-control type from its first fixture assignment only. The types
        /// matter only when the source brings some fixture the target lacks: merging identical
        /// fixture sets always passes.
        /// </summary>
        private static bool IsSameWiringControlType(SwitchLeg targetSwitchLeg, SwitchLeg sourceSwitchLeg)
        {
            bool passed = true;

            // A leg with no fixture assignments has no wiring-control type to compare against
            if (targetSwitchLeg.GetFixtureAssignments().Count == 0 || sourceSwitchLeg.GetFixtureAssignments().Count == 0)
            {
                return passed;
            }

            // if a switchLeg contains fixtures with differnt wiring control types - these should not be mergeable
            WiringControlType targetWiringControlType = targetSwitchLeg.GetFixtureAssignments().First().AssignedFixture.WiringControlType;
            WiringControlType sourceWiringControlType = sourceSwitchLeg.GetFixtureAssignments().First().AssignedFixture.WiringControlType;

            if (sourceSwitchLeg.AssignedFixture.Any(fix => !targetSwitchLeg.AssignedFixture.Contains(fix)))
            {
                // Such a merge needs a target that supports mixing fixtures and matching
                // first-fixture wiring-control types.
                passed = targetSwitchLeg.SupportMixingFixturesInLoad && targetWiringControlType.Equals(sourceWiringControlType);
            }

            return passed;
        }

        /// <summary>
        /// An empty switch leg takes any fixture. Otherwise the switch leg must support mixing, and
        /// the fixture must allow multiples and must not be a stairwell fixture. Its wiring-control
        /// type must also equal that of the leg's first assigned fixture.
        /// </summary>
        private bool CanAddFixtureAssignmentWithGivenFixture(SwitchLeg switchleg, Fixture fixture)
        {
            return switchleg.GetFixtureAssignments().Count == 0 ||
                (switchleg.SupportMixingFixturesInLoad &&
                fixture.CanAllowMultipleFixtures &&
                !fixture.IsStairwellFixture &&
                switchleg.GetFixtureAssignments().First().AssignedFixture.WiringControlType == fixture.WiringControlType);
        }

        /// <summary>
        /// Example: a load holds A (currently assigned here) and B, and C is proposed. The other
        /// fixtures are {B}, so C must allow multiples, must not be a stairwell fixture, and must
        /// match B's wiring-control type.
        /// </summary>
        private bool CanAssignFixture(Fixture fixture, FixtureAssignment fixtureAssignment)
        {
            bool passed = true;
            if (fixture != null)
            {
                // A deferred query that leaves out the fixture being replaced; it is evaluated
                // again by Any and by All below.
                IEnumerable<Fixture> fixturesAssociatedWithLoad = ((IZonable)fixtureAssignment.BelridorParent).GetAssociatedFixtures().Where(f => f != fixtureAssignment.AssignedFixture);
                // When the load has no other fixtures, any fixture may be placed and the wiring
                // comparison below passes trivially.
                passed = !fixturesAssociatedWithLoad.Any() || (fixture.CanAllowMultipleFixtures && !fixture.IsStairwellFixture);
                if (passed)
                {
                    passed = fixturesAssociatedWithLoad.All(f => f.WiringControlType == fixture.WiringControlType);
                }
            }
            return passed;
        }

        private static bool ValidateFixtureWithNewLoadType(LoadType loadType, Fixture fixture)
        {
            bool passed = true;
            // Maps the proposed load type to its wiring-control type through the shared
            // LoadTypeReference instance.
            WiringControlType newWiringControlType = LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(loadType);
            // Groups the fixture's assignments by parent load. Parents that are not IZonable fall
            // under a null key and are skipped below.
            IEnumerable<IGrouping<IZonable, FixtureAssignment>> linkedZoneGroups = fixture.GetAllFixtureAssignments().GroupBy(fa => fa.BelridorParent as IZonable);
            foreach(IGrouping<IZonable, FixtureAssignment> linkedZoneGroup in linkedZoneGroups)
            {
                if (linkedZoneGroup.Key != null)
                {
                    // Only the first other fixture in the load is sampled; a load holding just
                    // this fixture leaves passed unchanged.
                    Fixture otherFixtureInSwitchLeg = linkedZoneGroup.Key.GetAssociatedFixtures().FirstOrDefault(f => f != fixture);
                    if (otherFixtureInSwitchLeg != null)
                    {
                        // The other fixture's wiring-control type is derived from its load type,
                        // in the same way as the new value, rather than read from its
                        // WiringControlType property.
                        var otherFixtureInSwitchLegWiringControl = LoadTypeReference.Instance.GetWiringControlTypeForGivenLoadType(
                            otherFixtureInSwitchLeg.LoadType);
                        passed = passed && otherFixtureInSwitchLegWiringControl == newWiringControlType;
                    }
                }
            }

            return passed;
        }

        /// <summary>
        /// Only a switch to the Stairwell family is checked; fixtures that are already stairwell
        /// fixtures, and any other family, pass.
        /// </summary>
        private bool ValidateFixtureWithNewFamily(FixtureDimension changingFamilyDimension, Fixture fixture)
        {
            bool passed = true;

            // For stairwell families, we do not want to validate.  The Fixture FamilyChanged handler will
            // perform a fixture type replacement, so we won't need to validate.
            if (!fixture.IsStairwellFixture && changingFamilyDimension == FixtureFamily.Stairwell)
            {
                // This will fire for any fixture in any switch leg that has multiple fixtures,
                // regardless if it is the stairwell fixture or not
                foreach (var assignment in fixture.GetAllFixtureAssignments())
                {
                    // Each parent is cast to SwitchLeg. One leg with more than one assignment
                    // rejects the change, whichever fixture in it is the stairwell one.
                    SwitchLeg switchLeg = (SwitchLeg)assignment.BelridorParent;
                    if (switchLeg.GetFixtureAssignments().Count > 1)
                    {
                        passed = false;
                        break;
                    }
                }
            }

            return passed;
        }

        #endregion
    }
}
