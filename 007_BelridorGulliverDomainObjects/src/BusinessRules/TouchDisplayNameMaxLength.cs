/*
 * Validates touchscreen user interface names. Area interfaces need a name unique among their
 * siblings and 1 to 19 characters long; label interfaces need at most 19 characters. A duplicate
 * throws PreValidationException with a uniqueness message instead of returning false.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class TouchDisplayNameMaxLength : PreValidationBusinessRuleBase
    {
        private const int MaxNameLength = 19;
        private const int MinNameLength = 1;

        private TouchDisplayNameMaxLength(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
        }

        public static TouchDisplayNameMaxLength Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new TouchDisplayNameMaxLength(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            string name = (string)propertyValue;

            if (target is TouchscreenAreaUserInterface areaUserInterface)
            {
                foreach (TouchscreenAreaUserInterface sibling in ((TouchscreenAreaUserInterfaceList)areaUserInterface.ParentList).ToList())
                {
                    // The new name is trimmed and compared case-insensitively, under the invariant
                    // culture, with each other sibling's stored name, so " Lobby " clashes with
                    // "lobby".
                    if (!areaUserInterface.Equals(sibling) && string.Compare(name.Trim(), sibling.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        throw new PreValidationException(I18NStringKey.DomainObjects_BusinessRules_TouchDisplayNameMaxLength_NameNotUnique);
                    }
                }
            }
            else if (target is TouchscreenLabelUserInterface)
            {
                // Labels skip the minimum length, so an empty label name passes.
                return name.Length <= MaxNameLength;
            }

            // Length is measured on the untrimmed name. For area and other targets, "" fails and
            // so does a 20-character name.
            if (name.Length > MaxNameLength || name.Length < MinNameLength)
            {
                return false;
            }

            return true;
        }
    }
}
