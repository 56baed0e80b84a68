/*
 * Run state of a step sequence: Stopped 0 is the default, then Paused 1 and Running 2, each with
 * display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SequenceState
    {
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_Stopped)]
        Stopped,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_Paused)]
        Paused,
        [I18NInformationAttribute(ResourceConstants.STEP_SEQUENCE_Running)]
        Running
    }
}
