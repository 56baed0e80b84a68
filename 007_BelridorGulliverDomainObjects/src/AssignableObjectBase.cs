/*
 * Abstract base for controls that can take preset assignments. It keeps an in-memory list of the
 * preset assignments linked to the control and reports the default parameter values for the
 * control's type.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;


using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class AssignableObjectBase : DomainControlBase, IAssignableObject
    {
        protected AssignableObjectBase() { }
        protected AssignableObjectBase(ObjectType objectType, string name, ProjectDomainObjectBase parent) : base(objectType, name, parent) { }
        public abstract ControlType ControlType { get; }

        /// <summary>
        /// Add allows duplicates, and Remove drops only the first matching entry, doing nothing
        /// when the assignment is absent.
        /// </summary>
        private List<PresetAssignment> associatedPresetAssignments = new List<PresetAssignment>();

        public void AddPresetAssignmentToAssociationList(PresetAssignment presetAssignment)
        {
            associatedPresetAssignments.Add(presetAssignment);
        }

        public void RemovePresetAssignmentToAssociationList(PresetAssignment presetAssignment)
        {
            associatedPresetAssignments.Remove(presetAssignment);
        }

        /// <summary>
        /// Calls PresetAssignment.LoadAllPresetAssignments with this control first, then returns
        /// the list itself rather than a copy, so changes made by the caller affect it.
        /// </summary>
        public virtual List<PresetAssignment> GetAllAssociatedPresetAssignments()
        {
            PresetAssignment.LoadAllPresetAssignments(this);
            return associatedPresetAssignments;
        }

        /// <summary>
        /// Skips the load and returns a read-only view of the same list, which shows only the
        /// assignments added so far.
        /// </summary>
        public virtual ReadOnlyCollection<PresetAssignment> GetAllAssociatedPresetAssignmentsWithoutDBHit()
        {
            return associatedPresetAssignments.AsReadOnly();
        }



        public virtual ReadOnlyCollection<InfoObjects.ReferenceInfo.ParameterValueDisplayObject> GetListOfDisplayParameterValues()
        {
            // Uses the default command group for this control's type, taken from the
            // DefaultAssignableObjectValues singleton.
            AssignmentCommandGroup assignmentCommandGroup = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultControlToCommandGroupType(this.ControlType);
            return GetListOfDisplayParameterValues(assignmentCommandGroup);
        }

        public virtual ReadOnlyCollection<InfoObjects.ReferenceInfo.ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup)
        {
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandGroup).AsReadOnly();
        }

        public virtual ReadOnlyCollection<InfoObjects.ReferenceInfo.ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandType assignmentCommandType)
        {
            return ControlTypeCommandTypeParameterTypeReference.GetDefaultListOfParameters(this.ControlType, assignmentCommandType).AsReadOnly();
        }
    }
}
