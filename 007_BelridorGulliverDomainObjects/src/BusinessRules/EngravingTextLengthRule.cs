/*
 * Checks that engraving text fits the button or parent it is engraved on. When an
 * EngravingPosition's text, icon or font setting changes, the new value is checked for that
 * position; when an EngravingStyle's font changes, every engraving on the affected devices is
 * rechecked and the first that no longer fits fails the rule. IsTextLengthValid puts the incoming
 * value in its slot, then either applies character caps for non-physical and homeowner buttons, or
 * measures the text in inches with System.Drawing against the position's width, or with WPF
 * FormattedText against the parent's engravable width. Devices for which IsOblaniaKeypad is true add
 * a character cap on top.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Media;

using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using ModelInfoExtensionMethods = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods;
using Belridor.Gulliver.WpfResources;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// Business rule to check whether the engraving text can be accommodated in the dial button or keypad button
    /// </summary>
    internal class EngravingTextLengthRule : PreValidationBusinessRuleBase
    {
        #region Constants

        /// <summary>
        /// Font and size used when a position with IsRadioRA2MainRepeaterButton set has no
        /// engraving style.
        /// </summary>
        private const EngravingFont EngravinFontType = EngravingFont.KARLA;

        private const int EngravingFontSize = 10;

        public const int DefaultDPI = 96;

        /// <summary>
        /// Character cap applied, before any measurement, to button engravings on a control station
        /// holding a device for which IsOblaniaKeypad is true.
        /// </summary>
        private const uint MaxEngravingLengthForOblania = 12u;

        #endregion

        #region Constructor

        private EngravingTextLengthRule( Type domainObjectType,
            string propertyName, I18NStringKey errorMessageStringKey )
            : base( domainObjectType, propertyName, errorMessageStringKey )
        {
        }

        private EngravingTextLengthRule( Type domainObjectType,
            Type commandType,
            I18NStringKey errorMessageStringKey )
            : base( commandType, domainObjectType, errorMessageStringKey )
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only the property-based form has a factory here; propertyValue is then the new value of
        /// PropertyName.
        /// </summary>
        public static EngravingTextLengthRule Create( Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey )
        {
            EngravingTextLengthRule rule = new( domainObjectType, propertyName, errorMessageStringKey );
            return rule;
        }

        #endregion

        #region Overridden methods

        protected override bool ValidateRule( IDomainObject target, object propertyValue )
        {
            bool status = true;

            if ( target is EngravingPosition engravingPosition )
            {
                ControlStation controlStation = engravingPosition.GetAncestorObject( ObjectType.ControlStation ) as ControlStation;
                // Engravings outside a control station pass, except main repeater buttons, which
                // are still checked.
                if ( controlStation == null && !engravingPosition.IsRadioRA2MainRepeaterButton )
                {
                    // consider this as valid since the parent is not a control station
                    return true;
                }
                EngravingStyle engravingStyle = engravingPosition.EngravingStyle;
                // A null value passes without measurement.
                if ( propertyValue != null )
                {
                    if ( engravingStyle == null && engravingPosition.IsRadioRA2MainRepeaterButton )
                    {
                        status = IsTextLengthValid( engravingPosition, EngravinFontType, EngravingFontSize, propertyValue.ToString() );
                    }
                    else
                    {
                        if ( engravingStyle != null && engravingStyle.EngravingStyleType == EngravingStyleType.ButtonEngraving )
                        {
                            // One such keypad anywhere on the control station puts every button
                            // engraving there under the cap.
                            if ( controlStation.GetControlStationDevices().Any( csd => Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods.IsOblaniaKeypad( csd.ModelInfo ) ) )
                            {
                                // The cap is tested first, so a 13-character text fails without
                                // being measured; shorter text must still fit.
                                status = propertyValue.ToString().Length <= MaxEngravingLengthForOblania && IsTextLengthValid( engravingPosition, engravingStyle.FontType, engravingStyle.FontSize, propertyValue.ToString() );
                            }
                            else
                            {
                                status = IsTextLengthValid( engravingPosition, engravingStyle.FontType, engravingStyle.FontSize, propertyValue.ToString() );
                            }
                        }
                        else
                        {
                            status = IsTextLengthValid( engravingPosition, engravingStyle.FontType, engravingStyle.FontSize, propertyValue.ToString() );
                        }
                    }
                }
            }
            else
            {
                // Here propertyValue is the style's new FontType or FontSize, and PropertyName
                // tells IsTextLengthValid which setting to replace.
                EngravingStyle engravingStyle = target as EngravingStyle;
                if ( engravingStyle != null )
                {
                    IEnumerable<ControlStationDevice> devices;

                    DomainObjectBase engravingStyleParentObject = engravingStyle.BelridorParent;

                    // A style on a control station covers all its devices, one on a device covers
                    // only that device, and any other parent leaves nothing to check, so the rule
                    // passes.
                    switch ( engravingStyleParentObject )
                    {
                        case ControlStation controlStation:
                            devices = controlStation.ObservableControlStationDevices.ToList();
                            break;
                        case ControlStationDevice controlStationDevice:
                            devices = new List<ControlStationDevice> { controlStationDevice };
                            break;
                        default:
                            devices = new List<ControlStationDevice>();
                            break;
                    }

                    foreach ( ControlStationDevice controlStationDevice in devices )
                    {
                        foreach ( KeypadButton keypadButton in controlStationDevice.ObservableButtons )
                        {
                            // Buttons that support alias text are skipped when a style changes.
                            if ( !keypadButton.IsAliasTextSupported )
                            {
                                foreach ( EngravingPosition buttonEngravingPosition in keypadButton.EngravingMembers )
                                {
                                    status = IsTextLengthValid( buttonEngravingPosition, engravingStyle.FontType, engravingStyle.FontSize,
                                        propertyValue.ToString() );
                                    if (!status)
                                    {
                                        // Stops at the first engraving that no longer fits.
                                        return status;
                                    }
                                }
                            }
                        }
                    } 
                }
            }

            return status;
        }

        /// <summary>
        /// Determines whether engraving text length is valid?
        /// </summary>
        /// <param name="engravingPosition">The engraving position.</param>
        /// <param name="fontType">Type of the font.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>
        ///   <c>true</c> if [is text length valid] [the specified engraving position]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsTextLengthValid( EngravingPosition engravingPosition, EngravingFont fontType, int fontSize, string propertyValue )
        {
            // Starts from the stored texts and icon; the switch below swaps in the incoming value.
            bool status = true;

            string text1 = engravingPosition.Text;
            string text2 = engravingPosition.Text2;
            Char? iconCharacter = engravingPosition.IconCharacter;

            global::System.Drawing.FontFamily fontFamily = GetFontFamilyFromFontType( fontType );

            // Only the changed setting takes the new value; the rest come from the position or the
            // style arguments. Example: changing Text2 to "Goodnight" measures the stored Text and
            // "Goodnight".
            switch ( PropertyName )
            {
                case nameof(EngravingStyle.FontSize):
                    // Int32.Parse throws a FormatException if the value is not an integer.
                    fontSize = Int32.Parse( propertyValue );
                    break;
                case nameof(EngravingStyle.FontType):
                    fontFamily = GetFontFamilyFromFontType( propertyValue );
                    break;
                case nameof(EngravingPosition.IconCharacter):
                    // Only the first character of the value becomes the icon.
                    iconCharacter = propertyValue[0];
                    break;
                case nameof(EngravingPosition.IconText):
                case nameof(EngravingPosition.Text):
                    // IconText and Text share the first text slot.
                    text1 = propertyValue;
                    break;
                case nameof(EngravingPosition.Text2):
                    text2 = propertyValue;
                    break;
            }

            // Non-physical and homeowner buttons are not measured; the length of the incoming
            // value is capped instead, whichever property it belongs to.
            if ( engravingPosition.BelridorParent is KeypadButton keypadButton &&
                ( keypadButton.ButtonType.IsNonPhysicalButtonType() || keypadButton.IsHomeownerKeypadButton ) )
            {
                // Setting max length for text1: 17 with an icon, 20 without, for phantom and homeowner buttons
                if ( keypadButton.ButtonType == ButtonType.PhantomButton || keypadButton.IsHomeownerKeypadButton )
                {
                    // Uses the position's stored IconCharacter. Phantom or homeowner buttons
                    // without an icon allow 20 characters and fail at 21; with an icon they allow
                    // 17 and fail at 18.
                    if ( !engravingPosition.IconCharacter.HasValue && propertyValue.ToString().Length > 20d )
                    {
                        return false;
                    }
                    else if ( engravingPosition.IconCharacter.HasValue && propertyValue.ToString().Length > 17d )
                    {
                        return false;
                    }
                }
                else if ( keypadButton.ButtonType == ButtonType.DynamicKeypadButton )
                {
                    // Dynamic keypad buttons allow 19 characters.
                    if ( propertyValue.ToString().Length > 19 )
                    {
                        return false;
                    }
                }
                else if ( keypadButton.ButtonType == ButtonType.VoiceCommandButton )
                {
                    // Voice command buttons allow 50 characters; any other non-physical type
                    // passes unchecked.
                    if ( propertyValue.ToString().Length > 50d )
                    {
                        return false;
                    }
                }
            }
            else
            {
                List<string> engravingTextsToVerify = new List<string>();

                switch ( PropertyName )
                {
                    case nameof(EngravingPosition.IconText):
                    case nameof(EngravingPosition.Text):
                        engravingTextsToVerify.Add( text1 );
                        break;
                    case nameof(EngravingPosition.Text2):
                        engravingTextsToVerify.Add( text2 );
                        break;
                    // Font, size and icon changes can make either line overflow, so both are
                    // measured.
                    default:
                        engravingTextsToVerify.Add( text1 );
                        engravingTextsToVerify.Add( text2 );
                        break;

                }

                foreach ( string engravingText in engravingTextsToVerify )
                {
                    // With PositionInfo the text is measured through GDI+ against
                    // WidthLeftRightJustified; without it WPF measures against the parent's
                    // EngravableWidth.
                    if ( engravingPosition.PositionInfo != null )
                    {
                        // component engravings i.e. keypad button text ,  Use GraphicsMeasure value
                        using ( Bitmap bitmap = new Bitmap( 1, 1 ) )
                        using ( Graphics g = global::System.Drawing.Graphics.FromImage( bitmap ) )
                        using ( Font font = new Font( fontFamily, fontSize, FontStyle.Regular ) )
                        {
                            // Sets the page unit to inches, the unit of WidthLeftRightJustified,
                            // so MeasureString reports width in inches.
                            g.PageUnit = GraphicsUnit.Inch;
                            SizeF stringSize = g.MeasureString( engravingText, font );

                            // Add width of spaces at the end
                            int index = 1;
                            // MeasureString leaves out trailing spaces by default, so each
                            // trailing space adds one GetWidthOfSpace width; "On  " gains two, and
                            // a text of only spaces gains one per character.
                            while ( ( engravingText.Length >= index ) && engravingText[engravingText.Length - index].Equals( ' ' ) )
                            {
                                stringSize.Width += GetWidthOfSpace( fontFamily, fontSize );
                                index++;
                            }

                            // Without an icon a width equal to the limit still passes.
                            if ( !iconCharacter.HasValue && stringSize.Width > engravingPosition.PositionInfo.WidthLeftRightJustified )
                            {
                                status = false;
                                break;
                            }
                            else if ( iconCharacter.HasValue && stringSize.Width >= ( engravingPosition.PositionInfo.WidthLeftRightJustified - 0.20833333333333334 ) )//15 Pt's
                            {
                                // With an icon a fixed margin is taken off the limit, and a width
                                // equal to the reduced limit also fails.
                                status = false;
                                break;
                            }

                        }
                    }
                    else
                    {
                        // stand alone engravings .i.e. engravable parent
                        Typeface typeface = new Typeface( new System.Windows.Media.FontFamily( fontFamily.Name ), EngravingPosition.FontStyle, EngravingPosition.FontWeight, EngravingPosition.FontStretch );
                        // Styling comes from static members of EngravingPosition; the culture is
                        // the current thread's and pixels per DIP is fixed at 1.0.
                        FormattedText formattedText = new FormattedText( engravingText, Thread.CurrentThread.CurrentCulture, EngravingPosition.FlowDirection, typeface, fontSize, EngravingPosition.Brush, 1.0d );

                        // When EngravableWidth holds no double the text passes unmeasured.
                        if ( ( engravingPosition.BelridorParent as IEngravableItem ).EngravableWidth is double parentWidth )
                        {
                            if ( !iconCharacter.HasValue && formattedText.Width > parentWidth )
                            {
                                status = false;
                                break;
                            }

                            // Here the margin is 20 and equality also fails.
                            if ( iconCharacter.HasValue && formattedText.Width >= ( parentWidth - 20d ) )//15 Pt's
                            {
                                status = false;
                            }
                        }
                    }

                    // Also ends the loop after the icon failure above, which has no break of its
                    // own.
                    if ( !status )
                    {
                        break;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Used when the font arrives as text; "OpenSans" in any case maps to the measurement font
        /// from NonWindowsFonts, and any other name builds a System.Drawing family, which throws
        /// ArgumentException if no such font is installed.
        /// </summary>
        private global::System.Drawing.FontFamily GetFontFamilyFromFontType( string fontType )
        {
           return string.Equals( fontType, EngravingFont.OPENSANS.ToString(), StringComparison.InvariantCultureIgnoreCase )
                    ? NonWindowsFonts.OpenSansFontForMeasurement : new global::System.Drawing.FontFamily( fontType );
        }

        /// <summary>
        /// Same mapping for the enum, using the enum name as the family name.
        /// </summary>
        private global::System.Drawing.FontFamily GetFontFamilyFromFontType( EngravingFont fontType )
        {
            return fontType == EngravingFont.OPENSANS ? NonWindowsFonts.OpenSansFontForMeasurement : new global::System.Drawing.FontFamily( fontType.ToString() );
        }

        /// <summary>
        /// Gets the width of the space according to the specified font factor.
        /// </summary>
        /// <param name="fontFamily">The font family.</param>
        /// <param name="fontSize">Size of the font.</param>
        /// <returns></returns>
        private float GetWidthOfSpace( global::System.Drawing.FontFamily fontFamily, int fontSize )
        {
            using Bitmap bitmap = new Bitmap( 1, 1 );
            using Graphics g = global::System.Drawing.Graphics.FromImage( bitmap );
            using Font font = new Font( fontFamily, fontSize, FontStyle.Regular );
            g.PageUnit = GraphicsUnit.Inch;

            // A space is measured between two bars because MeasureString drops trailing spaces;
            // the third argument is the maximum layout width.
            SizeF twoConsecutiveCharcaterSize = g.MeasureString( "||", font, fontSize);
            SizeF twoConsecutiveCharcaterSizeWithSpace = g.MeasureString( "| |", font,
                                                        fontSize);

            // Example: if "||" measures 0.08 inches and "| |" 0.12 inches, a space is 0.04 inches
            // wide.
            return twoConsecutiveCharcaterSizeWithSpace.Width - twoConsecutiveCharcaterSize.Width;
        }
        #endregion
    }
}
