/*
 * Renders a keypad picture whose look is set entirely by the ButtonKit dependency property. When
 * the kit changes, the property callback runs four static steps in a fixed order. It hides every
 * engraving area, then picks the faceplate DrawingBrush and lays out the four per-button engraving
 * areas. It then makes visible only the areas the kit uses and fills them with icon or text
 * resources looked up by key. Every step works on named elements of the control's XAML, so the
 * control must be built before a kit is applied. A kit that no switch lists leaves every area
 * hidden and the faceplate unchanged.
 */
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PalladiomKits;


namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPalladiumDevice
    {
        /// <summary>
        /// Defaults to Undefined. WPF raises ButtonKitChanged only when the value really changes,
        /// so a control whose kit is never set keeps an unpainted Device rectangle. AffectsRender
        /// makes every change also request a redraw.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(PalladiomKits), typeof(RealisticPalladiumDevice), new FrameworkPropertyMetadata(PalladiomKits.Undefined, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ButtonKitChanged)));

        /// <summary>
        /// Passes ResourceDictionaryName, the relative path of the keypad resource dictionary
        /// declared in the other part of this partial class, to the base constructor.
        /// </summary>
        public RealisticPalladiumDevice()
            : base(ResourceDictionaryName)
        {
            // Creates the named elements, Device and the engraving ContentControls, that every
            // kit-setup method below reads and writes.
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper over ButtonKitProperty; setting it here or through SetValue runs the same
        /// change callback.
        /// </summary>
        public PalladiomKits ButtonKit
        {
            get { return (PalladiomKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// Rebuilds the whole keypad picture for the new kit and ignores e.OldValue, so every
        /// change is handled as a fresh setup. Collapsing must come first, because the later steps
        /// only ever switch areas to Visible. Without it, areas used by the previous kit would stay
        /// on screen.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticPalladiumDevice csd = (RealisticPalladiumDevice)d;

            PalladiomKits newButtonKit = (PalladiomKits)e.NewValue;

            CollapseAllEngravingLocations(csd);

            SetupDrawingBrushes(newButtonKit, csd);

            SetupEngravingLocations(newButtonKit, csd);

            SetupEngravings(newButtonKit, csd);
        }

        /// <summary>
        /// Chooses the faceplate drawing and places the per-button engraving areas with a top
        /// margin and a shared height. Thickness takes left, top, right, bottom, so each case sets
        /// only a top offset and the same 11.38 right inset. Only the margins named in a case are
        /// written, and the rest keep whatever an earlier kit or the XAML left. A kit that isn't
        /// listed leaves Device.Fill as it was.
        /// </summary>
        private static void SetupDrawingBrushes(PalladiomKits newButtonKit, RealisticPalladiumDevice csd)
        {
            switch (newButtonKit)
            {
                case Palladiom2B:
                case Palladiom2BOnOff:
                case Palladiom2BWelcome:
                case Palladiom2BPrivacyService:
                case StandardPalladiom2ButtonOnOff:
                case Palladiom2BOnOffMyRoom:
                case Palladiom2BWelcomeMyRoom:
                case Palladiom2BPrivacyServiceMyRoom:
                case MyRoomStandardPalladiom2ButtonOnOff:
                    {
                        // The as cast yields null when the resource exists but isn't a
                        // DrawingBrush, which leaves the Rectangle unpainted. A missing key makes
                        // FindResource throw.
                        csd.Device.Fill = csd.FindResource("Palladiom2B") as System.Windows.Media.DrawingBrush;
                        // With two buttons each area is 190.8126 / 2 ≈ 95.41 high, so a top of 97
                        // puts the fourth area just past the first half.
                        csd.Button4Engraving.Margin = new System.Windows.Thickness(0.0, 97.0, 11.38, 0);
                        SetButtonEngravingHeight(csd, 2);
                        break;
                    }
                // The plain three-button kit and both OnPresetOff kits share this faceplate and
                // spacing.
                case Palladiom3B:
                case Palladiom3BOnPresetOff:
                case Palladiom3BOnPresetOffMyRoom:
                    {
                        csd.Device.Fill = csd.FindResource("Palladiom3B") as System.Windows.Media.DrawingBrush;
                        // Three buttons give a height of about 63.60, so tops of 65 and 127 sit
                        // near the one-third and two-thirds marks of 63.60 and 127.21.
                        csd.Button2Engraving.Margin = new System.Windows.Thickness(0.0, 65.0, 11.38, 0);
                        csd.Button4Engraving.Margin = new System.Windows.Thickness(0.0, 127.0, 11.38, 0);
                        SetButtonEngravingHeight(csd, 3);
                        break;
                    }
                // This kit has its own faceplate key but uses the 48 and 95 tops and the quarter
                // height of the four-button layouts.
                case PalladiomStandard3Button:
                    {
                        csd.Device.Fill = csd.FindResource("Palladiom3BRL") as System.Windows.Media.DrawingBrush;
                        csd.Button2Engraving.Margin = new System.Windows.Thickness(0.0, 48.0, 11.38, 0);
                        csd.Button3Engraving.Margin = new System.Windows.Thickness(0.0, 95.0, 11.38, 0);
                        SetButtonEngravingHeight(csd, 4);
                        break;
                    }
                case Palladiom4ButtonOnOffPreset:
                case Palladiom4ButtonDefault:
                case MyRoomPalladiom4ButtonOnOffPreset:
                case MyRoomPalladiom4ButtonDefault:
                    {
                        // Uses the same 48 and 95 tops and quarter height as the four-button
                        // layout, but a different faceplate key, and doesn't write
                        // Button4Engraving's margin.
                        csd.Device.Fill = csd.FindResource("StandardPalladiom3BRL") as System.Windows.Media.DrawingBrush;
                        csd.Button2Engraving.Margin = new System.Windows.Thickness(0.0, 48.0, 11.38, 0);
                        csd.Button3Engraving.Margin = new System.Windows.Thickness(0.0, 95.0, 11.38, 0);
                        SetButtonEngravingHeight(csd, 4);
                        break;
                    }
                case Palladiom4B:
                case Palladiom4ButtonOnOffRaiseLower:
                case Palladiom4ButtonRaiseLower:
                case Palladiom4ButtonOnOff:
                case PalladiomDefault4Button:
                case Palladiom4BShadeText:
                case Palladiom4BSheer:
                case Palladiom4BBlackout:
                case PalladiomNextText4Button:
                case MyRoomPalladiom4ButtonOnOffRaiseLower:
                case MyRoomPalladiom4ButtonRaiseLower:
                case MyRoomPalladiom4ButtonOnOff:
                case MyRoomPalladiomDefault4Button:
                case Palladiom4BShadeTextMyRoom:
                case Palladiom4BSheerMyRoom:
                case Palladiom4BBlackoutMyRoom:
                case MyRoomPalladiomNextText4Button:
                    {
                        csd.Device.Fill = csd.FindResource("Palladiom4B") as System.Windows.Media.DrawingBrush;
                        csd.Button2Engraving.Margin = new System.Windows.Thickness(0.0, 48.0, 11.38, 0);
                        csd.Button3Engraving.Margin = new System.Windows.Thickness(0.0, 95.0, 11.38, 0);
                        // The quarter height is 190.8126 / 4 ≈ 47.70. The tops 48, 95 and 142 step
                        // by 47, close to that height, so with Button1Engraving never given a
                        // margin the four areas stack from the top down.
                        csd.Button4Engraving.Margin = new System.Windows.Thickness(0.0, 142.0, 11.38, 0);
                        SetButtonEngravingHeight(csd, 4);
                        break;
                    }
            }
        }

        /// <summary>
        /// Gives all four per-button areas the same height by splitting a fixed total evenly.
        /// Callers pass only 2, 3 or 4.
        /// </summary>
        private static void SetButtonEngravingHeight(RealisticPalladiumDevice csd, int buttonCount)
        {
            // Example splits: 190.8126 / 2 = 95.4063, / 3 ≈ 63.6042, / 4 ≈ 47.7032.
            double totalButtonHeight = 190.8126;

            // The chained assignment sets all four even when fewer buttons are drawn, so areas
            // outside the kit also take the new height.
            csd.Button1Engraving.Height = csd.Button2Engraving.Height = csd.Button3Engraving.Height = csd.Button4Engraving.Height = totalButtonHeight / buttonCount;
        }

        /// <summary>
        /// Resets the picture to no visible engraving areas. Only Visibility changes, so each area
        /// keeps the Content from the previous kit, unseen until a later step shows that area
        /// again.
        /// </summary>
        private static void CollapseAllEngravingLocations(RealisticPalladiumDevice csd)
        {
            csd.Button1Engraving.Visibility = Visibility.Collapsed;
            csd.Button2Engraving.Visibility = Visibility.Collapsed;
            csd.Button3Engraving.Visibility = Visibility.Collapsed;
            csd.Button4Engraving.Visibility = Visibility.Collapsed;

            // These five locations are reused by the two-, three- and four-button kits, each kit
            // showing a different subset.
            csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Collapsed;
            csd.LastButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;

            // The _3B locations are shown only for the two OnPresetOff three-button kits.
            csd.CenterButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the areas the kit needs and never hides any, so it relies on
        /// CollapseAllEngravingLocations having run first. Plain kits show the four stacked
        /// per-button areas, while named kits show fixed icon locations instead. Undefined and
        /// unlisted kits show nothing.
        /// </summary>
        private static void SetupEngravingLocations(PalladiomKits newButtonKit, RealisticPalladiumDevice csd)
        {
            switch (newButtonKit)
            {
                // These kits get all four stacked areas even with two or three buttons. Each area
                // takes the height set for the kit in SetupDrawingBrushes.
                case Palladiom2B:
                case Palladiom3B:
                case Palladiom4B:
                case PalladiomStandard3Button:
                    {
                        csd.Button1Engraving.Visibility = Visibility.Visible;
                        csd.Button2Engraving.Visibility = Visibility.Visible;
                        csd.Button3Engraving.Visibility = Visibility.Visible;
                        csd.Button4Engraving.Visibility = Visibility.Visible;
                        break;
                    }
                // Two-button kits use the top location plus BottomButtonTopLeftEngravingLocation.
                case Palladiom2BOnOff:
                case Palladiom2BWelcome:
                case Palladiom2BPrivacyService:
                case StandardPalladiom2ButtonOnOff:
                case Palladiom2BOnOffMyRoom:
                case Palladiom2BWelcomeMyRoom:
                case Palladiom2BPrivacyServiceMyRoom:
                case MyRoomStandardPalladiom2ButtonOnOff:
                    {
                        csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                        csd.BottomButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                        break;
                    }
                // Four-button kits use the top, raise, lower and last locations. Some of these
                // kits fill raise and lower with labels other than arrows in SetupEngravings.
                case Palladiom4ButtonOnOffRaiseLower:
                case Palladiom4ButtonRaiseLower:
                case Palladiom4ButtonOnOff:
                case PalladiomDefault4Button:
                case Palladiom4BShadeText:
                case Palladiom4BSheer:
                case Palladiom4BBlackout:
                case PalladiomNextText4Button:
                case MyRoomPalladiom4ButtonOnOffRaiseLower:
                case MyRoomPalladiom4ButtonRaiseLower:
                case MyRoomPalladiom4ButtonOnOff:
                case MyRoomPalladiomDefault4Button:
                case Palladiom4BShadeTextMyRoom:
                case Palladiom4BSheerMyRoom:
                case Palladiom4BBlackoutMyRoom:
                case MyRoomPalladiomNextText4Button:
                    {
                        csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                        csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                        csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                        csd.LastButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                        break;
                    }
                // The three-button kits use their own _3B pair in place of the lower two
                // four-button locations.
                case Palladiom3BOnPresetOff:
                case Palladiom3BOnPresetOffMyRoom:
                    {
                        csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                        csd.CenterButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
                        csd.BottomButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
                        break;
                    }
                // These kits reuse the raise and lower locations for their second and third labels
                // and leave the last location hidden.
                case Palladiom4ButtonOnOffPreset:
                case Palladiom4ButtonDefault:
                case MyRoomPalladiom4ButtonOnOffPreset:
                case MyRoomPalladiom4ButtonDefault:
                    {
                        csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                        csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                        csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                        break;
                    }
            }
        }

        /// <summary>
        /// Fills the visible locations with resources looked up by key. Each case assigns exactly
        /// the locations that SetupEngravingLocations showed for that kit, so the two switches must
        /// change together when a kit is added. MyRoom kits mostly take keys with a MyRoom prefix,
        /// while the arrow and square icons are shared by both families. A missing key makes
        /// FindResource throw and stops the rest of the case.
        /// </summary>
        private static void SetupEngravings(PalladiomKits newButtonKit, RealisticPalladiumDevice csd)
        {
            // Undefined skips every assignment, so earlier Content remains in the areas but stays
            // collapsed.
            if (csd != null && newButtonKit != PalladiomKits.Undefined)
            {
                switch (newButtonKit)
                {
                    // Example: Palladiom2ButtonOnOff shows only the top and bottom locations,
                    // which receive OnButtonLampIcon and OffButtonLampIcon.
                    case Palladiom2BOnOff:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                            break;
                        }
                    case Palladiom2BOnOffMyRoom:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                            break;
                        }
                    // Here the raise and lower locations hold the arrow icons, while the
                    // RaiseLower kits below put numbered lamp resources in the same spots.
                    case Palladiom4ButtonOnOffRaiseLower:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                            break;
                        }
                    case MyRoomPalladiom4ButtonOnOffRaiseLower:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                            break;
                        }
                    case Palladiom4ButtonRaiseLower:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberTextLampIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("ThreeNumberTextLampIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                            break;
                        }
                    case MyRoomPalladiom4ButtonRaiseLower:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberTextLampIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomThreeNumberTextLampIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                            break;
                        }
                    case Palladiom4ButtonOnOff:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberOnLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("LampIcon_OffText");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberOnLampIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("LampIcon_OffText");
                            break;
                        }
                    case MyRoomPalladiom4ButtonOnOff:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberOnLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberOnLampIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");
                            break;
                        }
                    // Both families share one case because this kit uses only keys that have no
                    // MyRoom variant.
                    case PalladiomDefault4Button:
                    case MyRoomPalladiomDefault4Button:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case Palladiom4BShadeText:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("ShadeTextIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case Palladiom4BShadeTextMyRoom:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomShadeTextIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case Palladiom4BSheer:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SheerTextIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case Palladiom4BSheerMyRoom:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomSheerTextIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case Palladiom4BBlackout:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("BlackoutTextIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case Palladiom4BBlackoutMyRoom:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomBlackoutTextIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case PalladiomNextText4Button:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("GeneralTextLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ReadingTextLampIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("NightlightTextLampIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
                            break;
                        }
                    case MyRoomPalladiomNextText4Button:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomGeneralTextLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomReadingTextLampIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomNightlightTextLampIcon");

                            csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
                            break;
                        }
                    // Uses the same shared square icons as the default four-button kit, placed in
                    // the two two-button locations.
                    case StandardPalladiom2ButtonOnOff:
                    case MyRoomStandardPalladiom2ButtonOnOff:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");

                            csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                    case Palladiom2BWelcome:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("WelcomeTextLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
                            break;
                        }
                    case Palladiom2BWelcomeMyRoom:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomWelcomeTextLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
                            break;
                        }
                    case Palladiom2BPrivacyService:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("PrivacyTextLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("ServiceTextLampIcon");
                            break;
                        }
                    case Palladiom2BPrivacyServiceMyRoom:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomPrivacyTextLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomServiceTextLampIcon");
                            break;
                        }
                    // Writes to the _3B locations to match the visibility set for this kit;
                    // content put in the raise or lower locations would stay hidden.
                    case Palladiom3BOnPresetOff:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");

                            csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("PresetTextLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("OffButtonLampIcon");
                            break;
                        }
                    case Palladiom3BOnPresetOffMyRoom:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");

                            csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomPresetTextLampIcon");

                            csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                            break;
                        }
                    // Only three labels are set, so LastButtonTopLeftEngravingLocation gets no
                    // content and stays hidden.
                    case Palladiom4ButtonOnOffPreset:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("PresetButtonLampIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                            break;
                        }
                    case MyRoomPalladiom4ButtonOnOffPreset:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomPresetButtonLampIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                            break;
                        }
                    // Again uses only shared keys, so both families use one case; the middle
                    // location holds ShadeIcon rather than an arrow.
                    case Palladiom4ButtonDefault:
                    case MyRoomPalladiom4ButtonDefault:
                        {
                            csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");

                            csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ShadeIcon");

                            csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                            break;
                        }
                }
            }
        }
    }
}
