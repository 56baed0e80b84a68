/*
 * Written for the build: Enclosure's assignment-group generator builds these groups and 033's model
 * views read them, but the first commit declares the class nowhere. A group is named, belongs to one
 * enclosure device type and group type, and collects the assignments (switch-leg controller, link,
 * device) that the generator adds; the generator trims the list to a panel's capacity.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>A named group of the assignments of one enclosure device.</summary>
    public class EnclosureAssignmentGroup
    {
        public EnclosureAssignmentGroup(string name, EnclosureDeviceType enclosureDeviceType, EnclosureAssignmentGroupType assignmentGroupType)
        {
            Name = name;
            EnclosureDeviceType = enclosureDeviceType;
            AssignmentGroupType = assignmentGroupType;
            AssignmentList = new List<object>();
        }

        public string Name { get; }

        public EnclosureDeviceType EnclosureDeviceType { get; }

        public EnclosureAssignmentGroupType AssignmentGroupType { get; }

        /// <summary>The assignments, in the order the generator adds them.</summary>
        public List<object> AssignmentList { get; }

        /// <summary>A read-only view of <see cref="AssignmentList"/>.</summary>
        public ReadOnlyCollection<object> Assignments
        {
            get { return AssignmentList.AsReadOnly(); }
        }
    }
}
