/*
 * Wraps one link between an integration port and an area for display, exposing the linked area as
 * its own view-model; it declares IntegrationPortModelView as its parent view type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Implements a way to view <see cref="IntegrationPortAreaAssociation"/> domain objects.
    /// </summary>
    public class IntegrationPortAreaAssociationModelView : DomainObjectModelViewBase, IParentModelViewType<IntegrationPortModelView, IntegrationPort>
    {
        internal IntegrationPortAreaAssociation IntegrationPortAssocaition => (IntegrationPortAreaAssociation)DomainObject;

        public AreaModelView AreaModelViewAssignedTo
        {
            get
            {
                // The explicit cast yields null while no domain object is attached, so the area
                // view is null in that case too.
                if (IntegrationPortAssocaition is not null)
                {
                    return ModelViewCache.GetModelView<AreaModelView>(IntegrationPortAssocaition.AreaAssociatedTo);
                }
                return null;
            }
        }

        public IntegrationPortAreaAssociationModelView()
        {
            InitializeMyself();
        }
    }
}
