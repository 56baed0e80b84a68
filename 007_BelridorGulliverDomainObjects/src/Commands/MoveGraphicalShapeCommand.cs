/*
 * Moves the domain object behind a floor-plan shape into the target area, choosing the move by
 * object type. Zones go through MoveZone, shades through MoveShadeInternal and switch-leg groups
 * through a branch that can carry their zones along; every other type uses MoveChildInternal.
 * After the move it shifts the broken-descendant count from the old parent to the new one. For
 * lamps it refreshes the same-fixture zone loads, and it post-validates the old parent. The old
 * parent is recorded when the command is constructed.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Linq;
using System.Collections.Generic;
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects.Commands
{
	internal class MoveGraphicalShapeCommand : CommandBase
	{
		private DomainObjectBase child;

		private DomainObjectBase oldParent;

		/// <summary>
		/// Can be null, because the overload without a graphical object passes null. A switch-leg
		/// group whose graphical object is null or of another type falls through to the generic
		/// MoveChildInternal branch.
		/// </summary>
		private GraphicalDomainObjectBase graphicalObject;

		internal DomainObjectBase Child
		{
			get
			{
				return child;
			}
		}

		internal GraphicalDomainObjectBase GraphicalObject
		{
			get
			{
				return this.graphicalObject;
			}
		}

		internal bool PreValidateAllRules
		{
			get { return preValidateAllRules; }
		}

		internal DomainObjectBase OldParent
		{
			get
			{
				return oldParent;
			}
		}

		internal MoveGraphicalShapeCommand( DomainObjectBase parent, ProjectDomainObjectBase associatedDomainObject, GraphicalDomainObjectBase graphicalDomainObject )
			: this( parent, associatedDomainObject, graphicalDomainObject, true )
		{
		}

		/// <summary>
		/// Leaves the graphical object null, so this overload never takes the switch-leg-group
		/// branch.
		/// </summary>
		internal MoveGraphicalShapeCommand( DomainObjectBase parent, ProjectDomainObjectBase associatedDomainObject, bool preValidateAllRules = true )
			: this( parent, associatedDomainObject, null, preValidateAllRules )
		{ }

		private bool preValidateAllRules = true;

		internal MoveGraphicalShapeCommand( DomainObjectBase parent, ProjectDomainObjectBase associatedDomainObject, GraphicalDomainObjectBase graphicalDomainObject, bool preValidateAllRules )
			: base( parent )
		{
			this.child = associatedDomainObject;
			//Give back parent of child, so we can unlink and relink it when doing undo.
			this.oldParent = this.child.BelridorParent;
			this.graphicalObject = graphicalDomainObject;

			this.preValidateAllRules = preValidateAllRules;
		}

        //Fix for bug 21507
		private void MoveZone(Area parentArea, Zone zoneToMove)
		{
			// The third flag given to MoveZoneInternal follows WillZoneRemainAfterAutoZone for the
			// target area; the same-fixture zone loads are then refreshed for the moved zone.
			if (zoneToMove.WillZoneRemainAfterAutoZone(parentArea))
			{
				parentArea.MoveZoneInternal(zoneToMove, true, true);
			}
			else
			{
				parentArea.MoveZoneInternal(zoneToMove, true, false);
			}
			parentArea.ZoneLoadsWithSameFixtureInternal(zoneToMove);
		}

		private static bool CanMoveCompleteZone(Zone zone, IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
		{
			// True when every distinct graphical object assigned to the zone's switch legs is in
			// the given set. Example: a zone whose legs are drawn by shapes G1 and G2 is not moved
			// for the set {G1}. A zone with no switch legs gives an empty sequence, and All on it
			// is true.
			return zone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssignedGraphicalObjects()).Distinct().All(go => allGraphicalObjectsToMove.Contains(go));
		}

		protected override void ExecuteDo()
		{
			if (child.ObjectType == ObjectType.Zone || child.ObjectType == ObjectType.DishwasherZone)
			{
				MoveZone((Area)Target, (Zone)Child);
			}
			else if (child.ObjectType.IsShade())
			{
				((Area)Target).MoveShadeInternal((ShadeZone)child, true);
			}
			else if (child.ObjectType == ObjectType.SwitchLegGroup && graphicalObject is GraphicalSwitchLegGroup)
			{
				GraphicalSwitchLegGroup graphicalSwgLegGroup = graphicalObject as GraphicalSwitchLegGroup;
				var devices = graphicalSwgLegGroup.AssociatedDomainObject.GetAssociatedSwitchLegs();
				List<Zone> zones = graphicalSwgLegGroup.AssociatedZones.ToList();
				Area targetArea = (Area)Target;

				// Zones are carried along only when this graphical group is the only one for its
				// domain group (count 0 or 1) and at least one associated zone lies outside the
				// target area.
				if (graphicalSwgLegGroup.GetAssociatedGraphicalSwitchLegGroups().Count() <= 1 && zones.Any(zone => zone.BelridorParent != targetArea))
				{
					foreach (Zone zone in zones)
					{
						//Adding !IsDeleted Check for Bug 219017.
						if (zone != null && !zone.IsDeleted && CanMoveCompleteZone(zone, new[] { graphicalSwgLegGroup }))
						{
							// A zone is skipped when it is null, deleted, or has switch legs drawn
							// by shapes other than this one.
							MoveZone(targetArea, zone);
						}
					}
				}

				// The group may already sit under the target, for example after the zone moves
				// above, so it is moved only when its parent differs.
				if (child.BelridorParent != Target)
				{
					((DomainObjectBase)Target).MoveChildInternal(child, true);
				}
				(child.BelridorParent as Area)
					.ZoneLoadsWithSameFixtureInternal((SwitchLegGroup)child);
			}
			else
			{
				((DomainObjectBase)Target).MoveChildInternal(child, true);
			}
			// The comparison uses the parent recorded at construction, not the one the child had
			// just before execution.
			if (!this.child.ValidationState.IsValid)
			{
				// If the child moves from one parent to another, move brokenness too
				if (this.Target != this.oldParent)
				{
					// Child now has to count brokeness in the rules of the new parent
					this.Target.ValidationState.NumberOfBrokenDirectDescendants++;

					this.oldParent.ValidationState.NumberOfBrokenDirectDescendants--;
				}
			}

			// Lamp types refresh their zone loads through the child's new parent, cast to Area.
			if (child.ObjectType == ObjectType.LinearLamp || child.ObjectType == ObjectType.SmartLamp || child.ObjectType == ObjectType.LinearSmartLamp)
			{
				(child.BelridorParent as Area).ZoneLoadsWithSameFixtureInternal((ProjectDomainObjectBase)child);
			}
			//Adding Post Validation for Moving Child.
			BusinessRuleManager.GetInstance().PostValidate(this.oldParent, false);
		}

		protected override void UndoDo()
		{
		}

		protected override string GetName()
		{
			return "MoveGraphicalShapeCommand";
		}

		public override object[] CommandParameters
		{
			get
			{
				// The graphical object is not part of the reported parameters.
				return new object[] { Target, this.child };
			}
		}
	}
}
