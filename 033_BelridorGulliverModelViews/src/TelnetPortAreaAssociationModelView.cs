/*
 * Presents one link between a telnet port and an area, turning the linked area domain object into
 * its AreaModelView through ModelViewCache.
 */
using Belridor.Gulliver.DomainObjects;


namespace Belridor.Gulliver.ModelViews
{
    public class TelnetPortAreaAssociationModelView : DomainObjectModelViewBase, IParentModelViewType<TelnetPortModelView, TelnetPort>
    {
        internal TelnetPortAreaAssociation TelnetPortAreaAssociation
        {
            get
            {
                return (TelnetPortAreaAssociation)this.DomainObject;
            }
        }

        public AreaModelView AreaAssociatedTo
        {
            get
            {
                // With no linked area the property yields null rather than asking the cache for a
                // view.
                if (this.TelnetPortAreaAssociation.AreaAssociatedTo != null)
                {
                    return (AreaModelView)ModelViewCache.GetModelView(this.TelnetPortAreaAssociation.AreaAssociatedTo, typeof(AreaModelView));
                }
                return null;
            }
        }
    }
}
