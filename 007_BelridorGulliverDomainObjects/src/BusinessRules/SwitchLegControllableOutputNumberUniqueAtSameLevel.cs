/*
 * Rejects a switch-leg output number that, compared without regard to case, already belongs to
 * another switch leg in the same area. One check runs when the number is set on a single switch
 * leg and compares it with its siblings in the parent area. The other check runs for move commands
 * and compares each moving switch leg's number with every switch leg already in the destination
 * area, through CanSwitchLegBeMoved. Empty or null numbers never conflict, so any number of switch
 * legs may leave the output number blank.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class ensures that ControllableOutputNumber of switchlegs at a single level is unique
    /// </summary>
    class SwitchLegControllableOutputNumberUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        private SwitchLegControllableOutputNumberUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey) : base(domainObjectType, propertyName, errorMessageStringKey) { }

        /// <summary>
        /// The command type goes first in the base call, the reverse of this constructor's own
        /// parameter order.
        /// </summary>
        private SwitchLegControllableOutputNumberUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey) : base(commandType, domainObjectType, errorMessageStringKey) { }

        public static SwitchLegControllableOutputNumberUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new SwitchLegControllableOutputNumberUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        public static SwitchLegControllableOutputNumberUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new SwitchLegControllableOutputNumberUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }
        /// <summary>
        /// This function helps if we change ControllableOutputNumber property of a single switchleg at a time
        /// </summary>
        /// <param name="target">switchleg</param>
        /// <param name="propertyValue">ControllableOutputNumber property of switchleg</param>
        /// <returns></returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // A null or empty number is always accepted, so blank outputs never clash; the cast
            // expects the value to be a string or null.
            if (string.IsNullOrEmpty((string)propertyValue))
                return true;

            SwitchLeg switchLeg = target as SwitchLeg;
            // Only a switch leg whose parent is an Area is checked, so a switch leg under any
            // other parent passes.
            Area parentArea = switchLeg.BelridorParent as Area;

            if (parentArea != null)
            {
                foreach (SwitchLeg siblingSwitchLeg in parentArea.GetSwitchLegs())
                {
                    // Equals skips the switch leg itself, so setting its current number again
                    // passes. Comparison ignores case, so "A1" and "a1" clash, and siblings with
                    // no number are ignored.
                    if (!siblingSwitchLeg.Equals(switchLeg) && siblingSwitchLeg.ControllableOutputNumber != null
                        && string.Compare(propertyValue.ToString(), siblingSwitchLeg.ControllableOutputNumber, true) == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// This function helps if we change ControllableOutputNumber property of list of switchlegs or move switchlegs msg/zone
        /// to desired location, i.e area from parent area or room
        /// </summary>
        /// <param name="command">Move SwitchLegGroup,MoveChild commands resulting in change in parent</param>
        /// <param name="target">New Parent Area</param>
        /// <returns>true when setting otherwise false</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The target is the destination, and for MoveChildCommand nothing is checked unless it
            // is an Area.
            Area newParentArea = target as Area;
            // This validation rule is checked between switchlegs/zone and its new area
            if (newParentArea != null && command is Commands.MoveChildCommand)
            {

                DomainObjectBase switchLegOrZone = ((Commands.MoveChildCommand)command).Child;

                // A move within the same area adds no new number there, and CanSwitchLegBeMoved
                // would otherwise match the child against itself.
                if (switchLegOrZone.BelridorParent as Area == newParentArea)
                {
                    return true;
                }

                if (switchLegOrZone is Zone)
                {
                    // For a zone every assigned switch leg must pass, and the first clash rejects
                    // the whole move.
                    foreach (SwitchLeg switchLeg in ((Zone)switchLegOrZone).GetAssignedSwitchLegs())
                    {
                            if (!CanSwitchLegBeMoved(newParentArea, switchLeg))
                            {
                                return false;
                            }
                    }
                }
                else if (switchLegOrZone is SwitchLeg)
                {
                    return CanSwitchLegBeMoved(newParentArea, (SwitchLeg)switchLegOrZone);
                }
                else if (switchLegOrZone is SwitchLegGroup)
                {
                    SwitchLegGroup swlGroup = (SwitchLegGroup)switchLegOrZone;
                    // A switch-leg group is checked only when its fixture group is individually
                    // addressable; otherwise the move passes.
                    if (swlGroup.AssociatedFixtureGroup.FixtureGroupType == FixtureGroupType.INDIVIDUALLY_ADDRESSABLE
                        && swlGroup.GetAssociatedSwitchLegs().Any(swl => (!CanSwitchLegBeMoved(newParentArea,swl))))
                    {
                        return false;
                    }
                }
            }
            // validation rule is checked for switchleg group and its new area
            else if (command is Commands.MoveSwitchlegGroupCommand)
            {
                // Every switch leg of every moving group is checked against the destination area,
                // and any clash rejects the command.
                foreach (SwitchLegGroup movingSwitchLegGroup in ((Commands.MoveSwitchlegGroupCommand)command).MovingSwitchLegGroups)
                {
                    if(movingSwitchLegGroup.GetAssociatedSwitchLegs().Any(swl => (!CanSwitchLegBeMoved(newParentArea, swl))))
                    {
                        return false;
                    }
                }
            }

            // Any other command, child type or destination passes.
            return true;
        }
        /// <summary>
        /// This function helps to compare controllable outputnumber of switchleg with list of switchlegs in an area
        /// </summary>
        /// <param name="parentArea"></param>
        /// <param name="child"></param>
        /// <returns></returns>
        private bool CanSwitchLegBeMoved(Area parentArea, SwitchLeg child)
        {
            bool bResult = true;
            // Scans the destination's switch legs for a number equal to the child's, ignoring
            // case. The child itself is not excluded, which is why the MoveChildCommand path skips
            // same-area moves first. A child with no number always passes.
            foreach (SwitchLeg switchLeg in parentArea.GetSwitchLegs())
            {
                //child present in new location, switchleg should not be moved
                if (switchLeg.ControllableOutputNumber != null && child.ControllableOutputNumber != null
                    &&  string.Compare(child.ControllableOutputNumber, switchLeg.ControllableOutputNumber, true) == 0)
                {
                    bResult = false;
                    break;
                }
            }
            return bResult;
        }
    }
}
