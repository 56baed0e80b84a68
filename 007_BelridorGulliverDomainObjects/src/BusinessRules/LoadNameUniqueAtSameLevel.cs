/*
 * Keeps load names unique among the loads of one Area. It checks when a load's name property is
 * set and when a load, zone or switch leg group is moved into another Area. The property form
 * scans the Area's switch legs, then its smart lamps and emitters. On a clash it either returns
 * false or throws a PreValidationException with a more specific message for HVAC loads and for
 * shade versus non-shade clashes. The move form compares names against the destination Area's
 * loads through CanLoadBeMoved. Both constructors set the LoadNamesAreUniqueAtSameLevel error
 * code.
 */
using System;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// A rule to check if a load's name is unique at the same level. 
    /// Special cases:
    ///  1.  SwitchLegGroup and SwitchLeg that has more than 1 Assigned Fixtures
    ///  2.  Shade and other Loads
    /// </summary>
    internal class LoadNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        #region Constructors

        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        private LoadNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.LoadNamesAreUniqueAtSameLevel;
        }

        /// <summary>
        /// Private constructor for the business rule.
        /// </summary>
        private LoadNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRulesErrorCodeEnum.LoadNamesAreUniqueAtSameLevel;
        }
        #endregion

        #region Creation Methods

        /// <summary>
        /// Creates the business rule.
        /// </summary>
        /// <param name="domainObjectType"></param>
        /// <param name="propertyName"></param>
        /// <param name="errorMessageStringKey"></param>
        /// <returns></returns>
        public static LoadNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new LoadNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }


        /// <summary>
        /// Create a new instance of this rule, validated using the target object at the time a command is submitted.
        /// </summary>
        /// <param name="commandType">The type of command that the target must be in a valid state to accept.</param>
        /// <param name="domainObjectType">The type of the Belridor.Gulliver.BusinessObjects.DomainObjects.IDomainObject that the rule pertains to.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>A new rule instance.</returns>
        public static LoadNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new LoadNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }
        #endregion

        #region Validation

        /// <summary>
        /// Validation logic applied when rule is validated against a property value.
        /// </summary>
        /// <param name="target">The object that the rule is validating against.</param>
        /// <param name="propertyValue"></param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // The target is cast with as and then dereferenced, so it must be a DomainObjectBase.
            // A parent that is not an Area lets the name pass without checks.
            DomainObjectBase currentTarget = target as DomainObjectBase;
            Area belridorParent = currentTarget.BelridorParent as Area;

            if (belridorParent != null)
            {
                // Case 2: Shade and other Loads
                SwitchLeg targetSwitchLeg = currentTarget as SwitchLeg;
                // Only a SwitchLeg with a shade load type counts as a shade target; smart lamps
                // and other loads are treated as non-shade.
                bool isTargetShade = (targetSwitchLeg != null) && targetSwitchLeg.LoadType.IsShadeLoadType();

                // Get SwitchLegs and SmartLamps in Area
                foreach (SwitchLeg switchLeg in belridorParent.GetSwitchLegs())
                {
                    // Compares names exactly, using string Equals against the new value's
                    // ToString. The target itself is skipped, so renaming a load to its current
                    // name passes.
                    if (!switchLeg.Equals(currentTarget) && switchLeg.Name.Equals(propertyValue.ToString()))
                    {
                        // Is another SwitchLeg within same Area
                        if (switchLeg.LoadType.IsHvac())
                        {
                            // HVAC clashes are tested first, so a clash with an HVAC switch leg
                            // raises the generic-load-type message even when the shade rules would
                            // also apply.
                            string loadTypeString = VisualIdManager.GetManager().GetString(I18NStringKey.LoadNameHvac);
                            throw new PreValidationException(I18NStringKey.LoadNameNotUniqueWithGenericLoadType, loadTypeString, switchLeg.Name);
                        }
                        // A shade and a non-shade with the same name throw different messages
                        // depending on which side is the shade. Two shades or two non-shades fall
                        // through to a plain false.
                        if (switchLeg.LoadType.IsShadeLoadType() && !isTargetShade)
                        {
                            throw new PreValidationException(I18NStringKey.LoadNameNotUniqueWithShades, switchLeg.Name);
                        }
                        if (!switchLeg.LoadType.IsShadeLoadType() && isTargetShade)
                        {
                            throw new PreValidationException(I18NStringKey.ShadeNameNotUniqueWithOtherLoads, switchLeg.Name);
                        }

                        return false;
                    }
                }
                // Union merges both lists and drops items present in both, so each smart lamp or
                // emitter is visited once; switch legs were covered by the loop above.
                foreach (DomainObjectBase load in belridorParent.GetSmartLamps().Union<DomainObjectBase>(belridorParent.GetEmitters()))
                {
                    if (!load.Equals(currentTarget) && load.Name.Equals(propertyValue.ToString()))
                    {
                        //Is another Load within same Area
                        if (isTargetShade)
                        {
                            // Only a shade target gets the specific exception here; a non-shade
                            // clash with a smart lamp or emitter returns false.
                            throw new PreValidationException(I18NStringKey.ShadeNameNotUniqueWithOtherLoads, load.Name);
                        }

                        return false;
                    }
                }
            }
            // No clash, or no Area parent, passes.
            return true;
        }

        /// <summary>
        /// Validation logic applied when rule is validated using the target object at the time a command is submitted.
        /// </summary>
        /// <param name="command">The command that the rule is validating against.</param>
        /// <param name="target">The current target of the command.</param>
        /// <returns>True if the rule passes. Otherwise, false.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // Only moves into an Area are checked. Other targets, and commands other than the two
            // move commands, leave newParentArea or childToMove null and pass. A clash on this
            // path only ever returns false and never throws.
            Area newParentArea = target as Area;
            DomainObjectBase childToMove = null;
            if (command is MoveChildCommand)
            {
                childToMove = (command as MoveChildCommand).Child;
            }
            else if (command is MoveGraphicalShapeCommand)
            {
                childToMove = (command as MoveGraphicalShapeCommand).Child;
            }
            if (newParentArea != null && childToMove != null)
            {
                //Is same level
                if (childToMove.BelridorParent as Area == newParentArea)
                {
                    // A move within the same Area cannot create a new clash, so it passes before
                    // any name scan.
                    return true;
                }

                if (childToMove is Zone)
                {
                    //Check in Zone's children SwitchLegs do not exist at this area level
                    foreach (string assignedZonableName in ((Zone)childToMove).GetAssignedZonables().Select(zonable => zonable.ZonableName))
                    {
                        // For a Zone, every assigned zonable's ZonableName must be free in the
                        // destination; the first taken name fails the move.
                        if (!CanLoadBeMoved(newParentArea, assignedZonableName))
                        {
                            return false;
                        }
                    }
                }
                else if (childToMove is SwitchLegGroup)
                {
                    //Check in SwithLegGroup children SwitchLegs does not/do not exist(s) at this area level
                    SwitchLegGroup switchLegGroup = (SwitchLegGroup)childToMove;
                    // A SwitchLegGroup is only checked when its fixture group type is NoFixture,
                    // and then every associated switch leg's name must be free. Groups of other
                    // types pass.
                    if (switchLegGroup.AssociatedFixtureGroup.FixtureGroupType == FixtureGroupType.NoFixture
                        && switchLegGroup.GetAssociatedSwitchLegs().Any(swl => !CanLoadBeMoved(newParentArea, swl.Name)))
                    {
                        // Name of the swithlegGroup is not unique at this area level
                        return false;
                    }
                }
                else if ((childToMove is SwitchLeg) || (childToMove is SmartLampBase))
                {
                    //Check that SwitchLeg/SmartLamp does not exist at this area level
                    return (CanLoadBeMoved(newParentArea, childToMove.Name));
                }
            }
            // Reached by Zone and SwitchLegGroup moves without a clash and by child types that no
            // branch checks. A single SwitchLeg or smart lamp returns from its own branch above,
            // checked by its own name.
            return true;
        }

        /// <summary>
        /// A rule to check if a load's can be moved to new parent area based on unique name criteria. 
        /// </summary>
        /// <param name="parentArea"></param>
        /// <param name="childLoadName"></param>
        /// <returns></returns>
        private bool CanLoadBeMoved(Area parentArea, string childLoadName)
        {
            // Scans all of the destination Area's loads in a linear pass. The moving name goes
            // through TrimString first, area names are compared as stored, and the first exact
            // match stops the scan. For example, an Area holding a load named Lobby rejects a
            // moving load named Lobby.
            bool canMoveChild = true;
            string trimmedChildLoadName = Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.Utilities.TrimString(childLoadName);
            foreach (DomainObjectBase load in parentArea.GetLoads())
            {
                if (load.Name.Equals(trimmedChildLoadName))
                {
                    canMoveChild = false;
                    break;
                }
            }

            return canMoveChild;
        }
        #endregion
    }
}
