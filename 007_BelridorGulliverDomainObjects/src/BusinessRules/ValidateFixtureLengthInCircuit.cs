/*
 * Checks whether the summed length of linear fixtures on a switch leg stays within what
 * OblaniaCircuitValidator accepts. It runs both when a property of a Fixture or FixtureAssignment is
 * about to change and when a move, merge, replace, add or paste command is about to run. Each path
 * builds a list of lengths, usually NumberOfFixtures times FixtureSize, with the pending value put
 * in place of the current one, and skips assignments whose FixtureSize is Int32.MaxValue. The list
 * goes to one of two IsFixtureLengthValid overloads. The overload that also takes lens styles
 * rewrites the inherited error message key and token values on failure, while the static one only
 * reports pass or fail.
 */
#nullable disable

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.GuiFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.CyteMex;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Gulliver.DomainObjects.Preferences;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.CoreInfrastructure;

    /// <summary>
    /// A pre-validation rule, so every check works on the state before the edit and has to put the
    /// pending value in by hand instead of reading it from the model.
    /// </summary>
    internal class ValidateFixtureLengthInCircuit : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Keeps the key given at construction, because IsFixtureLengthValid with lens styles
        /// overwrites the inherited errorMessageStringKey with a lens-specific key and needs this
        /// copy to restore it for lens styles it has no key for.
        /// </summary>
        private readonly I18NStringKey defaultErrorMessageStringKey;

        /// <summary>
        /// Command-bound constructor, reached through the Create overload that takes a command
        /// type; it passes commandType before domainObjectType to the base, the reverse of the
        /// order in its own signature.
        /// </summary>
        private ValidateFixtureLengthInCircuit(Type domainObjectType,
                                               Type commandType,
                                               I18NStringKey errorMessageStringKey,
                                               BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Stored before any validation runs, so the default case in IsFixtureLengthValid
            // always has a key to fall back to.
            this.defaultErrorMessageStringKey = errorMessageStringKey;
            // Assigned to a member inherited from the base class; both constructors set the same
            // code, so which constructor was used never changes the reported code.
            this.businessRulesErrorCodeEnum = businessRulesErrorCodeEnum;
        }

        /// <summary>
        /// Property-bound constructor; the rule built this way is checked through
        /// ValidateRule(IDomainObject, Object), which branches on PropertyName.
        /// </summary>
        private ValidateFixtureLengthInCircuit(Type domainObjectType,
                                               string propertyName,
                                               I18NStringKey errorMessageStringKey,
                                               BusinessRulesErrorCodeEnum businessRulesErrorCodeEnum)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Same reason as in the command-bound constructor: the original key must survive later
            // rewrites of errorMessageStringKey.
            this.defaultErrorMessageStringKey = errorMessageStringKey;
            // The error code is fixed by the factory methods, never by the caller.
            this.businessRulesErrorCodeEnum = businessRulesErrorCodeEnum;
        }

        /// <summary>
        /// Creates an instance of <see cref="ValidateFixtureLengthInCircuit"/> rule. 
        /// </summary>
        /// <param name="domainObjectType"> The domain object type. </param>
        /// <param name="propertyName"> The property name. </param>
        /// <param name="errorMessageStringKey"> The <see cref="I18NStringKey"/> for the error message for this rule, 
        ///                                      when this rule evaluates to <c>false</c>. </param>
        /// <returns> An instance of <see cref="ValidateFixtureLengthInCircuit"/> rule. </returns>
        public static ValidateFixtureLengthInCircuit Create(Type domainObjectType,
                                                            String propertyName,
                                                            I18NStringKey errorMessageStringKey)
        {
            // Both factories pin BR_ValidateFixtureLength, so callers only choose the binding
            // (property or command) and the default message key.
            return new ValidateFixtureLengthInCircuit(domainObjectType,
                                                      propertyName,
                                                      errorMessageStringKey,
                                                      BusinessRulesErrorCodeEnum.BR_ValidateFixtureLength);
        }

        /// <summary>
        /// Creates an instance of <see cref="ValidateFixtureLengthInCircuit"/> rule. 
        /// </summary>
        /// <param name="domainObjectType"> The domain object type. </param>
        /// <param name="commandType"> The command type.</param>
        /// <param name="errorMessageStringKey"> The <see cref="I18NStringKey"/> for the error message for this rule, 
        ///                                      when this rule evaluates to <c>false</c>. </param>
        /// <returns> An instance of <see cref="ValidateFixtureLengthInCircuit"/> rule. </returns>
        public static ValidateFixtureLengthInCircuit Create(Type domainObjectType,
                                                            Type commandType,
                                                            I18NStringKey errorMessageStringKey)
        {
            // Command-bound variant; the command handled is later told apart by type tests in
            // ValidateRule(ICommand, IDomainObject).
            return new ValidateFixtureLengthInCircuit(domainObjectType,
                                                      commandType,
                                                      errorMessageStringKey,
                                                      BusinessRulesErrorCodeEnum.BR_ValidateFixtureLength);
        }

        /// <summary>
        /// The rule determination method.
        /// </summary>
        /// <param name="target"> The target domain object. </param>
        /// <param name="propertyValue"> The value of the property to be checked for. </param>
        /// <returns> <c> True </c> if the rule passes, <c> false </c> otherwise. </returns>
        protected override bool ValidateRule(IDomainObject target, Object propertyValue)
        {
            // Starts as true, so any target or property this method does not recognise passes.
            bool ruleEvaluationResult = true;
            Fixture fixture = target as Fixture;
            // A Fixture with no assignments sits on no switch leg, so nothing can exceed a limit;
            // such a Fixture falls into the else branch, where the FixtureAssignment cast yields
            // null and the result stays true.
            if (fixture != null
                && fixture.GetAllFixtureAssignments().Any())
            {
                // A Fixture edit can change the length of many switch legs at once, so it is
                // handled separately from a single assignment edit.
                ruleEvaluationResult = this.ValidateOnFixturePropertyChange(fixture, propertyValue);
            }
            else
            {
                // Here the edit concerns one assignment, and only its own switch leg can be
                // affected.
                var fixtureAssignment = target as FixtureAssignment;
                // Only assignments whose current fixture load type passes IsOblaniaLinear are
                // checked; for other load types the rule passes without looking at lengths.
                if (fixtureAssignment != null
                    && DoesFixtureSupportsLength(fixtureAssignment.AssignedFixture.LoadType))
                {
                    // Start from the assignment's current count and size; at most one of them is
                    // then replaced by the pending value, depending on which property the rule is
                    // bound to.
                    uint numberOfFixtures = fixtureAssignment.NumberOfFixtures;
                    // Despite its name this holds the size of one fixture, not the assignment's
                    // total; the total is formed at the Add below.
                    uint totalFixtureSize = (UInt32)fixtureAssignment.AssignedFixture.FixtureSize;
                    if (this.PropertyName == "NumberOfFixtures")
                    {
                        // The pending value arrives as an object, so it is converted; for example
                        // a pending 5 with FixtureSize 4 makes this assignment contribute 20.
                        numberOfFixtures = Convert.ToUInt32(propertyValue);
                    }
                    else if (this.PropertyName == "AssignedFixture")
                    {
                        // A pending fixture swap keeps the current count but takes the new
                        // fixture's size.
                        totalFixtureSize = (uint)((Fixture)propertyValue).FixtureSize;
                    }

                    // An assignment whose size is Int32.MaxValue is not checked at all, the same
                    // value the sibling filter below uses to leave assignments out of sums.
                    if (totalFixtureSize != Int32.MaxValue)
                    {
                        // One entry per assignment, not a running total, because the validator
                        // receives the separate lengths.
                        var fixtureLengths = new List<uint>();
                        // Collects the lengths of the other assignments on the same parent switch
                        // leg, leaving this one out so its pending length is not counted twice.
                        // For example, siblings 2×4 and 1×6 give {8, 6}.
                        fixtureLengths.AddRange(((SwitchLeg)fixtureAssignment.BelridorParent)
                                                                           .GetFixtureAssignments()
                                                                           .Where(fa => fa != fixtureAssignment &&
                                                                            fa.AssignedFixture.FixtureSize != Int32.MaxValue)
                                                                           .Select(fa => fa.NumberOfFixtures * (uint)fa.AssignedFixture.FixtureSize));
                        // Adds this assignment's pending length; with 3 fixtures of size 6 the
                        // example list becomes {8, 6, 18}.
                        fixtureLengths.Add(numberOfFixtures * totalFixtureSize);

                        // Uses the static overload, so a failure here keeps the current error
                        // message key and token values.
                        ruleEvaluationResult = IsFixtureLengthValid(fixtureLengths);
                    }
                }
            }

            return ruleEvaluationResult;
        }

        /// <summary>
        /// The rule determination method.
        /// </summary>
        /// <param name="command"> The command to be evaluated for the rule </param>
        /// <param name="target"> The target domain object. </param>
        /// <returns> <c> True </c> if the rule passes, <c> false </c> otherwise. </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Commands this method does not recognise pass.
            bool ruleEvaluationResult = true;
            // Shared by the add and paste branches, each of which fills it with its own lengths.
            var fixtureSizes = new List<uint>();
            // For a move the target is the destination switch leg, and the moved assignment is the
            // second element of the command's parameter array.
            if (command is MoveChildCommand)
            {
                ruleEvaluationResult = ValidateAddFixtureAssignments((SwitchLeg)target,
                                                                     new List<FixtureAssignment>() { ((object[])command.CommandParameters)[1] as FixtureAssignment });
            }
            else if (command is MergeLoadCommand)
            {
                // For a merge the target switch leg receives every assignment of the switch leg in
                // the second command parameter, so all of them are checked together with the
                // target's existing ones.
                var moveSwitchLeg = (SwitchLeg)target;
                ruleEvaluationResult = ValidateAddFixtureAssignments(moveSwitchLeg,
                                                                     ((SwitchLeg)((object[])command.CommandParameters)[1]).GetFixtureAssignments());
            }
            else if (command is UpdateAssignedFixtureCommand updateAssignedFixtureCommand)
            {
                // Replacing the fixture on assignments or graphical objects is delegated, because
                // the replacement may touch a whole switch leg or only part of it.
                ruleEvaluationResult = ValidateReplaceFixture(updateAssignedFixtureCommand);
            }
            else if (command is UpdateMultiZoneFixtureAssignmentCommand updateMultiZoneFixtureAssignmentCommand)
            {
                // Only a new fixture whose load type passes IsOblaniaLinear is checked; any other
                // replacement passes.
                if (updateMultiZoneFixtureAssignmentCommand.NewFixtureObject is Fixture newFixture
                    && DoesFixtureSupportsLength(newFixture.LoadType))
                {
                    // A multi-zone update can assign different fixtures per switch leg, so only
                    // the switch legs that GetNewFixture says will receive this particular fixture
                    // are kept.
                    var switchLegsInCommand = updateMultiZoneFixtureAssignmentCommand.FixtureAssignmentsToUpdate
                                                                                     .Select(fixtureAssignment => (SwitchLeg)fixtureAssignment.BelridorParent)
                                                                                     .Where(swl => newFixture.Equals(updateMultiZoneFixtureAssignmentCommand.GetNewFixture(swl)))
                                                                                     .ToList();
                    // Every kept switch leg is checked as if all its fixtures took the new size.
                    ruleEvaluationResult = ValidateReplaceFixtureForSwitchLegs(switchLegsInCommand, newFixture, (uint)newFixture.FixtureSize);
                }
            }
            else if (command is AddNewGraphicalFixtureAssignmentCommand addNewGraphicalFixtureAssignmentCommand)
            {
                // The command is valid if the fixture is not a Oblania Fixture, OR if the length by itself is good.

                if (addNewGraphicalFixtureAssignmentCommand.FixtureAssignment != null &&
                     DoesFixtureSupportsLength(addNewGraphicalFixtureAssignmentCommand.FixtureAssignment.AssignedFixture.LoadType) &&
                     addNewGraphicalFixtureAssignmentCommand.Fixture.FixtureSize != Int32.MaxValue)
                {

                    // The ancestor of type Circuit is cast to SwitchLeg, so the new fixture is
                    // checked against all assignments already on that switch leg.
                    IEnumerable<FixtureAssignment> fixtureAssignmentsInCircuit = ((SwitchLeg)addNewGraphicalFixtureAssignmentCommand.FixtureAssignment.GetAncestorObject(ObjectType.SwitchLeg)).GetFixtureAssignments();
                    // Existing assignments contribute count times size, leaving out those sized
                    // Int32.MaxValue.
                    fixtureSizes.AddRange(fixtureAssignmentsInCircuit
                                                .Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue)
                                                .Select(fa => fa.NumberOfFixtures * (uint)fa.AssignedFixture.FixtureSize));
                    // The new graphical assignment adds one fixture of the command's Fixture size,
                    // not a count times size.
                    fixtureSizes.Add((uint)addNewGraphicalFixtureAssignmentCommand.Fixture.FixtureSize);
                    // The lens styles already on the switch leg set which maximum length applies.
                    IEnumerable<OblaniaLightBarLensStyle> oblaniaLightBarLensStyles = this.GetAllUniqueLensStylesFromFixtureAssignment(fixtureAssignmentsInCircuit);
                    if (!oblaniaLightBarLensStyles.Contains(addNewGraphicalFixtureAssignmentCommand.Fixture.OblaniaLightBarLensStyle))
                    {
                        // The new fixture's lens style is added only when missing, keeping the set
                        // free of duplicates; for example {Standard} plus LinearNarrow becomes
                        // {Standard, LinearNarrow}.
                        oblaniaLightBarLensStyles = oblaniaLightBarLensStyles.Concat(new OblaniaLightBarLensStyle[] { addNewGraphicalFixtureAssignmentCommand.Fixture.OblaniaLightBarLensStyle });
                    }
                    // The lens-aware overload is used so a failure reports the maximum valid
                    // length for the lens styles involved.
                    ruleEvaluationResult = this.IsFixtureLengthValid(fixtureSizes, oblaniaLightBarLensStyles);
                }
            }
            else if (command is PasteCommand pasteCommand)
            {
                //Paste is validated when it is for a Oblania fixture AND when the source is a Switch Leg that contains a 
                //Oblania fixture, or when source is a Zone that contains Switch Legs, at least one of which contains a Oblania fixture.

                var pasteOptions = ClipboardContext.Instance.Options;

                // During a canvas paste the source is a single graphical fixture assignment, and
                // the clipboard cache maps its domain object to the assignment to check against.
                if (PasteTypesExtensionMethods.IsCanvasViewCopyPasteInProgress())
                {
                    var gfa = pasteCommand.Source as GraphicalFixtureAssignment;
                    if (gfa != null
                        && DoesFixtureSupportsLength(gfa.AssociatedFixture.LoadType)
                        && ClipboardContext.Instance.Cache.ContainsKey(gfa.AssociatedDomainObject)
                        && gfa.AssociatedFixture.FixtureSize != Int32.MaxValue)
                    {
                        // The cached value is an assignment whose ParentList holds the assignments
                        // the pasted fixture would join.
                        var fixtureAssignment = (FixtureAssignment)ClipboardContext.Instance.Cache[gfa.AssociatedDomainObject];
                        // Sums the whole parent list, leaving out assignments sized
                        // Int32.MaxValue, as the base to which the pasted fixture is added.
                        fixtureSizes.AddRange(((FixtureAssignmentList)fixtureAssignment.ParentList)
                                                                     .Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue)
                                                                     .Select(fa => fa.NumberOfFixtures * (UInt32)fa.AssignedFixture.FixtureSize));
                        // The pasted graphical object adds one fixture's size.
                        fixtureSizes.Add((UInt32)gfa.AssociatedFixture.FixtureSize);
                        ruleEvaluationResult = IsFixtureLengthValid(fixtureSizes);
                        // Returns at once so the switch leg and zone checks below do not run again
                        // on the same paste.
                        return ruleEvaluationResult;
                    }
                }

                // A pasted switch leg is checked on its own graphical fixture assignments, as the
                // switch leg that will be created from them.
                if (pasteCommand.Source is SwitchLeg)
                {
                    ruleEvaluationResult = CanCopyPaste(((SwitchLeg)pasteCommand.Source).GetAssignedGraphicalObjects()
                                                                                        .OfType<GraphicalFixtureAssignment>());
                }
                else if (pasteCommand.Source is Zone zone)
                {
                    // A zone can hold objects other than switch legs, so only the switch legs are
                    // taken.
                    var switchLegs = zone.GetAssignedZonables().OfType<SwitchLeg>();
                    // A zone without switch legs passes, and otherwise the zone passes only when
                    // every one of its switch legs passes CanCopyPaste; one failing switch leg
                    // blocks the paste.
                    ruleEvaluationResult = !switchLegs.Any() || switchLegs.All(swl =>
                    {
                        var result = CanCopyPaste(swl.GetAssignedGraphicalObjects().OfType<GraphicalFixtureAssignment>());
                        return result;
                    });
                }

            }

            return ruleEvaluationResult;
        }

        /// <summary>
        /// The single place deciding whether length limits apply to a load type; every path tests
        /// through it.
        /// </summary>
        private static bool DoesFixtureSupportsLength(LoadType loadType)
        {
            return loadType.IsOblaniaLinear();
        }

        /// <summary>
        /// Lengths are checked only when at least one graphical assignment has a load type that
        /// passes IsOblaniaLinear; with none, or with an empty sequence, the result is true.
        /// </summary>
        private static bool CanCopyPaste(IEnumerable<GraphicalFixtureAssignment> gfasToClone)
        {
            var ruleEvaluationResult = true;
            var hasOblaniaFixture = gfasToClone.Any(gfa => DoesFixtureSupportsLength(gfa.AssociatedFixture.LoadType));
            if (hasOblaniaFixture)
            {
                var fixtureLengths = new List<uint>();
                // Assignments sized Int32.MaxValue add nothing to the list.
                gfasToClone.ForEach(gfa =>
                                    {
                                        if (gfa.AssociatedFixture.FixtureSize != Int32.MaxValue)
                                        {
                                            // A new-style assignment stands for one fixture, so it
                                            // adds the size once; an older-style one adds
                                            // NumberOfFixtures times the size, for example 3×4 =
                                            // 12.
                                            if (gfa.IsNewStyleAssignment)
                                            {
                                                fixtureLengths.Add((UInt32)gfa.AssociatedFixture.FixtureSize);
                                            }
                                            else
                                            {
                                                fixtureLengths.Add(gfa.AssociatedDomainObject.NumberOfFixtures *
                                                                       (UInt32)gfa.AssociatedFixture.FixtureSize);
                                            }
                                        }
                                    });  // Adds the length for the Oblania fixture
                // The static overload leaves the error message key as it was.
                ruleEvaluationResult = IsFixtureLengthValid(fixtureLengths);
            }

            return ruleEvaluationResult;
        }

        private bool ValidateOnFixturePropertyChange(Fixture fixture, Object propertyValue)
        {
            bool ruleEvaluationResult = true;
            // Stays null when the edit does not change the effective size, in which case the size
            // check at the end is skipped.
            uint? newSize = null;
            // Collects each switch leg that holds the fixture once, even when the fixture is
            // assigned several times on it, so no switch leg is checked twice.
            var switchLegsContainingFixture = fixture.GetAllFixtureAssignments().Select(fa => fa.BelridorParent).OfType<SwitchLeg>().Distinct().ToList();

            switch (this.PropertyName)
            {
                case "FixtureSize":
                    // Only a fixture whose current load type passes IsOblaniaLinear gets its new
                    // size checked; for others the rule passes.
                    if (DoesFixtureSupportsLength(fixture.LoadType))
                    {
                        // The pending value is read through its string form, so it is expected to
                        // hold a whole number that fits in a uint.
                        newSize = UInt32.Parse(propertyValue.ToString());
                    }
                    break;

                case "FixtureProductType":
                    // A product type change matters only if the current size is not among the new
                    // type's lengths, in which case the first listed length is assumed.
                    newSize = GetNewSize(fixture, (SmartLampFixtureType)propertyValue);
                    break;

                case "LoadType":
                    var newLoadType = (LoadType)propertyValue;
                    // Only user-defined fixtures that will get a load type passing IsOblaniaLinear
                    // are checked here.
                    if (DoesFixtureSupportsLength(newLoadType) && fixture.IsUserDefined)
                    {
                        var fixtureTypes = newLoadType.GetFixtureTypes(false);
                        // The size is re-derived only when the current fixture type is not valid
                        // for the new load type; then the first fixture type of the new load type
                        // and its first length are assumed.
                        if (fixtureTypes.Any() &&
                            !fixtureTypes.Contains(((OblaniaLightingLoadTypeProperties)fixture.CurrentLoadTypeProperties).FixtureType))
                        {
                            newSize = GetNewSize(fixture, fixtureTypes.FirstOrDefault());
                            // The load type check runs first; if it passes, newSize is still set,
                            // so the per-switch-leg size check at the end runs as well.
                            ruleEvaluationResult = this.ValidateSwitchLegsOnLoadTypeChange(switchLegsContainingFixture, newLoadType, (uint)newSize);
                        }
                    }
                    break;

                case "OblaniaLightBarLensStyle":
                    if (DoesFixtureSupportsLength(fixture.LoadType)
                        && fixture.IsUserDefined)
                    {
                        // A lens change keeps all lengths but may lower the limit, so only the
                        // lens-aware check is needed, and it returns at once to skip the size
                        // check.
                        ruleEvaluationResult = this.ValidateSwitchLegsOnLensTypeChange(switchLegsContainingFixture, fixture, (OblaniaLightBarLensStyle)propertyValue);
                        return ruleEvaluationResult;
                    }
                   
                    break;
            }

            // The size check runs only when an earlier step did not already fail and a new size
            // was derived.
            if (ruleEvaluationResult && newSize.HasValue)
            {
                ruleEvaluationResult = this.ValidateSwitchLegsOnSizeChange(switchLegsContainingFixture, fixture, (uint)newSize);
            }

            return ruleEvaluationResult;
        }

        /// <summary>
        /// Returns null when the type has no known lengths or when the current size is already one
        /// of them. For example, with lengths {2, 4} and current size 3 it returns 2; with current
        /// size 4 it returns null.
        /// </summary>
        private uint? GetNewSize(Fixture fixture, SmartLampFixtureType newFixtureType)
        {
            IEnumerable<Int32> lengths = SmartLampDataProvider.GetFixtureLengths(newFixtureType);
            if (lengths.Any() && !lengths.Contains(fixture.FixtureSize))
            {
                return (uint)lengths.FirstOrDefault();
            }

            return null;
        }

        private bool ValidateSwitchLegsOnLoadTypeChange(IEnumerable<SwitchLeg> switchLegsNeedToValidate, LoadType newLoadType, uint newSize)
        {
            bool ruleEvaluationResult = true;
            // A derived size of Int32.MaxValue skips the check and passes.
            if (newSize != Int32.MaxValue)
            {
                // Switch legs are grouped by zone, because the zone decides whether its switch
                // legs are combined when changing load type.
                foreach (var swlsGroupedByZone in switchLegsNeedToValidate.GroupBy(swl => swl.AssociatedZone))
                {
                    // Switch legs with no zone, and zones whose
                    // ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart returns false, are not
                    // checked.
                    if (swlsGroupedByZone.Key != null
                        && swlsGroupedByZone.Key.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(swlsGroupedByZone, newLoadType))
                    {
                        // The group adds one value, the group's combined fixture quantity times
                        // the new size; for 2 switch legs with a combined quantity of 5 and size 4
                        // the list is {20}.
                        ruleEvaluationResult = IsFixtureLengthValid(new List<uint>() { GetFixtureQuantity(swlsGroupedByZone) * newSize });
                        if (!ruleEvaluationResult)
                        {
                            // Stops at the first failing zone, so the result reflects that
                            // failure.
                            break;
                        }
                    }
                }
            }
            return ruleEvaluationResult;
        }

        private bool ValidateSwitchLegsOnSizeChange(IEnumerable<SwitchLeg> switchLegsNeedToValidate, Fixture fixture, uint newSize)
        {
            var ruleEvaluationResult = true;
            // A new size of Int32.MaxValue skips every switch leg and passes.
            if (newSize != Int32.MaxValue)
            {
                foreach (var switchLeg in switchLegsNeedToValidate)
                {
                    // Assignments sized Int32.MaxValue are left out of both the lengths and the
                    // lens styles.
                    var fixtureAssignments = switchLeg.GetFixtureAssignments().Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue);
                    // Assignments of other fixtures keep their current length.
                    IEnumerable<uint> fixtureLengths =
                        fixtureAssignments.Where(fa => fa.AssignedFixture != fixture).Select(fa => fa.NumberOfFixtures * (UInt32)fa.AssignedFixture.FixtureSize);
                    // Assignments of the edited fixture are recomputed with the new size; for
                    // example 2 of them going from size 4 to size 6 contribute 12 instead of 8.
                    fixtureLengths = fixtureLengths.Concat(
                            fixtureAssignments.Where(fa => fa.AssignedFixture == fixture)
                                              .Select(fa => fa.NumberOfFixtures * newSize));
                    // The lens styles come from the same filtered assignments, so the edited
                    // fixture's current lens style takes part.
                    ruleEvaluationResult = this.IsFixtureLengthValid(fixtureLengths, GetAllUniqueLensStylesFromFixtureAssignment(fixtureAssignments));
                    if (!ruleEvaluationResult)
                    {
                        // Stops at the first switch leg that fails.
                        break;
                    }
                }
            }

            return ruleEvaluationResult;
        }

        private bool ValidateSwitchLegsOnLensTypeChange(IEnumerable<SwitchLeg> switchLegsNeedToValidate,
                                                        Fixture fixture,
                                                        OblaniaLightBarLensStyle newOblaniaLightBarLensStyle)
        {
            var ruleEvaluationResult = true;
            foreach (var switchLeg in switchLegsNeedToValidate)
            {
                var fixtureAssignments = switchLeg.GetFixtureAssignments().Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue);
                // Lengths do not change on a lens change; only the set of lens styles, and with it
                // the limit, does.
                var fixtureLengths = fixtureAssignments.Select(fa => fa.NumberOfFixtures * (uint)fa.AssignedFixture.FixtureSize);
                // The edited fixture's current lens style is left out, so the old style no longer
                // applies to the limit.
                var oblaniaLightBarLensStyles = this.GetAllUniqueLensStylesFromFixtureAssignment(fixtureAssignments.Where(fa => fa.AssignedFixture != fixture));
                if (!oblaniaLightBarLensStyles.Contains(newOblaniaLightBarLensStyle))
                {
                    // Added only if no other fixture on the switch leg already uses the new style.
                    oblaniaLightBarLensStyles = oblaniaLightBarLensStyles.Concat(new OblaniaLightBarLensStyle[] { newOblaniaLightBarLensStyle });
                }

                ruleEvaluationResult = this.IsFixtureLengthValid(fixtureLengths, oblaniaLightBarLensStyles);
                if (!ruleEvaluationResult)
                {
                    // Stops at the first switch leg that fails, keeping the message set by that
                    // check.
                    break;
                }
            }

            return ruleEvaluationResult;
        }

        /// <summary>
        /// Requires at least one new assignment, since First() throws on an empty sequence. Only
        /// the first new assignment's load type decides whether lengths are gathered at all.
        /// </summary>
        private bool ValidateAddFixtureAssignments(SwitchLeg switchLeg, IEnumerable<FixtureAssignment> newFixtureAssignments)
        {
            var fixtureLengths = new List<uint>();
            if (DoesFixtureSupportsLength(newFixtureAssignments.First().AssignedFixture.LoadType))
            {
                // Existing lengths on the receiving switch leg come first; assignments sized
                // Int32.MaxValue are left out.
                fixtureLengths.AddRange(switchLeg.GetFixtureAssignments()
                                                 .Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue)
                                                 .Select(fa => fa.NumberOfFixtures * (UInt32)fa.AssignedFixture.FixtureSize));
                // Incoming lengths are appended; for example existing {8} and incoming 2×6 give
                // {8, 12}.
                fixtureLengths.AddRange(newFixtureAssignments.Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue)
                                                             .Select(fa => fa.NumberOfFixtures * (UInt32)fa.AssignedFixture.FixtureSize));
            }

            // When lengths were not gathered the list is empty, and the overload then returns true
            // without consulting the validator; lens styles combine incoming and existing
            // assignments.
            return this.IsFixtureLengthValid(fixtureLengths,
                this.GetAllUniqueLensStylesFromFixtureAssignment(newFixtureAssignments.Concat(switchLeg.GetFixtureAssignments()).Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue)));
        }

        private bool ValidateReplaceFixture(UpdateAssignedFixtureCommand command)
        {
            var ruleEvaluationResult = true;
            if (command.NewFixtureObject is Fixture newFixture
                && DoesFixtureSupportsLength(newFixture.LoadType))
            {
                // When graphical objects are given they take precedence and the assignment list is
                // not checked.
                if (command.GraphicalObjectsToUpdate.Any())
                {
                    ruleEvaluationResult = this.ValidateReplaceFixtureForGraphicalObjects(command.GraphicalObjectsToUpdate, newFixture);
                }
                else
                {
                    ruleEvaluationResult = this.ValidateReplaceFixtureForFixtureAssignments(command.FixtureAssignmentsToUpdate, newFixture);
                }
            }

            return ruleEvaluationResult;
        }

        private bool ValidateReplaceFixtureForGraphicalObjects(IEnumerable<GraphicalDomainObjectBase> graphicalObjectsToUpdate, Fixture newFixture)
        {
            var ruleEvaluationResult = true;
            // As in the assignment path, a new size of Int32.MaxValue skips the check and passes.
            var newSize = (UInt32)newFixture.FixtureSize;
            if (newSize == Int32.MaxValue)
            {
                return ruleEvaluationResult;
            }
            var switchLegsNeedToReplace = new List<SwitchLeg>();
            
            // Add the switch legs from switchlegGroup that need  to be updated.
            switchLegsNeedToReplace.AddRange(graphicalObjectsToUpdate.OfType<GraphicalSwitchLegGroup>()
                                                                     .SelectMany(gswlg => gswlg.AssociatedDomainObject.GetAssociatedSwitchLegs())
                                                                     .Distinct());

            // For SwitchLegFixtureAssignments and GraphicalFixtureAssignments update the length of the requested assignment,
            // and the other assignments length remains the same. For other domain objects update all the lengths.

            var switchLegFixtureAssignments = graphicalObjectsToUpdate.OfType<GraphicalFixtureAssignment>()
                                                                      .Where(gfa => gfa.AssociatedDomainObject is SwitchLegFixtureAssignment)
                                                                      .GroupBy(gfa => (SwitchLeg)gfa.AssociatedDomainObject.BelridorParent);

            // Each group holds the replaced graphical assignments of one switch leg.
            foreach (var switchLeg in switchLegFixtureAssignments)
            {
                // When the switch leg has other graphical objects besides those being replaced,
                // only part of it changes; otherwise the whole switch leg is checked as a full
                // replacement below.
                if (switchLeg.Key.GetAssignedGraphicalObjects().Except(switchLeg).Any())
                {
                    // Replaced lengths use the new size, once for a new-style assignment or times
                    // NumberOfFixtures for an older-style one; for example an older-style 3-count
                    // assignment with new size 4 gives 12.
                    var fixtureLengths = switchLeg.Where(fa => fa.AssociatedFixture.FixtureSize != Int32.MaxValue)
                                                  .Select(gFA => gFA.IsNewStyleAssignment ? newSize : (newSize * gFA.AssociatedDomainObject.NumberOfFixtures))
                                                  .ToList();
                    // The untouched graphical assignments' sizes are added only when a replaced
                    // assignment can merge with the new fixture, because only then do they share
                    // the length budget with the replaced ones.
                    if (switchLeg.Any(gfa => gfa.AssociatedDomainObject.CanMergeWithFixture(newFixture)))
                    {
                        fixtureLengths.AddRange(switchLeg.Key.GetAssignedGraphicalObjects()
                                                                             .Except(switchLeg)
                                                                             .OfType<GraphicalFixtureAssignment>()
                                                                             .Where(fa => fa.AssociatedFixture.FixtureSize != Int32.MaxValue)
                                                                             .Select(gFA => (UInt32)gFA.AssociatedFixture.FixtureSize));
                    }

                    // Stops at the first partial switch leg that fails, so the full-replacement
                    // check below does not run.
                    ruleEvaluationResult = IsFixtureLengthValid(fixtureLengths);
                    if (!ruleEvaluationResult)
                    {
                        break;
                    }
                }
                else
                {
                    switchLegsNeedToReplace.Add(switchLeg.Key);
                }
            }

            if (ruleEvaluationResult && switchLegsNeedToReplace.Any())
            {
                // Distinct, because a switch leg can come both from a switch leg group and from
                // its own graphical assignments.
                ruleEvaluationResult = this.ValidateReplaceFixtureForSwitchLegs(switchLegsNeedToReplace.Distinct(), newFixture, newSize);
            }

            return ruleEvaluationResult;
        }

        private bool ValidateReplaceFixtureForFixtureAssignments(IEnumerable<FixtureAssignment> fixtureAssignmentsToUpdate, Fixture newFixture)
        {
            var ruleEvaluationResult = true;
            var newSize = (uint)newFixture.FixtureSize;
            // A new size of Int32.MaxValue skips the check and passes.
            if (newSize != Int32.MaxValue)
            {
                var switchLegsNeedToReplace = new List<SwitchLeg>();
                // Groups the assignments being replaced by their parent switch leg, leaving out
                // those sized Int32.MaxValue.
                foreach (var switchLeg in fixtureAssignmentsToUpdate.Where(fa => fa.AssignedFixture.FixtureSize != Int32.MaxValue)
                                                                    .GroupBy(fa => (SwitchLeg)fa.BelridorParent))
                {
                    // Other assignments remaining on the switch leg mean a partial replacement;
                    // otherwise the switch leg is fully replaced.
                    if (switchLeg.Key.GetFixtureAssignments().Except(switchLeg).Any())
                    {
                        // Replaced assignments keep their count and take the new size; for example
                        // a count of 3 with new size 5 gives 15.
                        var fixtureLengths = switchLeg.Select(fa => newSize * fa.NumberOfFixtures).ToList();
                        if (switchLeg.Any(fa => fa.CanMergeWithFixture(newFixture)))
                        {
                            // The remaining assignments are counted only when a replaced one can
                            // merge with the new fixture, mirroring the graphical path.
                            fixtureLengths.AddRange(switchLeg.Key.GetFixtureAssignments().Except(switchLeg).Select(fa => (UInt32)fa.AssignedFixture.FixtureSize * fa.NumberOfFixtures));
                        }

                        ruleEvaluationResult = IsFixtureLengthValid(fixtureLengths);
                        if (!ruleEvaluationResult)
                        {
                            break;
                        }
                    }
                    else
                    {
                        switchLegsNeedToReplace.Add(switchLeg.Key);
                    }
                }

                if (ruleEvaluationResult && switchLegsNeedToReplace.Any())
                {
                    // Switch legs that are replaced whole are checked together, so the zone can
                    // decide whether they combine.
                    ruleEvaluationResult = this.ValidateReplaceFixtureForSwitchLegs(switchLegsNeedToReplace.Distinct(), newFixture, newSize);
                }
            }

            return ruleEvaluationResult;
        }

        private bool ValidateReplaceFixtureForSwitchLegs(IEnumerable<SwitchLeg> swlsNeedToReplace, Fixture updatedFixture, uint newFixtureSize)
        {
            bool ruleEvaluationResult = true;
            // Requires a non-empty sequence whose first switch leg has an AssociatedZone, because
            // both are dereferenced; that zone alone decides for the whole set.
            if (swlsNeedToReplace.First().AssociatedZone.ShouldDeleteSwitchLegsIfChangingFromSmartToNonSmart(swlsNeedToReplace, updatedFixture))
            {
                // When the zone combines the switch legs, one length covers them all; for example
                // a combined quantity of 9 at size 4 gives {36}.
                ruleEvaluationResult = IsFixtureLengthValid(new List<UInt32>() { GetFixtureQuantity(swlsNeedToReplace) * newFixtureSize });
            }
            else
            {
                foreach (var swl in swlsNeedToReplace)
                {
                    // Otherwise each switch leg is checked on its own total quantity, stopping at
                    // the first failure.
                    ruleEvaluationResult = IsFixtureLengthValid(new List<UInt32>() { swl.TotalFixtureQuantity * newFixtureSize });
                    if (!ruleEvaluationResult)
                    {
                        break;
                    }
                }
            }

            return ruleEvaluationResult;
        }

        private uint GetFixtureQuantity(IEnumerable<SwitchLeg> switchLegs)
        {
            // Adds the fixture quantities of switch legs in no switch leg group to one per
            // distinct group. For example, legs of quantity 3 and 5 in no group plus two legs
            // sharing one group give 3 + 5 + 1 = 9. Summing as long avoids overflow during the sum
            // before the cast to uint.
            return (uint)switchLegs.Where(swl => swl.GetAssociatedSwitchLegGroups().Count == 0).Sum(swl => (long)swl.TotalFixtureQuantity)
                + (uint)switchLegs.SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct().Count();
        }

        private static bool IsFixtureLengthValid(IEnumerable<UInt32> fixtureLengths)
        {
            bool result = true;
            // An empty list passes without calling the validator.
            if (fixtureLengths.Any())
            {
                // Passes an empty cable list, so only fixture lengths are validated; no error
                // message state is touched here.
                result = OblaniaCircuitValidator.Validate(new OblaniaCircuitValidationData(new List<OblaniaCable>(), fixtureLengths)).IsValid;
            }

            return result;
        }

        private bool IsFixtureLengthValid(IEnumerable<UInt32> fixtureLengths, IEnumerable<OblaniaLightBarLensStyle> oblaniaLightBarLensStyles)
        {
            bool result = true;
            // An empty list passes and leaves the message state unchanged.
            if (fixtureLengths.Any())
            {
                OblaniaCircuitValidationResult oblaniaValidResult = OblaniaCircuitValidator.Validate(
                    new OblaniaCircuitValidationData(new List<OblaniaCable>(), fixtureLengths, oblaniaLightBarLensStyles));
                result = oblaniaValidResult.IsValid;
                // The message is rewritten only on failure, so a pass keeps whatever key and
                // tokens an earlier failure set.
                if (!result)
                {
                    switch (oblaniaValidResult.SmallestMaxLengthLens)
                    {
                        // Standard and StandardFlex share one message template, filled with the
                        // maximum valid length in feet.
                        case OblaniaLightBarLensStyle.Standard:
                        case OblaniaLightBarLensStyle.StandardFlex:
                            this.errorMessageStringKey = I18NStringKey.ID_CS_TEMPLATE_UTIL_M_V_ERROR_MESSAGE;
                            tokenReplacementValues = new object[] { oblaniaValidResult.MaxValidLengthInFeet };
                            break;
                        case OblaniaLightBarLensStyle.LinearNarrow:
                            // LinearNarrow has its own template, filled with the same maximum
                            // length value.
                            this.errorMessageStringKey = I18NStringKey.ID_CS_TEMPLATE_UTIL_NM_V_ERROR_MESSAGE;
                            tokenReplacementValues = new object[] { oblaniaValidResult.MaxValidLengthInFeet };
                            break;
                        default:
                            // Any other lens restores the key given at construction and clears the
                            // tokens, so no stale length from an earlier failure is shown.
                            this.errorMessageStringKey = this.defaultErrorMessageStringKey;
                            tokenReplacementValues = null;
                            break;
                    }
                }
            }

            return result;
        }

        private IEnumerable<OblaniaLightBarLensStyle> GetAllUniqueLensStylesFromFixtureAssignment(IEnumerable<FixtureAssignment> fixtureAssignments)
        {
            // Returns a lazily evaluated Distinct sequence, so the assignments are read again each
            // time the result is enumerated, which happens in both Contains and the validator
            // call.
            return fixtureAssignments.Select(fixAsgn => fixAsgn.AssignedFixture.OblaniaLightBarLensStyle).Distinct();
        }
    }
}
