/*
 * Associates a zone with an area and rolls the association up to a parent area when all its
 * children are covered. For the root area, or when the product type check fails, the association
 * is added directly on the area. Otherwise, if every sibling area is already associated with the
 * zone, those sibling associations are deleted and the process repeats for the parent. Example:
 * parent P has children A, B and C, and the zone has associations for B and C. Adding A deletes
 * the B and C associations and retries on P.
 */
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that creates an HVAC zone area association.<br/>
    /// </summary>
    internal class CreateHvacZoneAreaAssociationCommand : CommandBase
    {
	    #region datamembers
        /// <summary>
        /// The zone that receives the association; it is also read to learn which areas it already
        /// covers.
        /// </summary>
        private Zone zone;
	    #endregion
	    #region constructor

	    /// <summary>
	    /// Constructor for CreateHvacZoneAreaAssociation command.<br />
	    /// 
	    /// </summary>
	    /// <param name="parent">Target of the command.</param>
        public CreateHvacZoneAreaAssociationCommand(DomainObjectBase parent, Zone zone)
            : base(parent)
	    {
            this.zone = zone;
	    }

	    #endregion
	    #region overrides
	    /// <summary><filedoc><summary>
	    /// Base class override that must be implemented to do the actual processing.
	    ///
	    /// </summary></filedoc>
	    protected override void ExecuteDo()
	    {
            // Only Area targets are handled; any other target leaves the model unchanged.
            Area area = Target as Area;
            if (area != null)
            {
               this.CreateHvacZoneAreaAssociation(area);
            }
	    }

        private void CreateHvacZoneAreaAssociation(Area area)
        {
            // The root always gets a direct association, which also ends the recursion. When the
            // configured product type returns false, no roll-up is attempted for any area.
            if (area.IsRoot || !GulliverConfiguration.Instance.ProductType.IsHVACZoneAreaAssociationSupportedWithRootArea())
            {
                // Creates the association on the area first and then assigns it to the zone.
                zone.AssignHvacZoneAreaAssociation(area.AddNewHvacZoneAreaAssociation());
                return;
            }

            // When the parent is not an Area, the method ends without creating any association.
            Area parentArea = area.BelridorParent as Area;
            if (parentArea != null)
            {
                // Builds a list of the area's siblings, excluding the area itself, by reference
                // equality.
                List<Area> siblingAreas = parentArea.GetAreas().Where<Area>(siblingArea => siblingArea != area).ToList<Area>();
                // Copied into a list so the sibling checks and deletions below work from one fixed
                // set of associations.
                List<HvacZoneAreaAssociation> zoneAssociations = zone.GetAssignedHvacZoneAreaAssociations().ToList<HvacZoneAreaAssociation>();
                // All returns true on an empty list, so an only child always rolls up to its
                // parent. Example: parent P with a single child A means adding A associates P
                // instead.
                if (siblingAreas.All<Area>(siblingArea => zoneAssociations.Any<HvacZoneAreaAssociation>(association => association.AssociatedArea == siblingArea)))
                {
                    foreach (Area siblingArea in siblingAreas)
                    {
                        // First cannot fail here because the All test above guaranteed a match for
                        // every sibling.
                        zoneAssociations.First<HvacZoneAreaAssociation>(association => association.AssociatedArea == siblingArea).Delete();
                    }
                    // Recurses on the parent, which may roll up again. Example: if P's siblings
                    // are all covered too, the climb continues until a level is incomplete or the
                    // root is reached.
                    this.CreateHvacZoneAreaAssociation(area.BelridorParent as Area);
                }
                else
                {
                    // Some sibling is still uncovered, so only this area is associated and nothing
                    // is removed.
                    zone.AssignHvacZoneAreaAssociation(area.AddNewHvacZoneAreaAssociation());
                }
            }
        }

        /// <summary><filedoc><summary>
        /// Base class override for undoing the do.
        ///
        /// </summary></filedoc>
        protected override void UndoDo()
	    {
            
	    }

        protected override string GetName()
	    {
            return "CreateHvacZoneAreaAssociationCommand";
	    }
	    #endregion
    }
}
