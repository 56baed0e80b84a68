/*
 * Removes a zone's HVAC association from an area and handles three cases: an association on the
 * area itself, associations on its child areas, or an association inherited from an ancestor that
 * must be split so the other areas keep it.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Deletes hvac zone area associations
    /// </summary>
    internal class DeleteHvacZoneAreaAssociationCommand : CommandBase
    {
        private Zone zone;

        public DeleteHvacZoneAreaAssociationCommand(DomainObjectBase parent, Zone zone) : base(parent)
        {
            this.zone = zone;
        }

        protected override void ExecuteDo()
        {
            // A target that is not an Area leaves the model untouched.
            Area currentArea = Target as Area;

            //Check for target object is of Area type. 
            if (currentArea != null)
            {
                //Get Hvac zone area associations of current zone
                List<HvacZoneAreaAssociation> hvacZoneAreaAssociations = zone.GetAssignedHvacZoneAreaAssociations().ToList();

                //Get Hvac zone area associations whose associated area is target area 
                HvacZoneAreaAssociation currentAreaHvacZoneAssociation = hvacZoneAreaAssociations.FirstOrDefault(association => association.AssociatedArea == currentArea);

                // Only the first association found for this area is deleted.
                if (currentAreaHvacZoneAssociation != null)
                {
                    //Delete current hvac zone area association
                    currentAreaHvacZoneAssociation.Delete();
                }
                else
                {
                    List<Area> childAreas = currentArea.GetAllChildAreas(false);

                    //Delete Hvac zone area associations whose associated area is one of the child areas of current area.
                    List<HvacZoneAreaAssociation> childHvacZoneAssociations = hvacZoneAreaAssociations.Where(association => childAreas.Contains((Area)association.AssociatedArea)).ToList();

                    // Second case: child areas carry the association, so all of those are deleted
                    // and no area below the target keeps it.
                    if (childHvacZoneAssociations.Count > 0)
                    {
                        foreach (HvacZoneAreaAssociation currChildHvacZoneAssociation in childHvacZoneAssociations)
                        {
                            currChildHvacZoneAssociation.Delete();
                        }
                    }
                    else
                    {
                        //"mirror reflect" the association so that it exists on all sibling areas along the bubbled up path
                        Area parentArea = null;

                        // Third case, worked through: Building holds Floor1 and Floor2, Floor1
                        // holds RoomA and RoomB, and the zone is on Building. Removing RoomA adds
                        // an association to RoomB, then one to Floor2, stops because Building
                        // holds one, and deletes Building's, which leaves RoomB and Floor2
                        // covered. The stop test reads the list taken before the loop, so
                        // associations added here never end it early. The walk relies on some
                        // ancestor area holding one of the original associations.
                        do
                        {
                            parentArea = currentArea.BelridorParent as Area;

                            foreach (var siblingArea in parentArea.GetAreas().Where(siblingArea => siblingArea != currentArea).ToList())
                            {
                                zone.AssignHvacZoneAreaAssociation(siblingArea.AddNewHvacZoneAreaAssociation());
                            }

                            //Go up the parent tree
                            currentArea = parentArea;

                        } while (!hvacZoneAreaAssociations.Any( association => association.AssociatedArea == parentArea));

                        hvacZoneAreaAssociations.First(association => association.AssociatedArea == parentArea).Delete();
                    }
                }
            }
        }

        protected override void UndoDo()
        {
            return;
        }

        protected override string GetName()
        {
            return "DeleteHvacZoneAreaAssociationCommand";
        }
    }
}
