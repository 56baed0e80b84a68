/*
 * Written for the build: SequenceStep's writer names its input parameters through this table, which the first
 * commit declares nowhere. Each value is the member's own name. Only the members that the callers name are
 * listed.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public static class ParameterNames
    {
        public const string InpSequenceStepOrder = "InpSequenceStepOrder";
        public const string InputParentSequenceId = "InputParentSequenceId";
        public const string InputParentSequenceType = "InputParentSequenceType";
    }
}
