/*
 * Fixes the order of a save: Visit() runs the project pass before the hierarchy-node pass.
 * Subclasses implement each pass in Visit(ObjectType).
 */
namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

    public abstract class FloorPlanVisitor : Visitor
    {
        protected abstract override void Visit(ObjectType objectType);

        protected FloorPlanVisitor(IWriter writer)
            : base(writer)
        {
        }

        public void Visit()
        {
            this.Visit(ObjectType.Project);
            this.Visit(ObjectType.HierarchyNode);
        }
    }
}
