/*
 * Keeps each space type's colour distinct from the other space types under the same domain. The
 * command form handles adding a space type and checks the proposed colour against every existing
 * child of the target domain. The property form handles a colour change on a space type and checks
 * it against its siblings, skipping the instance itself. Both pass the colour through IsValidColor
 * first, then compare colours as exact int values.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class UniqueColor : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Used only as an I18NStringKey for the invalid-colour message thrown below.
        /// </summary>
        private const int ErrorMessageStringIdForInvalidColorCode = 27877;


        private UniqueColor(
            Type domainObjectType,
            string propertyName,
            I18NStringKey errorMessageStringKey)
            : base(domainObjectType,
                   propertyName,
                   errorMessageStringKey)
        {
        }

        /// <summary>
        /// Command form: takes the domain object type first but passes the command type first to
        /// the base constructor.
        /// </summary>
        private UniqueColor(
            Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey)
            : base(commandType,
                   domainObjectType,
                   errorMessageStringKey)
        {
        }

        #endregion //Constructor

        #region internal functions

        /// <summary>
        /// Create instance of UniqueColor rule
        /// </summary>
        /// <param name="domainObjectType">Domain object type to which rule is to be applied to</param>
        /// <param name="commandType">Command type to which rule needs to be applied to</param>
        /// <param name="errorMessageStringKey">Error message for validation failed for this instance of the rule </param>
        /// <returns>UniqueColor</returns>
        public static UniqueColor Create(Type domainObjectType, Type commandType,I18NStringKey errorMessageStringKey)
        {
            return new UniqueColor(domainObjectType, commandType, errorMessageStringKey);
        }

        public static UniqueColor Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new UniqueColor(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion //internal functions

        #region Overridden functions

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            if (command is AddNewSpaceTypeCommand)
            {
                // The target must be the Domain receiving the new space type; the cast throws
                // otherwise.
                Domain domain = (Domain)target;
                int newColor = ((AddNewSpaceTypeCommand)command).Color;

                if (IsValidColor(newColor))
                {
                    // Any existing space type with the same colour value fails the add; a domain
                    // with no space types passes.
                    return !(domain.GetChildSpaceTypes().Any(st => st.Color == newColor));
                }
                else
                {
                    throw new PreValidationException((I18NStringKey)ErrorMessageStringIdForInvalidColorCode);
                }
            }
            return true;
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Exact type match: an instance of a subclass of SpaceType takes the else branch and
            // throws NotImplementedException instead of being validated.
            if (target.GetType() == typeof(SpaceType))
            {
                int color = (int)propertyValue;
                if (IsValidColor(color))
                {
                    SpaceType updatedSpaceTypeInstance = (SpaceType)target;
                    // Siblings come from the parent Domain, and comparing by reference skips the
                    // space type being edited, so keeping its current colour passes.
                    foreach (SpaceType st in (updatedSpaceTypeInstance.BelridorParent as Domain).GetChildSpaceTypes())
                    {
                        if (updatedSpaceTypeInstance != st && st.Color == (int)propertyValue)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    throw new PreValidationException((I18NStringKey)ErrorMessageStringIdForInvalidColorCode);
                }
            }
            else
            {
                // Other target types are reported as unsupported by throwing, with a message read
                // from the localization reader.
                throw new NotImplementedException(BelridorI18NReader.GetReader().GetInstance().GetExceptionString((I18NStringKey)27878));
            }
            return true;
        }

        private bool IsValidColor(int color)
        {
            return color >= Int32.MinValue;
        }
        #endregion //Overridden functions
    }
}
