/*
 * Drives a wall keypad preview whose look follows the ButtonKit dependency property. Each change
 * runs OnButtonKitChanged, which first hides the infrared window. For a recognised kit it then
 * swaps the Device fill for that kit's drawing brush, shows or hides each of the eleven button
 * colour rectangles, and sets SelectedComponent to a default second-column radio button. The named
 * elements it touches refer to markup elements only after the constructor's InitializeComponent
 * call, which finishes before any caller can set ButtonKit. ButtonKitColor is a separate brush
 * property with a white default and no callback, and the code-behind never reads it.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticHWIEuroSeeTouchProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Defaults to NO_BUTTON_KIT, which matches no case in the callback. WPF invokes
        /// OnButtonKitChanged only when the effective value changes, so a newly built control keeps
        /// whatever Device fill, rectangle visibility and selection its markup gives until a real
        /// kit is assigned. AffectsRender requests a fresh render after each change.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.EuroSeeTouchWallButtonKits), typeof(RealisticHWIEuroSeeTouchProgrammableDevice), new FrameworkPropertyMetadata(ModelAppearanceType.EuroSeeTouchWallButtonKits.NO_BUTTON_KIT, FrameworkPropertyMetadataOptions.AffectsRender, OnButtonKitChanged));

        /// <summary>
        /// Holds the same relative path as the literal the constructor passes to the base class;
        /// editing one does not change the other.
        /// </summary>
        private const string ResourceDictionaryName = "HWIEuroSeeTouch/HWIEuroSeeTouchResources.xaml";

        /// <summary>
        /// CLR wrapper over ButtonKitProperty. Bindings, styles and animations set the dependency
        /// property directly and bypass these accessors, so any per-change logic belongs in
        /// OnButtonKitChanged, not here.
        /// </summary>
        public ModelAppearanceType.EuroSeeTouchWallButtonKits ButtonKit
        {
            get
            {
                return (ModelAppearanceType.EuroSeeTouchWallButtonKits)GetValue(ButtonKitProperty);
            }
            set
            {
                SetValue(ButtonKitProperty, value);
            }
        }

        /// <summary>
        /// Static change callback shared by all instances. It receives the object whose ButtonKit
        /// changed, cast here to this control type, and the new enum value in e.NewValue.
        /// </summary>
        private static void OnButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticHWIEuroSeeTouchProgrammableDevice realisticDevice = (RealisticHWIEuroSeeTouchProgrammableDevice)d;
            // Runs first on every change, so only the two kits that set it Visible again show the
            // infrared window. For example, switching from MT_8BALL_0_2_0_2_2_IR_ to
            // MT_8BALL_0_2_0_2_2_ hides IRWindow even though everything else stays the same.
            realisticDevice.IRWindow.Visibility = Visibility.Hidden;
            // Each case sets all eleven rectangles explicitly instead of only the ones that
            // differ, so the result for a listed kit never depends on which kit was shown before.
            switch ((ModelAppearanceType.EuroSeeTouchWallButtonKits)e.NewValue)
            {
                // Both two-button enum names share one branch. Only the Button7 and Button9 areas
                // show, the raise/lower area stays hidden, and Column2Button2 becomes the default
                // selection.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_2BALL_2_2_2_2_2_:
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_2BAL2_2_2_2_2_:
                    // FindResource throws if the key cannot be found, and the cast throws if the
                    // resource is not a DrawingBrush. Every key used in this switch must therefore
                    // resolve to a DrawingBrush through this control's resource lookup.
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch2BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Hidden;

                    // Runs after the visibility changes. The two-, four- and seven-button kits
                    // choose Column2Button2; all other listed kits use Column2Button1.
                    realisticDevice.SelectedComponent = realisticDevice.Column2Button2;
                    break;
                // Three-button kit: Button6, Button8 and Button10 show, and the raise/lower area
                // stays hidden.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_3BALL_2_2_2_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch3BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Hidden;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button1;
                    break;
                // Four-button kit: Button2, Button4, Button7 and Button9 show. Like the two-button
                // kit, it keeps the raise/lower area hidden and preselects Column2Button2.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_4BALL_2_2_2_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch4BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Hidden;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button2;
                    break;
                // Five-button kit: Button6 through Button10 plus the raise/lower area show. Every
                // kit after this one also shows RaiseLowerColorRectangle.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_5BALL_2_2_2_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch5BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Visible;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button1;
                    break;
                // Reuses EuroSeeTouch5BDrawingBrush and exactly the five-button rectangle pattern.
                // Its only difference from MT_5BALL_2_2_2_2_2_ is the IRWindow set Visible below.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_6BALL_2_2_2_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch5BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    // Reverses the hide done at the top of the callback. Because that hide runs
                    // first, this assignment must stay inside the case for the window to appear.
                    realisticDevice.IRWindow.Visibility = Visibility.Visible;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button1;
                    break;
                // Six-button kit with its own brush: Button1, Button3, Button5, Button6, Button8,
                // Button10 and the raise/lower area show, while Button2, Button4, Button7 and
                // Button9 stay hidden.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_6BALL_0_0_2_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch6BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Visible;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button1;
                    break;
                // Seven-button kit: Button2, Button4 and Button6 through Button10 show, plus the
                // raise/lower area. Column2Button2 is the default selection.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_7BALL_0_2_0_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch7BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Visible;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button2;
                    break;
                // Eight-button kit: Button1, Button3, Button5 and Button6 through Button10 show,
                // plus the raise/lower area.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_8BALL_0_2_0_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch8BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Visible;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button1;
                    break;
                // Uses the same brush, rectangles and default selection as MT_8BALL_0_2_0_2_2_,
                // and also shows the infrared window.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_8BALL_0_2_0_2_2_IR_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch8BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.IRWindow.Visibility = Visibility.Visible;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button1;
                    break;
                // Ten-button kit: every rectangle shows, and IRWindow stays hidden from the top of
                // the callback.
                case ModelAppearanceType.EuroSeeTouchWallButtonKits.MT_10BALL_0_2_0_2_2_:
                    realisticDevice.Device.Fill = (DrawingBrush)realisticDevice.FindResource("EuroSeeTouch10BDrawingBrush");
                    realisticDevice.Button1ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button2ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button3ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button4ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button5ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button6ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button7ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button8ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button9ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.Button10ColorRectangle.Visibility = Visibility.Visible;
                    realisticDevice.RaiseLowerColorRectangle.Visibility = Visibility.Visible;

                    realisticDevice.SelectedComponent = realisticDevice.Column2Button1;
                    break;
                // Any unlisted value, including NO_BUTTON_KIT, changes nothing beyond the IRWindow
                // hide above. The previous kit's faceplate, rectangles and selection therefore
                // remain on screen.
                default:
                    break;
            }
        }

        /// <summary>
        /// Brush property with no change callback. Its default is a single white SolidColorBrush
        /// instance, shared by every control that never sets its own value.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticHWIEuroSeeTouchProgrammableDevice), new UIPropertyMetadata((new SolidColorBrush(Colors.White))));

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
        /// The base constructor runs first with the resource path. Device, IRWindow, the colour
        /// rectangles and the radio buttons refer to elements only once InitializeComponent has
        /// loaded the markup, and OnButtonKitChanged depends on them.
        /// </summary>
        public RealisticHWIEuroSeeTouchProgrammableDevice() : base("HWIEuroSeeTouch/HWIEuroSeeTouchResources.xaml")
        {
            InitializeComponent();
        }
    }
}
