/*
 * A WPF control draws a wall keypad whose faceplate artwork and visible button colour areas follow
 * the ButtonKit dependency property. Whenever ButtonKit takes a new value, the static change
 * callback casts the sender back to this control and collapses the IR window. It then loads a
 * drawing brush by resource key into the Device rectangle and shows or collapses each named colour
 * rectangle for that kit. ButtonKitColor only stores a brush, white by default, and no code in
 * this class reads it. The constructor hands the resource dictionary path to the base class, then
 * InitializeComponent creates the named elements that the callback writes to.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticHWIEuroSeeTouchDevice : RealisticControlBase
    {
        /// <summary>
        /// Passed to the base constructor below. Every key that ButtonKitChanged looks up, such as
        /// EuroSeeTouch2BDrawingBrush, must be reachable through FindResource from this control,
        /// because FindResource throws when a key can't be found.
        /// </summary>
        private const string ResourceDictionaryName = @"HWIEuroSeeTouch/HWIEuroSeeTouchResources.xaml";

        /// <summary>
        /// The ButtonKit Property
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register
            (
                "ButtonKit",
                typeof(ModelAppearanceType.EuroSeeTouchWallButtonKits),
                typeof(RealisticHWIEuroSeeTouchDevice),
                new FrameworkPropertyMetadata(ModelAppearanceType.EuroSeeTouchWallButtonKits.NO_BUTTONS,
                                                FrameworkPropertyMetadataOptions.AffectsRender,
                                                ButtonKitChanged
                                              )
            );

        /// <summary>
        /// The default is NO_BUTTONS, which falls to the callback's default branch. The property
        /// system runs the callback only when the value actually changes, so assigning the kit it
        /// already holds redraws nothing. AffectsRender also requests a new render pass on each
        /// change.
        /// </summary>
        public ModelAppearanceType.EuroSeeTouchWallButtonKits ButtonKit
        {
            get
            {
                return (ModelAppearanceType.EuroSeeTouchWallButtonKits)GetValue(ButtonKitProperty);
            }
            set
            {
                // XAML and bindings call SetValue on ButtonKitProperty directly, bypassing this
                // wrapper, so any logic placed here would not run for them; reactions to a new kit
                // belong in ButtonKitChanged.
                SetValue(ButtonKitProperty, value);
            }
        }

        /// <summary>
        /// Receives the control as a DependencyObject and the new kit in e.NewValue. It needs the
        /// named fields created by InitializeComponent, so it can only work once the constructor
        /// has finished. In the XAML, Device is declared after the ButtonColorRectangles canvas, so
        /// the faceplate brush is drawn above the colour rectangles.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var device = (RealisticHWIEuroSeeTouchDevice)d;
            // Collapsing the IR window first lets each case simply turn it on when needed. Only
            // SILHOUETTEVCRMMPOWERMUSIC and SIXTYANDTENDEGREEBLINDSFULFCUSTOMIR do so, so
            // switching from either of those to any other kit hides it again.
            device.IRWindow.Visibility = Visibility.Collapsed;
            // The property is registered with this enum type, so the cast of e.NewValue can't fail
            // for values that the property system accepts.
            switch ((ModelAppearanceType.EuroSeeTouchWallButtonKits)e.NewValue)
            {
                // Both kits fall through to the same body: the 2B artwork with only buttons 7 and
                // 9 coloured.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.FIVEBYNINEZONE:
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SILHOUETTEVCRMMPOWER:
                    // The cast throws InvalidCastException if the resource under this key is not a
                    // DrawingBrush, and FindResource throws if the key is absent. Either exception
                    // leaves the IR window collapsed while the rest of the previous kit's look
                    // stays in place.
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch2BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Collapsed;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    break;
                // 3B artwork; only the colour areas for buttons 6, 8 and 10 are shown.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SILHOUETTEFANLOWOFF:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch3BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    break;
                // 4B artwork; buttons 2, 4, 7 and 9 are shown, and raise/lower stays collapsed.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SILHOUETTERAINFANLOW:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch4BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Collapsed;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    break;
                // 5B artwork with buttons 6 to 10 and the raise/lower area shown. The next case
                // sets exactly the same brush and rectangles and differs only by also showing the
                // IR window.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.WINDOWSHADESAVANTONLY:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch5BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // Same look as WINDOWSHADESAVANTONLY, plus the IR window that was collapsed at the
                // top of the callback.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SILHOUETTEVCRMMPOWERMUSIC:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch5BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    device.IRWindow.Visibility = Visibility.Visible;
                    break;
                // 6B artwork; buttons 1, 3, 5, 6, 8 and 10 and the raise/lower area are shown, and
                // 2, 4, 7 and 9 are hidden.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.DOUBLEVARIANT:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch6BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // 7B artwork; buttons 2, 4 and 6 to 10 and the raise/lower area are shown, and 1,
                // 3 and 5 are hidden.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SIXTYANDTENDEGREEBLINDS:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch7BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // 8B artwork; buttons 1, 3, 5 and 6 to 10 and the raise/lower area are shown, and
                // 2 and 4 are hidden.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SIXTYANDTENDEGREEBLINDSFULFCUSTOM:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch8BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // Uses the same 8B artwork and the same button areas 1, 3, 5 and 6 to 10 as the
                // case above, and additionally shows the IR window.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SIXTYANDTENDEGREEBLINDSFULFCUSTOMIR:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch8BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Collapsed;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    device.IRWindow.Visibility = Visibility.Visible;
                    break;
                // 10B artwork, the only kit that shows all ten button areas along with
                // raise/lower.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.SILHOUETTEVCRBLINDSSHADESMMPOWERMUSIC:
                    device.Device.Fill = (DrawingBrush)device.FindResource("EuroSeeTouch10BDrawingBrush");
                    device.Button1ColorRectangle.Visibility = Visibility.Visible;
                    device.Button2ColorRectangle.Visibility = Visibility.Visible;
                    device.Button3ColorRectangle.Visibility = Visibility.Visible;
                    device.Button4ColorRectangle.Visibility = Visibility.Visible;
                    device.Button5ColorRectangle.Visibility = Visibility.Visible;
                    device.Button6ColorRectangle.Visibility = Visibility.Visible;
                    device.Button7ColorRectangle.Visibility = Visibility.Visible;
                    device.Button8ColorRectangle.Visibility = Visibility.Visible;
                    device.Button9ColorRectangle.Visibility = Visibility.Visible;
                    device.Button10ColorRectangle.Visibility = Visibility.Visible;
                    device.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    break;
                // Kits with no case here, NO_BUTTONS among them, keep the Fill and rectangle
                // visibilities left by the previous kit or by the XAML; only the IR window has
                // changed, because it was collapsed above.
                default:
                    //do nothing, i.e. use the default template
                    break;
            }
        }

        /// <summary>
        /// The ButtonKitColor Property
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register
            (
                "ButtonKitColor",
                typeof(Brush),
                typeof(RealisticHWIEuroSeeTouchDevice),
                new UIPropertyMetadata(new SolidColorBrush(Colors.White))
            );

        /// <summary>
        /// The metadata default is a single SolidColorBrush created once at registration, so every
        /// instance that never sets this property shares that same brush object. No change callback
        /// is registered, so setting the property runs no code in this class.
        /// </summary>
        public Brush ButtonKitColor
        {
            get
            {
                return (Brush)GetValue(ButtonKitColorProperty);
            }
            set
            {
                SetValue(ButtonKitColorProperty, value);
            }
        }

        /// <summary>
        /// The base class receives the resource dictionary path before any named element exists. A
        /// ButtonKit set through an object initializer or parent markup is applied after this
        /// constructor returns, by which time the fields that the callback needs are in place.
        /// </summary>
        public RealisticHWIEuroSeeTouchDevice()
            : base(ResourceDictionaryName)
        {
            // Creates LayoutRoot and the named Device, IRWindow and Button…ColorRectangle fields
            // from the XAML. ButtonKitChanged writes to these fields, so they must exist before
            // any kit is assigned.
            InitializeComponent();
        }
    }
}
