/*
 * Runs as a compile step before compilation. It loads every button group, applies each eligible
 * group's assigned template to its buttons, reports progress once per group, and then saves the
 * project. The private constructor means the static Instance is the only object of this class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class ButtonGroupTemplateCompiler : CompilerProcessorBase
    {
        private static ButtonGroupTemplateCompiler instance = new ButtonGroupTemplateCompiler();

        private ButtonGroupTemplateCompiler()
        {
        }

        public static ButtonGroupTemplateCompiler Instance
        {
            get
            {
                return instance;
            }
        }

        public override void OnBeforeCompile()
        {
            int index = 0;
            CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.ButtonGroup);

            List<IDomainObject> buttonGroups = Cache.GetCache().GetAll(ObjectType.ButtonGroup);

            foreach (ButtonGroup buttonGroup in buttonGroups)
            {
                ControlStationDevice controlStationDevice = (ControlStationDevice)buttonGroup.GetAncestorObject(ObjectType.ControlStationDevice);

                if (CanApplyTemplate(buttonGroup, controlStationDevice))
                {
                    buttonGroup.ButtonGroupTemplate.ApplyTemplateToButtons();
                }

                // The index is pre-incremented, so with 4 groups progress is reported as 1/4
                // through 4/4, including for groups that were skipped.
                ProgressStepChanged(++index, buttonGroups.Count, ObjectType.ButtonGroup.ToString());
            }
            // The save runs once after the loop, even when no group qualified.
            Project.SaveProject();
        }

        /// <summary>
        /// A template is applied only if the group is not Manual and has a template. The group must
        /// also have a ControlStationDevice ancestor whose model has no IR keypad info.
        /// </summary>
        private static bool CanApplyTemplate(ButtonGroup buttonGroup, ControlStationDevice csd)
        {
            return buttonGroup.ButtonGroupProgrammingType != ButtonGroupProgrammingType.Manual
                                && buttonGroup.ButtonGroupTemplate != null
                                && csd != null
                                && csd.ModelInfo.IRKeypadInfo == null;

        }

        public override void OnAfterCompile()
        {
            //Not Needed for this class
        }

        public override string Description
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(BelridorI18NStringID.ButtonGroupTemplateCompiler_Description);
            }
        }
    }
}
