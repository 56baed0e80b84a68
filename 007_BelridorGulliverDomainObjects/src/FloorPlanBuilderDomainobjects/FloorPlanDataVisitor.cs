/*
 * Writes a floor-plan project through an IWriter in two passes, which FloorPlanVisitor.Visit calls
 * in order. The project pass writes only the root project. The hierarchy-node pass flattens the
 * whole tree depth-first and writes every node.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.FloorPlanBuilderDomainobjects
{
    internal class FloorPlanDataVisitor : FloorPlanVisitor
    {
        private FloorPlanBase project;

        public FloorPlanDataVisitor(IWriter writer, FloorPlanBase project) : base(writer)
        {
            this.project = project;
        }

        protected override void Visit(ObjectType objectType)
        {
            // The writer is initialized for every object type, even one this visitor has nothing
            // to write for.
            Writer.Initialize(objectType);

            List<FloorPlanBase> savelist = new List<FloorPlanBase>();
            if (objectType == ObjectType.Project)
            {
                FloorPlanBase projectBase = project;
                savelist.Add(projectBase);
            }
            else if (objectType == ObjectType.HierarchyNode)
            {
                project.GetChildrenByObjectType(savelist, objectType);
            }

            foreach (FloorPlanBase foorplanBase2 in savelist)
            {
                Writer.PerformWrites(foorplanBase2);
            }
        }
    }
}
