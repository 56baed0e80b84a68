/*
 * Refuses to delete a fixture assignment when it is the only one left under its shade switch leg.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class CannotDeleteLastFixtureAssignmentInASwitchLeg : PreValidationBusinessRuleBase
    {
        private CannotDeleteLastFixtureAssignmentInASwitchLeg(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        public static CannotDeleteLastFixtureAssignmentInASwitchLeg Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new CannotDeleteLastFixtureAssignmentInASwitchLeg(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // An assignment whose parent is not a shade switch leg gets null here and always
            // passes; the cast to FixtureAssignment throws for any other target.
            var asset = ((FixtureAssignment)target).BelridorParent as ShadeSwitchLeg;

            // All shade switch legs will always have at least one fixture assignment (Shades)
            if (asset != null && asset.GetFixtureAssignments().Count == 1)
                return false;

            // A count above one leaves another fixture in the leg, and a count of zero also
            // passes.
            return true;
        }
    }
}
