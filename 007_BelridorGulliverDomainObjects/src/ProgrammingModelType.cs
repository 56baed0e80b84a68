/*
 * Programming models, each member keyed to display text and numbered by position from Unknown 0 to
 * AdvancedConditionalProgramModel 15. The trailing GHI tags are notes, not the values:
 * DualActionProgrammingModel is 4 though tagged V7.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum ProgrammingModelType
    {
        [I18NInformationAttribute(ResourceConstants.UNDEFINED)]
        Unknown,						// Unknown Model Type

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SINGLE_ACTION)]
        SingleActionProgrammingModel,	// GHI V0

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_TOGGLE_ON_OFF_CYCLE)]
        ToggleProgrammingModel,			// GHI V2

        /// <summary>
        /// Reuses the toggle display key, so it shows the same text as ToggleProgrammingModel while
        /// keeping its own value, 3.
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_TOGGLE_ON_OFF_CYCLE)]
        AdvancedToggleProgrammingModel,	// GHI V8

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_DUAL_ACTION)]
        DualActionProgrammingModel,	    // GHI V7

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_MASTER_RAISE)]
        MasterRaiseProgrammingModel,	// GHI V4

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_MASTER_LOWER)]
        MasterLowerProgrammingModel,	// GHI V5

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SINGLE_SCENE_RAISE_UP_DOWN)]
        SingleSceneRaiseProgrammingModel, // GHI V18

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SINGLE_SCENE_LOWER)]
        SingleSceneLowerProgrammingModel,	// GHI V19

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SIMPLE_DUAL_ACTION)]
        SimpleDualActionProgrammingModel, // GHI V26

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_RAISE)]
        JogRaiseProgrammingModel, // GHI V33

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_LOWER)]
        JogLowerProgrammingModel,  // GHI V34

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_TO_LATCH_RAISE)]
        JogToLatchRaiseProgrammingModel, // GHI V35

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_JOG_TO_LATCH_LOWER)]
        JogToLatchLowerProgrammingModel,  // GHI V36

        /// <summary>
        /// The two conditional models carry no tags and take values 14 and 15; inserting a member
        /// above them renumbers them and every model after the insertion point.
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_SIMPLE_CONDITIONAL)]
        SimpleConditionalProgrammingModel,

        [I18NInformationAttribute(ResourceConstants.PROGRAMMING_MODEL_ADVANCED_CONDITIONAL)]
        AdvancedConditionalProgramModel
    }
}
