/*
 * Chooses engraving characters and alignments for keypad buttons. GetValidChevronChar turns a
 * raise or lower chevron request into a kit-specific character. It starts from the default pair,
 * then looks for the first engraving already added at the same horizontal alignment, sorts that
 * engraving's character into an icon group by checking the EngravingIconTypes code sets, and
 * returns that group's chevron pair. The other public methods are pure mappings from
 * justification, engraving option or content position to a WPF HorizontalAlignment or a physical
 * vertical alignment. No state is kept; every lookup reads constants or the icon-type code sets.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Icons;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities.EngravingManager;
using ButtonEngravingOption = Belridor.Gulliver.InfoObjects.ModelInfo.ButtonEngravingOption;
using EngravingJustifications = Belridor.Gulliver.InfoObjects.ModelInfo.EngravingJustifications;


namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Utility class to manage EGR
    /// </summary>
    public static class EGRManagerUtility
    {
        /// <summary>
        /// Input characters that mark a chevron request. The selection helpers only test for
        /// equality with RaiseChevronChar, so any character other than it, not just
        /// LowerChevronChar, gets the lower variant.
        /// </summary>
        private const char RaiseChevronChar = 'h';
        private const char LowerChevronChar = 'i';
        /// <summary>
        /// Default output pair, returned when no added engraving shares the selected alignment.
        /// </summary>
        private const string PalladiomKeypadDefaultRaiseChevron = "U";
        private const string PalladiomKeypadDefaultLowerChevron = "V";
        /// <summary>
        /// Output pairs per icon group. The shades, hospitality and audio-video pairs below hold
        /// identical values, so those three groups produce the same chevrons.
        /// </summary>
        private const string PalladiomKeypadLightRaiseChevron = "\u006B";
        private const string PalladiomKeypadLightLowerChevron = "\u006C";
        private const string PalladiomKeypadTempRaiseChevron = "\u0064";
        private const string PalladiomKeypadTempLowerChevron = "\u0065";
        private const string PalladiomKeypadShadesRaiseChevron = "\u0053";
        private const string PalladiomKeypadShadesLowerChevron = "\u0054";
        private const string PalladiomKeypadHospitalityRaiseChevron = "\u0053";
        private const string PalladiomKeypadHospitalityLowerChevron = "\u0054";
        private const string PalladiomKeypadAudioVideoRaiseChevron = "\u0053";
        private const string PalladiomKeypadAudioVideoLowerChevron = "\u0054";

        /// <summary>
        /// Gets the valid chevron character.
        /// </summary>
        /// <param name="selectedButtonEngraving">The selected button engraving.</param>
        /// <returns>Returns the valid chevron character for engraving</returns>
        public static string GetValidChevronChar(KeyValuePair<char, HorizontalAlignment> selectedButtonEngraving,
            List<KeyValuePair<char, HorizontalAlignment>> addedEngravings)
        {
            // The default is set first so it stands when the list is empty or nothing matches the
            // alignment; the list itself must not be null, since foreach would throw.
            var chevronCharacter = GetDefautltChevronIcon(selectedButtonEngraving.Key);

            foreach (KeyValuePair<char, HorizontalAlignment> engrave in addedEngravings)
            {
                // Only the first engraving with the same horizontal alignment counts, and its
                // character picks the icon group. Example: selected ('h', Left) with added [('x',
                // Right), ('y', Left), ('z', Left)] skips 'x', lets 'y' decide the group and stops
                // before 'z'. The alignment of the selected engraving is compared, not its
                // character.
                if (engrave.Value != selectedButtonEngraving.Value)
                {
                    continue;
                }

                chevronCharacter = GetChevronCharOnBasisOfIconGroup(selectedButtonEngraving.Key, engrave.Key);
                break;
            }

            return chevronCharacter;
        }

        /// <summary>
        /// Gets the text alignment of a button, based on the its font justifications.
        /// </summary>
        /// <param name="fontAlignment">The button's font justifications.</param>
        /// <returns>The button's text alignment.</returns>
        public static HorizontalAlignment GetTextAlignment(EngravingJustifications fontAlignment)
        {
            // Center and Right map one to one; Left and any other enum value fall through to Left.
            switch (fontAlignment)
            {
                case EngravingJustifications.Center:
                    return HorizontalAlignment.Center;
                case EngravingJustifications.Right:
                    return HorizontalAlignment.Right;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Determines whether the character is a raise or lower chevron.
        /// </summary>
        /// <param name="chevronChar">The chevron character.</param>
        /// <returns>Returns true if the character is a raise or lower chevron.</returns>
        public static bool IsRaiseLowerChevron(char chevronChar)
        {
            // Plain ordinal comparison against the two constants, with no case folding.
            return chevronChar == RaiseChevronChar || chevronChar == LowerChevronChar;
        }

        /// <summary>
        /// Get the icon engraving horizontal alignment.
        /// </summary>
        /// <param name="engravingJustifications">Engraving justifications.</param>
        /// <param name="engravingOption">The engraving option.</param>
        /// <returns>Returns the icon engraving alignment on the base of engraving options</returns>
        public static HorizontalAlignment GetIconEngravingAlignment(EngravingJustifications engravingJustifications, ButtonEngravingOption engravingOption)
        {
            var iconAlignment = HorizontalAlignment.Left;
            // TextAndIcon means text and icon are engraved together, and then the icon goes on the side
            // opposite the justification: Left justification gives a Right icon, Right gives Left.
            // With any other non-None option the icon follows the justification side.
            var isTextAtRightSide = (engravingOption == ButtonEngravingOption.TextAndIcon);

            // None always yields Left whatever the justification. A justification outside Left,
            // Right and Center also keeps the initial Left.
            if (engravingOption == ButtonEngravingOption.None)
            {
                iconAlignment = HorizontalAlignment.Left;
            }
            else
            {
                if (engravingJustifications == EngravingJustifications.Left)
                {
                    iconAlignment = isTextAtRightSide ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                }
                else if (engravingJustifications == EngravingJustifications.Right)
                {
                    iconAlignment = isTextAtRightSide ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                }
                else if (engravingJustifications == EngravingJustifications.Center)
                {
                    iconAlignment = HorizontalAlignment.Center;
                }
            }

            return iconAlignment;
        }

        /// <summary>
        /// Gets the vertical alignment from content position.
        /// </summary>
        /// <param name="contentPosition">Content position.</param>
        /// <returns>Returns the vertical alignment from content position for physical engravings.</returns>
        public static PhysicalEngravingVerticalAlignment GetVerticalAlignmentFromContentPosition(this EngravingContentPosition contentPosition)
        {
            // Only Below maps to Bottom; every other position, including TopRight, maps to Top.
            // Together with the horizontal mapping below, Below gives (Center, Bottom) and TopRight
            // gives (Right, Top).
            return contentPosition == EngravingContentPosition.Below ? PhysicalEngravingVerticalAlignment.Bottom : PhysicalEngravingVerticalAlignment.Top;
        }

        /// <summary>
        /// Gets the horizontal alignment from content position.
        /// </summary>
        /// <param name="contentPosition">Content position.</param>
        /// <returns>Returns the horizontal alignment from content position for physical engravings.</returns>
        public static HorizontalAlignment GetHorizontalAlignmentFromContentPosition(EngravingContentPosition contentPosition)
        {
            // Below centres the content, TopRight keeps Right, and every other position falls to
            // Left.
            switch (contentPosition)
            {
                case EngravingContentPosition.Below:
                    return HorizontalAlignment.Center;
                case EngravingContentPosition.TopRight:
                    return HorizontalAlignment.Right;
                default:
                    return HorizontalAlignment.Left;
            }
        }

        /// <summary>
        /// Get the icon engraving horizontal alignment For Palladiom.
        /// </summary>
        /// <param name="engravingPositionMV">The EngrInfo.</param>
        /// <returns>Returns the icon engraving alignment on the base of engraving model view</returns>
        public static HorizontalAlignment GetIconEngravingHorizontalAlignmentForPalladiom(EngravingPositionModelView engravingPositionMV)
        {
            HorizontalAlignment iconAlignment = HorizontalAlignment.Left;
            // Icon-only follows the content position, TextAndIcon follows IconPosition (Right gives
            // Right, any other position Left), and every other option keeps Left. The argument
            // must not be null, since its properties are read directly.
            switch (engravingPositionMV.ButtonEngravingOption)
            {
                case ButtonEngravingOption.IconOnly:
                    iconAlignment = GetHorizontalAlignmentFromContentPosition(engravingPositionMV.ContentPosition);
                    break;
                case ButtonEngravingOption.TextAndIcon:
                    iconAlignment = engravingPositionMV.IconPosition == EngravingIconPosition.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                    break;
            }
            return iconAlignment;
        }

        /// <summary>
        /// Gets the chevron character on basis of icon group.
        /// </summary>
        /// <param name="chevronChar">The chevron character.</param>
        /// <param name="iconGroupChar">The icon group character.</param>
        /// <returns>Return the matching chevron charcter on basis of the button kit type.</returns>
        private static string GetChevronCharOnBasisOfIconGroup(char chevronChar, char iconGroupChar)
        {
            var chevronCharacter = string.Empty;
            // Any character other than RaiseChevronChar selects the lower member of the pair.
            var isRaiseChevron = (chevronChar == RaiseChevronChar);
            // The group comes from the neighbouring engraving's character, not from the chevron
            // character itself.
            EngravingIconTypes engravingIconType = GetEngravingIconType(iconGroupChar);

            if (engravingIconType == EngravingIconTypes.LightsPalladiom)
            {
                chevronCharacter = isRaiseChevron ? PalladiomKeypadLightRaiseChevron : PalladiomKeypadLightLowerChevron;
            }
            else if (engravingIconType == EngravingIconTypes.ShadesPalladiom)
            {
                chevronCharacter = isRaiseChevron ? PalladiomKeypadShadesRaiseChevron : PalladiomKeypadShadesLowerChevron;
            }
            else if (engravingIconType == EngravingIconTypes.Climate)
            {
                chevronCharacter = isRaiseChevron ? PalladiomKeypadTempRaiseChevron : PalladiomKeypadTempLowerChevron;
            }
            else if (engravingIconType == EngravingIconTypes.AudioVideo)
            {
                chevronCharacter = isRaiseChevron ? PalladiomKeypadAudioVideoRaiseChevron : PalladiomKeypadAudioVideoLowerChevron;
            }
            else if (engravingIconType == EngravingIconTypes.Hospitality)
            {
                chevronCharacter = isRaiseChevron ? PalladiomKeypadHospitalityRaiseChevron : PalladiomKeypadHospitalityLowerChevron;
            }
            else
            {
                chevronCharacter = GetDefautltChevronIcon(chevronChar);
            }

            return chevronCharacter;
        }

        /// <summary>
        /// Gets the defautlt chevron icon.
        /// </summary>
        /// <param name="chevronChar">The chevron char.</param>
        /// <returns>Return mactching default chevron char.</returns>
        private static string GetDefautltChevronIcon(char chevronChar)
        {
            return chevronChar == RaiseChevronChar ? PalladiomKeypadDefaultRaiseChevron : PalladiomKeypadDefaultLowerChevron;
        }

        /// <summary>
        /// Gets the type of the engraving icon.
        /// </summary>
        /// <param name="iconGroupChar">The icon group character.</param>
        /// <returns>Return the EngravingICons type.</returns>
        private static EngravingIconTypes GetEngravingIconType(char iconGroupChar)
        {
            // Starts at LightsPalladiom, so a character found in no code set is treated as lights
            // and gets the lights chevron pair. The sets are tested in a fixed order (lights,
            // shades, audio-video, climate, hospitality), so a character in more than one set
            // takes the first group that matches.
            var engravingIconType = EngravingIconTypes.LightsPalladiom;

            if (EngravingIconTypes.LightsPalladiom.IconsCodes.Contains(iconGroupChar))
            {
                engravingIconType = EngravingIconTypes.LightsPalladiom;
            }
            else if (EngravingIconTypes.ShadesPalladiom.IconsCodes.Contains(iconGroupChar))
            {
                engravingIconType = EngravingIconTypes.ShadesPalladiom;
            }
            else if (EngravingIconTypes.AudioVideo.IconsCodes.Contains(iconGroupChar))
            {
                engravingIconType = EngravingIconTypes.AudioVideo;
            }
            else if (EngravingIconTypes.Climate.IconsCodes.Contains(iconGroupChar))
            {
                engravingIconType = EngravingIconTypes.Climate;
            }
            else if (EngravingIconTypes.Hospitality.IconsCodes.Contains(iconGroupChar))
            {
                engravingIconType = EngravingIconTypes.Hospitality;
            }

            return engravingIconType;
        }
    }
}
