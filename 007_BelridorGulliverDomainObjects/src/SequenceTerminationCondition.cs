/*
 * Chooses what ends an automatic sequence loop, each member with display text; Unknown at 0 is the
 * default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SequenceTerminationCondition
    {
        [I18NInformationAttribute(ResourceConstants.UNDEFINED)]
        Unknown,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_ANIMATE_SEQ_TERM_CONDITION_LOOP_TIME)]
        LoopTime,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_ANIMATE_SEQ_TERM_CONDITION_LOOP_COUNT)]
        LoopCount,
        /// <summary>
        /// LoopTimeAndCount is its own member with value 3, which equals LoopTime | LoopCount
        /// numerically, though the enum has no Flags attribute.
        /// </summary>
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_ANIMATE_SEQ_TERM_CONDITION_LOOP_TIME_AND_COUNT)]
        LoopTimeAndCount,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_ANIMATE_SEQ_TERM_CONDITION_LOOP_UNTIL_STOP)]
        LoopUntilStop
    }
}
