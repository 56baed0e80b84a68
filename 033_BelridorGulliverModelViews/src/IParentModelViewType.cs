/*
 * Declared nowhere in the first commit; written from its callers. A model view names each domain
 * parent it can sit under with this marker: the first type argument is the parent's model view,
 * the second the parent's domain object. DomainObjectModelViewBase.ParentModelView finds the
 * marker whose second argument is the parent's runtime type and asks ModelViewCache for the first.
 */
namespace Belridor.Gulliver.ModelViews
{
    public interface IParentModelViewType<TParentModelView, TParentDomainObject>
    {
    }
}
