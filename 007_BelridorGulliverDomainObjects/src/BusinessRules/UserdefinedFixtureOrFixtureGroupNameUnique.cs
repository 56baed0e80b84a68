/*
 * Rejects a name for a user-defined fixture or fixture group when another fixture or group in the
 * same project already uses it, ignoring case. Shade and non-shade fixtures form separate name
 * pools: a shade fixture is compared only with user-defined shade fixtures, while non-shade
 * fixtures and groups are compared with ungrouped user-defined non-shade fixtures and with every
 * other group, each group represented by its first assigned fixture. A non-shade fixture inside a
 * group must also carry its group's name. The command overload applies the shade-pool check to the
 * name of a shade fixture about to be added to a project.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Represents the business rule that is used when checking for the uniqueness of a userdefined fixture or fixtureGroup name
    /// </summary>
    internal class UserdefinedFixtureOrFixtureGroupNameUnique : PreValidationBusinessRuleBase
    {
        #region Private Constructors
        /// <summary>
        /// Class constructor for Business rule to determine whether user defined fixture or fixture group name is unique
        /// </summary>
        /// <param name="domainObjectType">Domain Object </param>
        /// <param name="commandType">Command</param>
        /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        private UserdefinedFixtureOrFixtureGroupNameUnique(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// Class constructor for Business rule to determine whether user defined fixture or fixture group name is unique
        /// </summary>
        /// <param name="domainObjectType">Domain Object</param>
        /// <param name="propertyName">Property user is editing </param>
        /// <param name="errorMessageStringKey">Error message string key to look up in the string resources file</param>
        private UserdefinedFixtureOrFixtureGroupNameUnique(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        #endregion Private Constructors

        #region Public Methods

        /// <summary>
        /// Public factory method.
        /// </summary>
        /// <param name="domainObjectType">Domain object </param>
        /// <param name="commandType">Command</param>
        /// <param name="errorMessageStringKey"> Error message string key to look up in the string resources file.</param>
        /// <returns></returns>
        public static UserdefinedFixtureOrFixtureGroupNameUnique Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Command-based rule; the private constructor forwards the types to the base in
            // (commandType, domainObjectType) order.
            return new UserdefinedFixtureOrFixtureGroupNameUnique(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Public factory method.
        /// </summary>
        /// <param name="domainObjectType">Domain object</param>
        /// <param name="propertyName">Property user is editing </param>
        /// <param name="errorMessageStringKey"> Error message string key to look up in the string resources file.</param>
        /// <returns></returns>
        public static UserdefinedFixtureOrFixtureGroupNameUnique Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new UserdefinedFixtureOrFixtureGroupNameUnique(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// Validates the provided property value against business rule criteria
        /// </summary>
        /// <param name="target">The domain object on which the rule applies</param>
        /// <param name="propertyValue">Value of the property that is to be validated as a string</param>
        /// <returns>True if validation is successful. False otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Held as DomainObjectBase so the final loop can skip the object being renamed by
            // reference.
            DomainObjectBase domainObject = target as DomainObjectBase;
            // Collects every fixture whose name the new value must not equal; any other target
            // type leaves it empty and passes.
            List<Fixture> shadeFixturesToCheck = new List<Fixture>();
            Project project = null;
            bool isShadeFixture = false;
            // A group is compared through the first fixture of every other group, so each group is
            // expected to hold at least one fixture, since First throws otherwise.
            if (target is FixtureGroup)
            {
                // The group's BelridorParent is expected to be the Project.
                project = ((FixtureGroup)target).BelridorParent as Project;
                shadeFixturesToCheck.AddRange(from fg in project.GetFixtureGroups()
                                              where fg != domainObject
                                              select fg.GetAssignedFixtures().First());
            }
            else if (target is Fixture)
            {
                var shadeFixture = (Fixture)target;
                // Chooses the pool used below; for a shade fixture nothing is added in this
                // branch, and the project step adds all user-defined shade fixtures.
                isShadeFixture = shadeFixture.ObjectType.IsShadeFixture();
                project = shadeFixture.BelridorParent as Project;
                if (!isShadeFixture)
                {
                    // A grouped non-shade fixture may only take its group's name, compared
                    // ignoring case under the invariant culture; in a group named "Lobby", "lobby"
                    // passes this step while "Hall" fails at once.
                    if (shadeFixture != null && shadeFixture.AssociatedFixtureGroup != null && string.Compare(propertyValue.ToString(), shadeFixture.AssociatedFixtureGroup.Name, true, I18NManager.InvariantCulture) != 0)
                    {
                        return false;
                    }
                    // Only user-defined fixtures are compared with other groups; the fixture's own
                    // group is left out so sharing its group's name is not a clash.
                    if (shadeFixture.IsUserDefined)
                    {
                        shadeFixturesToCheck.AddRange(from fg in project.GetFixtureGroups()
                                                      where fg != shadeFixture.AssociatedFixtureGroup
                                                      select fg.GetAssignedFixtures().First());
                    }
                }
            }
            // Without a Project parent no project pool is added, and only group candidates, if
            // any, are compared.
            if (project != null)
            {
                if (isShadeFixture)
                {
                    // The shade fixture under validation is in this pool too and is skipped later
                    // by the reference check.
                    shadeFixturesToCheck.AddRange(from fx in project.GetFixtures() where fx.IsUserDefined && fx.ObjectType.IsShadeFixture() select fx);
                }
                else
                {
                    // Only ungrouped fixtures are added; grouped ones are already represented
                    // through their group's first fixture.
                    shadeFixturesToCheck.AddRange(from fx in project.GetFixtures() where fx.IsUserDefined && !fx.ObjectType.IsShadeFixture() && fx.AssociatedFixtureGroup == null select fx);
                }
            }
            foreach (var fixture in shadeFixturesToCheck)
            {
                // Compared ignoring case, so "Desk Lamp" clashes with "DESK LAMP"; propertyValue
                // is cast to string here.
                if (domainObject != fixture && String.Compare(fixture.Name, (string)propertyValue, true) == 0)
                {
                    return false;
                }
            }
            // No candidate shares the name.
            return true;
        }

        /// <summary>
        /// Validates the domain object against command and business rule criteria
        /// </summary>
        /// <param name="command">The command (is null if validation is targeted for object creation)</param>
        /// <param name="target">The domainobject on which the rule applies</param>
        /// <returns>True if rule is satisfied, false if not</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isNameValid = true;

            // Only the creation of a shade fixture under a project is checked; any other command
            // or target passes.
            if (command is AddNewShadeFixtureCommand && target is Project)
            {
                AddNewShadeFixtureCommand assignItemCommand = (AddNewShadeFixtureCommand)command;
                // A blank or whitespace-only name is not checked here and passes.
                if (!string.IsNullOrWhiteSpace(assignItemCommand.Name))
                {
                    // Same pool as the shade branch of the property overload; the fixture does not
                    // exist yet, so nothing is excluded.
                    var shadeFixturesToCheck = new List<Fixture>(((Project)target).GetFixtures().Where(fx => fx.IsUserDefined && fx.ObjectType.IsShadeFixture()));
                    foreach (var fixture in shadeFixturesToCheck)
                    {
                        if (String.Compare(fixture.Name, assignItemCommand.Name, true) == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            // Stays true unless the loop above returned false.
            return isNameValid;
        }

        #endregion Protected Methods
    }
}
