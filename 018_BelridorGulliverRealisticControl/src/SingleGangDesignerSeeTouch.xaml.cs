/*
 * Draws a keypad by reacting to three inputs: the faceplate system, which squares or rounds the
 * plate corners and shows or hides Plate; ButtonKit, whose callback picks the button drawing for
 * Device and positions the colour rectangles, the Hand and path markers and the air-gap canvas;
 * and the inherited Finish value, which swaps a texture image into FinishContentPresenter. The
 * button colour itself needs no code, because every colour rectangle binds its Fill to
 * ButtonKitColor. ButtonKitChanged always restores one default layout first and then changes only
 * what the chosen kit needs, so each kit is independent of the kit shown before it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using ModelAppearanceType = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class SingleGangDesignerSeeTouch
    {
        /// <summary>
        /// Passed to the base constructor in SingleGangDesignerSeeTouch(). The brush and image keys
        /// used with FindResource below must be reachable from this control's resources, or
        /// FindResource throws.
        /// </summary>
        private const string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";

        /// <summary>
        /// Acts on d rather than this, and casts e.NewValue to FaceplateSystem, so any other value
        /// type throws InvalidCastException. Architectural systems get a square, plate-less face;
        /// all others get rounded corners and the Plate shape.
        /// </summary>
        protected override void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SingleGangDesignerSeeTouch typedDependencyObj = (SingleGangDesignerSeeTouch)d;
            if (((FaceplateSystem)e.NewValue).IsArchitecturalFaceplateSystem())
            {
                // A radius of 0 on both axes gives sharp corners.
                typedDependencyObj.FaceplateColorRectangle.RadiusX = 0;
                typedDependencyObj.FaceplateColorRectangle.RadiusY = 0;
                typedDependencyObj.Plate.Visibility = Visibility.Collapsed;
            }
            else
            {
                // The two radii differ (17.4 wide, 14.4 tall), so the corners are slightly
                // elliptical rather than circular.
                typedDependencyObj.FaceplateColorRectangle.RadiusX = 17.4;
                typedDependencyObj.FaceplateColorRectangle.RadiusY = 14.4;
                typedDependencyObj.Plate.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The default is NoKeypad, and WPF runs ButtonKitChanged only when the value actually
        /// changes. Setting NoKeypad on a fresh control therefore runs no code, and the layout
        /// stays as the XAML declares until some other kit is set.
        /// </summary>
        public ModelAppearanceType.seeTouchWallButtonKits ButtonKit
        {
            get { return (ModelAppearanceType.seeTouchWallButtonKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ButtonKit.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.seeTouchWallButtonKits), typeof(SingleGangDesignerSeeTouch), new FrameworkPropertyMetadata(ModelAppearanceType.seeTouchWallButtonKits.NoKeypad, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ButtonKitChanged)));

        /// <summary>
        /// Works in two steps: it resets every shape that any kit case touches, then the switch
        /// overrides only what differs for the new kit. Without the reset, a value from the
        /// previous kit would carry over, such as visible middle rectangles or a shifted Hand after
        /// a WithSpaces kit. Device.Fill is not part of the reset, so NoKeypad keeps whatever brush
        /// the previous kit set.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d,
           DependencyPropertyChangedEventArgs e)
        {
            SingleGangDesignerSeeTouch typedDependancyObj = (SingleGangDesignerSeeTouch)d;
            // Baseline: the top colour rectangle is 151 tall from 79.178, so it ends at 230.178.
            // The bottom rectangle is bottom-aligned in the XAML, so its 74.874 is a bottom margin
            // and it grows upward from there.
            typedDependancyObj.ButtonKitColorTopRectangle.Height = 151;
            typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 79.178, 0, 0);
            typedDependancyObj.ButtonKitColorTopRectangle.Visibility = Visibility.Visible;
            typedDependancyObj.ButtonKitColorBottomRectangle.Height = 26;
            typedDependancyObj.ButtonKitColorBottomRectangle.Margin = new Thickness(74.056, 0, 0, 74.874);
            typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
            // Only the two WithSpaces cases and Palm3B2BRL2BRLDoubleSwitch make the middle
            // rectangles visible again, so every other kit needs them collapsed here.
            typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Collapsed;
            typedDependancyObj.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Collapsed;
            // The air-gap canvas is hidden by default. Only the SingleSwitch, DoubleSwitch and
            // Palm3B2BRLWithSpaces cases turn it back on.
            typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Collapsed;
            // Default positions of the Hand and path overlays. Only the WithSpaces layouts and
            // Palm3B2BRL2BRLDoubleSwitch move them.
            typedDependancyObj.Hand.Margin = new Thickness(0, 113.773, 69.346, 0);
            typedDependancyObj.path.Margin = new Thickness(74.059, 104.769, 74.882, 0);

            // There is no default branch, so a kit value not listed here keeps the baseline layout
            // and the previous Device brush.
            switch ((ModelAppearanceType.seeTouchWallButtonKits)e.NewValue)
            {
                // Hidden rather than Collapsed keeps the rectangles in layout while drawing
                // nothing.
                case ModelAppearanceType.seeTouchWallButtonKits.NoKeypad:
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    typedDependancyObj.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                    break;
                // A null Fill removes the button drawing completely. Only the plate and finish
                // layers remain.
                case ModelAppearanceType.seeTouchWallButtonKits.Blank:
                    typedDependancyObj.Device.Fill = null;
                    typedDependancyObj.ButtonKitColorTopRectangle.Visibility = Visibility.Hidden;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;
                // FindResource throws if the key is missing, and the "as" cast yields null if the
                // resource is not a DrawingBrush. Top 25.5 at 154.2 ends at 179.7.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm1B:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch1BDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 25.5;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 154.2, 0, 0);
                    break;
                // 50.5 tall at 129.2 also ends at 179.7, so the single-column kits grow upward
                // from one fixed lower edge.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm2B:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch2BDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 50.5;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 129.2, 0, 0);
                    break;
                // Unlike Palm2B, this keeps the bottom rectangle visible at the baseline height of
                // 26.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm2BRL:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch2BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 50.5;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 129.2, 0, 0);
                    break;
                // Same top as Palm2BRL, but the bottom colour area is enlarged to 50.2.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm2BRLIR:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch2BRLIRDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 50.5;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 129.2, 0, 0);
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
                // Keeps the baseline top margin of 79.178, so this 75-tall area ends at 154.178,
                // not at 179.7 like Palm2B.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3B:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3BDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;
                // 75 tall at 104.8 ends at 179.8, matching the lower edge of the Palm1B and Palm2B
                // areas.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3BRL:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 104.8, 0, 0);
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3BRLIR:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3BRLIRDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
                // The 100.4 top area uses the baseline top margin, and the bottom area is 50.2.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm4S:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch4SDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 100.4;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm5B:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch5BDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 125.5;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Hidden;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm5BRL:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch5BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 125.5;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm5BRLIR:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch5BRLIRDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 125.5;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
                // Only the brush changes here. Both colour rectangles keep the baseline 151 and 26
                // heights.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm6BRL:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch6BRLDrawingBrush") as DrawingBrush;
                    break;
                // Draws the same as Palm6BRL and differs only by showing the air-gap switch.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm6BRLSingleSwitch:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch6BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm7B:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch7BDrawingBrush") as DrawingBrush;
                    break;
                // The three two-column kits share one shape: two 75-tall areas, one anchored at
                // the top and one at the bottom.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3B3B:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3B3BDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 75;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm2BRL2BRL:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch2BRL2BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 75;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3B2BRL:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3B2BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 75;
                    break;
                // The DoubleSwitch variants reuse the brushes and heights of their plain kits and
                // add only the air-gap canvas.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3B2BRLDoubleSwitch:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3B2BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 75;
                    typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm2BRL2BRLDoubleSwitch:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch2BRL2BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 75;
                    typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                // Lays out four 25-high colour bands. The top band starts at 79.178 and ends at
                // 104.209; the upper-middle band starts at 129.378, leaving a gap of about 25.
                // Seen from the bottom, LowerMiddle sits at a bottom margin of 74.874 and Bottom
                // sits higher, at 125.074, because 74.874 + 25.1 leaves another 25.1 gap.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3B2BRLWithSpaces:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3BRL-WithSpaces-DrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 25.031;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 79.178, 0, 0);
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(74.059, 129.378, 0, 0);
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    typedDependancyObj.ButtonKitColorLowerMiddleRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(74.059, 0, 0, 74.874);
                    typedDependancyObj.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Margin = new Thickness(74.059, 0, 0, 125.074);
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                    // Hand and path move up by one band height: 104.769 − 79.738 = 25.031, the top
                    // band's height.
                    typedDependancyObj.Hand.Margin = new Thickness(0, 88.742, 69.346, 0);
                    typedDependancyObj.path.Margin = new Thickness(74.059, 79.738, 74.882, 0);
                    typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                // Reuses the plain 5BRL brush and top height. It differs from Palm5BRL only by the
                // air-gap switch.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm5BRLWithSpacesDoubleSwitch:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch5BRLDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 125.5;
                    typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm4SDoubleSwitch:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch4SDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 100.4;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 50.2;
                    typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                // Same four-band layout and brush as Palm3B2BRLWithSpaces, but the air-gap canvas
                // stays collapsed from the reset.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3BRL2BRLWithSpaces:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3BRL-WithSpaces-DrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 25.031;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 79.178, 0, 0);
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(74.059, 129.378, 0, 0);
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    typedDependancyObj.ButtonKitColorLowerMiddleRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorLowerMiddleRectangle.Margin = new Thickness(74.059, 0, 0, 74.874);
                    typedDependancyObj.ButtonKitColorLowerMiddleRectangle.Visibility = Visibility.Visible;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Margin = new Thickness(74.059, 0, 0, 125.074);
                    typedDependancyObj.ButtonKitColorBottomRectangle.Visibility = Visibility.Visible;
                    typedDependancyObj.Hand.Margin = new Thickness(0, 88.742, 69.346, 0);
                    typedDependancyObj.path.Margin = new Thickness(74.059, 79.738, 74.882, 0);
                    break;
                // Uses three bands. The top band is at 104.178, the upper-middle band at 154.501,
                // and the bottom band at a bottom margin of 103.155. LowerMiddle stays collapsed,
                // and the air-gap canvas stays as reset.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3B2BRL2BRLDoubleSwitch:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3B-WithSpaces-DrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorTopRectangle.Margin = new Thickness(74.059, 104.178, 0, 0);
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Margin = new Thickness(74.059, 154.501, 0, 0);
                    typedDependancyObj.ButtonKitColorUpperMiddleRectangle.Visibility = Visibility.Visible;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 25.1;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Margin = new Thickness(74.059, 0, 0, 103.155);
                    // Hand and path move up by 1.031 from their baseline (113.773 to 112.742,
                    // 104.769 to 103.738).
                    typedDependancyObj.Hand.Margin = new Thickness(0, 112.742, 69.346, 0);
                    typedDependancyObj.path.Margin = new Thickness(74.059, 103.738, 74.882, 0);
                    break;
                // Same colour areas as Palm3S (75.3 top, 50.2 bottom), plus the air-gap switch.
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3SDoubleSwitch:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3SDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75.3;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 50.2;
                    typedDependancyObj.AirGapSwitchCanvas.Visibility = Visibility.Visible;
                    break;
                case ModelAppearanceType.seeTouchWallButtonKits.Palm3S:
                    typedDependancyObj.Device.Fill = typedDependancyObj.FindResource("SeeTouch3SDrawingBrush") as DrawingBrush;
                    typedDependancyObj.ButtonKitColorTopRectangle.Height = 75.3;
                    typedDependancyObj.ButtonKitColorBottomRectangle.Height = 50.2;
                    break;
            }
        }

        /// <summary>
        /// No change callback is registered. The four colour rectangles bind their Fill to this
        /// property in the XAML, so a new brush recolours every visible button area directly. The
        /// default is a white SolidColorBrush.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ButtonKitColor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(SingleGangDesignerSeeTouch),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Keyed by int with string values. It is registered with a null default and no change
        /// callback, so assigning a dictionary runs no code in this class. Changing entries inside
        /// an assigned dictionary raises no property change either.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> KeypadButtonEngravings
        {
            get { return (System.Collections.Generic.Dictionary<int, string>)GetValue(KeypadButtonEngravingsProperty); }
            set { SetValue(KeypadButtonEngravingsProperty, value); }
        }

        // Using a DependencyProperty as the backing store for KeypadButtonEngravings.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty KeypadButtonEngravingsProperty =
            DependencyProperty.Register("KeypadButtonEngravings", typeof(System.Collections.Generic.Dictionary<int, string>), typeof(SingleGangDesignerSeeTouch),
            new UIPropertyMetadata(null));

        /// <summary>
        /// InitializeComponent must run before the handler is attached, because the handler writes
        /// to FinishContentPresenter, which exists only once the XAML is loaded.
        /// </summary>
        public SingleGangDesignerSeeTouch() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
            this.PropertyChanged += SingleGangDesignerSeeTouch_PropertyChanged;
        }

        private void ResetFinish()
        {
        }

        /// <summary>
        /// Matches on the literal name "Finish", so renaming that property silently stops the
        /// texture updates. Each finish places a shared Image resource as the overlay content, and
        /// Gloss clears it. A finish not listed, such as the default branch, leaves whatever
        /// overlay was shown before, and the "as Image" cast yields null content if a resource is
        /// not an Image.
        /// </summary>
        private void SingleGangDesignerSeeTouch_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Finish")
            {
                switch (Finish)
                {
                    case ColorFinish.Matte:
                        FinishContentPresenter.Content = FindResource("1-Designer-MatteFinishImage") as Image;
                        break;
                    case ColorFinish.Gloss:
                        FinishContentPresenter.Content = null;
                        break;
                    case ColorFinish.Stone:
                        FinishContentPresenter.Content = FindResource("1-Designer-StoneFinishImage") as Image;
                        break;
                    case ColorFinish.BrightMetal:
                        FinishContentPresenter.Content = FindResource("1-Designer-BrightMetalFinishImage") as Image;
                        break;
                    case ColorFinish.SatinMetal:
                        FinishContentPresenter.Content = FindResource("1-Designer-SatinMetalFinishImage") as Image;
                        break;
                    case ColorFinish.AntiqueMetal:
                        FinishContentPresenter.Content = FindResource("1-Designer-AntiqueMetalFinishImage") as Image;
                        break;
                    case ColorFinish.AnodizedAluminum:
                        FinishContentPresenter.Content = FindResource("1-Designer-AnodizedAluminumFinishImage") as Image;
                        break;
                    case ColorFinish.StainlessSteel:
                        FinishContentPresenter.Content = FindResource("1-Designer-StainlessSteelFinishImage") as Image;
                        break;
                    default:
                        break;
                };
            }
        }
    }
}
