/*
 * Caps the number of natural shows in a project: adding one is allowed only while the project
 * holds fewer than ten.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class MaxNumberOfNaturalShows : PreValidationBusinessRuleBase
    {
        private MaxNumberOfNaturalShows(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey, (byte)10)
        {
            // Records the error code this rule reports through the base class.
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MaxNumberOfNaturalShows;
        }

        /// <summary>
        /// Creates an MaxNumberOfNaturalShows of the specified type
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="commandType"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static MaxNumberOfNaturalShows Create(Type domainObjectType, Type commandType,
            I18NStringKey errorMessageStringKey)
        {
            return new MaxNumberOfNaturalShows(domainObjectType, commandType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is used as a Project. With 9 shows the check passes and a tenth can be
            // added; with 10 it fails, so the total stops at 10.
            return ((target as Project).ObservableNaturalShows.Count < 10);
        }
    }
}
