/*
 * Written for the build: SequenceStep names its properties (and those of its preset container and preset assignments
 * that it listens to) through this table, which the first commit declares nowhere. Each value is the property's own name.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public partial class SequenceStep
    {
        private static class Property
        {
            internal const string AssignmentCommandType = "AssignmentCommandType";
            internal const string LedState = "LedState";
            internal const string Name = "Name";
            internal const string NextStepActionType = "NextStepActionType";
            internal const string NextStepTime = "NextStepTime";
            internal const string Preset = "Preset";
            internal const string StepPreset = "StepPreset";
        }
    }
}
