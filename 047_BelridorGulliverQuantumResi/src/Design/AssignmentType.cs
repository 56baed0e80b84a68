/*
 * Assignment kinds: filtered single, filtered multiple, or unfiltered.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum AssignmentType
    {
        FilteredSingleAssignment,
        FilteredMultipleAssignment,
        UnFilteredAssignment,
        // named by the equipment assignment pieces (EquipmentLocationsViewModel), written here; numbers not in the first commit
        FilteredAssignment = 3,
        NormalAssignment = 5,
        SwitchLeg = 7,
        Zone = 8
    }
}
