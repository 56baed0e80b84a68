/*
 * Drives a view-only picture of a handheld remote by toggling the visibility of elements named in
 * the XAML and by setting two engraving brushes that the markup binds to. SetupLeds maps the
 * PicoType value to one of three indicator states, UpdateButtons maps the PicoColor code to one
 * button artwork layer and a pair of engraving brushes, and CollapseAllEngravingLocations and
 * CollapseButtons only ever hide. UpdateButtons never hides a layer, so CollapseButtons has to run
 * before it; otherwise a layer shown for an earlier colour stays visible under the new one. The
 * dependency properties hold the state that these helpers read, and their change callbacks are
 * registered here. EngravingTextBlock is a TextBlock that always uses Arial.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using PicoKits = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PicoKits;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class ViewOnlyRealisticPicoDevice : RealisticControlBase
    {
        // This function takes the appropriate action based on the pico type
        private static void SetupLeds(ViewOnlyRealisticPicoDevice csd)
        {
            // Set On and Off LED based on pico type
            PicoKits picoType = csd.PicoType;
            // Every case ends in one of three states: both LEDs hidden, both visible, or only
            // Led_On visible. Hidden keeps each element's layout slot, so the picture does not
            // shift. For example, HandPico_2BNR hides both, SOC_VH_3BWH shows both, and a type not
            // listed here reaches default and shows only Led_On.
            switch (picoType)
            {
                // Emulate picos
                case PicoKits.VisorControlBlack_VE00B:
                case PicoKits.VisorControlWhite_VE00W:
                case PicoKits.VisorControlLightAlmond_VEF4LA:
                case PicoKits.VisorControlLightAlmond_VE00L:
                case PicoKits.VisorControlLightAlmond_VE00LM:
                case PicoKits.VisorReceiver_VE00VR:
                // Combined Emulate pico
                case PicoKits.EmulateMain_RIPB:
                // Debug pico
                case PicoKits.Debug_PJ2BAFDB:
                // Hand Pico Natural wood Models
                case PicoKits.HandPico_5BRLNR:
                case PicoKits.HandPico_2BNR:
                case PicoKits.HandPico_2BRLNR:
                case PicoKits.HandPico_3BRLNR:
                case PicoKits.HandPico_4BNR:
                case PicoKits.HandPico_4BRLNR:
                // Hand Pico Light color models
                case PicoKits.HandPico_2BRLWG:
                case PicoKits.HandPico_2BRLWH_WH:
                case PicoKits.HandPico_2BRLIV_IV:
                case PicoKits.HandPico_2BRLLA_LA:
                case PicoKits.HandPico_2BLM:
                case PicoKits.HandPico_2BRLLM:
                // Hand Pico Dark color models
                case PicoKits.HandPico_2BRLBL:
                case PicoKits.HandPico_4BBC:
                case PicoKits.HandPico_2BRLBC_BC:
                case PicoKits.HandPico_5BRLBC_BC:
                case PicoKits.HandPico_2BRLBR_BR:
                case PicoKits.HandPico_2BRLGR_GR:
                case PicoKits.HandPico_2BRLMN_MN:
                case PicoKits.HandPico_2BRLSR_SR:
                // Hand Pico Black and Grey color models
                case PicoKits.HandPico_4BBC_4BNAS:
                case PicoKits.HandPico_4BGR_4BNAS:
                case PicoKits.HandPico_2BG:
                //Other Pico types
                case PicoKits.POR_PJ2BDB_A_X01:
                case PicoKits.HandPico_2BRLBL_XWX01:
                case PicoKits.HandPico_3ECBRLNLPH_VC:
                case PicoKits.HandPico_3BRLN_HW:
                case PicoKits.HandPico_3BRLN_LA:
                case PicoKits.HandPico_3BRLN_SN:
                case PicoKits.HandPico_3BRLNR_9_HW:
                case PicoKits.HandPico_3BRLNR_9_LA:
                case PicoKits.HandPico_3BRLNR_9_SN:
                case PicoKits.HandPico_3BRLNR_9_WG:
                case PicoKits.HandPico_3BRLNR_9_WH:
                // Oblania Pico Models
                case PicoKits.OblaniaPico_KPK6T_6C:
                case PicoKits.OblaniaPico_KPK6T_6W:
                case PicoKits.OblaniaPico_KPK8T_8C:
                case PicoKits.OblaniaPico_KPK8T_8W:
                // Tabletop controller
                case PicoKits.TabletopController_TTDPLCAS11X_X01:
                {
                    // Hide both LEDs since this pico has none
                    csd.Led_Off.Visibility = Visibility.Hidden;
                    csd.Led_On.Visibility = Visibility.Hidden;
                    break;
                }
                // Vista Maintained Pico
                case PicoKits.SOC_VH_3BWH:
                {
                    // This model shows both the off and on indicators.
                    csd.Led_Off.Visibility = Visibility.Visible;
                    csd.Led_On.Visibility = Visibility.Visible;
                    break;
                }
                // Vista Momentary pico
                case PicoKits.SOC_VH_3BALWH:
                {
                    // Same result as the case above: both indicators are visible.
                    csd.Led_Off.Visibility = Visibility.Visible;
                    csd.Led_On.Visibility = Visibility.Visible;
                    break;
                }
                // Emulate Vista
                case PicoKits.SOC_FSTPG5000:
                {
                    // This case and the next give the same result as the long list above, with
                    // both LEDs hidden.
                    csd.Led_Off.Visibility = Visibility.Hidden;
                    csd.Led_On.Visibility = Visibility.Hidden;
                    break;
                }
                // Emulate seeTouch zigbee
                case PicoKits.seeTouchZigbee_VCRX:
                {
                    csd.Led_Off.Visibility = Visibility.Hidden;
                    csd.Led_On.Visibility = Visibility.Hidden;
                    break;
                }
                // Keypad (DEFAULT for all other types)
                case PicoKits.VaeroSingleOutputShade_Optional_LED_SSPT1UOSZ:
                {
                    // Same outcome as the default case below: Led_Off hidden and Led_On shown.
                    csd.Led_Off.Visibility = Visibility.Hidden;
                        csd.Led_On.Visibility = Visibility.Visible;
                    break;
                }
                case PicoKits.Debug_RALPH:
                // Debug_RALPH and any PicoKits value with no case above, including unnamed enum
                // values, land here.
                default:
                {
                    // Hide LED_Off and display LED_On
                    csd.Led_Off.Visibility = Visibility.Hidden;
                    csd.Led_On.Visibility = Visibility.Visible;
                    break;
                }
            }
        }
        // This function removes all Engraving Locations
        private static void CollapseAllEngravingLocations(ViewOnlyRealisticPicoDevice csd)
        {
            // Collapsed, unlike Hidden, removes each spot from layout entirely. This method never
            // makes a spot visible again; any later display of a spot has to set its Visibility
            // back explicitly. The list must grow whenever a new engraving element is added to the
            // XAML, or that element will escape the hide.
            csd.EngravingLocation1.Visibility = Visibility.Collapsed;
            csd.EngravingLocation2.Visibility = Visibility.Collapsed;
            csd.EngravingLocation3.Visibility = Visibility.Collapsed;
            csd.EngravingLocation4.Visibility = Visibility.Collapsed;
            csd.EngravingLocation5.Visibility = Visibility.Collapsed;
            csd.EngravingLocation6.Visibility = Visibility.Collapsed;
            csd.EngravingLocation7.Visibility = Visibility.Collapsed;
            csd.EngravingLocation8.Visibility = Visibility.Collapsed;
            csd.EngravingLocation9.Visibility = Visibility.Collapsed;
            csd.EngravingLocation10.Visibility = Visibility.Collapsed;
            csd.EngravingLocation11.Visibility = Visibility.Collapsed;
            csd.EngravingLocation12.Visibility = Visibility.Collapsed;
            csd.TopButtonBottomLeftEngravingLocation_VA2B.Visibility = Visibility.Collapsed;
            csd.TopButtonBottomLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.TopButtonTopLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.TopButtonBottomRightEngravingLocation_VA2B.Visibility = Visibility.Collapsed;
            csd.TopButtonBottomRightEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.MiddleButtonTopLeftEngravingLocation_VA3B.Visibility = Visibility.Collapsed;
            csd.MiddleButtonCenterEngravingLocation_VA3BRL.Visibility = Visibility.Collapsed;
            csd.TopButtonCenterEngravingLocation_VA2B.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_VA2BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomCenterEngravingLocation_VA2BL.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_VA2B.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomLeftEngravingLocation_4Button.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_2BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_2BL.Visibility = Visibility.Collapsed;
            csd.TopButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_4BL.Visibility = Visibility.Collapsed;
            csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.TopButtonTopLeftEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Collapsed;
        }
        // This function shows the buttons and sets the engraving colors for the pico color
        private static void UpdateButtons(ViewOnlyRealisticPicoDevice csd)
        {
            // Set pico color
            string col = csd.PicoColor;
            // The switch on a string compares case-sensitively, so "wh" matches no label and falls
            // to default. The default PicoColor value "" also reaches default, and so does null,
            // which matches no case label. Each branch only sets one artwork layer to Visible and
            // never hides the others.
            switch (col)
            {
                // The "WG" finish is the only case that uses the plain Pico_Buttons layer and the
                // only one with mixed engraving colours: brush 1 is black at alpha 192 of 255
                // (about 75% opaque) and brush 2 is white.
                case "WG":
                {
                    // Init Pico_Buttons color
                    csd.Pico_Buttons.Visibility = Visibility.Visible;
                    // A new brush is created on each call, so each update replaces the property
                    // value with a new instance.
                    csd.PicoEngravingColor1 = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(192, 0, 0, 0));
                    csd.PicoEngravingColor2 = System.Windows.Media.Brushes.White;
                    break;
                }
                // Light colors
                case "WH":
                // Light finishes get dark, partly transparent engraving so the text shows against
                // a pale button.
                case "IV":
                case "AL":
                case "LA":
                {
                    csd.Pico_Buttons_For_Light_Colors.Visibility = Visibility.Visible;
                    // Both properties end up referencing the same SolidColorBrush instance, so
                    // changing that brush object would change both engravings at once.
                    csd.PicoEngravingColor1 = csd.PicoEngravingColor2 =
                        new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(192, 0, 0, 0));
                    break;
                }
                // Dark colors
                case "BL":
                // Dark finishes show the dark-colour button layer and use white for both
                // engravings. Brushes.White is a shared brush, so it is assigned here rather than
                // changed.
                case "BR":
                case "GR":
                case "SR":
                case "MN":
                case "SN":
                case "BC":
                case "SB":
                {
                    // Init Pico_Buttons color
                    csd.PicoEngravingColor1 = csd.PicoEngravingColor2 = System.Windows.Media.Brushes.White;
                    csd.Pico_Buttons_For_Dark_Colors.Visibility = Visibility.Visible;
                    break;
                }
                // Default
                default:
                {
                    // An unknown or empty colour code falls back to the light-finish look, which
                    // matches the default values of both engraving brush properties.
                    csd.Pico_Buttons_For_Light_Colors.Visibility = Visibility.Visible;
                    csd.PicoEngravingColor1 = csd.PicoEngravingColor2 =
                        new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(192, 0, 0, 0));
                    break;
                }
            }
        }
        // This function collapse all buttons
        private void CollapseButtons()
        {
            // This is an instance method, unlike the static helpers, and it also hides the three
            // shade layers, which UpdateButtons never shows. After this call none of the six
            // layers is visible until UpdateButtons or other code sets one back to Visible.
            Pico_Buttons.Visibility = Visibility.Collapsed;
            Pico_Buttons_For_Dark_Colors.Visibility = Visibility.Collapsed;
            Pico_Buttons_For_Light_Colors.Visibility = Visibility.Collapsed;
            Pico_Buttons_Shade.Visibility = Visibility.Collapsed;
            Pico_Buttons_Shade_For_Dark_Colors.Visibility = Visibility.Collapsed;
            Pico_Buttons_Shade_For_Light_Colors.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The base constructor receives the path of the resource dictionary for this device
        /// family.
        /// </summary>
        public ViewOnlyRealisticPicoDevice() : base("Pico/PicoResources.xaml")
        {
            // InitializeComponent builds the XAML tree and assigns the named fields, such as
            // Led_On and EngravingLocation1. The helpers above dereference those fields, so they
            // can only run after this call.
            this.InitializeComponent();
        }

    }

    #region Engraving Classes
    /// <summary>
    /// A TextBlock used for engraving text, with the font family fixed at construction.
    /// </summary>
    public class EngravingTextBlock : TextBlock
    {
        public EngravingTextBlock() : base()
        {
            // Every constructor chains here, so Arial is set before any text or size is applied. A
            // font set later in XAML or code still overrides it.
            this.FontFamily = new System.Windows.Media.FontFamily("Arial");
        }
        public EngravingTextBlock(string text) : this()
        {
            this.Text = text;
            // The one-argument form uses a fixed font size of 9. The parameterless form leaves the
            // size that TextBlock inherits.
            this.FontSize = 9;
        }
        public EngravingTextBlock(string text, double fontSize) : this()
        {
            this.Text = text;
            // fontSize is passed straight to FontSize, so WPF's own validation applies: a value
            // that is not positive and finite throws an ArgumentException.
            this.FontSize = fontSize;
        }
    }
    #endregion Engraving Classes
}
