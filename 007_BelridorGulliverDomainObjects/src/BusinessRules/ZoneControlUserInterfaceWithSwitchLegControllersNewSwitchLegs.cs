/*
 * Pre-validation rule that adds no condition of its own: its command check returns exactly what
 * the shared base rule decides.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class ZoneControlUserInterfaceWithSwitchLegControllersNewSwitchLegs : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Takes the domain object type first but passes the command type first to the base
        /// constructor.
        /// </summary>
        ZoneControlUserInterfaceWithSwitchLegControllersNewSwitchLegs(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
        }

        /// <summary>
        /// No extra logic; the base class alone decides the result.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            return base.ValidateRule(command, target);
        }
    }
}
