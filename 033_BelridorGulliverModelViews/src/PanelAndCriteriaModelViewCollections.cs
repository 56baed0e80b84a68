/*
 * Declared nowhere in the first commit; written from their callers (EnclosureModelView, which
 * resolves a new component's model view through its collection, and RentableSpaceModelView). Each
 * mirrors one observable domain collection as its cached model views, as the collections in
 * ModelViewCollections.cs do.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;

namespace Belridor.Gulliver.ModelViews
{
    public class PanelComponentModelViewCollection : ModelViewCollectionBase<IPanelComponent, IPanelComponentModelView>
    {
        public PanelComponentModelViewCollection(BelridorObservableReadOnlyCollection<IPanelComponent> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }

        /// <summary>
        /// The cached model view of one panel component of the enclosure.
        /// </summary>
        public IPanelComponentModelView GetModelView(IPanelComponent panelComponent)
        {
            return GetModelView<IPanelComponentModelView>(panelComponent);
        }
    }

    public class RentableSpaceProgrammingCriteriaModelViewCollection : ModelViewCollectionBase<RentableSpaceProgrammingCriteria, RentableSpaceProgrammingCriteriaModelView>
    {
        public RentableSpaceProgrammingCriteriaModelViewCollection(BelridorObservableReadOnlyCollection<RentableSpaceProgrammingCriteria> domainObjectCollection, DomainObjectModelViewBase ownerModelView)
            : base(domainObjectCollection, ownerModelView)
        {
        }
    }
}
