/*
 * Lays out a picture of a one- or two-column keypad whenever ButtonKit changes, through one
 * property callback that runs a fixed chain of static helpers on the same instance.
 * ButtonKitChanged first collapses every engraving slot. SetupDrawingBrushes then picks the
 * faceplate brush and calls SetWidth for the control width and ChangeButtonKit for which radio
 * buttons show, with their heights and tops. Next, SetupEngravingLocations reveals the slots the
 * kit uses, SetupEngravings fills them with icon resources, and finally the left column canvas
 * margin is set. All steps write to the named XAML elements, so their order matters: slots are
 * collapsed before some are shown again, and buttons are hidden before some are revealed. Clicking
 * a button checks its radio button, which passes the selection to the XAML Checked handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ModelAppearanceType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using PalladiomInternationalExtensionMethods = Belridor.Gulliver.InfoObjects.ModelInfo.PalladiomInternationalExtensionMethods;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Button Default Names:
    ///  Button1 - Button4 = left column, top to bottom
    ///  Button5 - Button8 = right column, top to bottom
    ///  
    /// Raise/Lower Rocker Names:
    ///  LeftColumnButtonRaise = Left column raise button
    ///  LeftColumnButtonLower = Left column lower button
    ///  RightColumnButtonRaise = Right column raise button
    ///  RightColumnButtonLower = Right column lower button
    /// </summary>
    public partial class RealisticPalladiomIntlProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Registered against this class with a default of false; new hides any inherited member of
        /// this name, so this field is the one the IsCustomEngravingSupported wrapper below reads
        /// and writes. It has no change callback, so changing it never reruns the layout.
        /// </summary>
        public new static readonly DependencyProperty IsCustomEngravingSupportedProperty = DependencyProperty.Register("IsCustomEngravingSupported", typeof(bool), typeof(RealisticPalladiomIntlProgrammableDevice), new UIPropertyMetadata(false));
        /// <summary>
        /// Defaults to NotSelected. WPF calls ButtonKitChanged only when the value actually
        /// changes, so the default never triggers it. Until a kit is set, the control keeps its
        /// XAML layout: all left column buttons visible, both rocker pairs visible, and no
        /// faceplate fill. Assigning the kit that is already set does not run the callback again.
        /// AffectsRender requests a new render pass on each change.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.PalladiomInternationalKits), typeof(RealisticPalladiomIntlProgrammableDevice), new FrameworkPropertyMetadata(ModelAppearanceType.PalladiomInternationalKits.NotSelected, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ButtonKitChanged)));

        /// <summary>
        /// Relative path passed to the base constructor, and the only value handed to it. The brush
        /// and icon keys looked up with FindResource below, such as Palladiom4B or RaiseButtonIcon,
        /// must be resolvable from this control, because FindResource throws when a key is not
        /// found.
        /// </summary>
        private const string ResourceDictionaryName = "Palladium/PalladiumKeypadResources.xaml";

        #region Constructors ****************************

        /// <summary>
        /// The base constructor gets the dictionary path before the body runs, so the base part is
        /// set up before InitializeComponent builds the XAML tree.
        /// </summary>
        public RealisticPalladiomIntlProgrammableDevice() : base(ResourceDictionaryName)
        {
            // Creates the named elements that every helper below reaches through csd: Device, both
            // column canvases, the twelve radio buttons and the seven engraving slots. A ButtonKit
            // assignment made after construction is what first lays them out.
            this.InitializeComponent();
        }

        #endregion

        #region Properties ****************************

        /// <summary>
        /// Plain wrapper over IsCustomEngravingSupportedProperty. Layout and engravings here do not
        /// depend on it, so setting it leaves the picture unchanged.
        /// </summary>
        public bool IsCustomEngravingSupported
        {
            get { return (bool)GetValue(IsCustomEngravingSupportedProperty); }
            set { SetValue(IsCustomEngravingSupportedProperty, value); }
        }

        /// <summary>
        /// Wrapper over ButtonKitProperty. Setting a different kit runs ButtonKitChanged
        /// synchronously inside SetValue, so the whole layout is done by the time the setter
        /// returns.
        /// </summary>
        public ModelAppearanceType.PalladiomInternationalKits ButtonKit
        {
            get { return (ModelAppearanceType.PalladiomInternationalKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        #endregion

        #region DepedencyPropertyCallbacks
        // Set up drawings and button columns
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with this class as owner, so d is this control type here
            // and the cast holds.
            var csd = (RealisticPalladiomIntlProgrammableDevice)d;

            // Only the new kit is read; nothing of the old kit is consulted, so each step below
            // must reset whatever an earlier kit may have changed.
            var newButtonKit = (ModelAppearanceType.PalladiomInternationalKits)e.NewValue;

            // Must run before SetupEngravingLocations, which only ever turns slots on. Without it,
            // switching from an InternationalFourButton kit to an InternationalTwoButton kit would
            // leave the raise, lower and last slots showing over the new two-button layout.
            CollapseAllEngravingLocations(csd);

            // Besides the Fill, this also sets the width and the button layout, since it ends by
            // calling SetWidth and ChangeButtonKit.
            SetupDrawingBrushes(newButtonKit, csd);
            // Shows just the slots the new kit uses. Kits with no case there, such as FourB,
            // TwoBSC or any two-column kit, leave all slots collapsed from the step above.
            SetupEngravingLocations(newButtonKit, csd);

            // Fills slot contents. Content left by an earlier kit stays in slots this kit does not
            // set, but those slots were collapsed above, so it does not show.
            SetupEngravings(newButtonKit, csd);

            // Only the boolean result of HasCompatibleStandardPalladiomKeypad is used here, and it
            // alone decides where the left column canvas sits.
            if (PalladiomInternationalExtensionMethods.HasCompatibleStandardPalladiomKeypad(newButtonKit))
            {
                // The left column canvas stays at the left edge, over the 86-wide faceplate area.
                csd._4B___Details.Margin = new Thickness(0);
            }
            else
            {
                // Moves the left column canvas 123 units right. The right column canvas keeps its
                // XAML position at the left edge, so in a 209.625-wide device the two 86-wide
                // canvases cover 0 to 86 and 123 to 209.
                csd._4B___Details.Margin = new Thickness(123, 0, 0, 0);
            }
        }

        /// <summary>
        /// Changes only Visibility. Each slot's Content is kept and is overwritten later only for
        /// kits that assign that slot.
        /// </summary>
        private static void CollapseAllEngravingLocations(RealisticPalladiomIntlProgrammableDevice csd)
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
        /// Maps each kit to one DrawingBrush key and paints it on the Device rectangle. Many kits
        /// share a drawing: all nine two-button kits use Palladiom2B, and all seventeen four-button
        /// kits use Palladiom4B, so among them the difference shows only through engravings. A kit
        /// with no case, such as NotSelected, leaves the previous Fill in place. SetWidth and
        /// ChangeButtonKit run after the switch for every kit, whether or not it matched.
        /// </summary>
        private static void SetupDrawingBrushes(ModelAppearanceType.PalladiomInternationalKits newButtonKit, RealisticPalladiomIntlProgrammableDevice csd)
        {
            switch (newButtonKit)
            {
                case ModelAppearanceType.PalladiomInternationalKits.TwoBSC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCO:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCF:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCI:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCE:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCOT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCFT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCIT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCET:
                    // as DrawingBrush yields null when the resource is another type, which would
                    // leave the rectangle unpainted instead of throwing.
                    csd.Device.Fill = csd.FindResource("Palladiom2B") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.ThreeB:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonCT:
                    csd.Device.Fill = csd.FindResource("Palladiom3B") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL:
                    csd.Device.Fill = csd.FindResource("Palladiom3BRL") as DrawingBrush;
                    break;

                // These four kits get their own drawing, separate from ThreeBRL, even though
                // ChangeButtonKit lays out their buttons exactly as it does for ThreeBRL.
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCET:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCET:
                    csd.Device.Fill = csd.FindResource("StandardPalladiom3BRL") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.FourB:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonScene:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOn:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLower:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShade:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheer:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackout:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitality:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonCT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOnT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLowerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShadeT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackoutT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitalityT:
                    csd.Device.Fill = csd.FindResource("Palladiom4B") as DrawingBrush;
                    break;

                // Each two-column kit from here down has its own drawing, one per combination of
                // columns that ChangeButtonKit lays out.
                case ModelAppearanceType.PalladiomInternationalKits.International22:
                    csd.Device.Fill = csd.FindResource("PalladiomInternational22") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International24:
                    csd.Device.Fill = csd.FindResource("PalladiomInternational24") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International2R:
                    csd.Device.Fill = csd.FindResource("PalladiomInternational2R") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.InternationalRR:
                    csd.Device.Fill = csd.FindResource("PalladiomInternationalRR") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.InternationalR2:
                    csd.Device.Fill = csd.FindResource("PalladiomInternationalR2") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.InternationalR4:
                    csd.Device.Fill = csd.FindResource("PalladiomInternationalR4") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International42:
                    csd.Device.Fill = csd.FindResource("PalladiomInternational42") as DrawingBrush;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International44:
                    csd.Device.Fill = csd.FindResource("PalladiomInternational44") as DrawingBrush;
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.International4R:
                    csd.Device.Fill = csd.FindResource("PalladiomInternational4R") as DrawingBrush;
                    break;
            }

            // Runs for every kit, including those that matched no brush case.
            SetWidth(csd, newButtonKit);
            // ChangeButtonKit is an instance method, so the static helper reaches it through csd.
            csd.ChangeButtonKit(newButtonKit);
        }

        /// <summary>
        /// Sets the control and the Device rectangle to the same width. All one-column kits,
        /// including the International and Standard variants, get 86 and the nine two-column kits
        /// get 209.625. NotSelected matches no case and keeps the width the control already had:
        /// 86 from the XAML, or 209.625 if an earlier two-column kit widened it.
        /// </summary>
        private static void SetWidth(RealisticPalladiomIntlProgrammableDevice csd, ModelAppearanceType.PalladiomInternationalKits buttonKit)
        {
            switch (buttonKit)
            {
                case ModelAppearanceType.PalladiomInternationalKits.TwoBSC:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeB:
                case ModelAppearanceType.PalladiomInternationalKits.FourB:
                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCO:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCF:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCI:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCE:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCOT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCFT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCIT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCET:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonCT:
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCET:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCET:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonScene:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOn:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLower:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShade:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheer:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackout:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitality:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonCT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOnT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLowerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShadeT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackoutT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitalityT:
                    // Device and the control are kept equal, so the faceplate brush on the
                    // rectangle spans exactly the control's width.
                    csd.Device.Width = 86;
                    csd.Width = 86;
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.International22:
                case ModelAppearanceType.PalladiomInternationalKits.International24:
                case ModelAppearanceType.PalladiomInternationalKits.International2R:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalRR:
                case ModelAppearanceType.PalladiomInternationalKits.International42:
                case ModelAppearanceType.PalladiomInternationalKits.International44:
                case ModelAppearanceType.PalladiomInternationalKits.International4R:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalR2:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalR4:
                    // Fits both column canvases when the left one has its 123 margin: 123 + 86 =
                    // 209, leaving 0.625 to the right edge.
                    csd.Width = 209.625;
                    csd.Device.Width = 209.625;
                    break;
            }
        }

        /// <summary>
        /// First resets every radio button and the right column canvas to Collapsed. For a
        /// recognised kit it then shows the buttons that kit uses, sets their Height and Canvas
        /// top, and makes Button1 the SelectedComponent. Heights and tops carry over from earlier
        /// kits, so each case sets the geometry of every button it shows. Only Button1 and Button5
        /// are never moved, so both stay at top 0. For NotSelected or any kit with no case, every
        /// button stays collapsed and SelectedComponent keeps its previous value.
        /// </summary>
        private void ChangeButtonKit(ModelAppearanceType.PalladiomInternationalKits newButtonKit)
        {
            // disable all buttons
            Button1.Visibility = Visibility.Collapsed;
            Button2.Visibility = Visibility.Collapsed;
            Button3.Visibility = Visibility.Collapsed;
            Button4.Visibility = Visibility.Collapsed;
            // The left rockers sit in Button4's slot (XAML tops 143 and 166.5, each 23.5 high).
            // Every case shows either Button4 or this rocker pair, never both.
            LeftColumnButtonRaise.Visibility = Visibility.Collapsed;
            LeftColumnButtonLower.Visibility = Visibility.Collapsed;

            // Only the right column canvas is hidden as a whole. _4B___Details is never collapsed,
            // so the left column's own buttons decide what shows there.
            Right_4B___Details.Visibility = Visibility.Collapsed;

            Button5.Visibility = Visibility.Collapsed;
            Button6.Visibility = Visibility.Collapsed;
            Button7.Visibility = Visibility.Collapsed;
            Button8.Visibility = Visibility.Collapsed;
            // The right rockers likewise take Button8's slot, and each two-column case shows
            // either Button8 or this pair.
            RightColumnButtonRaise.Visibility = Visibility.Collapsed;
            RightColumnButtonLower.Visibility = Visibility.Collapsed;

            // Only recognized choices
            switch (newButtonKit)
            {
                case ModelAppearanceType.PalladiomInternationalKits.TwoBSC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCO:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCF:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCI:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCE:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCOT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCFT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCIT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCET:
                    // Two tall buttons, each 95 high: Button1 at top 0 and Button4 moved to top
                    // 95. Together they fill the 190-high face with no gap, while Button2 and
                    // Button3 stay hidden.
                    Button1.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button1.Height = 95;
                    Button4.Height = 95;
                    Canvas.SetTop(Button4, 95);

                    // Every recognised kit selects Button1, the top button of the left column
                    // canvas, so a kit change always resets the selection to it.
                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.ThreeB:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonCT:
                    // Three buttons, each 62.5 high: Button1 from 0 to 62.5, Button2 from 64.5 to
                    // 127, and Button4 from 127.5 to 190. This leaves gaps of 2 and 0.5 between
                    // them; Button3 stays hidden.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button1.Height = 62.5;
                    Canvas.SetTop(Button2, 64.5);
                    Button2.Height = 62.5;
                    Canvas.SetTop(Button4, 127.5);
                    Button4.Height = 62.5;

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.ThreeBRL:
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCET:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCET:
                    // Three 47-high buttons at tops 0, 48 and 95.5, with Button3 ending at 142.5.
                    // The left rocker pair then fills from 143 to 166.5 and from 166.5 to 190,
                    // using the positions from the XAML.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    LeftColumnButtonRaise.Visibility = Visibility.Visible;
                    LeftColumnButtonLower.Visibility = Visibility.Visible;
                    Button1.Height = 47;
                    Button2.Height = 47;
                    Canvas.SetTop(Button2, 48);
                    Button3.Height = 47;
                    Canvas.SetTop(Button3, 95.5);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.FourB:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonScene:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOn:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLower:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShade:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheer:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackout:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitality:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonCT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOnT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLowerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShadeT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackoutT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitalityT:
                    // Four buttons at tops 0, 48.5, 95.5 and 143. Button2 is 46 high rather than
                    // 47, so it ends at 94.5, and the gaps between buttons are 1.5, 1 and 0.5.
                    // Button2 to Button4 are positioned again here because the three-button kits
                    // move them.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button1.Height = 47;
                    Button2.Height = 46;
                    Canvas.SetTop(Button2, 48.5);
                    Button3.Height = 47;
                    Canvas.SetTop(Button3, 95.5);
                    Button4.Height = 47;
                    Canvas.SetTop(Button4, 143);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International22:
                    // Two 95-high buttons per column: Button1 and Button4 at tops 0 and 95 in the
                    // left canvas, and Button5 and Button8 at 0 and 95 in the right canvas.
                    Button1.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 95;
                    Button8.Height = 95;
                    Canvas.SetTop(Button8, 95);
                    Button1.Height = 95;
                    Canvas.SetTop(Button4, 95);
                    Button4.Height = 95;

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International24:
                    // Four 47-high buttons at tops 0, 47, 95 and 142, a tighter pitch than the
                    // FourB layout's 0, 48.5, 95.5 and 143. Beside them, the right canvas shows
                    // Button5 and Button8, each 95 high.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 95;
                    Button8.Height = 95;
                    Canvas.SetTop(Button8, 95);
                    Button1.Height = 47;
                    Button2.Height = 47;
                    Button3.Height = 47;
                    Button4.Height = 47;
                    Canvas.SetTop(Button2, 47);
                    Canvas.SetTop(Button3, 95);
                    Canvas.SetTop(Button4, 142);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International2R:
                    // Button1 to Button3 at tops 0, 47 and 95, with the left rocker pair below
                    // from 143. The right canvas shows Button5 and Button8 as two 95-high buttons.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    LeftColumnButtonRaise.Visibility = Visibility.Visible;
                    LeftColumnButtonLower.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 95;
                    Button8.Height = 95;
                    Canvas.SetTop(Button8, 95);
                    Button1.Height = 47;
                    Button2.Height = 47;
                    Button3.Height = 47;
                    Canvas.SetTop(Button2, 47);
                    Canvas.SetTop(Button3, 95);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.InternationalRR:
                    // Both columns use the three-buttons-plus-rocker layout: tops 0, 47 and 95 in
                    // each canvas, with both rocker pairs from 143. Button4 and Button8 stay
                    // hidden.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    LeftColumnButtonRaise.Visibility = Visibility.Visible;
                    LeftColumnButtonLower.Visibility = Visibility.Visible;
                    RightColumnButtonRaise.Visibility = Visibility.Visible;
                    RightColumnButtonLower.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 47;
                    Button6.Height = 47;
                    Button7.Height = 47;
                    Canvas.SetTop(Button6, 47);
                    Canvas.SetTop(Button7, 95);
                    Button1.Height = 47;
                    Button2.Height = 47;
                    Button3.Height = 47;
                    Canvas.SetTop(Button2, 47);
                    Canvas.SetTop(Button3, 95);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.InternationalR2:
                    // The left canvas has the two 95-high buttons Button1 and Button4. The right
                    // canvas has Button5 to Button7 at tops 0, 47 and 95, plus the right rocker
                    // pair in Button8's slot.
                    Button1.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    RightColumnButtonRaise.Visibility = Visibility.Visible;
                    RightColumnButtonLower.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 47;
                    Button6.Height = 47;
                    Button7.Height = 47;
                    Canvas.SetTop(Button6, 47);
                    Canvas.SetTop(Button7, 95);
                    Button1.Height = 95;
                    Button4.Height = 95;
                    Canvas.SetTop(Button4, 95);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.InternationalR4:
                    // The left canvas shows four 47-high buttons at 0, 47, 95 and 142. The right
                    // canvas shows Button5 to Button7 at 0, 47 and 95, plus its rocker pair.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    RightColumnButtonRaise.Visibility = Visibility.Visible;
                    RightColumnButtonLower.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 47;
                    Button6.Height = 47;
                    Button7.Height = 47;
                    Canvas.SetTop(Button6, 47);
                    Canvas.SetTop(Button7, 95);
                    Button1.Height = 47;
                    Button2.Height = 47;
                    Button3.Height = 47;
                    Button4.Height = 47;
                    Canvas.SetTop(Button2, 47);
                    Canvas.SetTop(Button3, 95);
                    Canvas.SetTop(Button4, 142);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International42:
                    // The right canvas shows four 47-high buttons at 0, 47, 95 and 142, and the
                    // left canvas shows the two 95-high buttons Button1 and Button4.
                    Button1.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 47;
                    Button6.Height = 47;
                    Button7.Height = 47;
                    Button8.Height = 47;
                    Canvas.SetTop(Button6, 47);
                    Canvas.SetTop(Button7, 95);
                    Canvas.SetTop(Button8, 142);
                    Button1.Height = 95;
                    Button4.Height = 95;
                    Canvas.SetTop(Button4, 95);

                    SelectedComponent = Button1;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.International44:
                    // Four 47-high buttons in each canvas at tops 0, 47, 95 and 142, so the last
                    // one ends at 189, one unit short of the 190 face.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 47;
                    Button6.Height = 47;
                    Button7.Height = 47;
                    Button8.Height = 47;
                    Canvas.SetTop(Button6, 47);
                    Canvas.SetTop(Button7, 95);
                    Canvas.SetTop(Button8, 142);
                    Button1.Height = 47;
                    Button2.Height = 47;
                    Button3.Height = 47;
                    Button4.Height = 47;
                    Canvas.SetTop(Button2, 47);
                    Canvas.SetTop(Button3, 95);
                    Canvas.SetTop(Button4, 142);

                    SelectedComponent = Button1;
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.International4R:
                    // The right canvas shows four 47-high buttons. The left canvas shows Button1
                    // to Button3 at 0, 47 and 95, with the left rocker pair in place of Button4.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    LeftColumnButtonRaise.Visibility = Visibility.Visible;
                    LeftColumnButtonLower.Visibility = Visibility.Visible;
                    Right_4B___Details.Visibility = Visibility.Visible;
                    _4B___Details.Visibility = Visibility.Visible;

                    Button5.Height = 47;
                    Button6.Height = 47;
                    Button7.Height = 47;
                    Button8.Height = 47;
                    Canvas.SetTop(Button6, 47);
                    Canvas.SetTop(Button7, 95);
                    Canvas.SetTop(Button8, 142);
                    Button1.Height = 47;
                    Button2.Height = 47;
                    Button3.Height = 47;
                    Canvas.SetTop(Button2, 47);
                    Canvas.SetTop(Button3, 95);

                    SelectedComponent = Button1;
                    break;
            }
        }

        /// <summary>
        /// Turns on only the slots a kit will fill and never hides any, relying on
        /// CollapseAllEngravingLocations having run first. The XAML slot positions line up with the
        /// ChangeButtonKit layouts. For the four-button kits, the top slot at 8 lies in Button1,
        /// the raise slot at 56 in Button2 (48.5 to 94.5), the lower slot at 104 in Button3 (95.5
        /// to 142.5) and the last slot at 151 in Button4 (143 to 190). The EngravingControls canvas
        /// is not hit-test visible, so clicks on an icon reach the button underneath.
        /// </summary>
        private static void SetupEngravingLocations(ModelAppearanceType.PalladiomInternationalKits newButtonKit, RealisticPalladiomIntlProgrammableDevice csd)
        {
            switch (newButtonKit)
            {
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCO:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCF:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCI:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCE:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCOT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCFT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCIT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCET:
                    // In the two-button layout, the bottom slot at top 103 falls inside Button4,
                    // which spans 95 to 190 for these kits. TwoBSC is not listed, so it shows no
                    // engravings.
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    break;

                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonScene:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOn:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLower:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShade:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheer:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackout:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitality:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonCT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOnT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLowerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShadeT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheerT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackoutT:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitalityT:
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    csd.LastButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    break;

                // The _3B slots at tops 72 and 135 fall inside Button2 (64.5 to 127) and Button4
                // (127.5 to 190) of the three-button layout. These two kits are the only ones that
                // show them.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonC:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonCT:
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.CenterButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
                    csd.BottomButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
                    break;

                // These kits reuse the raise and lower slots, which here sit over Button2 (48 to
                // 95) and Button3 (95.5 to 142.5). No slot is placed over the rocker pair.
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCET:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCER:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCET:
                    csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
                    csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Assigns icon resources by key to the Content of the slots each kit uses. Each case sets
        /// exactly the slots that SetupEngravingLocations shows for that kit, so every visible slot
        /// gets fresh content. Paired kits often differ only by using keys with the MyRoom prefix
        /// instead of plain ones, as with InternationalTwoButtonCCO and InternationalTwoButtonCCOT,
        /// while a few pairs share one case. Any key missing from the resources makes FindResource
        /// throw partway through, leaving earlier slots of that kit already set.
        /// </summary>
        private static void SetupEngravings(ModelAppearanceType.PalladiomInternationalKits newButtonKit, RealisticPalladiomIntlProgrammableDevice csd)
        {
            // No buttons are selected, so hide the engravings.
            if (csd == null || newButtonKit == ModelAppearanceType.PalladiomInternationalKits.NotSelected)
                return;

            // NotSelected returns early above. Because ButtonKitChanged collapsed every slot
            // beforehand, no old engraving shows for it, and kits with no case here likewise show
            // none.
            switch (newButtonKit)
            {
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCO:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCOT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;
                // The four-button kits fill the top, raise, lower and last slots, which sit over
                // Button1 to Button4 in that order.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonC:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonCT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;
                // The scene kit puts numbered scene icons in the top, raise and lower slots and
                // the off icon in the last slot.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonScene:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("ThreeNumberTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomThreeNumberTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;
                // Here the raise and last slots both get LampIcon_OffText, while the top and lower
                // slots get numbered on icons.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOn:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberOnLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("LampIcon_OffText");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberOnLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("LampIcon_OffText");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSceneOnT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberOnLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberOnLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");
                    break;
                // One case serves both kits, so the T variant shows the same plain icons with no
                // MyRoom keys.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLower:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonRaiseLowerT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                // The shade, sheer and blackout kits differ only in the top slot's text icon. The
                // raise, lower and last slots are identical across them and their T variants.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShade:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("ShadeTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonShadeT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomShadeTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheer:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SheerTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonSheerT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomSheerTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackout:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("BlackoutTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonBlackoutT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomBlackoutTextIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                // Hospitality kits place text lamp icons in all four slots, with no raise or lower
                // icons.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitality:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("GeneralTextLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ReadingTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("NightlightTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalFourButtonHospitalityT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomGeneralTextLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomReadingTextLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomNightlightTextLampIcon");
                    csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
                    break;

                // Both CE kits share one case, so they show the same plain square icons.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCE:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCET:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCF:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("WelcomeTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCFT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomWelcomeTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCI:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("PrivacyTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("ServiceTextLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalTwoButtonCCIT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomPrivacyTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomServiceTextLampIcon");
                    break;

                // These set the _3B center and bottom slots, which are shown only for the two
                // InternationalThreeButton kits.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonC:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("PresetTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("OffButtonLampIcon");
                    break;
                case ModelAppearanceType.PalladiomInternationalKits.InternationalThreeButtonCT:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomPresetTextLampIcon");
                    csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;
                // Three-slot kit over Button1 to Button3. Here the raise slot holds
                // PresetButtonLampIcon and the lower slot holds OffButtonLampIcon, not the raise
                // and lower icons.
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCER:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("PresetButtonLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
                    break;
                // Unlike the CET pair below, the two CER kits differ: the International one uses
                // MyRoom keys.
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCER:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomPresetButtonLampIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
                    break;
                // Both CET kits share one case, so the same three icons show for either.
                case ModelAppearanceType.PalladiomInternationalKits.StandardThreeButtonCET:
                case ModelAppearanceType.PalladiomInternationalKits.InternationalStandardThreeButtonCET:
                    csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
                    csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ShadeIcon");
                    csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Attached to MouseDown through both radio button styles in the XAML. Setting IsChecked to
        /// true raises Checked, and so calls DeviceButton_Selected, only if the button was not
        /// already checked; pressing the checked button again changes nothing. Radio buttons with
        /// no GroupName are exclusive within their parent panel, so checking one unchecks only the
        /// others in the same column canvas. The cast assumes the handler is attached only to
        /// RadioButton elements, as both styles target that type.
        /// </summary>
        private void DeviceButton_MouseDown(object sender, RoutedEventArgs e)
        {
            ((RadioButton)sender).IsChecked = true;
        }
    }
}
