/*
 * Chooses what moves a sequence step on to the next one: a press, elapsed time, or both, with
 * Unknown 0 as the default; each member carries display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SequenceStepNextActionType
    {
        [I18NInformationAttribute(ResourceConstants.UNDEFINED)]
        Unknown,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_STEP_NEXT_ACTION_TYPE_PRESS_ONLY)]
        PressOnly,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_STEP_NEXT_ACTION_TYPE_TIME_ONLY)]
        TimeOnly,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_STEP_NEXT_ACTION_TYPE_PRESS_AND_TIME)]
        PressAndTime
    }
}
