/*
 * Keeps two control stations in the same area from sharing a name, comparing names
 * case-insensitively under the invariant culture. The property overload checks a renamed station
 * against its siblings in its parent area. The command overload covers adding a child, adding a
 * graphical object with its domain object, and three kinds of move. For each it takes a trimmed
 * name and the area the station will land in, then scans that area's control stations. Both
 * constructors set the ControlStationNameAlreadyAssigned error code, so a break reports the same
 * code whichever path the rule was created for.
 */
namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    using System;
    using Belridor.Gulliver.DomainObjects.Commands;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.CommandFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
    using Belridor.Gulliver.Infrastructure.I18N;

    /// <summary>
    /// Business Rule to verify that the changed Name is unique at its level
    /// </summary>
    class ControlStationNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Prevents a default instance of the ControlStationNameUniqueAtSameLevel class from being created.
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken.</param>
        private ControlStationNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            // Error code reported when this rule breaks; the command-path constructor below sets
            // the same value.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ControlStationNameAlreadyAssigned;
        }

        /// <summary>
        /// Prevents a default instance of the ControlStationNameUniqueAtSameLevel class from being created.
        /// </summary>
        /// <param name="domainObjectType">Associated Domain Object Type of the Business Rule.</param>
        /// <param name="commandType">Associated Command Type of the Business Rule.</param>
        /// <param name="errorMessageStringKey">I18NString to be displayed in the client application, if the business rule is broken.</param>
        private ControlStationNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ControlStationNameAlreadyAssigned;
        }

        /// <summary>
        /// Creates an instance of this business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the object to which the property the business rule applies to belongs.</param>
        /// <param name="propertyName">Name of the property the business rule applies to.</param>
        /// <param name="errorMessageStringKey">String key for the string to be displayed in case the property breaks the business rule.</param>
        /// <returns>An instance of the ControlStationNameUniqueAtSameLevel business rule.</returns>
        public static ControlStationNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ControlStationNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Creates an instance of this business rule.
        /// </summary>
        /// <param name="domainObjectType">The type of the object to which the property the business rule applies to belongs.</param>
        /// <param name="commandType">The type of the command to validate.</param>
        /// <param name="errorMessageStringKey">String key for the string to be displayed in case the property breaks the business rule.</param>
        /// <returns>An instance of the ControlStationNameUniqueAtSameLevel business rule.</returns>
        public static ControlStationNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ControlStationNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Performs the required processing to enforce this business rule for PreValidation.
        /// Filpped the bool return type as per the PropertyBusinessRuleBase.cs
        /// </summary>
        /// <param name="target">The domain object for whose property this business rule will check validity.</param>
        /// <param name="propertyValue">The property value to be checked by this business rule.</param>
        /// <returns>Boolean true if the condition associated with this business rule is met, false otherwise.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Expects the target to be a ControlStation whose BelridorParent is an Area; these
            // casts throw InvalidCastException otherwise.
            ControlStation controlStation = (ControlStation)target;
            Area parentArea = (Area)controlStation.BelridorParent;

            // The siblings are the parent area's control stations, and the station itself is
            // skipped. Keeping its own name, or changing only its case, therefore does not count
            // as a clash.
            foreach (ControlStation csChild in parentArea.GetControlStations())
            {
                if (controlStation.Equals(csChild))
                {
                    continue;
                }

                // Renaming to "LOBBY" fails when a sibling is named "Lobby" because case is
                // ignored; on this path the value is compared as given, without trimming.
                if (string.Compare(propertyValue.ToString(), csChild.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Perform the required processing to enforce this business rule for PreValidation.
        /// Filpped the bool return type as per the PropertyBusinessRuleBase.cs
        /// </summary>
        /// <param name="command">Command being validated</param>
        /// <param name="target">The domain object on which a command will be performed.</param>
        /// <returns>Boolean true if the condition associated with this business rule is met, false otherwise.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // For adds and for moves, the target is taken as the area that will hold the station;
            // the graphical add replaces it with the command's ParentObject below.
            Area parentArea = target as Area;
            // Starts valid, so commands whose child is not a control station fall through every
            // branch without a check and pass.
            bool isValidNewChildName = true;

            string newChildName = string.Empty;

            if (command is AddNewChildCommand)
            {
                AddNewChildCommand addNewChildCommand = command as AddNewChildCommand;
                newChildName = Utilities.TrimString(addNewChildCommand.ChildName);
                if (addNewChildCommand.ChildObjectType == ObjectType.ControlStation)
                {
                    // The new child is not in the area yet, so there is no self to skip and the
                    // plain sibling scan is used.
                    isValidNewChildName = this.VerifyNewChildNameForControlStation(parentArea, newChildName);
                }
            }
            else if (command is AddNewGraphicalObjectAndAssociatedDomainObjectCommand)
            {
                AddNewGraphicalObjectAndAssociatedDomainObjectCommand cmd = command as AddNewGraphicalObjectAndAssociatedDomainObjectCommand;
                newChildName = Utilities.TrimString(cmd.ChildName);
                // For the graphical add, the scope is the command's ParentObject cast to Area, not
                // the target.
                parentArea = cmd.ParentObject as Area;
                // Here the child type tested is ControlStationDevice rather than ControlStation,
                // yet the name is still compared with the area's control stations.
                if (cmd.ChildObjectType == ObjectType.ControlStationDevice)
                {
                    isValidNewChildName = this.VerifyNewChildNameForControlStation(parentArea, newChildName);
                }
            }
            else if (command is MoveBeforeOrAfterChildCommand)
            {
                // A reorder keeps the child in the target area, so the child is skipped during the
                // scan, as on the property path.
                MoveBeforeOrAfterChildCommand moveBeforeOrAfterChildCommand = (MoveBeforeOrAfterChildCommand)command;
                newChildName = Utilities.TrimString(moveBeforeOrAfterChildCommand.Child.Name);
                if (moveBeforeOrAfterChildCommand.Child.ObjectType == ObjectType.ControlStation)
                {
                    foreach (ControlStation csChild in parentArea.GetControlStations())
                    {
                        if (moveBeforeOrAfterChildCommand.Child.Equals(csChild))
                        {
                            continue;
                        }

                        if (string.Compare(newChildName, csChild.Name, true, I18NManager.InvariantCulture) == 0)
                        {
                            isValidNewChildName = false;
                            // One match settles the result, so the scan stops.
                            break;
                        }
                    }
                }
            }
            else
            {
                // Only MoveChildCommand and MoveGraphicalShapeCommand set domainObject, and the
                // Name read below relies on the command being one of them.
                DomainObjectBase domainObject = null;
                if (command is MoveChildCommand)
                {
                    domainObject = (command as MoveChildCommand).Child;
                }
                else if (command is MoveGraphicalShapeCommand)
                {
                    MoveGraphicalShapeCommand mgsCommand = (MoveGraphicalShapeCommand)command;
                    // When the move is flagged not to pre-validate all rules, this rule passes at
                    // once without looking at names.
                    if (!mgsCommand.PreValidateAllRules)
                    {
                        return true;
                    }

                    // Handle the case of Drag and Drop.
                    domainObject = mgsCommand.Child;
                }

                newChildName = Utilities.TrimString(domainObject.Name);
                // A moved station's current name is checked against the stations in the target
                // area, skipping the station itself in case it is already among them.
                if (domainObject.ObjectType == ObjectType.ControlStation)
                {
                    // Handle the case of Drag and Drop.
                    foreach (ControlStation csChild in parentArea.GetControlStations())
                    {
                        if (domainObject.Equals(csChild))
                        {
                            continue;
                        }

                        if (string.Compare(newChildName, csChild.Name, true, I18NManager.InvariantCulture) == 0)
                        {
                            isValidNewChildName = false;
                            break;
                        }
                    }
                }
            }

            // True unless one of the branches found a sibling with the same name.
            return isValidNewChildName;
        }

        /// <summary>
        /// Verifies the new name for control station child of an area.
        /// </summary>
        /// <param name="parent">The parent area.</param>
        /// <param name="childName">New child name.</param>
        /// <returns>returns true if valid.</returns>
        private bool VerifyNewChildNameForControlStation(Area parent, string childName)
        {
            // Used only for additions, so no sibling is skipped; an area with no control stations
            // always passes.
            bool isValidNewChildName = true;

            foreach (ControlStation csChild in parent.GetControlStations())
            {
                // A null name never matches, so it passes. Example: an existing "Hall" and a new
                // "hall" compare equal when case is ignored, so the add fails.
                if (childName != null && string.Compare(childName, csChild.Name, true, I18NManager.InvariantCulture) == 0)
                {
                    // Invalid new name. A sibling having the same name exists.
                    isValidNewChildName = false;
                    break;
                }
            }

            return isValidNewChildName;
        }
    }
}
