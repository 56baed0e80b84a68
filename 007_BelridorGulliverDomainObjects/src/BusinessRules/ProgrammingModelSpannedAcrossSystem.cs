/*
 * Warns, rather than errors, when a shared scene is used by programming but is not set to be
 * transferred to any processor. A ProgrammingModel target has its child preset containers checked
 * in order, and an ExecutionAction target has its own preset checked. Both paths go through one
 * helper, which builds the warning text from the preset's path and the enclosing area's path. A
 * null result means nothing was found.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    class ProgrammingModelSpannedAcrossSystem : PostValidationBusinessRuleBase
    {
        private ProgrammingModelSpannedAcrossSystem(System.Type domainObjectType, I18NStringKey errorMessageStringKey) :
            base(domainObjectType, true, errorMessageStringKey, BusinessRuleSeverity.Warning)
        {
        }

        public static ProgrammingModelSpannedAcrossSystem Create(System.Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new ProgrammingModelSpannedAcrossSystem(domainObjectType, errorMessageStringKey);
        }

        protected override ValidationError ValidateRule(IDomainObject target)
        {
            ValidationError error = null;


            // Only ProgrammingModel and ExecutionAction targets are examined, and every other type
            // yields null.
            if (target is ProgrammingModel)
            {
                var prgModel = target as ProgrammingModel;

                // The loop stops at the first offending preset, so each call reports at most one
                // warning even if several presets qualify.
                foreach (PresetContainer childPreset in prgModel.ChildPresetContainers)
                {
                    error = this.CheckIfPresetIsSharedSceneandNotTransferred(childPreset.Preset, prgModel);
                    if (error != null)
                    {
                        break;
                    }
                }
            }
            else if (target is ExecutionAction)
            {
                var executionAction = target as ExecutionAction;
                var preset = executionAction.AssociatedPreset;
                // For an action, the area in the message comes from the nearest
                // AdvancedConditionalProgrammingModel ancestor, not from the action itself.
                var advancedConditionalModel = executionAction.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.AdvancedConditionalProgrammingModel) as AdvancedConditionalProgrammingModel;

                error = this.CheckIfPresetIsSharedSceneandNotTransferred(preset, advancedConditionalModel);
            }
            return error;
        }


        /// <summary>
        /// Returns a warning only when the preset is non-null, marked shared, and has an empty
        /// ProcessorsToTransferToIds list. One or more transfer targets means no warning.
        /// </summary>
        ValidationError CheckIfPresetIsSharedSceneandNotTransferred(Preset preset, ProgrammingModel programmingModel)
        {
            ValidationError error = null;

            if (preset != null && preset.IsShared && preset.ProcessorsToTransferToIds.Count == 0)
            {
                // The area path in the message is that of the model's ancestor area. errorMessage
                // is the base rule's own message, and it is passed alongside the formatted text.
                Area area = programmingModel.GetAncestorArea();
                error = new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SceneWillBeDistributedWhenPrgCreated, preset.GraphicalFullPathWithoutRootAreaAndProcessorSystemNameWithAngleSeparator,
                 area.FullPathWithoutRootAreaAndProcessorSystemName), errorMessage, Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleSeverity.Warning);
            }

            return error;
        }

    }
}
