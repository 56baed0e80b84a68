/*
 * Post-validation check on a Domain: in a Quantum product, the transfer hard-fails when any of the
 * domain's links is a QS standalone link, and otherwise the method returns null. Targets that are
 * not a Domain always pass.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// To Not allow transfer of links with Standalone TLinks
    /// </summary>
    internal class CannotTransferStandaloneQSLinks : PostValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Fixed to the Domain type with HardFail severity and its own message key, so Create needs
        /// no arguments.
        /// </summary>
        private CannotTransferStandaloneQSLinks()
            : base(typeof(Domain), true, I18NStringKey.CannotTransferStandaloneQSLinks, BusinessRuleSeverity.HardFail)
        {
        }
        #endregion
        #region public

        /// <summary>
        /// Creates an instance of corresponding business rule.
        /// </summary>
        /// <returns></returns>
        public static CannotTransferStandaloneQSLinks Create()
        {
            return new CannotTransferStandaloneQSLinks();
        }
        #endregion

        #region protected
        /// <summary>
        /// Validation of business rule to determine if the TLinks swap.
        /// </summary>
        /// <param name="target">The target of the command.</param>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            // A single standalone link anywhere in the domain is enough to fail; the reason text
            // takes no arguments.
            if (target is Domain domain && GulliverConfiguration.Instance.ProductType.IsQuantumProduct() && domain.GetLinks().Any(link => link.LinkInfo.LinkType == LinkType.QSStandAloneLink))
            {
                return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.CannotTransferStandaloneQSLinks_Reason), errorMessage, severity);
            }

            return null;
        }
        #endregion
    }

}
