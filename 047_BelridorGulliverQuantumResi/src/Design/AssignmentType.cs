/*
 * Assignment kinds: filtered single, filtered multiple, or unfiltered.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum AssignmentType
    {
        FilteredSingleAssignment,
        FilteredMultipleAssignment,
        UnFilteredAssignment
    }
}
