/*
 * Turns zonable domain objects (shade switch legs, switch legs and emitters) into their model
 * views for a collection owned by another model view, and exposes that owner as ParentModelView.
 * The tests run in order and the first match wins. ShadeSwitchLeg is tested ahead of SwitchLeg,
 * and any other zonable yields null.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class ZonableModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<IZonable, IZonableModelView>
{
    public ZonableModelViewCollection(BelridorObservableReadOnlyCollection<IZonable> zonableCollection, DomainObjectModelViewBase ownerModelView) 
        : this(zonableCollection, ownerModelView, true)
    {
    }

    /// <summary>
    /// loadCollection is passed to the base; the two-argument constructor always passes true.
    /// </summary>
    public ZonableModelViewCollection(BelridorObservableReadOnlyCollection<IZonable> zonableCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection) 
        : base(zonableCollection, ownerModelView, loadCollection)
    {
    }

    public DomainObjectModelViewBase ParentModelView
    {
        get
        {
            return OwnerOfCollection;
        }
    }

    protected override IZonableModelView InstantiateModelView(IZonable domainObject)
    {
        if(domainObject is ShadeSwitchLeg)
        {
            return GetModelView<ShadeSwitchLegModelView>(domainObject);
        }
        else if(domainObject is SwitchLeg)
        {
            return GetModelView<SwitchLegModelView>(domainObject);
        }
        else if(domainObject is Emitter)
        {
            return GetModelView<EmitterModelView>(domainObject);
        }
        return null;
    }
}
