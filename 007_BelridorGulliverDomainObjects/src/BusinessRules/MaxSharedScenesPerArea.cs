/*
 * Refuses adding a new preset to an area, or making a preset shared, once the owning area already
 * holds 100 presets. The command is recognized by its type name, and the area comes either from
 * the target itself or from the preset's ancestor area.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class MaxSharedScenesPerArea : PreValidationBusinessRuleBase
    {
        const int MaxNumberOfSharedScenesInArea = 100;

        MaxSharedScenesPerArea(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            base.businessRulesErrorCodeEnum= BusinessRulesErrorCodeEnum.BR_NUMBER_OF_SHARED_SCENES_PER_AREA_MAXIMUM_REACHED;
        }

        public static MaxSharedScenesPerArea Create(System.Type commandType, System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new MaxSharedScenesPerArea(commandType, domainObjectType, errorMessageStringKey);
        }

        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool result = true;
            Area? areaToCheck = target as Area;

            // Matching on the type name string means a renamed command class silently falls
            // through to the default result of true. Any other command also passes.
            switch (command.GetType().Name)
            {
                case "AddNewPresetCommand":
                    {
                        if (areaToCheck != default(Area))
                        {
                            // The strict `<` leaves room for the one preset being added: 99
                            // existing presets pass, while 100 are refused. A target that is not
                            // an Area passes.
                            result = areaToCheck.ObservablePresets.Count < MaxNumberOfSharedScenesInArea;
                        }   
                        break;
                    }
                case "MakeSharedPresetCommand":
                    {
                        Preset? preset = target as Preset;
                        if (preset is null)
                        {
                            break;
                        }                        
                        // A preset with no ancestor area leaves the result true.
                        areaToCheck = preset.GetAncestorArea();
                        if(areaToCheck is not null)
                        {
                            result = areaToCheck.ObservablePresets.Count < MaxNumberOfSharedScenesInArea;
                        }
                        
                        break;
                    }
            }
            
            return result;
        }
    }
}
