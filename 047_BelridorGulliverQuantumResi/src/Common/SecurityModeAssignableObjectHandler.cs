/*
 * Handles security-mode triggers in scenes. For a SecurityModeSequenceModelView it offers a copy
 * of that object's own display parameter values. When a preset is selected, it links every
 * security-mode object in that preset to its assignment, and it keeps no counts or area levels.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class SecurityModeAssignableObjectHandler : AssignableObjectTypeHandlerBase
    {
        public SecurityModeAssignableObjectHandler()
          : base(AssignObjectType.SecurityModeCommand)
        {
        }

        /// <summary>
        /// Any other model view gets null rather than an empty list.
        /// </summary>
        protected override ICollection<ParameterValueDisplayObject> GetLevelValueCollectionInternal(AssignableObjectModelViewBase assignableObjectModelView)
        {
            ICollection<ParameterValueDisplayObject> parameterValueDisplayObjects = null;

            if (assignableObjectModelView is SecurityModeSequenceModelView)
            {
                parameterValueDisplayObjects = new List<ParameterValueDisplayObject>(assignableObjectModelView.AssignableObject.GetListOfDisplayParameterValues());
            }

            return parameterValueDisplayObjects;
        }

        protected override void UpdatePresetAssignmentForSelectedPresetInternal(PresetModelView presetModelView)
        {
            foreach (PresetAssignmentModelView presetAssignment in presetModelView.PresetAssignmentModelViewCollection)
            {
                // Every match overwrites the link, so an object listed in two assignments keeps
                // the later one.
                if (presetAssignment.AssignableObjectModelView is SecurityModeSequenceModelView securityModePresetAssignmentModelView)
                {
                    securityModePresetAssignmentModelView.AssociatedPresetAssignmentModelView = presetAssignment;
                }
            }
        }
    }
}
