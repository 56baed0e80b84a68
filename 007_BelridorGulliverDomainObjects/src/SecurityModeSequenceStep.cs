/*
 * Builds the security-mode step of a sequence and decides how each of its preset assignments is
 * copied into the parent sequence's terminate preset. Steps come from Create, which sets the
 * 120-second step time. The override then runs once per assignment with its index, and the first
 * branch that matches picks the command and parameter.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.DomainObjects
{
    public class SecurityModeSequenceStep : SequenceStep
    {
        public const uint CONST_DEFAULT_NEXT_STEP_TIME_SECUTITY_MODE = 120; // As per user requirement update default next step time as 120seconds.

        /// <summary>
        /// Leaves nextStepTime as the base type sets it, because only the named constructor below
        /// applies the security-mode default.
        /// </summary>
        internal SecurityModeSequenceStep()
        {
        }

        private SecurityModeSequenceStep(string name, Sequence belridorParent) : base(name, belridorParent)
        {
            this.nextStepTime = CONST_DEFAULT_NEXT_STEP_TIME_SECUTITY_MODE;
        }

        /// <summary>
        /// This is the only way to reach the private constructor, so steps built here always start
        /// at the 120-second step time.
        /// </summary>
        internal static SecurityModeSequenceStep Create(string name, Sequence sequence)
        {
            return new SecurityModeSequenceStep(name, sequence);
        }

        protected override PresetAssignment AddTerminationStepPresetAssignment(int index, PresetAssignment presetAssignment, Sequence parentSequence)
        {
            PresetAssignment terminationPresetAssignment = null;

            // ScenePico is tested first, so such an item keeps its own command and gets no Action
            // parameter, even if a later test would also match.
            if (presetAssignment.AssignableObject.ControlType == ControlType.ScenePico)
            {
                terminationPresetAssignment = parentSequence.TerminatePreset.AddNewPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
            }
            else if (presetAssignment.AssignableObject is Zone zone &&
                    !zone.LoadType.IsDMXLoad() &&
                    zone.ControlType.DoesSupportLockingOptions())
            {
                terminationPresetAssignment = parentSequence.TerminatePreset.AddNewPresetAssignment(index, presetAssignment.AssignableObject, AssignmentCommandType.Return);
                // Action is set to 1 here and in the next branch, but not for ScenePico.
                terminationPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Action, 1);
            }
            else if (presetAssignment.AssignableObject.ControlType.IsControlTypeCanBeAssignable())
            {
                terminationPresetAssignment = parentSequence.TerminatePreset.AddNewPresetAssignment(index, presetAssignment.AssignableObject, presetAssignment.AssignmentCommandType);
                terminationPresetAssignment.SetAssignmentCommandParameter(AssignmentCommandParameterType.Action, 1);
            }
            else
            {
                // Items that match no rule get whatever the base step adds.
                terminationPresetAssignment = base.AddTerminationStepPresetAssignment(index, presetAssignment, parentSequence);
            }

            return terminationPresetAssignment;
        }
    }
}
