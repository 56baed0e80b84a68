/*
 * Model view over a rentable-space programming-criteria domain object, with a rentable space as
 * its parent model view.
 */
namespace Belridor.Gulliver.ModelViews.ModelViews;

public class RentableSpaceProgrammingCriteriaModelView :
        DomainObjectModelViewBase
    ,   IParentModelViewType<
            RentableSpaceModelView
        ,   Belridor.Gulliver.DomainObjects.RentableSpace
        >
{
    internal Belridor.Gulliver.DomainObjects.RentableSpaceProgrammingCriteria RentableSpaceProgrammingCriteria 
    {
        // A plain cast, so a DomainObject of any other type throws InvalidCastException, while a
        // null DomainObject is returned as null.
        get { return (Belridor.Gulliver.DomainObjects.RentableSpaceProgrammingCriteria)DomainObject; }
    }
}
