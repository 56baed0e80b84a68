/*
 * Renders a wall keypad picture whose artwork, size and engravings all follow the ButtonKit
 * dependency property. Every change of ButtonKit runs one fixed pipeline in ButtonKitChanged: hide
 * the seven named engraving locations, choose the keypad DrawingBrush and lay out the numbered
 * engraving slots, set the width, show the locations the kit uses, and finally put icon resources
 * into them. Every step writes directly to the named elements declared in the XAML and looks up
 * brushes and icons by key with FindResource, so each key used here must resolve from this
 * control. No other state is kept, so whatever a step does not overwrite carries over from the
 * previous kit.
 */
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PalladiomInternationalKits = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PalladiomInternationalKits;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticPalladiomInternationalDevice
    {
        /// <summary>
        /// Relative path handed to the base constructor; the brush and icon keys looked up below,
        /// such as "Palladiom2B" or "OnButtonLampIcon", must be reachable from this control when
        /// FindResource runs, or the lookup throws.
        /// </summary>
        private const string ResourceDictionaryName = "Palladium/PalladiumKeypadResources.xaml";

        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticPalladiomInternationalDevice"/> class.
        /// </summary>
        public RealisticPalladiomInternationalDevice() : base(ResourceDictionaryName)
        {
            // Builds the named elements from the XAML, so Device, the numbered engravings and the
            // named locations exist before the ButtonKit handler can reach them. ButtonKit still
            // holds its default here, and WPF raises no change callback for a default value, so no
            // artwork or layout is chosen until a different kit is assigned.
            InitializeComponent();
        }

        /// <summary>
        /// The button kit dependency property
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(PalladiomInternationalKits), typeof(RealisticPalladiomInternationalDevice),
                new FrameworkPropertyMetadata(PalladiomInternationalKits.NoPalladiomInternationalKit, FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

        /// <summary>
        /// CLR wrapper over ButtonKitProperty. Its metadata defaults to
        /// NoPalladiomInternationalKit, marks the value as affecting rendering, and routes changes
        /// through ButtonKitChanged; assigning the kit that is already set does not run the
        /// handler, because WPF only calls it when the effective value differs.
        /// </summary>
        public PalladiomInternationalKits ButtonKit
        {
            // Unboxes the stored enum; registration fixes the property type to
            // PalladiomInternationalKits, so SetValue rejects any other type and this cast holds.
            get { return (PalladiomInternationalKits)GetValue(ButtonKitProperty); }
            // Goes through SetValue so bindings, styles and the change callback all see the new
            // kit.
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// Handles a change in the button kit
        /// </summary>
        /// <param name="d">The dependency object</param>
        /// <param name="e">The event arguments</param>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The handler is static and shared by every instance, so it recovers the instance
            // whose property changed; the cast holds because the property is registered with this
            // class as owner.
            var csd = (RealisticPalladiomInternationalDevice)d;
            // Only the new kit is read; the old kit is never looked at, so every step below has to
            // produce a correct picture no matter which kit was shown before.
            var newButtonKit = (PalladiomInternationalKits)e.NewValue;
            // Hides the named locations first, because SetupEngravingLocations only ever sets
            // Visible; without this, switching from a four-button fixed kit to a two-button one
            // would leave the raise, lower and last locations of the old kit on screen.
            CollapseAllEngravingLocations(csd);
            // Picks the artwork, places and sizes the numbered slots and sets the width; none of
            // this depends on the visibility or content steps that follow.
            SetupDrawingBrushes(newButtonKit, csd);
            // Shows only the locations the new kit uses, all of which were collapsed just before.
            SetupEngravingLocations(newButtonKit, csd);
            // Content goes in last; for kits with no case there, the locations keep earlier
            // content but stay collapsed unless the previous step showed them.
            SetupEngravings(newButtonKit, csd);
        }

        /// <summary>
        /// Resets the visibility of exactly the seven named fixed-icon locations; Button1Engraving
        /// through Button8Engraving are not changed here.
        /// </summary>
        private static void CollapseAllEngravingLocations(RealisticPalladiomInternationalDevice csd)
        {
            csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;
            csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Collapsed;
            csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Collapsed;
            csd.LastButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;
            csd.CenterButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Collapsed;
            csd.BottomButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Chooses the keypad artwork by kit family and arranges the numbered engraving slots for
        /// it. Each Thickness is (left, top, right, bottom) inside the EngravingControls canvas:
        /// left 0 is the first column, left 125 the second column of split keypads, and the right
        /// margin is always 11.38. Only margins listed in a case are written; other slots keep
        /// their current margins. A kit with no case, including NoPalladiomInternationalKit, leaves
        /// Device.Fill and the slots untouched.
        /// </summary>
        private static void SetupDrawingBrushes(PalladiomInternationalKits newButtonKit, RealisticPalladiomInternationalDevice csd)
        {
            // Each kit maps to one artwork key; FindResource throws if a key is missing, and the
            // "as DrawingBrush" cast yields null, leaving Device unpainted, if the resource under
            // the key is some other type.
            switch (newButtonKit)
            {
                case PalladiomInternationalKits.Palladiom2B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_OnOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_WelcomeMasterOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_PrivacyService_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_OnOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_WelcomeMasterOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_PrivacyService_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_Shade_MyRoom_Kit:
                    // Two-button artwork: the heights become 190.8126 / 2 = 95.4063, and Button4
                    // is moved down 97, about one slot height below the top. Button2 and Button3
                    // get the same height but keep their old margins.
                    csd.Device.Fill = csd.FindResource("Palladiom2B") as DrawingBrush;
                    csd.Button4Engraving.Margin = new Thickness(0, 97, 11.38, 0);
                    SetButtonEngravingHeight(csd, 2);
                    break;

                case PalladiomInternationalKits.Palladiom3B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3B_OnPresetOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3B_OnPresetOff_MyRoom_Kit:
                    // Three-button artwork: each slot is 190.8126 / 3 = 63.6042 high, and the tops
                    // 65 and 127 for Button2 and Button4 sit close to one and two slot heights
                    // (63.6 and 127.2). Button3 is not moved in this case.
                    csd.Device.Fill = csd.FindResource("Palladiom3B") as DrawingBrush;
                    csd.Button2Engraving.Margin = new Thickness(0, 65, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(0, 127, 11.38, 0);
                    SetButtonEngravingHeight(csd, 3);
                    break;

                case PalladiomInternationalKits.Intl_Row_Large_Palladiom3B_with_DimInt_Kit:
                    // The row-large three-button artwork is laid out as a four-slot grid: each
                    // slot is 190.8126 / 4 = 47.70315 high, with Button2 at 48 and Button3 at 95,
                    // roughly one and two slot heights down. Button4 keeps its previous margin.
                    csd.Device.Fill = csd.FindResource("Palladiom3BRL") as DrawingBrush;
                    csd.Button2Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4);
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3BRL_OnPresetOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3BRL_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3BRL_OnPresetOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3BRL_Shade_MyRoom_Kit:
                    // Same slot grid as the row-large dim kit above with a different artwork key;
                    // the icons for these kits go into the named locations, not into these slots.
                    csd.Device.Fill = csd.FindResource("StandardPalladiom3BRL") as DrawingBrush;
                    csd.Button2Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4);
                    break;

                case PalladiomInternationalKits.Palladiom4B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_OnRaiseLowerOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Scenes_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_TwoZoneOnOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_ShadeText_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Sheer_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Blackout_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_GeneralReadingNightlight_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_OnRaiseLowerOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Scenes_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_TwoZoneOnOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Shade_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_ShadeText_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Sheer_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Blackout_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_GeneralReadingNightlight_MyRoom_Kit:
                    // Four slots of 47.70315 each; the tops 48, 95 and 142 for Button2 to Button4
                    // track multiples of that height (47.7, 95.4, 143.1) rounded to whole units.
                    // Button1 keeps its margin.
                    csd.Device.Fill = csd.FindResource("Palladiom4B") as DrawingBrush;
                    csd.Button2Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(0, 142, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4);
                    break;

                case PalladiomInternationalKits.Intl_Standard_Palladiom22SplitRoomBar:
                    // Split keypads from here on use two columns: Button1 to Button4 sit at left
                    // 125 and Button5 to Button8 at left 0, and SetButtonEngravingHeight gets the
                    // count for the column at left 125 first and the column at left 0 second. Here
                    // both columns have two slots of 95.4063, with Button8 and Button4 moved down
                    // 97.
                    csd.Device.Fill = csd.FindResource("PalladiomInternational22") as DrawingBrush;
                    csd.Button8Engraving.Margin = new Thickness(0, 97, 11.38, 0);
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(125, 97, 11.38, 0);
                    SetButtonEngravingHeight(csd, 2, 2);
                    break;

                case PalladiomInternationalKits.Intl_Standard_Palladiom24SplitRoomBar:
                    // Two slots at left 0 (Button8 moved to 97) beside four at left 125 with tops
                    // 0, 48, 95 and 142. Heights follow the call below: 47.70315 for Button1 to
                    // Button4 and 95.4063 for Button5 to Button8.
                    csd.Device.Fill = csd.FindResource("PalladiomInternational24") as DrawingBrush;
                    csd.Button8Engraving.Margin = new Thickness(0, 97, 11.38, 0);
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button2Engraving.Margin = new Thickness(125, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(125, 95, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(125, 142, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4, 2);
                    break;

                case PalladiomInternationalKits.Intl_Standard_Palladiom2R2SplitRoomBar:
                    // Same heights as the 24 case, but only Button1 to Button3 are placed at left
                    // 125; Button4 keeps its previous margin.
                    csd.Device.Fill = csd.FindResource("PalladiomInternational2R") as DrawingBrush;
                    csd.Button8Engraving.Margin = new Thickness(0, 97, 11.38, 0);
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button2Engraving.Margin = new Thickness(125, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(125, 95, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4, 2);
                    break;
                case PalladiomInternationalKits.Intl_StdPalladiomRRWith2SplitRoomBar:
                    // Both columns use 47.70315-high slots; Button6 and Button7 are placed at left
                    // 0 and Button1 to Button3 at left 125, while Button4, Button5 and Button8
                    // keep their previous margins.
                    csd.Device.Fill = csd.FindResource("PalladiomInternationalRR") as DrawingBrush;
                    csd.Button6Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button7Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button2Engraving.Margin = new Thickness(125, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(125, 95, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4, 4);
                    break;

                case PalladiomInternationalKits.Intl_Standard_Palladiom42SplitRoomBar:
                    // Tracing the call below, SetButtonEngravingHeight(csd, 2, 4) gives Button1 to
                    // Button4 a height of 95.4063 and Button5 to Button8 a height of 47.70315. So
                    // the column at left 125 holds two tall slots (Button1 at top 0, Button4 at
                    // 97) and the column at left 0 holds short ones, with Button6 to Button8 at
                    // 48, 95 and 142.
                    csd.Device.Fill = csd.FindResource("PalladiomInternational42") as DrawingBrush;
                    csd.Button6Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button7Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    csd.Button8Engraving.Margin = new Thickness(0, 142, 11.38, 0);
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(125, 97, 11.38, 0);
                    SetButtonEngravingHeight(csd, 2, 4);
                    break;

                case PalladiomInternationalKits.Intl_Standard_Palladiom44SplitRoomBar:
                    // Full four-by-four split: every numbered slot except Button5 gets a margin
                    // here, all 47.70315 high, with the same tops 48, 95 and 142 in both columns.
                    csd.Device.Fill = csd.FindResource("PalladiomInternational44") as DrawingBrush;
                    csd.Button6Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button7Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    csd.Button8Engraving.Margin = new Thickness(0, 142, 11.38, 0);
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button2Engraving.Margin = new Thickness(125, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(125, 95, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(125, 142, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4, 4);
                    break;

                case PalladiomInternationalKits.Intl_Standard_Palladiom4R4SplitRoomBar:
                    // Like the 44 case except that Button4 and Button8 are not written here and
                    // keep their previous margins.
                    csd.Device.Fill = csd.FindResource("PalladiomInternational4R") as DrawingBrush;
                    csd.Button6Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button7Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    csd.Button8Engraving.Margin = new Thickness(0, 142, 11.38, 0);
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button2Engraving.Margin = new Thickness(125, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(125, 95, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4, 4);
                    break;

                case PalladiomInternationalKits.Intl_Standard_PalladiomR22SplitRoomBar:
                    // Mirror of the 42 case: two tall slots at left 125 (Button1 at 0, Button4 at
                    // 97) and Button5 to Button7 at left 0 with tops 0, 48 and 95; this is the
                    // only case that writes Button5's margin.
                    csd.Device.Fill = csd.FindResource("PalladiomInternationalR2") as DrawingBrush;
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(125, 97, 11.38, 0);
                    csd.Button5Engraving.Margin = new Thickness(0, 0, 11.38, 0);
                    csd.Button6Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button7Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    SetButtonEngravingHeight(csd, 2, 4);
                    break;

                case PalladiomInternationalKits.Intl_Standard_PalladiomR44SplitRoomBar:
                    // Four short slots at left 125 next to Button6 and Button7 at left 0; Button5
                    // and Button8 keep their previous margins.
                    csd.Device.Fill = csd.FindResource("PalladiomInternationalR4") as DrawingBrush;
                    csd.Button1Engraving.Margin = new Thickness(125, 0, 11.38, 0);
                    csd.Button2Engraving.Margin = new Thickness(125, 48, 11.38, 0);
                    csd.Button3Engraving.Margin = new Thickness(125, 95, 11.38, 0);
                    csd.Button4Engraving.Margin = new Thickness(125, 142, 11.38, 0);
                    csd.Button6Engraving.Margin = new Thickness(0, 48, 11.38, 0);
                    csd.Button7Engraving.Margin = new Thickness(0, 95, 11.38, 0);
                    SetButtonEngravingHeight(csd, 4, 4);
                    break;
            }
            // Runs after the switch for every kit, so width is decided in one place; kits with no
            // case in SetWidth keep the width the control already had.
            SetWidth(csd, newButtonKit);
        }

        /// <summary>
        /// Splits a fixed column height of 190.8126 evenly among a column's slots. Button1 to
        /// Button4 always take firstKeypadButtonCount; Button5 to Button8 change only when
        /// secondKeypadButtonCount is above zero, so the default of 0 leaves them at their previous
        /// height. Every caller passes 2, 3 or 4, giving 95.4063, 63.6042 or 47.70315; a first
        /// count of 0 would divide a double by zero and give infinity rather than throw.
        /// </summary>
        private static void SetButtonEngravingHeight(RealisticPalladiomInternationalDevice csd, int firstKeypadButtonCount, int secondKeypadButtonCount = 0)
        {
            // Total height of one column of engravings, shared among all of that column's slots.
            double buttonHeight = 190.8126;

            // All four first-column slots get the same height even when the kit has fewer buttons;
            // the chained assignment evaluates the division once, for example 47.70315 each for a
            // count of 4.
            csd.Button4Engraving.Height = csd.Button3Engraving.Height = csd.Button2Engraving.Height = csd.Button1Engraving.Height = buttonHeight / (double)firstKeypadButtonCount;

            // Single-column kits call with one argument, so this guard leaves Button5 to Button8
            // untouched for them.
            if (secondKeypadButtonCount > 0)
            {
                csd.Button8Engraving.Height = csd.Button7Engraving.Height = csd.Button6Engraving.Height = csd.Button5Engraving.Height = buttonHeight / (double)secondKeypadButtonCount;
            }
        }

        /// <summary>
        /// Makes visible the engraving areas a kit uses, after ButtonKitChanged has collapsed the
        /// named locations. Dim kits show the numbered Button1 to Button4 slots; fixed-icon kits
        /// show a subset of the named locations, which SetupEngravings then fills. Split room bar
        /// kits and NoPalladiomInternationalKit have no case, so nothing is made visible here for
        /// them.
        /// </summary>
        private static void SetupEngravingLocations(PalladiomInternationalKits newButtonKit, RealisticPalladiomInternationalDevice csd)
        {
            switch (newButtonKit)
            {
                case PalladiomInternationalKits.Palladiom2B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Palladiom3B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Palladiom4B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Intl_Row_Large_Palladiom3B_with_DimInt_Kit:
                    // The four numbered slots are shown for the dim kits; their sizes and margins
                    // were set by SetupDrawingBrushes just before.
                    csd.Button1Engraving.Visibility = Visibility.Visible;
                    csd.Button2Engraving.Visibility = Visibility.Visible;
                    csd.Button3Engraving.Visibility = Visibility.Visible;
                    csd.Button4Engraving.Visibility = Visibility.Visible;
                    break;

                case PalladiomInternationalKits.Intl_Palladiom2B_OnOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_WelcomeMasterOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_PrivacyService_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_OnOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_WelcomeMasterOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_PrivacyService_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_Shade_MyRoom_Kit:
                    // Two-button fixed kits use the top and bottom locations, matching the two
                    // icons SetupEngravings assigns to them.
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_OnRaiseLowerOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Scenes_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_TwoZoneOnOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_ShadeText_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Sheer_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Blackout_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_GeneralReadingNightlight_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_OnRaiseLowerOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Scenes_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_TwoZoneOnOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Shade_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_ShadeText_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Sheer_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Blackout_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_GeneralReadingNightlight_MyRoom_Kit:
                    // Four-button fixed kits use four locations, top, raise, lower and last, even
                    // for the scene and text kits whose icons are not raise or lower icons.
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    csd.LastButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3B_OnPresetOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3B_OnPresetOff_MyRoom_Kit:
                    // The plain three-button kits use their own _3B locations for the center and
                    // bottom buttons rather than the raise, lower or bottom locations.
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.CenterButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3BRL_OnPresetOff_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3BRL_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3BRL_OnPresetOff_MyRoom_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3BRL_Shade_MyRoom_Kit:
                    // The row-large three-button kits reuse the raise and lower locations for
                    // their second and third buttons and show no last location.
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Puts the icon resource for each button into the locations shown by
        /// SetupEngravingLocations, one case per kit. MyRoom kits mostly use keys with a "MyRoom"
        /// prefix, while shade-style kits share the same raise, lower and square icons for both
        /// variants. Dim kits and split room bars have no case, so their locations keep any
        /// previous content.
        /// </summary>
        private static void SetupEngravings(PalladiomInternationalKits newButtonKit, RealisticPalladiomInternationalDevice csd)
        {
            // The default kit returns before any FindResource call, so no icon is looked up for
            // it.
            if (csd == null || newButtonKit == PalladiomInternationalKits.NoPalladiomInternationalKit)
            { return; }

            switch (newButtonKit)
            {
                case PalladiomInternationalKits.Intl_Palladiom2B_OnOff_Kit:
                    // Each FindResource call throws if its key cannot be resolved, so a misspelt
                    // key ends the property change here with the artwork, layout and visibility
                    // steps already applied.
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom2B_OnOff_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_OnRaiseLowerOff_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_OnRaiseLowerOff_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_Scenes_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("ThreeNumberTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_Scenes_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomThreeNumberTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_TwoZoneOnOff_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberOnLampIcon");
                    // The same "LampIcon_OffText" key fills both the raise and last locations,
                    // placed after the "OneNumberOnLampIcon" and "TwoNumberOnLampIcon" icons
                    // respectively.
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("LampIcon_OffText");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberOnLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("LampIcon_OffText");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_TwoZoneOnOff_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberOnLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberOnLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom4B_Shade_MyRoom_Kit:
                    // Plain and MyRoom shade kits share one case and the same keys: square and
                    // filled square on the top and last locations, with the raise and lower icons
                    // between.
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_ShadeText_Kit:
                    // The text shade kits differ from the plain shade kit only in the top icon;
                    // the raise, lower and filled-square icons stay the same for the MyRoom
                    // variant too.
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("ShadeTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_ShadeText_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomShadeTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_Sheer_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SheerTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_Sheer_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomSheerTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_Blackout_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("BlackoutTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_Blackout_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomBlackoutTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_GeneralReadingNightlight_Kit:
                    // Four text icons fill all four locations; the raise and lower locations hold
                    // text icons here, not raise or lower icons.
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("GeneralTextLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ReadingTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("NightlightTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom4B_GeneralReadingNightlight_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomGeneralTextLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomReadingTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomNightlightTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom2B_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom2B_Shade_MyRoom_Kit:
                    // Same square and filled-square keys as the four-button shade kits, placed on
                    // the two locations of the two-button layout.
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom2B_WelcomeMasterOff_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("WelcomeTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom2B_WelcomeMasterOff_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomWelcomeTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom2B_PrivacyService_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("PrivacyTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("ServiceTextLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom2B_PrivacyService_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomPrivacyTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomServiceTextLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3B_OnPresetOff_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    // These two kits are the only ones that fill the _3B locations; the row-large
                    // three-button kits below put their middle and bottom icons into the raise and
                    // lower locations instead.
                    csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("PresetTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("OffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3B_OnPresetOff_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomPresetTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3BRL_OnPresetOff_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    // Uses "PresetButtonLampIcon" here, while the plain three-button kit uses
                    // "PresetTextLampIcon" for its middle button.
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("PresetButtonLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3BRL_OnPresetOff_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomPresetButtonLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;

                case PalladiomInternationalKits.Intl_Palladiom3BRL_Shade_Kit:
                case PalladiomInternationalKits.Intl_Palladiom3BRL_Shade_MyRoom_Kit:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
                    // The middle button takes "ShadeIcon" in the raise location, and the MyRoom
                    // variant uses the same key.
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ShadeIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
            }
        }

        /// <summary>
        /// Sets the outer control and the Device rectangle to the same width so the artwork and the
        /// control stay in step: 86 for the single-column dim kits and 209.625 for the split room
        /// bars. Every other kit, including all fixed-icon kits, matches no case and keeps whatever
        /// width it already had.
        /// </summary>
        private static void SetWidth(RealisticPalladiomInternationalDevice csd, PalladiomInternationalKits buttonKit)
        {
            switch (buttonKit)
            {
                case PalladiomInternationalKits.Palladiom2B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Palladiom3B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Palladiom4B_With_DimInternational_Kit:
                case PalladiomInternationalKits.Intl_Row_Large_Palladiom3B_with_DimInt_Kit:
                    csd.Device.Width = 86;
                    csd.Width = 86;
                    break;
                case PalladiomInternationalKits.Intl_Standard_Palladiom22SplitRoomBar:
                case PalladiomInternationalKits.Intl_Standard_Palladiom24SplitRoomBar:
                case PalladiomInternationalKits.Intl_Standard_Palladiom2R2SplitRoomBar:
                case PalladiomInternationalKits.Intl_StdPalladiomRRWith2SplitRoomBar:
                case PalladiomInternationalKits.Intl_Standard_Palladiom42SplitRoomBar:
                case PalladiomInternationalKits.Intl_Standard_Palladiom44SplitRoomBar:
                case PalladiomInternationalKits.Intl_Standard_Palladiom4R4SplitRoomBar:
                case PalladiomInternationalKits.Intl_Standard_PalladiomR22SplitRoomBar:
                case PalladiomInternationalKits.Intl_Standard_PalladiomR44SplitRoomBar:
                    // Wide enough to hold both engraving columns, the second of which starts 125
                    // units in.
                    csd.Width = 209.625;
                    csd.Device.Width = 209.625;
                    break;
            }
        }
    }
}
