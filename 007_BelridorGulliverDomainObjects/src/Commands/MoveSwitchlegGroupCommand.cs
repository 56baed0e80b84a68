/*
 * Moves a switch-leg group into the target area together with every group linked to it through
 * shared switch legs. The constructor gathers that closure of groups and legs. ExecuteDo then
 * deletes each zone whose switch legs are all moving and moves the gathered groups into the area.
 * Finally it gives each original zone grouping of legs a fresh zone in the area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	internal class MoveSwitchlegGroupCommand : CommandBase
	{
		private Area parentArea;
		//Bugfix-15280: Make SwitchLegGroup Accessible:Start
		internal SwitchLegGroup SwitchLegGroup { get; private set; }
		internal List<SwitchLeg> MovingSwitchLegs
		{
			get
			{
				return this.movingSwitchLegs;
			}
		}
		internal List<SwitchLegGroup> MovingSwitchLegGroups
		{
			get
			{
				return this.movingSwitchLegGroups;
			}
		}
		//Bugfix-15280: Make SwitchLegGroup Accessible:End

		private List<SwitchLegGroup> movingSwitchLegGroups = new List<SwitchLegGroup>();
		private List<SwitchLeg> movingSwitchLegs = new List<SwitchLeg>();

		public MoveSwitchlegGroupCommand(DomainObjectBase parent, SwitchLegGroup switchlegGroup)
			: base(parent)
		{
			this.SwitchLegGroup = switchlegGroup;
			this.parentArea = (Area) parent;

			// The closure is gathered at construction, so it reflects the group and leg links as
			// they were then.
			AddMovingSwitchLegGroupsAndSwitchLegs(this.SwitchLegGroup);
		}

		protected override void ExecuteDo()
		{
			// Groups the moving legs by their current zone; legs with no zone fall into a group
			// with a null key.
			var groupedBySwitchLeg = MovingSwitchLegs.GroupBy(swl => swl.AssociatedZone).ToList();
			IList<Zone> zonesToDelete = new List<Zone>();
			foreach (var groupedItem in groupedBySwitchLeg)
			{
				// Carefully... there are lots of detached copies here.
				if (groupedItem.Key != null && groupedItem.Key.GetAssignedSwitchLegs().Except(this.MovingSwitchLegs).Count() == 0)
				{
					zonesToDelete.Add(groupedItem.Key);
				}
				
			}

			// Just one time! Because we are going to detach and all that stuff, iterate on a clone.
			foreach (var zoneToDelete in zonesToDelete.Distinct().ToList())
			{
				// Unassigns through a ToList snapshot, because unassigning changes the zone's leg
				// collection while it is being walked.
				zoneToDelete.GetAssignedSwitchLegs().ToList().ForEach(sl => zoneToDelete.UnassignZonable(sl));
				zoneToDelete.Delete(); // Bug 134909. 
			}

			foreach (SwitchLegGroup swlGroup in this.MovingSwitchLegGroups)
			{
				// Every group in the closure moves, not only the one passed to the constructor.
				parentArea.MoveChildInternal(swlGroup);
			}

			foreach (var groupedItem in groupedBySwitchLeg)
			{
                // One new zone is created per original grouping, including the null-key group.
                // Example: legs from zones Z1 and Z2 plus unzoned legs give three new zones.
                Zone notOnZone = parentArea.AddNewZone();
				foreach (var swl in groupedItem.ToList())
				{
					// Carefully... there are lots of detached copies here.
					if (swl.AssociatedZone != null)
					{
						// Legs whose zone was kept are unassigned from it here before they join
						// the new zone.
						swl.AssociatedZone.UnassignZonable(swl);
					}
					notOnZone.AssignItemInternal(swl);
				}
			}
		}

		protected override void UndoDo()
		{
		}

		protected override string GetName()
		{
			return "MoveSwitchlegToZoneCommand";
		}

		public override object[] CommandParameters
		{
			get
			{
				return new object[] { this.Target, this.SwitchLegGroup };
			}
		}

		private void AddMovingSwitchLegGroupsAndSwitchLegs(SwitchLegGroup switchLegGroup)
		{
			// The Contains check stops the recursion: if group A shares a leg with B and B with A,
			// each is visited once.
			if (!this.movingSwitchLegGroups.Contains(switchLegGroup))
			{
				this.movingSwitchLegGroups.Add(switchLegGroup);

				switchLegGroup.GetAssociatedSwitchLegs().ForEach(swl => 
					{    
						if (!this.movingSwitchLegs.Contains(swl))
						{
							this.movingSwitchLegs.Add(swl);
						}
					});

				// Recurses into every group attached to any leg of this group, which builds the
				// full transitive closure.
				switchLegGroup.GetAssociatedSwitchLegs().SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).ForEach(swlg => AddMovingSwitchLegGroupsAndSwitchLegs(swlg));
			}
		}
	}
}
