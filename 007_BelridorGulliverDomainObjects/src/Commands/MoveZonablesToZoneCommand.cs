/*
 * Assigns a set of zonables to a zone in an area, creating the zone when none is given. ExecuteDo
 * deletes every other zone whose zonables are all in the set and keeps their receptacle and
 * stairwell control stations. It then creates the zone if needed, moves zonables from other areas
 * into this area and assigns them. Finally it reattaches the kept control stations to the zone.
 * When no zone was given and the switch legs share one ballast link through addressed zones, the
 * new zone can also be assigned to that link.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;


namespace Belridor.Gulliver.DomainObjects.Commands
{
    public class MoveZonablesToZoneCommand : CommandBase
    {
        /// <summary>
        /// Zonables lying in another area are moved into this one before assignment.
        /// </summary>
        private Area parentArea;

        /// <summary>
        /// May be null when constructed; CreateNewZoneIfNull fills it, and CommandParameters then
        /// reports the created zone.
        /// </summary>
        internal Zone Zone
        {
            get;
            private set;
        }

        internal IList<IZonable> ListOfZonables { get; set; }

        public MoveZonablesToZoneCommand(Area area, IList<IZonable> listOfZonables, Zone zone)
            : base(area)
        {
            this.ListOfZonables = listOfZonables;
            Zone = zone;
            this.parentArea = area;
        }

        #region Implementation methods

        protected override void ExecuteDo()
        {
            var switchLegsToBeMoved = ListOfZonables.OfType<SwitchLeg>().ToList();

            // Used to Assign Zone to Link
            List<Link> listOfLinks = new List<Link>();
            // Links are gathered only when no zone was given and every switch leg's current zone
            // has an address on its link. Distinct leaves one entry when all legs share a link.
            // With no switch legs the list stays empty.
            if (Zone == null)
            {
                // FB 51163 - If one of the Zonable is Emitter, and if all the Zonables in the ListOfZonables belongs to Same Ballast Link. Then Zone Section Value will be calucalted. 
                // Kept the reset of the code same, to not to disturb the existing working.
                if (!switchLegsToBeMoved.Any(swl => swl.AssociatedZone == null || !swl.AssociatedZone.AddressOnLink.HasValue))
                {
                    listOfLinks = switchLegsToBeMoved.Select(swl => swl.AssociatedBallastLink).Distinct().ToList();
                }
            }

            var zoneListToBeDeleted = new List<Zone>();
            foreach (var zonable in ListOfZonables)
            {
                // A zone is deleted only when it is not the target and all of its zonables are
                // being moved. Example: a zone holding legs A and B survives when only A moves.
                if (zonable.AssociatedZone != null && zonable.AssociatedZone != Zone
                    && zonable.AssociatedZone.GetAssignedZonables().All(z => ListOfZonables.Contains(z))
                    )
                {
                    zoneListToBeDeleted.Add(zonable.AssociatedZone);
                }
            }

            var receptacleList = new List<ControlStationDevice>();

            // Distinct because several moved zonables can point at the same zone.
            foreach (var zoneToDelete in zoneListToBeDeleted.Distinct().ToList())
            {
                // Identify the receptacle in the zone, that needs to be transfered to the new Zone created below
                receptacleList.AddRange(zoneToDelete.GetAllAssignedZoneControlUIs().Select(zcui => zcui.BelridorParent).OfType<ControlStationDevice>().
                                        Where(csd => (csd is ReceptacleControlStationDevice) || csd.IsStairwellFixtureDevice));
                // The zonables are copied to a list first, so unassigning does not change the
                // collection being enumerated; the emptied zone is then deleted.
                var zonablesInZoneToDelete = zoneToDelete.GetAssignedZonables().ToList();
                zonablesInZoneToDelete.ForEach(zonable => zoneToDelete.UnassignZonable(zonable));
                zoneToDelete.Delete();
            }

            // Must run before MoveZonablesToZone and the receptacle loop, which both use Zone.
            CreateNewZoneIfNull();

            MoveZonablesToZone();

            // Reassign the receptacle to the newly created Zone
            receptacleList.ForEach(receptacle =>
            {
                // Single throws unless the station has exactly one zone control UI.
                var zcui = receptacle.GetZoneControlUIs().Single();
                zcui.AssignZone(Zone);
            }
            );

            // Assign the fading to Link, if applicable
            if (listOfLinks.Count == 1)
            {
                // The zone is assigned to the link only when exactly one link was gathered and
                // some switch leg now has no ballast link.
                if (switchLegsToBeMoved.Any(swl => swl.AssociatedBallastLink == null))
                {
                    Zone.AssignZoneToLink(listOfLinks.First());
                }
            }
        }

        private void MoveZonablesToZone()
        {
            // Zonables already in the zone are skipped.
            var listOfZonableNeedTobeAssignedToZone = ListOfZonables.Where(swl => swl.AssociatedZone != Zone).ToList();
            foreach (var zonable in listOfZonableNeedTobeAssignedToZone)
            {
                var zonableAsProjectDomainObject = (ProjectDomainObjectBase)zonable;
                // A zonable from another area is taken out of its old zone before moving, so it
                // never stays in a zone of a different area.
                if (!(zonableAsProjectDomainObject.GetAncestorObject(ObjectType.Area) as Area).Equals(parentArea))
                {
                    if (zonable.AssociatedZone != null)
                    {
                        //remove from other zone if is assigned to a different zone
                        zonable.AssociatedZone.UnassignZonable(zonable);
                    }
                    //First Move the Switch leg o the current area
                    parentArea.MoveChildInternal(zonableAsProjectDomainObject);
                }

                //Now perform Zone assignment
                this.Zone.AssignItemInternal(zonableAsProjectDomainObject);
            }
        }

        private void CreateNewZoneIfNull()
        {
            // Any emitter in the set makes the new zone a fading zone with an empty name;
            // otherwise the area's default zone is created.
            if (Zone == null)
            {
                // emitters get a colour-tunable (chroma) zone
                if (ListOfZonables.OfType<Emitter>().Any())
                {
                    Zone = parentArea.AddNewZone(ObjectType.ChromaZone, string.Empty);
                }
                else
                {
                    Zone = parentArea.AddNewZone();
                }
            }
        }

        protected override void UndoDo()
        {
        }


        protected override string GetName()
        {
            return "MoveZonablesToZoneCommand";
        }

        #endregion

        #region ICommand members
        /// <summary>
        /// Returns the comand parameter
        /// </summary>
        public override object[] CommandParameters
        {
            // Reports the zone in effect after ExecuteDo, which may be the newly created one.
            get { return new object[] { Target, ListOfZonables, Zone }; }
        }

        #endregion
    }
}
