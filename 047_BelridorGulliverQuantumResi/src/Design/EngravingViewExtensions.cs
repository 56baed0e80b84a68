/*
 * Decides, from the kind of keypad that owns a button or engraving position, which text
 * alignments, content positions, icon positions, icon sets and engraving options the design tool
 * offers. Most public methods follow the same pattern: they find the owning control station
 * device, test its keypad-type flags in a fixed order, and take the first branch that matches.
 * GetSupportedTextAlignments and the icon lookups hand the actual work to private helpers that
 * read a justification bit mask or search icon-code sets. Null inputs give an empty collection,
 * null or false rather than an exception. FindVisualParent is a separate WPF helper that walks the
 * visual tree upward.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects.Icons;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// Defines the <see cref="EngravingViewExtensions" />
    /// </summary>
    public static class EngravingViewExtensions
    {
        /// <summary>
        /// The GetSupportedTextAlignments
        /// </summary>
        /// <param name="engravingPositionModelView">The engravingPositionModelView<see cref="EngravingPositionModelView"/></param>
        /// <returns>The <see cref="IEnumerable{EngravingJustifications}"/></returns>
        public static IEnumerable<EngravingJustifications> GetSupportedTextAlignments(this EngravingPositionModelView engravingPositionModelView)
        {
            // Starts as an empty list, so a null position or a position without PositionInfo gives
            // callers an empty sequence rather than null.
            IEnumerable<EngravingJustifications> engravingTextAlignments = new List<EngravingJustifications>();

            // Get all the supported text alignments for selected engraving position
            if (engravingPositionModelView is not null && engravingPositionModelView.PositionInfo is not null)
            {
                // The device is found by walking up the model-view ancestors, so csdMv is null
                // when the position has no ControlStationDevice ancestor; every test below uses ?.
                // and such a position falls through to the final else.
                ControlStationDeviceModelView csdMv = engravingPositionModelView.GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDeviceModelView;

                // The branch order matters: a device that reports more than one keypad flag is
                // handled by the first matching branch.
                if (csdMv?.IsPalladiomKeypad == true)
                {
                    engravingTextAlignments = GetPalladiomKeypadEngravingAlignment(engravingPositionModelView);
                }
                else if (csdMv?.IsGrafikTHybridKeypad == true)
                {
                    // A GrafikT hybrid keypad offers exactly one alignment, the FontAlignment of
                    // the device's engraving style, whatever the position allows.
                    engravingTextAlignments = new List<EngravingJustifications>() { csdMv.EngravingStyleModelView.FontAlignment };
                }
                else if (csdMv?.IsRFDartKeypad == true)
                {
                    // An RF Dart keypad always offers only Top, without reading PositionInfo.
                    engravingTextAlignments = new List<EngravingJustifications>() { EngravingJustifications.Top };
                }
                else
                {
                    // This result and the Palladiom result are lazy iterators, so the allowed
                    // justifications are read again from PositionInfo each time the sequence is
                    // enumerated.
                    engravingTextAlignments = GetValidEngravingJustificationsForPositionInfo(engravingPositionModelView.PositionInfo);
                }
            }

            return engravingTextAlignments;
        }

        /// <summary>
        /// Get the EngravingContentPositions
        /// </summary>
        /// <param name="engravingPositionMV"> the engraving position model view </param>
        /// <returns>Engraving position and corresponding value dictionary pair</returns>
        public static IDictionary<EngravingContentPosition, string> GetContentPositions(this EngravingPositionModelView engravingPositionMV)
        {
            // A null position or a null ValidContentPositionsList both give null, not an empty
            // dictionary, so callers must check for null.
            if (engravingPositionMV == null)
            {
                return null;
            }

            var engravingPositions = engravingPositionMV.ValidContentPositionsList;
            if (engravingPositions == null)
            {
                return null;
            }

            // Each position maps to its GetValueString text; ToDictionary throws ArgumentException
            // if the list holds the same position twice.
            return engravingPositions.ToDictionary(pos => pos, pos => pos.GetValueString());
        }

        /// <summary>
        /// Get all iconPositions available for device.
        /// </summary>
        /// <returns>iconPositions available for device</returns>
        public static IEnumerable<EngravingIconPosition> GetAllIconPositions()
        {
            // Lists every member of EngravingIconPosition except None, in enum value order, and
            // does not depend on the device; the query is lazy and runs again on each enumeration.
            return Enum.GetValues(typeof(EngravingIconPosition)).Cast<EngravingIconPosition>().Where(position => position != EngravingIconPosition.None);
        }

        /// <summary>
        /// The HideTextAlignmentOption
        /// </summary>
        /// <param name="keypadButton">The keypadButton<see cref="KeypadButtonModelView"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool HideTextAlignmentOption(this KeypadButtonModelView keypadButton)
        {
            // A null button or a parent that is not a ControlStationDeviceModelView gives null
            // here, and the method then returns false.
            ControlStationDeviceModelView selectedControlStationDevice = keypadButton?.ParentModelView as ControlStationDeviceModelView;

            // The alignment option can be hidden only on a Vierti keypad or a Palladiom keypad
            // with advanced engraving; every other device keeps it visible.
            if (selectedControlStationDevice != null &&
                (selectedControlStationDevice.IsViertiKeypad ||
                IsAdvancedEngravingOptionsEnabled(selectedControlStationDevice)))
            {
                // On those devices the option is hidden only when the button uses custom, standard
                // or suggested engraving; any other ButtonEngravingOption returns false.
                return keypadButton.ButtonEngravingOption == ButtonEngravingOption.UseCustomEngraving ||
                       keypadButton.ButtonEngravingOption == ButtonEngravingOption.UseStandardEngraving ||
                       keypadButton.ButtonEngravingOption == ButtonEngravingOption.UseSuggestedEngraving;
            }

            return false;
        }

        /// <summary>
        /// Checks whether advanced engraving options is enabled.
        /// </summary>
        /// <param name="csdMV">The current control station device model view.</param>
        /// <returns>True if the device is a Palladiom keypad with advanced engraving, False otherwise.</returns>
        public static bool IsAdvancedEngravingOptionsEnabled(this ControlStationDeviceModelView csdMV)
        {
            // A null device returns false at once, before ControlStationDeviceInfo is read.
            if (csdMV == null)
            {
                return false;
            }

            // The answer comes only from the device type's IsPalladiomKeypadWithAdvancedEngraving
            // check; no other property of the model view is consulted.
            return csdMV.ControlStationDeviceInfo
                        .ControlStationDeviceType
                        .IsPalladiomKeypadWithAdvancedEngraving();
        }

        /// <summary>
        /// The GetPalladiomKeypadEngravingAlignment
        /// </summary>
        /// <param name="engravingPositionModelView">The engravingPositionModelView<see cref="EngravingPositionModelView"/></param>
        /// <returns>The <see cref="IEnumerable{EngravingJustifications}"/></returns>
        private static IEnumerable<EngravingJustifications> GetPalladiomKeypadEngravingAlignment(EngravingPositionModelView engravingPositionModelView)
        {
            // Gives the same result as the general case, the justifications allowed by the
            // position's PositionInfo.
            return GetValidEngravingJustificationsForPositionInfo(engravingPositionModelView.PositionInfo);
        }

        /// <summary>
        /// The GetValidEngravingJustificationsForPositionInfo
        /// </summary>
        /// <param name="positionInfo">The positionInfo<see cref="EngravingPositionInfo"/></param>
        /// <returns>The <see cref="IEnumerable{EngravingJustifications}"/></returns>
        private static IEnumerable<EngravingJustifications> GetValidEngravingJustificationsForPositionInfo(EngravingPositionInfo positionInfo)
        {
            // A null positionInfo ends the iterator at once, giving an empty sequence.
            if (positionInfo is not null)
            {
                // GetEnumValues returns the members sorted by value, so the output keeps that
                // order.
                var values = typeof(EngravingJustifications).GetEnumValues();

                foreach (EngravingJustifications value in values)
                {
                    // Treats AllowableJustifications as a bit mask: a member is yielded when all
                    // of its bits are set in the mask, and None is excluded explicitly. For
                    // example, a mask of Top | Bottom yields Top and Bottom, and also any combined
                    // member made only from those bits.
                    if ((positionInfo.AllowableJustifications & value) == value && value != EngravingJustifications.None)
                    {
                        yield return value;
                    }
                }
            }
        }

        /// <summary>
        /// Computes Icon Types for the selected Control Station
        /// </summary>
        /// <param name="selectedControlStationDevice">The selected ControlStation Device</param>
        /// <returns>List of EngravingIconTypes for selected Control station</returns>
        public static ICollection<EngravingIconTypes> ComputeEngravingIconTypeValues(this ControlStationDeviceModelView selectedControlStationDevice)
        {
            // A null device gives a new empty list; otherwise the first matching keypad flag below
            // chooses one IconGroupType.
            if (selectedControlStationDevice != null)
            {
                // The flags are tested in a fixed order, so a device that matches several flags
                // gets the icon group of the first one.
                if (selectedControlStationDevice.IsPalladiomKeypad)
                {
                    return EngravingIconTypes.Values.Where(a => a.IconGroupType == IconGroupType.PalladiomIcon).ToList();
                }
                else if (selectedControlStationDevice.IsGrafikTHybridKeypad)
                {
                    return EngravingIconTypes.Values.Where(a => a.IconGroupType == IconGroupType.GrafikTHybrid).ToList();
                }
                else if (selectedControlStationDevice.IsPICO)
                {
                    return EngravingIconTypes.Values.Where(a => a.IconGroupType == IconGroupType.Pico4BCustom).ToList();
                }
                else if (selectedControlStationDevice.IsRFDartKeypad)
                {
                    return EngravingIconTypes.Values.Where(a => a.IconGroupType == IconGroupType.SunnataIcon).ToList();
                }
                else if (selectedControlStationDevice.IsViertiKeypad)
                {
                    return EngravingIconTypes.Values.Where(a => a.IconGroupType == IconGroupType.ViertiIcon).ToList();
                }
                else
                {
                    // Any device that matches none of the keypad flags gets the general Button
                    // icon group.
                    return EngravingIconTypes.Values.Where(a => a.IconGroupType == IconGroupType.Default).ToList();
                }
            }
            else
            {
                // A new list is built on every call, so callers may change the result without
                // affecting EngravingIconTypes.Values.
                return new List<EngravingIconTypes>();
            }
        }

        /// <summary>
        /// Determines whether icons are supported for the selected device.
        /// </summary>
        /// <param name="currentDevice">The current device.</param>
        /// <param name="selectedComponentNumber">The selected component number/</param>
        public static bool CanShowEngravingIconsPopup(DeviceModelViewBase currentDevice, uint selectedComponentNumber)
        {
            bool canShowEngravingIconsPopup = false;

            if (currentDevice != null)
            {
                // Only the first button whose ComponentNumber matches is used; if no button
                // matches, the result stays false.
                var selectedKeypadButton = currentDevice.KeypadButtonModelViewCollection.FirstOrDefault(b => b.ComponentNumber == selectedComponentNumber);
                // The popup is allowed only when the matching button has at least one engraving
                // position.
                canShowEngravingIconsPopup = selectedKeypadButton is not null && selectedKeypadButton.EngravingPositionModelViewCollection.Count > 0;
            }

            return canShowEngravingIconsPopup;
        }

        /// <summary>
        /// Get the visual parent of an UI element.
        /// </summary>
        /// <typeparam name="T">Kind of parent required</typeparam>
        /// <param name="element">The UI element whose super parent is required</param>
        /// <returns>Parent of the current element</returns>
        public static T FindVisualParent<T>(this UIElement element)
            where T : UIElement
        {
            // The search starts at the element itself, so an element that is already a T is
            // returned unchanged; a null element returns null.
            UIElement parent = element;

            while (parent is not null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }

                // The walk stops when the visual parent is missing or is not a UIElement, because
                // the as cast then gives null and the loop ends.
                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            // Reached when no ancestor of type T was found before the walk stopped.
            return null;
        }

        /// <summary>
        /// Determines whether the multiline engraving is supported for the selected keypad device.
        /// </summary>
        /// <param name="currentDevice">The selected Keypad device</param>
        /// <returns>True if supported, false otherwise</returns>
        public static bool IsMultilineEngravingSupported(DeviceModelViewBase currentDevice)
        {
            // Palladiom and GrafikT hybrid keypads always support multiline engraving; Sunnata or
            // Vierti keypads support it only when STX_132_F is enabled. Because of
            // short-circuiting, that flag is checked only for those devices.
            return currentDevice != null && (currentDevice.IsPalladiomKeypad || currentDevice.IsGrafikTHybridKeypad || (currentDevice.Device.IsSunnataOrViertiKeypads && FeatureFlagType.STX_132_F.IsFeatureFlagEnabled()));
        }

        /// <summary>
        /// Gets the Engraving IconTypes based on the selected Keypad
        /// </summary>
        /// <param name="selectedControlStationDevice">The current control station device model view.</param>
        /// <param name="IconCharacter">Character which needs to be searched.</param>
        /// <returns>The character to be drawn for current control station icon type</returns>
        public static EngravingIconTypes GetEngravingIconTypes(this ControlStationDeviceModelView selectedControlStationDevice, char IconCharacter)
        {
            // SEDONO-61986- Need to identify the Iconset based on device type and displayed on Setting panel
            if (selectedControlStationDevice?.IsPalladiomKeypad == true)
            {
                // The checks run in a fixed order and the first match picks the icon set. A null
                // device fails every ?. test and falls through to the general Button icon set.
                return GetPalladiomIconType(IconCharacter);
            }
            else if (selectedControlStationDevice?.IsGrafikTHybridKeypad == true)
            {
                return GetGrafikTHybridKeypadIconType(IconCharacter);
            }
            else if (selectedControlStationDevice?.IsPICO == true)
            {
                return GetPico4ButtonIconType(IconCharacter);
            }
            else if (selectedControlStationDevice?.Device.IsRFDartKeypad == true)
            {
                // The RF Dart and Vierti tests read flags on the wrapped Device, not on the model
                // view itself.
                return GetSunnataIconType(IconCharacter);
            }
            else if (selectedControlStationDevice?.Device.IsViertiKeypad == true)
            {
                return GetViertiIconType(IconCharacter);
            }
            else
            {
                // Used both for devices that match no keypad flag and for a null device.
                return GetButtonIconType(IconCharacter);
            }
        }

        /// <summary>
        /// Gets the Palladiom Icon Types
        /// </summary>
        /// <param name="IconCharacter">Iconcharacter which needs to be searched</param>
        /// <returns>The character to be used to load the engraving icons</returns>
        private static EngravingIconTypes GetPalladiomIconType(char IconCharacter)
        {
            // The Palladiom icon sets are searched in this order, and the first set whose
            // IconsCodes contains the character wins.
            if (EngravingIconTypes.LightsPalladiom.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.LightsPalladiom;
            }
            else if (EngravingIconTypes.ShadesPalladiom.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.ShadesPalladiom;
            }
            else if (EngravingIconTypes.Hospitality.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.Hospitality;
            }
            else if (EngravingIconTypes.AudioVisual.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.AudioVisual;
            }
            else if (EngravingIconTypes.Appliances.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.Appliances;
            }

            // Null means the character belongs to none of the Palladiom sets; callers must handle
            // null.
            return null;
        }

        /// <summary>
        /// Get the GrafikTHybrid Icon Type
        /// </summary>
        /// <param name="IconCharacter">IconCharacter which needs to be searched</param>
        /// <returns>The character to be used to load the engraving icons</returns>
        private static EngravingIconTypes GetGrafikTHybridKeypadIconType(char IconCharacter)
        {
            // The GrafikT hybrid sets are searched in this order, and the first set containing the
            // character is returned.
            if (EngravingIconTypes.LightsGrafikTHybrid.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.LightsGrafikTHybrid;
            }
            else if (EngravingIconTypes.ShadesGrafikTHybrid.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.ShadesGrafikTHybrid;
            }
            else if (EngravingIconTypes.AppliancesGrafikTHybrid.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.AppliancesGrafikTHybrid;
            }
            else if (EngravingIconTypes.HospitalityGrafikTHybrid.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.HospitalityGrafikTHybrid;
            }
            else if (EngravingIconTypes.AudioVisualGrafikTHybrid.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.AudioVisualGrafikTHybrid;
            }

            // Null means no GrafikT hybrid set contains the character.
            return null;
        }

        /// <summary>
        /// Get the Pico4Button Icon Type
        /// </summary>
        /// <param name="IconCharacter">IconCharacter which needs to be searched</param>
        /// <returns>The character to be used to load the engraving icons</returns>
        private static EngravingIconTypes GetPico4ButtonIconType(char IconCharacter)
        {
            // Only four Pico sets are searched, in this order; the first set containing the
            // character is returned.
            if (EngravingIconTypes.LightsPico4Button.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.LightsPico4Button;
            }
            else if (EngravingIconTypes.ShadesPico4Button.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.ShadesPico4Button;
            }
            else if (EngravingIconTypes.AppliancesPico4Button.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.AppliancesPico4Button;
            }
            else if (EngravingIconTypes.HospitalityPico4Button.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.HospitalityPico4Button;
            }
            // Null means none of the four Pico sets contains the character.
            return null;
        }

        /// <summary>
        /// Get the Sunnata Icon Type
        /// </summary>
        /// <param name="IconCharacter">IconCharacter which needs to be searched</param>
        /// <returns>The character to be used to load the engraving icons</returns>
        private static EngravingIconTypes GetSunnataIconType(char IconCharacter)
        {
            // Six Sunnata sets are searched in this order, and the first set containing the
            // character is returned.
            if (EngravingIconTypes.LightsSunnata.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.LightsSunnata;
            }
            else if (EngravingIconTypes.ShadesSunnata.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.ShadesSunnata;
            }
            else if (EngravingIconTypes.HospitalitySunnata.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.HospitalitySunnata;
            }
            else if (EngravingIconTypes.AudioVisualSunnata.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.AudioVisualSunnata;
            }
            else if (EngravingIconTypes.ScenesSunnata.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.ScenesSunnata;
            }
            else if (EngravingIconTypes.OthersSunnata.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.OthersSunnata;
            }
            // Null means no Sunnata set contains the character.
            return null;
        }

        /// <summary>
        /// Get the Vierti Icon Type
        /// </summary>
        /// <param name="IconCharacter">IconCharacter which needs to be searched</param>
        /// <returns>The character to be used to load the engraving icons</returns>
        private static EngravingIconTypes GetViertiIconType(char IconCharacter)
        {
            // Six Vierti sets are searched in this order, and the first set containing the
            // character is returned.
            if (EngravingIconTypes.LightsVierti.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.LightsVierti;
            }
            else if (EngravingIconTypes.ShadesVierti.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.ShadesVierti;
            }
            else if (EngravingIconTypes.HospitalityVierti.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.HospitalityVierti;
            }
            else if (EngravingIconTypes.AudioVisualVierti.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.AudioVisualVierti;
            }
            else if (EngravingIconTypes.ScenesVierti.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.ScenesVierti;
            }
            else if (EngravingIconTypes.OthersVierti.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.OthersVierti;
            }
            // Null means no Vierti set contains the character.
            return null;
        }

        /// <summary>
        /// Get the Button Icon Type
        /// </summary>
        /// <param name="IconCharacter">IconCharacter which needs to be searched</param>
        /// <returns>The character to be used to load the engraving icons</returns>
        private static EngravingIconTypes GetButtonIconType(char IconCharacter)
        {
            // The general button sets are searched in this order. This is also the fallback for a
            // null device or one that matches no other keypad type.
            if (EngravingIconTypes.Lights.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.Lights;
            }
            else if (EngravingIconTypes.Shades.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.Shades;
            }
            else if (EngravingIconTypes.Scenes.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.Scenes;
            }
            else if (EngravingIconTypes.Climate.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.Climate;
            }
            else if (EngravingIconTypes.AudioVideo.IconsCodes.Contains(IconCharacter))
            {
                return EngravingIconTypes.AudioVideo;
            }

            // Null means the character is in none of the general button sets.
            return null;
        }
    }
}
