/*
 * Pre-validation rule with two separate checks, chosen by which ValidateRule overload the
 * framework calls. For commands, it finds the ControlStation behind the target and reads the model
 * info of the device being added or moved from the command's own fields. It then refuses that
 * device if it would put devices for which IsMyRoomPalladiomKeypad holds on the same station as
 * ordinary devices. For ganging, it runs the same check for every device of every station in the
 * gang. For property changes on an EngravingStyle, it checks a new font, alignment or size against
 * every engraving position the style governs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// <para>Business rule to validate the allowable properties in the project.</para>
    /// </summary>
    class AllowableValuesContainsValueRule : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Set only by the property-name constructor; a rule built with a command type leaves it
        /// null, and a null name falls to the default case of the property switch and fails.
        /// </summary>
        private string propertyName;

        /// <summary>
        /// Initializes a new instance of AllowableValuesContainsValueRule
        /// </summary>
        /// <param name="domainObjectType">domain object type</param>
        /// <param name="propertyName">property name</param>
        /// <param name="errorMessageStringKey">error message string key</param>
        private AllowableValuesContainsValueRule(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : 
            base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.propertyName = propertyName;
        }

        /// <summary>
        /// Initializes a new instance of AllowableValuesContainsValueRule
        /// </summary>
        /// <param name="domainObjectType">domain object type</param>
        /// <param name="commandType">command type</param>
        /// <param name="errorMessageStringKey">error message string key</param>
        private AllowableValuesContainsValueRule(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
            : 
            base(commandType, domainObjectType, errorMessageStringKey)
        {
            // The property-name constructor sets no error code of its own; only the command-based
            // rule sets ObjectNotAllowedDueToCollectionRestriction.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.ObjectNotAllowedDueToCollectionRestriction;
        }


        /// <summary>
        /// Factory method to create an instance of AllowableValuesContainsValueRule
        /// </summary>
        /// <param name="domainObjectType">Generic type of domain object class.</param>
        /// <param name="commandType">command type</param>
        /// <param name="errorMessageStringKey">error message string key</param>
        /// <returns>An instance of AllowableValuesContainsValueRule</returns>
        public static AllowableValuesContainsValueRule Create(Type domainObjectType, Type commandType, I18NStringKey errorMessageStringKey)
        {
            // Both constructors are private, so these two factories are the only way to get an
            // instance; the overloads differ only in whether the second argument is a command type
            // or a property name.
            AllowableValuesContainsValueRule allowableValuesContainsValueRule = new AllowableValuesContainsValueRule(domainObjectType, commandType, errorMessageStringKey);
            return allowableValuesContainsValueRule;
        }

        /// <summary>
        /// Factory method to create an instance of AllowableValuesContainsValueRule
        /// </summary>
        /// <param name="domainObjectType">Generic type of domain object class.</param>
        /// <param name="propertyName">property name</param>
        /// <param name="errorMessageStringKey">error message string key</param>
        /// <returns>An instance of AllowableValuesContainsValueRule</returns>
        public static AllowableValuesContainsValueRule Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            AllowableValuesContainsValueRule allowableValuesContainsValueRule = new AllowableValuesContainsValueRule(domainObjectType, propertyName, errorMessageStringKey);
            return allowableValuesContainsValueRule;
        }

        /// <summary>
        /// <para>Validate the allowable properties in the project. If passed - return true otherwise return false.</para>
        /// </summary>
        /// <param name="command"> command object </param>
        /// <param name="target"> domain object </param>
        /// <returns>validation passed - true - otherwise false</returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            ControlStation controlStation = null;

            //if the target is Graphical control station get Control station
            if (target is GraphicalControlStation)
            {
                controlStation = ((GraphicalControlStation)target).AssociatedDomainObject;
            }
            else
            {
                // Any target that is not a GraphicalControlStation must itself be a
                // ControlStation, or this cast throws InvalidCastException.
                controlStation = (ControlStation)target;
            }
            // The command tests below are not chained with else, so a command matching several
            // types keeps the last assignment; when none matches, deviceToCheck stays null and
            // CanGangDevice passes.
            ModelInfo deviceToCheck = null;
            // check ModelInfo
            if (command is Commands.MoveBeforeOrAfterChildCommand)
            {
                // The second element of the command's parameter array is taken to be the
                // ControlStationDevice being moved.
                deviceToCheck = (ModelInfo)(((object[])((Commands.MoveBeforeOrAfterChildCommand)command).CommandParameters)[1] as ControlStationDevice).ModelInfo;

            }
            if (command is Commands.MoveChildCommand)
            {
                Commands.MoveChildCommand cmd = (Commands.MoveChildCommand)command;
                // Moving a child that is not a ControlStationDevice leaves nothing to check, so
                // the rule passes.
                deviceToCheck = cmd.Child is ControlStationDevice ? ((ControlStationDevice)cmd.Child).ModelInfo :  null;
            }
            if (command is Commands.AddNewControlStationChildCommand)
            {
                deviceToCheck = ((Commands.AddNewControlStationChildCommand)command).ModelInfo;
            }
            if (command is Commands.AddNewDeviceCommand)
            {
                // A new device is judged by the ModelInfo of the template it is created from.
                deviceToCheck = ((Commands.AddNewDeviceCommand)command).Template.ModelInfo;
            }

            if (command is Commands.GangGraphicalControlStationCommand)
            {
                List<GraphicalControlStation> graphicalControlStations = ((Commands.GangGraphicalControlStationCommand)command).GraphicalControlStations.Where(cs => !cs.Equals(controlStation)).ToList();
                // Each device already on another station in the gang must be acceptable to this
                // station; the first refused device fails the whole gang.
                foreach (GraphicalControlStation cs in graphicalControlStations)
                {
                    foreach (ControlStationDevice csd in cs.AssociatedDomainObject.ObservableControlStationDevices)
                    {
                        if (!CanGangDevice(controlStation, csd.ModelInfo))
                        {
                            return false;
                        }
                    }
                }
                // Ganging always returns here, so deviceToCheck is never used for it.
                return true;
            }
            // check if the parent control station allowable and device allowable constraints are satisfied.
            return CanGangDevice(controlStation, deviceToCheck);
        }

        /// <summary>
        /// Ganging compatibility consists only of the IsMyRoomCompatible check.
        /// </summary>
        private static bool CanGangDevice(ControlStation controlStation, ModelInfo deviceToAdd)
        {
            return IsMyRoomCompatible(controlStation, deviceToAdd);
        }

        /// <summary>
        /// A device for which IsMyRoomPalladiomKeypad holds is allowed only if every device already
        /// on the station is such a keypad or IsArchitecturalReceptacle. A device that is neither
        /// is allowed only if no such keypad is present. A receptacle or a null device is always
        /// allowed. Example: a station holding one keypad and one receptacle accepts another keypad
        /// but refuses any other non-receptacle device.
        /// </summary>
        private static bool IsMyRoomCompatible(ControlStation controlStation, ModelInfo deviceToAdd)
        {
            if (deviceToAdd != null && deviceToAdd.IsMyRoomPalladiomKeypad())
            {
                // All over an empty device list is true, so an empty station accepts either kind
                // of device.
                return controlStation.ObservableControlStationDevices.All(csd => csd.ModelInfo.IsMyRoomPalladiomKeypad() || csd.ModelInfo.IsArchitecturalReceptacle());
            }

            if (deviceToAdd != null && !deviceToAdd.IsMyRoomPalladiomKeypad() && !deviceToAdd.IsArchitecturalReceptacle())
            {
                return controlStation.ObservableControlStationDevices.All(csd => !csd.ModelInfo.IsMyRoomPalladiomKeypad());
            }

            return true;
        }

        /// <summary>
        /// <para>Validate the allowable properties in the project. If passed - return true otherwise return false.</para>
        /// </summary>
        /// <param name="target"> domain object</param>
        /// <param name="propertyValue">property value.</param>
        /// <returns>validation passed - true - otherwise false</returns>
        protected override bool ValidateRule(IDomainObject target, object propertyValue)
        {
            // Only EngravingStyle targets are handled; any other target reaches the final return
            // false.
            var engravingStyle = target as EngravingStyle;
            if (engravingStyle != null)
            {
                var device = engravingStyle.BelridorParent as ControlStationDevice;
                // Faceplate engraving is checked against the positions of the enclosing control
                // station; device engraving is checked against the parent device and its buttons.
                ControlStation cs = engravingStyle.GetAncestorObject(ObjectType.ControlStation) as ControlStation;
                switch (this.propertyName)
                {
                    case "FontType":
                        // if faceplate engraving then check only the control station engraving positions
                        if (engravingStyle.EngravingStyleType == EngravingStyleType.FaceplateEngraving)
                        {
                            foreach (var engravingPosition in cs.ObservableEngravingPositions)
                            {
                                // Every faceplate position of the station must list the font; a
                                // single position without it rejects the value.
                                if (!engravingPosition.PositionInfo.AllowableFontsList.Contains((EngravingFont)propertyValue))
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            // For device engraving, the device's own positions and the positions
                            // on its buttons must all allow the font.
                            foreach (var engravingPosition in device.ObservableEngravingPositions)
                            {
                                if (!engravingPosition.PositionInfo.AllowableFontsList.Contains((EngravingFont)propertyValue))
                                {
                                    return false;
                                }
                            }
                            foreach (KeypadButton keypadButton in device.GetChildButtons())
                            {
                                // Buttons with IsAliasTextSupported are skipped, and button
                                // positions without PositionInfo are ignored.
                                if (!keypadButton.IsAliasTextSupported)
                                {
                                    foreach (EngravingPosition position in keypadButton.EngravingMembers)
                                    {
                                        if (position.PositionInfo != null && !position.PositionInfo.AllowableFontsList.Contains((EngravingFont)propertyValue))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        break;

                    case "FontAlignment":
                        // The value is a flags set; None is always refused.
                        EngravingJustifications engravingJustifications = (EngravingJustifications)propertyValue;
                        if (engravingJustifications == EngravingJustifications.None)
                        {
                            return false;
                        }
                        else
                        {
                            if (engravingStyle.EngravingStyleType == EngravingStyleType.FaceplateEngraving)
                            {
                                //if faceplate engraving is selected check all engraving positions of Control station
                                foreach (var engravingPosition in cs.ObservableEngravingPositions)
                                {
                                    // Masking keeps only the flags this position allows, so the
                                    // result equals the chosen value only if every chosen flag is
                                    // allowed. Example: allowed A|B with chosen A gives A and
                                    // passes; allowed A with chosen A|B gives A and fails.
                                    if ((engravingPosition.PositionInfo.AllowableJustifications & engravingJustifications) != engravingJustifications)
                                    {
                                        return false;
                                    }
                                }
                            }
                            else // else check engraving positions for the given control station device
                            {

                                // For device engraving, alignment is checked on the device's own
                                // positions and on the button positions, including buttons with
                                // IsAliasTextSupported.
                                foreach (var engravingPosition in device.ObservableEngravingPositions)
                                {
                                    if ((engravingPosition.PositionInfo.AllowableJustifications & engravingJustifications) != engravingJustifications)
                                    {
                                        return false;
                                    }
                                }
                                foreach (KeypadButton keypadButton in device.GetChildButtons())
                                {
                                    foreach (EngravingPosition position in keypadButton.EngravingMembers)
                                    {
                                        if (position.PositionInfo != null && (position.PositionInfo.AllowableJustifications & engravingJustifications) != engravingJustifications)
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case "FontSize":
                        if (engravingStyle.EngravingStyleType == EngravingStyleType.FaceplateEngraving)
                        {
                            foreach (var engravingPosition in cs.ObservableEngravingPositions)
                            {
                                // Size is cast to int and looked up in each position's
                                // AllowableFontSizeList; the positions checked and skipped are the
                                // same as for fonts.
                                if (!engravingPosition.PositionInfo.AllowableFontSizeList.Contains((int)propertyValue))
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            foreach (var engravingPosition in device.ObservableEngravingPositions)
                            {
                                if (!engravingPosition.PositionInfo.AllowableFontSizeList.Contains((int)propertyValue))
                                {
                                    return false;
                                }
                            }
                            foreach (KeypadButton keypadButton in device.GetChildButtons())
                            {
                                if (!keypadButton.IsAliasTextSupported)
                                {
                                    foreach (EngravingPosition position in keypadButton.EngravingMembers)
                                    {
                                        if (position.PositionInfo != null && !position.PositionInfo.AllowableFontSizeList.Contains((int)propertyValue))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        // Any other property name fails.
                        return false;
                }

                // Reached only when every checked position accepted the value, so a station or
                // device with no positions passes.
                return true;
            }
            return false;
        }
    }
}
