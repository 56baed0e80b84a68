/*
 * What an enclosure assignment groups by: switch-leg controller or link; Unknown zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum EnclosureAssignmentGroupType
    {
        Unknown = 0,
        SwitchLegController,
        Link,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Device = 3,
        LinkEnclosureGroupAssignment = 4,
        LinkToLink = 5,
        SwitchLeg = 6,
        XPModuleAssignmentGroupType = 7,
        // members named by 047, written here; numbers not in the first commit
        DigitalLoadSubGroup = 8,
        EmitterLinkNode = 9,
        KeypadLinkNode = 10,
        Switch = 11,
        VingCardLinkNode = 12,
        WiredDimmerLinkNode = 13,
        X5XXLinkNode = 14
    }
}
