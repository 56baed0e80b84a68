/*
 * Rejects a zone name that already exists, ignoring case, among the zones of the same Area. It
 * checks renames through the property overload and adds, assignments and moves through the command
 * overload. Shade zones are compared only with shade zones, and all other zones only with each
 * other, so one name may appear once in each group. For the rename and move paths, a duplicate
 * that involves a shade zone raises a PreValidationException with a shade-specific message instead
 * of returning false. Both move paths and the assignment path share CanZoneBeMoved. The rename
 * path also reads the global product type to decide whether touch sensor setting zones take part.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    // NOTE: If you make any changes to a Pre- or PostValidation rule, you may need to
    // change the GenerateHashAndSaveValidationRuleFile() method in the
    // CSharpERAX2Generator class or the C# ValidationRuleGenerator.exe.

    /// <summary>
    /// Ensures that children within an area don't have the same name.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ZoneNameUniqueAtSameLevel : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// The constructors are private, so instances come only from the Create factories. Both tag
        /// failures with ChildNameUniqueError.
        /// </summary>
        private ZoneNameUniqueAtSameLevel(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ChildNameUniqueError;
        }

        private ZoneNameUniqueAtSameLevel(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ChildNameUniqueError;
        }

        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>New instance of ZoneNameUniqueAtSameLevel.</returns>
        public static ZoneNameUniqueAtSameLevel Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            return new ZoneNameUniqueAtSameLevel(domainObjectType, propertyName, errorMessageStringKey);
        }

        /// <summary>
        /// Creates the specified domain object type.
        /// </summary>
        /// <param name="domainObjectType">Type of the domain object.</param>
        /// <param name="commandType">Command Type.</param>
        /// <param name="errorMessageStringKey">The error message string key.</param>
        /// <returns>New instance of ZoneNameUniqueAtSameLevel.</returns>
        public static ZoneNameUniqueAtSameLevel Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            return new ZoneNameUniqueAtSameLevel(domainObjectType, commandType, errorMessageStringKey);
        }

        /// <summary>
        /// Performs the rule validation.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>True if the rule passed.</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Only zones whose parent is an Area are checked. Everything else passes.
            if (target is not Zone zone || zone.BelridorParent is not Area parent)
            {
                return true;
            }

            // The product type is read from the global configuration on every call. Outside this
            // product type, TouchSensorSettingZoneV2 zones are skipped, so their names may match
            // other zones.
            bool isSpectrumAcrchSpectechProductType = TorlanorConfiguration.Instance.ProductType == ProductType.SpectrumAcrchSpectech;

            foreach (Zone child in parent.GetZones())
            {
                if (!isSpectrumAcrchSpectechProductType && (child.ObjectType == ObjectType.TouchSensorSettingZoneV2))
                {
                    continue; // Ignore zones that Touch Sensor Settings
                }

                // Names are compared only within the same group, so a shade zone "North" and a
                // lighting zone "North" can both exist in one area.
                if ((child.ControlType.IsShadeControlType() && zone.ControlType.IsShadeControlType()) ||
                    (!child.ControlType.IsShadeControlType() && !zone.ControlType.IsShadeControlType())) //ignore when we are comparing a shade and smart lamp zone
                {
                    // The zone itself is skipped, so keeping its current name passes. The new
                    // value is compared as given, without trimming, and case is ignored under the
                    // invariant culture. For example, "Lobby" conflicts with an existing "LOBBY".
                    if (!zone.Equals(child) &&
                        string.Compare(propertyValue != null ? propertyValue.ToString() : null, child.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        // For a shade zone, the caller receives an exception rather than a plain
                        // rule failure.
                        if (zone.ControlType.IsShadeControlType())
                        {
                            throw new PreValidationException(I18NStringKey.ValidateRename_SameShadeName_NotExecuted);
                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Performs the rule validation.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="target">The target.</param>
        /// <returns>True if the rule passed.</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            // The destination area comes from the target: the Area itself, the parent Area of a
            // ShadeGroup, or the ParentArea of the graphical command when the target is a
            // GraphicalSheet.
            Area? parent = null;
            // controlType stays Inactive unless an AddNewShadeCommand sets it. It is what classes
            // the new zone for the shade filter below.
            ControlType controlType = ControlType.Inactive;

            if (target is Area area)
            {
                parent = area;
            }
            else if (target is ShadeGroup shadeGroup)
            {
                parent = shadeGroup.BelridorParent as Area;
            }
            else if (target is GraphicalSheet)
            {
                parent = ((AddNewGraphicalFixtureAssignmentCommand)command).ParentArea;
            }

            // With no destination area there is nothing to compare against, so the rule passes.
            if (parent == null)
            {
                return true;
            }

            // In the add branch the new zone is not yet in the area, so no self-check is needed.
            // Touch sensor setting zones are not skipped here.
            if (command is AddNewChildCommand || command is AddNewShadeCommand || command is AddNewGraphicalFixtureAssignmentCommand || command is AddSpectrumZoneAndAssignSwitchlegCommand)
            {
                string zoneName = string.Empty;

                if (command is AddNewChildCommand addNewChildCommand)
                {
                    // Adding a non-zone child, such as a sub-area, never conflicts.
                    if (addNewChildCommand.ChildObjectType != ObjectType.Zone)
                    {
                        return true; // Not looking for e.g. Area Objects in the area
                    }

                    zoneName = Utilities.TrimString(addNewChildCommand.ChildName);
                }
                else if (command is AddNewShadeCommand addNewShadeCommand)
                {
                    zoneName = Utilities.TrimString(addNewShadeCommand.ShadeName);
                    controlType = addNewShadeCommand.ShadeType.GetControlTypeFromShadeType();
                }
                else if (command is AddSpectrumZoneAndAssignSwitchlegCommand addSpectrumZone)
                {
                    zoneName = Utilities.TrimString(addSpectrumZone.GroupName);
                }
                else
                {
                    zoneName = Utilities.TrimString(((AddNewGraphicalFixtureAssignmentCommand)command).ChildName);
                }

                foreach (Zone child in parent.GetZones())
                {
                    if ((child.ControlType.IsShadeControlType() && controlType.IsShadeControlType()) ||
                        (!child.ControlType.IsShadeControlType() && !controlType.IsShadeControlType())) //ignore when we are comparing a shade and smart lamp zone
                    {
                        // An empty or null name after trimming never counts as a duplicate.
                        if (!string.IsNullOrEmpty(zoneName) &&
                            string.Compare(zoneName, child.Name, true, I18NManager.InvariantCulture) == 0)
                        {
                            // In the add branch a duplicate returns false and never throws, even
                            // for shades.
                            return false;
                        }
                    }
                }

                return true;
            }

            // moving a zone
            if (command is MoveShadeCommand shadeCommand)
            {
                // A moved shade is checked against the destination area. A conflict returns false
                // without throwing.
                return CanZoneBeMoved(parent, shadeCommand.Child);
            }

            // If the assigned child is a Zone and conflicts, shade zones throw and other zones
            // return false. A non-zone child, or a zone without a conflict, falls through to the
            // final true.
            if (command is AssignItemCommand assignItemCommand)
            {
                if (assignItemCommand.Child is Zone asZone && !CanZoneBeMoved(parent, asZone))
                {
                    if (asZone.ControlType.IsShadeControlType())
                    {
                        throw new PreValidationException(I18NStringKey.ValidateRename_SameShadeName_NotExecuted);
                    }
                    return false;
                }
            }
            else
            {
                // For any command other than a child move or a graphical shape move, movedChild
                // stays null and the rule passes.
                DomainObjectBase? movedChild = null;

                if (command is MoveChildCommand moveChildCommand)
                {
                    movedChild = moveChildCommand.Child;
                }
                else if (command is MoveGraphicalShapeCommand moveGraphicalCommand)
                {
                    movedChild = moveGraphicalCommand.Child;
                }

                if (movedChild is Zone moveChild)
                {
                    return CanZoneBeMoved(parent, moveChild);
                }
                else if (movedChild is ShadeGroup moveChildWithShadeZones)
                {
                    // Moving a ShadeGroup checks each of its assigned shade zones, and the first
                    // conflict stops the check.
                    foreach (ShadeZone shadeZone in moveChildWithShadeZones.GetAssignedZones())
                    {
                        if (!CanZoneBeMoved(parent, shadeZone))
                        {
                            if (shadeZone.ControlType.IsShadeControlType())
                            {
                                throw new PreValidationException(I18NStringKey.ValidateRename_SameShadeName_NotExecuted);
                            }
                            return false;
                        }
                    }

                    return true;
                }
            }

            return true;
        }

        /// <summary>
        /// Trims the moved zone's name and compares it, ignoring case, with the untrimmed names of
        /// destination zones in the same shade group. The zone itself is skipped, so a move within
        /// the same area does not conflict with itself. For example, moving "Lobby" into an area
        /// that holds "LOBBY" returns false. Unlike the rename path, touch sensor setting zones are
        /// not skipped here.
        /// </summary>
        private static bool CanZoneBeMoved(Area parent, Zone child)
        {
            string trimmedZoneName = Utilities.TrimString(child.Name);
            foreach (Zone zone in parent.GetZones())
            {
                if ((zone.ControlType.IsShadeControlType() && child.ControlType.IsShadeControlType()) ||
                    (!zone.ControlType.IsShadeControlType() && !child.ControlType.IsShadeControlType())) //ignore when we are comparing a shade and smart lamp zone
                {
                    if (!zone.Equals(child) &&
                        string.Compare(trimmedZoneName, zone.Name, true, I18NManager.InvariantCulture) == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
