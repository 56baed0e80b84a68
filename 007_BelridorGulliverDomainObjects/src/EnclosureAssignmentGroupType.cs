/*
 * What an enclosure assignment groups by: switch-leg controller or link; Unknown zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum EnclosureAssignmentGroupType
    {
        Unknown = 0,
        SwitchLegController,
        Link
    }
}
