/*
 * Pre-validation rule that decides whether a link of type LinkType.MyRoomPrimeLink may be added.
 * ValidateRule first works out the link type a command would create, either from the dedicated
 * add-and-assign command or from the LinkInfo of a generic add-link command. It then refuses that
 * type under two product types or when the location marks a platform supporting it as unavailable.
 * Every other command or link type passes.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using System;
    using System.Linq;

    /// <summary>
    /// Business rule to ensure MyRoom Prime Link is added only with Niagara.
    /// </summary>
    internal class CanAddMyRoomPrimeLink : PreValidationBusinessRuleBase
    {
        #region Constructor(s)

        /// <summary>
        /// Constructor for CanAddMyRoomPrimeLink
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        private CanAddMyRoomPrimeLink(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Error code reported on every failure of this rule.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.MyRoomPrimeLinkAddingIsNotAllowed;
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Static method for object creation.
        /// </summary>
        /// <param name="commandType">command type on which business rule will be applied.</param>
        /// <param name="domainObjectType">domain object type on which business rule will be applied.</param>
        /// <param name="errorMessageStringKey">error message when the business rule is violated.</param>
        /// <returns>new instance of CanAddMyRoomPrimeLink</returns>
        internal static CanAddMyRoomPrimeLink Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Internal factory, so only callers in this assembly can create the rule.
            return (new CanAddMyRoomPrimeLink(commandType, domainObjectType, errorMessageStringKey));
        }

        /// <summary>
        /// This method is used to validate the business rule before executing a command.
        /// </summary>
        /// <param name="command"> Command that may be executed if this rule passed validation </param>
        /// <param name="target"> Object on which the command will be executed</param>
        /// <returns> true if a rule validates successfully, false otherwise.</returns>        
        /// <remarks>This business rule is different from standard linkrules of addlink, assignandrearrange,assignrearrange on link, 
        ///          as MyRoom Prime  link is AdvancedLink with custom Ui type linkRearrangeEntity.Additional Check to be added in addlink if required.</remarks>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool linkAdditionResult = true;
            // Starts as Unknown, so commands that add no link leave the type unresolved and pass
            // the check below.
            Belridor.Gulliver.InfoObjects.ModelInfo.LinkType linkTypeToAdd = LinkType.Unknown;

            // The dedicated command is taken to add a MyRoomPrimeLink without inspecting its
            // parameters.
            if (command is AddNewMyRoomPrimeLinkAndAssignDevicesCommand)
            {
                linkTypeToAdd = LinkType.MyRoomPrimeLink;
            }
            else if (command is AddNewLinkCommand)
            {
                AddNewLinkCommand addNewLinkCommand = command as AddNewLinkCommand;
                linkTypeToAdd = addNewLinkCommand.LinkInfo.LinkType;
            }

            if (linkTypeToAdd == LinkType.MyRoomPrimeLink)
            {
                // The link is refused if the configured product is one of the two product types
                // listed. It is also refused if the link type is among those supported by the
                // toolbox platform types that ProductInfoHelper reports as not available for the
                // location. A product outside the two listed, whose unavailable platforms support
                // no such link, passes.
                linkAdditionResult = !(GulliverConfiguration.Instance.ProductType == ProductType.RadioRa2Select ||
                    GulliverConfiguration.Instance.ProductType == ProductType.Sivoia ||
                    ToolboxPlatformTypesExtenstionMethods.GetSupportedLinkTypes(ProductInfoHelper.GetNotAvailableToolboxPlatformTypesForLocation()).Any(lt => lt == linkTypeToAdd));
            }

            return linkAdditionResult;
        }

        #endregion
    }
}
