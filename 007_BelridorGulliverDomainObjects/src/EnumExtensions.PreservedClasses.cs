/*
 * Extension methods on SequenceType, each a switch over the kind, where any kind without its own
 * case falls to the default branch.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public static class SequenceTypeEnumExtensionMethods
    {
        public static bool IsManualSequence(this SequenceType derivedType)
        {
            switch (derivedType)
            {
                case SequenceType.ManualSequence:
                // Open-stop-close-stop counts as manual as well, so both of these kinds return
                // true.
                case SequenceType.OpenStopCloseStop:
                    return true;
                default:
                    return false;
            }
        }

        public static Int32 NumberOfDefaultSteps(this SequenceType sequenceType)
        {
            switch (sequenceType)
            {
                case SequenceType.ManualSequence:
                    return 2;
                case SequenceType.AutomaticSequence:
                    return 1;
                case SequenceType.OpenStopCloseStop:
                    return 4;
                // Any kind without a case here, including values added to the enum later, starts
                // with no steps.
                default:
                    return 0;
            }
        }
    }
}
