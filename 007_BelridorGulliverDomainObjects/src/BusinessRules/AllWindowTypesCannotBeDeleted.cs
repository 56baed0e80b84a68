/*
 * Refuses a DeleteCommand on a WindowType when it is the only one in its domain's HyperionInfo
 * collection, so at least one window type always remains; every other command passes.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{ 
    class AllWindowTypesCannotBeDeleted : PreValidationBusinessRuleBase
    {
        
        AllWindowTypesCannotBeDeleted(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey)
        {
            
        }

        public static AllWindowTypesCannotBeDeleted Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            AllWindowTypesCannotBeDeleted modelconstraint = new AllWindowTypesCannotBeDeleted(commandType,domainObjectType, errorMessageStringKey);
            return modelconstraint;
        }


        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is cast to WindowType without a check, so a non-WindowType target throws.
            // The count includes the window type being deleted, so a count of one means the delete
            // would leave none.
            BelridorObservableReadOnlyCollection<WindowType> windowTypes = ((WindowType)target).Domain.HyperionInfo.ObservableWindowTypes;
            if (command is Commands.DeleteCommand)
            {
                if(windowTypes.Count == 1)
                {
                    return false;
                }
                return true;
            }            

            return true;
        }
    }
}
