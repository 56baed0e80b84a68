using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Levels supported for Sequence controlType
    /// </summary>
    public enum LevelValuesForSequenceControlType : int
    {
        /// <summary>
        /// SequenceStop
        /// </summary>
        [I18NInformation(I18NLabels.SequenceStop)]
        SequenceStop = Int32.MaxValue - 5,

        /// <summary>
        /// SequencePause
        /// </summary>
        [I18NInformation(I18NLabels.SequencePause)]
        SequencePause = Int32.MaxValue - 4,

        /// <summary>
        /// SequenceStartNext
        /// </summary>
        [I18NInformation(I18NLabels.SequenceStartNext)]
        SequenceStartNext = Int32.MaxValue - 3,

        /// <summary>
        /// SequencePrevious
        /// </summary>
        [I18NInformation(I18NLabels.SequencePrevious)]
        SequencePrevious = Int32.MaxValue - 2,

        /// <summary>
        /// SequenceContinue
        /// </summary>
        [I18NInformation(I18NLabels.SequenceContinue)]
        SequenceContinue = Int32.MaxValue - 1
    }
}
