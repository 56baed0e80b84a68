/*
 * Declared nowhere in the first commit; written from its callers (FixtureModelViewCollection): a
 * model view collection that holds only the domain objects passing a predicate (all of them when
 * the predicate is null).
 */
using System;

namespace Belridor.Gulliver.ModelViews
{
    public abstract class FilteredModelViewCollection<DomainObject, ModelView> : DomainObjectModelViewBase.ModelViewCollectionBase<DomainObject, ModelView>
        where DomainObject : Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObject
        where ModelView : class, IDomainObjectModelView
    {
        private readonly Predicate<DomainObject> predicate;

        protected FilteredModelViewCollection(BelridorObservableReadOnlyCollection<DomainObject> domainObjectCollection, DomainObjectModelViewBase ownerModelView, Predicate<DomainObject> predicate)
            : base(domainObjectCollection, ownerModelView, false)
        {
            this.predicate = predicate;
            LoadCollection();
        }

        protected override ModelView InsertItemAt(Int32 index, DomainObject domainObject)
        {
            if (predicate != null && !predicate(domainObject))
            {
                return null;
            }
            return base.InsertItemAt(index, domainObject);
        }
    }
}
