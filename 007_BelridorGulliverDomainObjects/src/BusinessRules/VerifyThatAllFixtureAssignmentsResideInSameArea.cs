/*
 * Blocks commands that would split fixture assignments, switch leg groups or receptacle-linked
 * loads across areas. ValidateRule branches on the command type. Add commands compare the new
 * object's area with the parent they get. Single moves compare ancestor areas with the
 * destination, and merges need a shared area or parent. Multi-shape moves, area pastes and
 * deleting one of several area shapes go through VerifyRule, which passes only when every related
 * piece moves in the same set. CanMoveReceptacle and GroupByRelatedSwitchLegGroups supply the
 * receptacle and group parts of that check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
	// This rule should verify that all fixture assignments indpedent of its type need to be in same area 

	class VerifyThatAllFixtureAssignmentsResideInSameArea : PreValidationBusinessRuleBase
	{
        private const uint maxValue = 999;
        /// <summary>
        /// Create passes domainObjectType then commandType, and this constructor hands them to the
        /// base in the order commandType, domainObjectType.
        /// </summary>
        private VerifyThatAllFixtureAssignmentsResideInSameArea(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Failures of this rule are reported under its own error code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.VerifyThatAllFixtureAssignmentsResideInSameArea;
		}

		public static VerifyThatAllFixtureAssignmentsResideInSameArea Create(Type commandType, Type domainObjectType,
		                                                                    I18NStringKey errorMessageStringKey)
		{
            return new VerifyThatAllFixtureAssignmentsResideInSameArea(domainObjectType, commandType, errorMessageStringKey);
		}

        /// <summary>
        /// Starts from true and only a matching branch can turn it false, so any command type not
        /// listed here passes.
        /// </summary>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool ret = true;
            if (command is AddNewGraphicalFixtureAssignmentCommand)
            {
                AddNewGraphicalFixtureAssignmentCommand cmd = (AddNewGraphicalFixtureAssignmentCommand)command;
                if (cmd.FixtureAssignment != null)
                {
                    // The nearest Area ancestor of the new assignment is compared with the
                    // command's ParentArea.
                    ret = cmd.FixtureAssignment.GetAncestorObject(ObjectType.Area).Equals(cmd.ParentArea); //should've the same parent
                }
            }
            else if (command is AddNewGraphicalSwitchLegGroupCommand)
            {
                AddNewGraphicalSwitchLegGroupCommand cmd = (AddNewGraphicalSwitchLegGroupCommand)command;

                // The third command parameter is cast to SwitchLegGroup; when it is null the check
                // is skipped and the add passes.
                SwitchLegGroup s = (SwitchLegGroup)cmd.CommandParameters[2];
                if(s != null)
                {
                    // Smart loads are left out; every other switch leg in the group must sit under
                    // ParentArea, and a group with no such legs passes.
                    ret = s.GetAssociatedSwitchLegs().Where(swl => !swl.IsSmartLoad).All(swl => swl.GetAncestorObject(ObjectType.Area).Equals(cmd.ParentArea));
                }
            }
            else if(command is AddNewGraphicalControlStationCommand)
            {
                var cmd = (AddNewGraphicalControlStationCommand)command;
                
                if(cmd.ControlStation != null)
                {
                    // Only the switch leg of the first downstream receptacle device is checked,
                    // and its BelridorParent must equal the command's ParentObject.
                    var firstSwitchLeg = cmd.ControlStation.ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>().Where(csd => csd.IsDownstreamReceptacle)
                        .Select(csd => csd.AssociatedSwitchLeg).FirstOrDefault();
                    ret = firstSwitchLeg == null || firstSwitchLeg.BelridorParent.Equals(cmd.ParentObject);
                }
            }

            // This second chain is tested on its own after the add checks, and its branches either
            // overwrite ret or return directly.
            if(command is MoveGraphicalShapeCommand)
            {
                MoveGraphicalShapeCommand cmd = (MoveGraphicalShapeCommand)command;
                if (cmd.GraphicalObject != null && cmd.Child is SwitchLegFixtureAssignment)
                {
                    // A switch-leg fixture assignment shape may only move if its parent switch leg
                    // already belongs to the area in the first command parameter.
                    if(!((cmd.GraphicalObject as GraphicalFixtureAssignment).AssociatedDomainObject.BelridorParent as SwitchLeg)
                        .GetAncestorObject(ObjectType.Area).Equals(cmd.CommandParameters[0]))
                        return false;
                }
                else if(cmd.GraphicalObject != null && cmd.Child is SwitchLeg)
                {
                    SwitchLeg swl = (SwitchLeg)cmd.Child;
                    // A switch leg shape is only held to its current area when it is shared: more
                    // than one fixture assignment, or an assignment drawn more than once. A leg
                    // with one assignment drawn once may move anywhere; drawn twice, it must stay
                    // in its own area.
                    if(cmd.GraphicalObject is GraphicalFixtureAssignment && (swl.ObservableFixtureAssignments.Count > 1 
                        || (cmd.GraphicalObject as GraphicalFixtureAssignment).AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
                        && !swl.GetAncestorObject(ObjectType.Area).Equals(cmd.CommandParameters[0]))
                        return false;
                }
				else if(cmd.GraphicalObject != null && cmd.Child is SwitchLegGroup)
                {
                    if(cmd.GraphicalObject is GraphicalSwitchLegGroup)
                    {
                        SwitchLegGroup swlg = (SwitchLegGroup)cmd.Child;
                        foreach(SwitchLeg switchLegInSwlg in swlg.GetAssociatedSwitchLegs())
                        {
                            // Each leg in the moved group is treated as shared when it has several
                            // fixture assignments or belongs to several groups, and a shared leg
                            // must already be in the destination area.
                            if(switchLegInSwlg.ObservableFixtureAssignments.Count > 1 || switchLegInSwlg.GetAssociatedSwitchLegGroups().Count > 1)         
                            {
                                if (!switchLegInSwlg.GetAncestorObject(ObjectType.Area).Equals(cmd.CommandParameters[0]))
                                    return false;
                            }
                        }
                    }
                }
				else if(cmd.GraphicalObject != null && cmd.Child is Zone)
				{
					var childObject = (Zone)cmd.Child;
					if(cmd.GraphicalObject is GraphicalSwitchLegGroup)
					{
						// A group shape moved under a Zone is only checked when the command asks
						// for all rules to be pre-validated.
						if(cmd.PreValidateAllRules)
						{
							foreach(SwitchLeg switchLegInSwlg in ((GraphicalSwitchLegGroup)cmd.GraphicalObject).AssociatedDomainObject.GetAssociatedSwitchLegs())
							{
								if(switchLegInSwlg.ObservableFixtureAssignments.Count > 1 || switchLegInSwlg.GetAssociatedSwitchLegGroups().Count > 1)
								{
									if(!switchLegInSwlg.GetAncestorObject(ObjectType.Area).Equals(cmd.CommandParameters[0]))
										return false;
								}
							}
						}
					}
					else
					{
						// Any other shape moved under a Zone needs the zone to be in the
						// destination area already.
						if(!(childObject).GetAncestorObject(ObjectType.Area).Equals(cmd.CommandParameters[0]))
							return false;
					}
				}
                else if (cmd.Child is ControlStation)
                {
                    // A moved control station passes only if all of its receptacle devices meet
                    // the receptacle rule.
                    ret = CanMoveReceptacle(((ControlStation)cmd.Child).ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());
                }
            }
			else if(command is MergeLoadCommand)
            {
                // The target is the switch leg being merged into, and its Area ancestor is
                // compared by reference with the source's.
                SwitchLeg destination = (SwitchLeg)target;
                SwitchLeg sourceSWL = ((MergeLoadCommand)command).Source;
                if (destination.GetAncestorObject(ObjectType.Area) != sourceSWL.GetAncestorObject(ObjectType.Area))
                {
                    ret = false;
                }

				return ret;
            }
            else if (command is MergeSwitchLegGroupCommand)
            {
                SwitchLegGroup destination = (SwitchLegGroup)target;
                SwitchLegGroup source = ((MergeSwitchLegGroupCommand)command).Source;
                // Group merges compare the direct BelridorParent, not the Area ancestor.
                if (destination.BelridorParent != source.BelridorParent)
                {
                    return false;
                }
            }
            else if (command is MoveChildCommand)
            {
                MoveChildCommand cmd = (MoveChildCommand)command;
                // When the child moves into an Area, only control stations and single receptacle
                // devices are checked; other children pass.
                if (target is Area)
                {
                    // same rule as MoveGraphicalShapeCommand, except needed Fixture Assignment by itself not only in Graphical object constructor
                    if (cmd.Child is ControlStation)
                    {
                        ret = CanMoveReceptacle(((ControlStation)cmd.Child).ObservableControlStationDevices.OfType<ReceptacleControlStationDevice>());
                    }
                    else if (cmd.Child is ReceptacleControlStationDevice)
                    {
                        ret = CanMoveReceptacle(new List<ReceptacleControlStationDevice> { (ReceptacleControlStationDevice)cmd.Child });
                    }
                }
                else if (target is SwitchLeg)
                {
                    SwitchLeg swl = (SwitchLeg)target;
                    // A fixture assignment moved to another switch leg must share that leg's Area
                    // ancestor.
                    if ((((MoveChildCommand)command).Child as FixtureAssignment).GetAncestorObject(ObjectType.Area) != swl.GetAncestorObject(ObjectType.Area))
                    {
                        ret = false;
                    }
                }
            }
            else if (command is MoveGraphicalShapesCommand)
            {
                MoveGraphicalShapesCommandParameter param = ((MoveGraphicalShapesCommand)command).MoveGraphicalShapesCommandParameter;

                // Each affected area is checked against the shapes moving into it, and the loop
                // stops at the first area that fails.
                foreach (GraphicalDomainObjectParameter graphicalDomainObjectParameters in param.GetAllAffectedAreas())
                {
                    // The affected object may be an Area or a GraphicalArea wrapping one.
                    Area area = graphicalDomainObjectParameters.GraphicalDomainObject as Area;
                    if (area == null)
                        area = ((GraphicalArea)graphicalDomainObjectParameters.GraphicalDomainObject).AssociatedDomainObject;

                    ret = VerifyRule(param.GetChildObjectsToMoveIn<GraphicalDomainObjectBase>(area));
                    if (!ret)
                        break;
                }
            }
            else if (command is PasteAreaCommand)
            {
                PasteAreaCommand cmd = (PasteAreaCommand)command;

                // Everything moving into the pasted area is checked as one set.
                ret = VerifyRule(cmd.ObjectsToMoveInArea.OfType<GraphicalDomainObjectBase>());
            }
            else if (command is DeleteAreaGraphicalObjectCommand && target is GraphicalArea && (target as GraphicalArea).AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count > 1)
            {
                // Only checked when the area has more than one graphical object; the child objects
                // are checked as one set through VerifyRule.
                return VerifyRule(((DeleteAreaGraphicalObjectCommand)command).ChildObjects);
            }

            return ret;
        }

        /// <summary>
        /// Returns true only if no moving shape leaves a related piece behind, and an empty set is
        /// valid.
        /// </summary>
        private bool VerifyRule(IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectsToMove)
        {
            bool valid = true;

            if (allGraphicalObjectsToMove.Count() > 0)
            {
                // Since all fixture assignments will need to move, we can allow Fixture Assignments to move no matter where they are currently in respect to other Fixture Assignments
                var selectedGraphicalFixtureAssignments = allGraphicalObjectsToMove.OfType<GraphicalFixtureAssignment>().Where(gfa => gfa.AssociatedDomainObject is SwitchLegFixtureAssignment);
                // Grouping by parent switch leg lets each leg be checked once.
                foreach(IGrouping<DomainObjectBase, GraphicalFixtureAssignment> faGrouping in selectedGraphicalFixtureAssignments.GroupBy(gFA => gFA.AssociatedDomainObject.BelridorParent))
                {
                    SwitchLeg parentSwl = (SwitchLeg)faGrouping.Key;
                    
                    // The selected shapes of this leg must equal all graphical objects across all
                    // its fixture assignments. Example: two assignments drawn twice each give 4,
                    // so selecting 3 fails.
                    if(selectedGraphicalFixtureAssignments.Count(gFA => gFA.AssociatedDomainObject.BelridorParent == parentSwl) != parentSwl.ObservableFixtureAssignments.Sum(fa => fa.AssignedGraphicalObjectReadOnlyCollection.Count))
                    {
                        valid = false;
                        break;
                    }
                }

                // do the same thing for SwitchLegGroups. For each SwitchLegGroup, look at the related SwitchLegGroups. If they don't all appear in the selected SwitchLegGroups, return false
                var selectedGraphicalSwitchLegGroups = allGraphicalObjectsToMove.OfType<GraphicalSwitchLegGroup>(); 
                // Each entry pairs a representative group with its related groups that are also
                // selected.
                foreach(KeyValuePair<SwitchLegGroup, IEnumerable<SwitchLegGroup>> kvp in GroupByRelatedSwitchLegGroups(selectedGraphicalSwitchLegGroups))
                {
                    var key = kvp.Key;
                    var value = kvp.Value.Count();
                    var collectionCount = key.GetAssociatedSwitchLegGroups().Count();
                    // Example: a group related to 3 groups, of which only 2 are selected, gives 2
                    // against 3 and fails.
                    if (value != collectionCount)
                    {
                        valid = false;
                        break;
                    }
                }

                // finally, receptacles can only move if all of their associated switchlegs move.

                var selectedGraphicalReceptacles = allGraphicalObjectsToMove.OfType<GraphicalControlStation>();
                // The receptacle check only decides the result when the earlier checks passed.
                valid = valid && CanMoveReceptacle(selectedGraphicalReceptacles.SelectMany(gcs => gcs.AssociatedDomainObject.ObservableControlStationDevices).OfType<ReceptacleControlStationDevice>());
			}
            return valid;
        }

        /// <summary>
        /// Passes when every receptacle device tied to the moving devices' switch legs is itself in
        /// the moving set, and an empty set passes.
        /// </summary>
        private bool CanMoveReceptacle(IEnumerable<ReceptacleControlStationDevice> movingReceptacleDevices)
        {
            bool valid = true;
            if (movingReceptacleDevices.Any())
            {
                var associatedSwitchLegs = movingReceptacleDevices.Select(device => device.AssociatedSwitchLeg);
                // These are the receptacle devices reached through the fixture assignments of each
                // switch leg.
                var allReceptacleDevices = associatedSwitchLegs.SelectMany(swl => swl.GetFixtureAssignments()).SelectMany(fa => fa.GetAssociatedReceptacleDevices()).ToList();
                // Also added is the receptacle device that owns a zonable controller a leg is
                // assigned to, when that parent is a ReceptacleControlStationDevice.
                allReceptacleDevices.AddRange(associatedSwitchLegs.Where(swl => swl.ZonableControllerAssignedTo != null).Select(swl => swl.ZonableControllerAssignedTo.BelridorParent).OfType<ReceptacleControlStationDevice>());
                if (allReceptacleDevices.Any(device => !movingReceptacleDevices.Contains(device)))
                {
                    valid = false;
                }
            }

            return valid;
        }

        /// <summary>
        /// A group that already appears in an earlier entry's value gets no entry of its own, so
        /// each cluster of related selected groups is keyed once. Example: if A and B are selected
        /// and related, A is added with B in its value and B is skipped.
        /// </summary>
        private Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>> GroupByRelatedSwitchLegGroups(IEnumerable<GraphicalSwitchLegGroup> selectedGraphicalSwitchlegGroups)
        {
            var selectedSwlGs = selectedGraphicalSwitchlegGroups.Select(gSWL => gSWL.AssociatedDomainObject);
            var dictionary = new Dictionary<SwitchLegGroup, IEnumerable<SwitchLegGroup>>();
            foreach (SwitchLegGroup swlg in selectedSwlGs)
            {
                if (!dictionary.Values.SelectMany(swlgs => swlgs.ToList()).Contains(swlg))
                {
                    dictionary.Add(swlg, swlg.GetAssociatedSwitchLegGroups().Intersect(selectedSwlGs));
                }
            }

            return dictionary;
        }
	}
}
