/*
 * Draws a handheld remote whose visible parts are chosen in code rather than in markup. Two static
 * helpers hide every engraving area and every programmable-button element by name. CollapseButtons
 * hides the six button-artwork groups. UpdateButtons then reads PicoColor, shows one artwork group
 * and picks matching engraving brushes. The RadioButton mouse-down handler marks the pressed
 * button as checked, and every named element used here exists only once InitializeComponent has
 * run in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPicoProgrammableDevice
    {
        /// <summary>
        /// Sets every named engraving element to Collapsed, so none draws or takes layout space.
        /// Nothing in this code makes them visible again. It is static and works on the instance
        /// passed in, so that instance's InitializeComponent must already have run.
        /// </summary>
        private static void CollapseAllEngravingLocations( RealisticPicoProgrammableDevice csd )
        {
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
            csd.TopButtonTopRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.MiddleButtonTopLeftEngravingLocation_VA3B.Visibility = Visibility.Collapsed;
            csd.MiddleButtonCenterEngravingLocation_VA3BRL.Visibility = Visibility.Collapsed;
            csd.TopButtonCenterEngravingLocation_VA2B.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_VA2BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomCenterEngravingLocation_VA2BL.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_VA2B.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomLeftEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomLeftEngravingLocation_4Button.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_2BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_2BL.Visibility = Visibility.Collapsed;
            csd.TopButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_4BH.Visibility = Visibility.Collapsed;
            csd.BottomButtonCenterEngravingLocation_4BL.Visibility = Visibility.Collapsed;
            csd.TopButtonBottomRightEngravingLocation_VA2B.Visibility = Visibility.Collapsed;
            csd.TopButtonBottomRightEngravingLocation_VA2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.RaiseButtonLeftEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.LowerButtonRightEngravingLocation_VA2BRL3BRL.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomRightEngravingLocation_VA2B2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.TopButtonTopLeftEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_4B.Visibility = Visibility.Collapsed;
            csd.LowerButtonRightEngravingLocation_3BRLAudioPico.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Collapsed;
            csd.BottomButtonBottomLeftEngravingLocation_3BRLAudioPico.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hides every programmable-button element by name, in the same way as the engraving helper
        /// above and with the same need for an initialised instance.
        /// </summary>
        private static void CollapseAllProgrammableButtons( RealisticPicoProgrammableDevice csd )
        {
            csd.PicoSeeTouchRaiseButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouchLowerButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouchOnButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouchOffButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouchFavoriteButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch3BOnButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch3BPresetButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch3BOffButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch2BOnButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch2BOffButton.Visibility = Visibility.Collapsed;
            csd.OnOpenButton_VA2B.Visibility = Visibility.Collapsed;
            csd.OnOpenButton_VA2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.PresetButton_VA3B.Visibility = Visibility.Collapsed;
            csd.RaiseButton_VA2BRL.Visibility = Visibility.Collapsed;
            csd.RaiseButton_VA3BRL.Visibility = Visibility.Collapsed;
            csd.LowerButton_VA2BRL.Visibility = Visibility.Collapsed;
            csd.LowerButton_VA3BRL.Visibility = Visibility.Collapsed;
            csd.FavoriteButton_VA3BRL.Visibility = Visibility.Collapsed;
            csd.OffCloseButton_VA2B.Visibility = Visibility.Collapsed;
            csd.OffCloseButton_VA2BRL3B3BRL.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch2BRLOnButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch2BRLOffButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch2BRLRaiseButton.Visibility = Visibility.Collapsed;
            csd.PicoSeeTouch2BRLLowerButton.Visibility = Visibility.Collapsed;
            csd.OnButton_VingCard3B.Visibility = Visibility.Collapsed;
            csd.OffButton_VingCard3B.Visibility = Visibility.Collapsed;
            csd.OnButton_VingCard2B.Visibility = Visibility.Collapsed;
            csd.OffButton_VingCard2B.Visibility = Visibility.Collapsed;
            csd.FavouriteButton_VingCard.Visibility = Visibility.Collapsed;
            csd.OnButton_ScenePresetKeypad.Visibility = Visibility.Collapsed;
            csd.OffButton_ScenePresetKeypad.Visibility = Visibility.Collapsed;
            csd.OnButton_SecondScenePresetKeypad.Visibility = Visibility.Collapsed;
            csd.OffButton_SecondScenePresetKeypad.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only ever sets one artwork group to Visible and never collapses the others. A group
        /// shown for an earlier colour stays visible unless CollapseButtons runs first. The shade
        /// groups are never shown here.
        /// </summary>
        private static void UpdateButtons(RealisticPicoProgrammableDevice csd)
        {
            var picoColor = csd.PicoColor;
            switch (picoColor)
            {
                case "WG":
                    csd.Pico_Buttons.Visibility = Visibility.Visible;
                    // A single brush made here: ARGB (192, 0, 0, 0) is black with alpha 192, drawn
                    // over the "WG" artwork while the second engraving colour is white.
                    csd.PicoEngravingColor1 = new SolidColorBrush(Color.FromArgb(192, 0, 0, 0));
                    csd.PicoEngravingColor2 = Brushes.White;
                    break;
                case "WH":
                case "IV":
                case "AL":
                case "LA":
                    csd.Pico_Buttons_For_Light_Colors.Visibility = Visibility.Visible;
                    // The chained assignment gives both properties the same brush instance, so a
                    // change to one brush object shows in both.
                    csd.PicoEngravingColor2 = csd.PicoEngravingColor1 = new SolidColorBrush(Color.FromArgb(192, 0, 0, 0));
                    break;
                case "BL":
                case "GR":
                case "SR":
                case "BR":
                case "MN":
                case "SN":
                case "BC":
                case "SB":
                    // Both properties point to the shared Brushes.White instance.
                    csd.PicoEngravingColor1 = csd.PicoEngravingColor2 = Brushes.White;
                    csd.Pico_Buttons_For_Dark_Colors.Visibility = Visibility.Visible;
                    break;
                // Reached for null, an empty string or any unlisted code such as "XX". It gives
                // the same result as the light-colour branch, so an unknown colour draws light
                // artwork with dark engraving.
                default:
                    csd.Pico_Buttons_For_Light_Colors.Visibility = Visibility.Visible;
                    csd.PicoEngravingColor2 = csd.PicoEngravingColor1 = new SolidColorBrush(Color.FromArgb(192, 0, 0, 0));
                    break;
            }
        }

        /// <summary>
        /// Hides all six artwork groups, including the three shade groups, so that the single group
        /// UpdateButtons then shows is the only one visible.
        /// </summary>
        private void CollapseButtons()
        {
            Pico_Buttons.Visibility = Visibility.Collapsed;
            Pico_Buttons_For_Dark_Colors.Visibility = Visibility.Collapsed;
            Pico_Buttons_For_Light_Colors.Visibility = Visibility.Collapsed;
            Pico_Buttons_Shade.Visibility = Visibility.Collapsed;
            Pico_Buttons_Shade_For_Dark_Colors.Visibility = Visibility.Collapsed;
            Pico_Buttons_Shade_For_Light_Colors.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The cast throws InvalidCastException if this handler is attached to anything other than
        /// a RadioButton. Setting IsChecked to true lets WPF uncheck the other RadioButtons in the
        /// same group, so only one button appears selected at a time.
        /// </summary>
        private void DeviceButton_MouseDown( object sender , RoutedEventArgs e )
        {
            var button = (RadioButton)sender;
            button.IsChecked = true;
        }

        /// <summary>
        /// Passes the resource path to the base constructor before InitializeComponent builds the
        /// named elements. Until that call, every element the helpers above touch is null.
        /// </summary>
        public RealisticPicoProgrammableDevice()
          : base( "Pico/PicoResources.xaml" )
        {
            InitializeComponent();
        }
    }
}
