/*
 * Blocks a zone-type change when any lamp in the affected zone is linked. For a
 * ChangeZoneTypeCommand it gathers the zonables assigned to the zone, reached either through a
 * SmartLamp's emitter or directly from a ChromaZone. It passes only if each zonable's parent
 * SmartLamp has no LinkAssignedTo, and the error code set in the constructor reports a failure.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class SmartLampAssignedOnLinkRule : PreValidationBusinessRuleBase
    {

        private SmartLampAssignedOnLinkRule(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.SmartLampAssignedInProjectWithEmptyZonable;
        }

        
        public static SmartLampAssignedOnLinkRule Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new SmartLampAssignedOnLinkRule(commandType, domainObjectType,errorMessageStringKey);
        }        

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool res = true;
            // Other commands and other target types leave res true, so the rule passes them. An
            // empty zonable list also passes, since All returns true when there are no elements.
            if (command is ChangeZoneTypeCommand)
            {
                if (target is SmartLamp)
                {
                    res = (target as SmartLamp).Emitter.AssociatedZone.GetAssignedZonables()
                        .All(zonable => (zonable.BelridorParent as SmartLamp).LinkNode.LinkAssignedTo == null);
                }
                else if (target is ChromaZone)
                {
                    res = (target as ChromaZone).GetAssignedZonables()
                        .All(zonable => (zonable.BelridorParent as SmartLamp).LinkNode.LinkAssignedTo == null);
                }
            }
            return res;
        }
    }
}
