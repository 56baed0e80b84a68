/*
 * Checks, before a shade's type or communication type changes or a new shade is added, that the
 * project still accepts a shade with that type and communication pairing. Property changes go
 * through the property overload of ValidateRule. It works out the communication type the shade
 * would end up with and asks Project.Fetch().CanAddShadeWithGivenShadeType. Add commands go
 * through the command overload, which passes the command's own type pair. Communication type
 * changes go through CanChangeShadeCommunicationType, which retries with the default shade type
 * for the new communication before refusing. Both constructors are private, so instances come only
 * from the two Create overloads.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to disallow shade type change for shade in a project, if another
    /// shade exists with the same shade type.
    /// </summary>
    internal class CanChangeShadeTypeForShadeInProject : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Create an instance and set error message.
        /// Constructor is private. Use "Create" static method to get an instance.
        /// </summary>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="propertyName">Property Name</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        private CanChangeShadeTypeForShadeInProject(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Failures of this rule are reported under the CannotChangeShadeTypeInProject error
            // code, and both constructors set the same code.
            this.businessRulesErrorCodeEnum =
                BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject;
        }

        /// <summary>
        /// Create an instance and set error message.
        /// Constructor is private. Use "Create" static method to get an instance.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        private CanChangeShadeTypeForShadeInProject(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum =
                BusinessRulesErrorCodeEnum.CannotChangeShadeTypeInProject;
        }
        #endregion

        #region Create Method

        /// <summary>
        /// Create an instance and set error message.
        /// </summary>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="propertyName">Property Name</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        /// <returns>An instance of CanChangeShadeTypeForShadeInProject business rule.</returns>
        public static CanChangeShadeTypeForShadeInProject Create(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
        {
            // Property form of the rule, served by the ValidateRule overload that switches on
            // PropertyName.
            return new CanChangeShadeTypeForShadeInProject(
                domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Create an instance and set error message.
        /// </summary>
        /// <param name="commandType">Command to which this rule belongs.</param>
        /// <param name="domainObjectType">Type of object for which to to validate</param>
        /// <param name="errorMessageStringKey"> Error message string key.</param>
        /// <returns>An instance of CanChangeShadeTypeForShadeInProject business rule.</returns>
        public static CanChangeShadeTypeForShadeInProject Create(
            Type commandType,
            Type domainObjectType,
            I18NStringKey errorMessageStringKey)
        {
            // Command form of the rule, served by the ValidateRule overload that inspects the
            // command.
            return new CanChangeShadeTypeForShadeInProject(
                commandType, domainObjectType, errorMessageStringKey);
        }
        #endregion

        #region Validation Methods

        /// <summary>
        /// True if there is no other shade with the same shade type as "NewShade".
        /// </summary>
        /// <param name="target">Object under validation.</param>
        /// <param name="propertyValue">Property value of shade type.</param>
        /// <returns>True if there is no other shade with the same shade type as "NewShade".</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Property names other than the two handled below leave the result true.
            bool result = true;

            switch (PropertyName)
            {
                case "ShadeType":
                    // Validate if the target is a shade and there is an existing shade with
                    // the same shade type in the project.
                    ShadeType shadeType = (ShadeType)propertyValue;
                    // The type metadata supplies the communication types this shade type allows,
                    // used below to choose which pairing to test.
                    ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)shadeType);
                    // Wired is assumed unless the shade, or for a group its first fixture, has QS
                    // shade load properties, in which case the shade's own communication type is
                    // read.
                    ShadeCommunicationType shadeCommunicationType = ShadeCommunicationType.Wired;

                    // Targets that are not a ShadeFixture are cast to ShadeGroup, so this case
                    // expects only those two kinds.
                    if (target is ShadeFixture shareFixture)
                    {
                        if (shareFixture.CurrentLoadTypeProperties is QSShadeLoadTypeProperties)
                        {
                            shadeCommunicationType = shareFixture.ShadeCommunicationType;
                        }
                    }
                    else
                    {
                        ShadeGroup shadeGroup = (ShadeGroup)target;
                        // A group is judged by its first assigned fixture. Any() comes first, so
                        // First() is never called on an empty group, and an empty group keeps
                        // Wired.
                        if (shadeGroup.AssignedFixture.Any() && ((ShadeFixture)shadeGroup.AssignedFixture.First()).CurrentLoadTypeProperties is QSShadeLoadTypeProperties)
                        {
                            shadeCommunicationType = shadeGroup.ShadeCommunicationType;
                        }
                    }

                    // If the new type does not allow the current communication type, the first one
                    // it lists is tested instead. For example, with an allowed list [A, B],
                    // current C tests A and current B tests B. This relies on the list having at
                    // least one entry.
                    ShadeCommunicationType shadeCommunication = 
                        shadeTypeInfo.ShadeCommunicationTypes.Contains(shadeCommunicationType) ? 
                        shadeCommunicationType : shadeTypeInfo.ShadeCommunicationTypes[0];

                    // The target is passed with the pair here, unlike the add-command checks
                    // below, which pass null.
                    result = Project.Fetch().CanAddShadeWithGivenShadeType(
                        shadeType, shadeCommunication, target);
                    break;

                case "ShadeCommunicationType":
                    // The shade type stays as it is, so only the communication type is judged, by
                    // the two-step check further down.
                    result = CanChangeShadeCommunicationType((ShadeCommunicationType)propertyValue, target);
                    break;
            }
            return result;
        }

        /// <summary>
        /// True if there is no other shade with the same shade type as "NewShadeFixture".
        /// </summary>
        /// <param name="command">Command under validation.</param>
        /// <param name="target">Object under validation.</param>
        /// <returns>True if there is no other shade with the same shade type as "NewShadeFixture".</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Commands other than the three add commands below pass.
            bool result = true;

            // This is at Design book Load -> Add new Shade
            if (command is AddNewShadeFixtureCommand addNewShadeFixtureCommand)
            {
                // Validate if there is an existing shade fixture with
                // the same shade type in the project
                result = Project.Fetch().CanAddShadeWithGivenShadeType(
                    addNewShadeFixtureCommand.ShadeType,
                    addNewShadeFixtureCommand.ShadeCommunicationType,
                    null);
            }
            // This is from paste command (device design book paste)
            // Or Add Shade command (design explorer -> add shade)
            else if (command is AddNewShadeCommand addNewShadeCommand)
            {
                // Validate if there is an existing shade with
                // the same shade type in the project
                result = Project.Fetch().CanAddShadeWithGivenShadeType(
                    addNewShadeCommand.ShadeType,
                    addNewShadeCommand.ShadeCommunicationType,
                    null);
            }
            else if (command is AddNewShadeSwitchLegToAreaCommand addNewShadeSwitchLegToAreaCommand)
            {
                // Validate if there is an existing shade with
                // the same shade type in the project
                result = Project.Fetch().CanAddShadeWithGivenShadeType(
                    addNewShadeSwitchLegToAreaCommand.ShadeType,
                    addNewShadeSwitchLegToAreaCommand.ShadeCommunicationType,
                    null);
            }

            return result;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Determines if the target domain object can be assigned with the new shade communication type.
        /// </summary>
        /// <param name="shadeCommunicationType">The new shade communication type.</param>
        /// <param name="target">The target domain object.</param>
        /// <returns>True if assignment is allowed; otherwise false.</returns>
        private bool CanChangeShadeCommunicationType(ShadeCommunicationType shadeCommunicationType, IDomainObject target)
        {
            // Passes when the communication type is unchanged or the new one is a manual shade.
            // Otherwise it passes if either the current shade type or the default type for the
            // same shade name accepts the new communication type.
            bool result = true;
            // Assumes the target is a ShadeFixture.
            ShadeFixture shadeFixture = target as ShadeFixture;
            ShadeType shadeType = shadeFixture.ShadeType;

            if (shadeCommunicationType != shadeFixture.ShadeCommunicationType &&
                !shadeCommunicationType.IsManualShade())
            {
                if (!Project.Fetch().CanAddShadeWithGivenShadeType(shadeType, shadeCommunicationType, target))
                {
                    // Fallback is the default shade type for the same shade name under the new
                    // communication type. For example, if the current type is refused but the
                    // default is accepted, the result stays true; if both are refused, it becomes
                    // false.
                    ShadeType defaultShadeType = ShadeTypeCalculator.Instance.GetDefaultShadeType(shadeType.GetShadeName(), shadeCommunicationType);

                    if (!Project.Fetch().CanAddShadeWithGivenShadeType(defaultShadeType, shadeCommunicationType, target))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
