/*
 * Associates an area with an RFI, then removes associations that the new one overlaps in the area
 * tree. Associating the root replaces all other associations, and a first non-root area replaces
 * the root. Otherwise, a new area displaces associations on its own ancestors or descendants. Undo
 * is not supported and throws NotSupportedException.
 */
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class AddNewContextRFIAssociationCommand : CommandBase
    {
        private ProjectDomainObjectBase child;
        private ProjectDomainObjectBase parent;

        internal ProjectDomainObjectBase Child { get { return this.child; } }

        public AddNewContextRFIAssociationCommand(RFI rfi, Area area)
            : base(rfi)
        {
            this.child = area;
            this.parent = rfi;
        }

        protected override void ExecuteDo()
        {
            var targetRFI = (RFI)Target;
            var area = (Area)child;
            // ToList copies the non-root areas first, so the removals run over that copy rather
            // than over the live query.
            if (area.IsRoot)
            {
                targetRFI.AddNewContextRFIAssociationInternal(area);

                targetRFI.GetAreasAssociatedWithRFI()
                .Where(assignedArea => !assignedArea.IsRoot).ToList()
                .ForEach(area => targetRFI.RemoveContextRFIAssociationInternal(area));
            }
            else
            {
                // When the RFI has only root associations, or none at all since All is true for an
                // empty set, the new area is added and the root association is dropped.
                if (targetRFI.GetAreasAssociatedWithRFI().All(area => area.IsRoot))
                {
                    targetRFI.AddNewContextRFIAssociationInternal(area);
                    targetRFI.RemoveContextRFIAssociationInternal(Project.Fetch().GetRootArea());
                }
                else
                {
                    // Floors and direct children of the root displace the associations of their
                    // child areas.
                    if (area.IsFloor() || ((Area)area.BelridorParent).IsRoot)
                    {
                        targetRFI.AddNewContextRFIAssociationInternal(area);
                        foreach (var a in area.GetAllChildAreas(false))
                        {
                            RemoveRFIAssociation(targetRFI, a);
                        }
                    }
                    else if (area.IsSheet())
                    {
                        targetRFI.AddNewContextRFIAssociationInternal(area);
                        // A sheet displaces its parent floor as well as its child areas.
                        RemoveRFIAssociation(targetRFI, area.GetParentFloor());
                        foreach (var a in area.GetAllChildAreas(false))
                        {
                            RemoveRFIAssociation(targetRFI, a);
                        }
                    }
                    else
                    {
                        targetRFI.AddNewContextRFIAssociationInternal(area);
                        // Deeper areas displace their default parent floor and that floor's parent
                        // floor. Without the latter, the topmost ancestor below the root is used
                        // instead.
                        var floor = area.DefaultParentFloor?.AssociatedDomainObject;
                        var parentFloor = floor?.GetParentFloor();
                        if (parentFloor is null)
                        {
                            parentFloor = area;
                            // For example, with root > building > floor > room, the walk starts at
                            // room, moves to floor and then building, and stops because the parent
                            // of building is the root.
                            while (!((Area)parentFloor.BelridorParent).IsRoot)
                            {
                                parentFloor = (Area)parentFloor.BelridorParent;
                            }
                        }

                        RemoveRFIAssociation(targetRFI, floor);
                        RemoveRFIAssociation(targetRFI, parentFloor);
                    }
                }
            }
        }

        private void RemoveRFIAssociation(RFI rfi, Area area)
        {
            // Removal only happens for areas actually associated, so callers can pass areas that
            // may not be.
            if (rfi.GetAreasAssociatedWithRFI().Contains(area))
            {
                rfi.RemoveContextRFIAssociationInternal(area);
            }
        }

        protected override string GetName()
        {
            return nameof(AddNewContextRFIAssociationCommand);
        }

        protected override void UndoDo()
        {
            throw new System.NotSupportedException();
        }

        public override object[] CommandParameters
        {
            get
            {
                return [Child];
            }
        }
    }
}
