/*
 * Pre-validation rule that refuses to add a graphical link color association to a link whose type
 * does not support one. ValidateRule only inspects AddNewGraphicalLinkColorAssociationCommand and
 * lets every other command pass. It treats the target as the Link that would receive the
 * association.
 */
using System;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class GraphicalLinkColorAssociationCompatibleWithLink : PreValidationBusinessRuleBase
    {
        private GraphicalLinkColorAssociationCompatibleWithLink(Type commandType,
                Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey) 
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.GraphicalLinkColorAssociationNotCompatibleWithLink;
        }

        public static GraphicalLinkColorAssociationCompatibleWithLink Create(Type commandType,
                Type domainObjectType,  I18NStringKey errorMessageStringKey)
        {
            return new GraphicalLinkColorAssociationCompatibleWithLink(commandType, domainObjectType, errorMessageStringKey);
        }
        
      
        /// <summary>
        /// Contract to implement to validate a business rule
        /// that is to be applied pre-validation and is Belridor model specific.
        /// </summary>
        /// <param name="command">Command being issued</param>
        /// <param name="target">Data object being affected by the command</param>
        /// <returns>True if all rule(s) in the colletion pass, false otherwise</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            Link link = null;
            if (command is  AddNewGraphicalLinkColorAssociationCommand)
            {
                AddNewGraphicalLinkColorAssociationCommand addNewGraphicalLinkColorAssociationCommand = (AddNewGraphicalLinkColorAssociationCommand)command;
                
                // A direct cast throws InvalidCastException for a non-null target that is not a
                // Link, so the rule has to be registered against the Link type.
                link = (Link)target;
                // GrafikTLink is accepted even when its link type reports no support, so a link
                // fails only when it is neither supporting nor a GrafikTLink.
                if (link != null && !link.LinkInfo.LinkType.SupportsGraphicalLinkColorAssociation()
                    && link.LinkInfo.LinkType != LinkType.GrafikTLink)
                {
                    return false;
                }
            }
            // Reached for any other command type and for links that pass the check.
            return true;
        }
    }
}
