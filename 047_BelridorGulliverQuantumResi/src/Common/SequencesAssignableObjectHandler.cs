/*
 * Handles sequence-activation triggers in scenes. For a SequenceModelView it offers a copy of that
 * object's own display parameter values and returns null for any other view. When a preset is
 * selected, it links every sequence in that preset to its assignment.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class SequencesAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        public SequencesAssignableObjectHandler()
            : base(AssignObjectType.SequenceActivateCommand)
        {
        }

        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> parameterValueDisplayObjects = null;

            if (assignableObjectModelView is SequenceModelView)
            {
                // The new List copies the entries, so callers can add to it or remove from it
                // freely.
                parameterValueDisplayObjects = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
            }

            return parameterValueDisplayObjects;
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (PresetAssignmentModelView presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                // No levels or counts are updated here. If a sequence appears in several
                // assignments, the last one wins.
                if (presetAssignment.AssignableObjectModelView is SequenceModelView sequenceModelView)
                {
                    sequenceModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                }
            }
        }
    }
}
