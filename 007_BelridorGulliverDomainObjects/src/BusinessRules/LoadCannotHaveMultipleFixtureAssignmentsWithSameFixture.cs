/*
 * Rejects giving the same fixture to a load twice. It checks when a FixtureAssignment's fixture
 * property is set, and when a command assigns or moves a FixtureAssignment. The two Create
 * overloads pick the mode: the property form runs the (target, value) ValidateRule and the command
 * form runs the (command, target) one. The assign paths end in CanAssignFixture, which looks at
 * the fixtures already associated with the assignment's parent. The move path compares the moving
 * assignment's fixture with those already under the destination SwitchLeg. Targets and commands
 * the rule does not recognise pass.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Linq;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Ensures that a load can not be assigned to the same fixture more than once
    /// </summary>
    internal class LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        private LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        #endregion

        #region Creation Methods

        /// <summary>
        /// Create a new instance of this rule, validated against a property value.
        /// </summary>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="propertyName">The name of the property the rule targets.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>A new rule instance.</returns>
        public static LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Create a new instance of this rule, validated using the target object at the time a command is submitted.
        /// </summary>
        /// <param name="commandType">The type of command that the target must be in a valid state to accept.</param>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>A new rule instance.</returns>
        public static LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Forwards the arguments in the order the private constructor takes them. That
            // constructor then hands commandType to the base first, so the order here and the
            // order at the base differ.
            return new LoadCannotHaveMultipleFixtureAssignmentsWithSameFixture(domainObjectType, commandType, errorMessageStringKey);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Validation logic applied when rule is validated against a property value.
        /// </summary>
        /// <param name="target">The object that the rule is validating against.</param>
        /// <param name="propertyValue">The value being validated.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool isValidAssociation = true;
            // Only FixtureAssignment targets are checked; every other target keeps the default
            // true.
            if (target is FixtureAssignment)
            {
                FixtureAssignment fixtureAssignment = (FixtureAssignment)target;
                // The property value is cast directly to Fixture. A null value stays null and
                // CanAssignFixture accepts it, while a value of any other type makes the cast
                // throw.
                Fixture fixture = ((Fixture)propertyValue);

                isValidAssociation = CanAssignFixture(fixture, fixtureAssignment);
            }

            return isValidAssociation;
        }

        /// <summary>
        /// Validation logic applied when rule is validated using the target object at the time a command is submitted.
        /// </summary>
        /// <param name="command">The command that the rule is validating against.</param>
        /// <param name="target">The current target of the command.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isValid = true;
            // On assignment onto a Fixture, the command's child is the FixtureAssignment being
            // attached to it.
            if (target is Fixture
                && command is AssignItemCommand)
            {
                FixtureAssignment fixtureAssignToMove = ((AssignItemCommand)command).Child as FixtureAssignment;
                Fixture fixture = (Fixture)target;

                // A child that is not a FixtureAssignment comes back null from the as cast and
                // passes without further checks.
                isValid = fixtureAssignToMove == null || CanAssignFixture(fixture, fixtureAssignToMove);
            }

            else if (command is MoveChildCommand)
            {
                // Any MoveChildCommand reaches this branch whatever the target, and the direct
                // cast requires the destination to be a SwitchLeg.
                SwitchLeg destinationFixtureAssignment = (SwitchLeg)target;
                FixtureAssignment fixtureAssignmentToMove = ((MoveChildCommand)command).Child as FixtureAssignment;

                // Fails when the destination leg already holds an assignment whose AssignedFixture
                // equals the moving one's. For example, moving an assignment for fixture F onto a
                // leg with an F assignment fails, while a leg holding only G passes.
                isValid = fixtureAssignmentToMove.AssignedFixture == null
                    || !destinationFixtureAssignment.GetFixtureAssignments().Any(fa => fixtureAssignmentToMove.AssignedFixture.Equals(fa.AssignedFixture));
            }

            return isValid;
        }

        /// <summary>
        /// Shared by both assign paths; a null fixture always passes.
        /// </summary>
        private bool CanAssignFixture(Fixture fixture, FixtureAssignment fixtureAssignment)
        {
            bool isValidAssociation = true;
            if (fixture != null)
            {
                // Get the FixtureAssignment's assigned Area or Zone and see if the fixture already is assigned or not
                IZonable zonable = (IZonable)fixtureAssignment.BelridorParent;
                // The parent is cast directly to IZonable, so the assignment must sit under one.
                // The check passes when the parent has zero or one associated fixtures, or when
                // this fixture is not among them. With {A, B}, assigning A fails and C passes;
                // with only {A}, assigning A passes.
                isValidAssociation = zonable.GetAssociatedFixtures().Count() <= 1 || !zonable.GetAssociatedFixtures().Contains(fixture);
            }

            return isValidAssociation;
        }
        #endregion
    }
}
