/*
 * How far an HVAC zone is tied to areas: none, partial or complete, numbered 1 to 3.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum HvacZoneAreaAssociationStatus
    {
        NoAssociation = 1,
        PartialAssociation = 2,
        CompleteAssociation = 3,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Associated = 4,
        // members named by 047, written here; numbers not in the first commit
        No = 5,
        ParentAreaHasAssociation = 6,
        Yes = 7
    }
}
