/*
 * Rejects a macro preset name that another macro preset already uses, ignoring case, for any user
 * the preset is associated with. Presets that are not macros always pass.
 */
using System;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    internal class UniqueMacroPresetNamePerUser : PreValidationBusinessRuleBase
    {
        private UniqueMacroPresetNamePerUser(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey) { }

        public static UniqueMacroPresetNamePerUser Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new UniqueMacroPresetNamePerUser(domainObjectType, propertyName, errorMessageStringKey);
        }

        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            bool validate = true;
            // The direct cast means the target must be a Preset; any other type throws
            // InvalidCastException.
            Preset presetBeingValidated = (Preset)target;

            if (presetBeingValidated.PresetType == PresetType.Macro)
            {
                // For each user linked to this preset, every macro association of that user is
                // scanned. Equals excludes the preset being validated, so keeping its own name
                // passes.
                foreach (UserMacroAssociation userAssociation in presetBeingValidated.GetUserMacroAssociationsForThisPreset())
                {
                    var user= (User)userAssociation.BelridorParent;
                    foreach (UserMacroAssociation macroAssociation in user.GetUserMacroAssociations())
                    {
                        Preset macroPreset = macroAssociation.MacroPreset;

                        // The comparison ignores case under I18NManager.InvariantCulture, so
                        // "Scene 1" and "SCENE 1" collide.
                        if (macroPreset.Equals(presetBeingValidated) == false && string.Compare(propertyValue.ToString(), macroPreset.Name, true, I18NManager.InvariantCulture) == 0)
                        {
                            validate = false;
                            // The break leaves only the inner loop, so the remaining users are
                            // still scanned, but validate can no longer return to true.
                            break;
                        }
                    }
                }
            }

            return validate;
        }
    }
}
