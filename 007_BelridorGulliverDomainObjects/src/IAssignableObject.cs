/*
 * Contract for objects that presets can assign: a name and ControlType, display parameter values
 * listed in full or narrowed by assignment command group or type, and associated PresetAssignments
 * kept through add and remove calls.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IAssignableObject : IDomainObject
    {
        string Name { get; }
        ControlType ControlType { get; }
        ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues();
        ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandGroup assignmentCommandGroup);
        ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues(AssignmentCommandType assignmentCommandType);

        void AddPresetAssignmentToAssociationList(PresetAssignment presetAssignment);
        void RemovePresetAssignmentToAssociationList(PresetAssignment presetAssignment);
        /// <summary>
        /// Unlike the display lists above, this returns a mutable List.
        /// </summary>
        List<PresetAssignment> GetAllAssociatedPresetAssignments();
    }
}
