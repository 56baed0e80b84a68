/*
 * Three sequence kinds by position, AutomaticSequence 0 as default, ManualSequence 1 and
 * OpenStopCloseStop 2, each tagged with display text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SequenceType
    {
        [I18NInformationAttribute(ResourceConstants.SEQUENCE_TYPE_ANIMATED)]
        AutomaticSequence,
        [I18NInformationAttribute(ResourceConstants.SEQUENCE_TYPE_MANUAL)]
        ManualSequence,
        [I18NInformationAttribute(ResourceConstants.SEQUENCE_TYPE_OPEN_STOP_CLOSE)]
        OpenStopCloseStop,
        // members named by 007, written here; numbers not in the first commit
        Normal,
        // members named by 007, written here; numbers not in the first commit
        Flash,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Immediate = 5,
        SceneTimeClockRecall = 6
    }
}
