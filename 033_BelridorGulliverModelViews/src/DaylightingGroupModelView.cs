/*
 * Wraps a DaylightingGroup for display and lists the areas that are its associated members as a
 * read-only snapshot.
 */
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.ModelViews
{
    public class DaylightingGroupModelView : AssignableObjectModelViewBase,
        IParentModelViewType<DomainModelView, Domain>,
        IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>
    {
        private AreaModelViewCollection associatedAreas;
        
        internal DaylightingGroup DaylightingGroup
        {
            get
            {
                return (DaylightingGroup)this.DomainObject;
            }
        }
        
        public ReadOnlyCollection<AreaModelView> AssociatedAreas
        {
            get
            {
                if (this.associatedAreas == null)
                {
                    // Built once, on first read, from the group's associated members; later reads
                    // reuse this collection.
                    this.associatedAreas = new AreaModelViewCollection(DaylightingGroup.AssociatedMembers(), this);
                }
        
                // Each read returns a fresh read-only copy, so a list already handed out does not
                // follow later changes to the collection.
                return this.associatedAreas.ToList().AsReadOnly();
            }
        }

        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
        }
    }
}
