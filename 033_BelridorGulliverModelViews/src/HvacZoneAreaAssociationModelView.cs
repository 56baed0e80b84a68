/*
 * Model view that links an HVAC zone association to an area, created through a parameterless
 * constructor that runs the base initialisation. AssociatedArea resolves the domain object's area
 * to its cached AreaModelView, or returns null when no area is set.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    public class HvacZoneAreaAssociationModelView : DomainObjectModelViewBase, IParentModelViewType<AreaModelView, Area>
    {
        public HvacZoneAreaAssociationModelView()
        {
            base.InitializeMyself();
        }
        internal HvacZoneAreaAssociation HvacZoneAreaAssociation
        {
            get
            {
                return (HvacZoneAreaAssociation)DomainObject;
            }
        }

        public AreaModelView AssociatedArea
        {
            get
            {
                if (HvacZoneAreaAssociation.AssociatedArea != null)
                {
                    return ModelViewCache.GetModelView<AreaModelView>(HvacZoneAreaAssociation.AssociatedArea);
                }
                return null;
            }
        }
    }
}
